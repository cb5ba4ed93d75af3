using UnityEngine;

public class GroundClutterProperties : ClutterProperties
{

	// Whether or not this clutter object can be stacked on / under
	// other clutter.
	public bool stackable;
	/// <summary>
	/// This height is added to the base of every object stacked above this one.
	/// </summary>
	public float stackOffset;
	/// <summary>
	/// When true, nothing may stack on top of this object.
	/// </summary>
	public bool stackTop;
	// Whether we should have no cells next to us at all.
	public bool isolate;
}
