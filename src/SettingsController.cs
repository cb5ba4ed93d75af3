/*
 * Settings screen that loads stored PlayerPrefs values into its dropdown and toggles on start,
 * writes each control back when its change handler runs, and returns to the menu scene on Back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingsController : MenuController
{

	public Dropdown settingsAA;
	public Toggle settingsHDR;
	public Toggle settingsQuickCast;

	protected override void Start()
	{
		// Controls are filled before the base Start begins the fade-in, so the page appears
		// already showing the stored values.
		InitSettings();
		base.Start();
	}

	private void InitSettings()
	{
		settingsAA.value = PlayerPrefs.GetInt(Settings.AAModeSetting, Settings.defaultAAMode);
		// A stored 0 becomes false and any other int true.
		settingsHDR.isOn = Convert.ToBoolean(PlayerPrefs.GetInt(Settings.HDRSetting, Settings.defaultHDR));
		settingsQuickCast.isOn = Convert.ToBoolean(PlayerPrefs.GetInt(Settings.quickCastSetting, Settings.defautQuickCast));
	}

	public void AAModeChanged()
	{
		PlayerPrefs.SetInt(Settings.AAModeSetting, settingsAA.value);
	}

	public void HDRChanged()
	{
		// The toggle is stored as 1 or 0, which InitSettings converts back.
		PlayerPrefs.SetInt(Settings.HDRSetting, Convert.ToInt32(settingsHDR.isOn));
	}

	public void QuickCastChanged()
	{
		PlayerPrefs.SetInt(Settings.quickCastSetting, Convert.ToInt32(settingsQuickCast.isOn));
	}

	public override void Back()
	{
		GoTo("menu");
	}

}
