using UnityEngine;

public class CellProperties : MonoBehaviour {
	
	// Allow cell to have clutter generated on it.
	public Texture2D minimapImage;
	/// <summary>
	/// This is read by CellGenerator and copied into each CellObject, which ClutterGenerator checks
	/// before placing anything.
	/// </summary>
	public bool allowClutter = true;

}
