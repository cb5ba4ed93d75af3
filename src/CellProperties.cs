using UnityEngine;

public class CellProperties : MonoBehaviour {
	
	public Texture2D minimapImage;
	/// <summary>
	/// Allow cell to have clutter generated on it. This is read by CellGenerator and copied into
	/// each CellObject, which ClutterGenerator checks before placing anything.
	/// </summary>
	public bool allowClutter = true;

}
