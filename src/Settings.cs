/*
 * PlayerPrefs keys and defaults for antialiasing mode, HDR and quick cast settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings
{
	public const string AAModeSetting = "AAMode";
	public const int defaultAAMode = 3;

	public const string HDRSetting = "HDR";
	public const int defaultHDR = 0;

	public const string quickCastSetting = "Quick Cast";
	public const int defautQuickCast = 0;
}
