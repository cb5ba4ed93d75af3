using UnityEngine;

// Encapsulation of clutter properties, including
// which map sections (wall / ground) it can be
// placed on, the weight for this clutter type
// and elevation constraints.
abstract public class ClutterProperties : MonoBehaviour {
	
	// Clutter metadata
	public float weight;
	public float minimumHeight;
	public float maximumHeight;
	public bool fixedRotation;
	public bool showOnMap = true;
	public bool placeInHall = true;
	public bool traversable = false;

	// The (forward) distance from the spawn point this object must be to spawn.
	public float spawnDistance = -1;
	/// <summary>
	/// Only objects with equal layer values can stack in the same cell.
	/// </summary>
	public int layer = -1;
	public Texture2D minimapImage;
}
