using System;
using UnityEngine;

public class ClutterObject : MapObject {

	/// <summary>
	/// This is a shared sentinel that marks cells where clutter must never go. It has a null
	/// object, so its list is never allocated, and HasStackSpace and AddObject do nothing on it.
	/// </summary>
	public static ClutterObject NullClutterObject = new ClutterObject( null, Quaternion.identity, Vector3.zero );

	// Maximum number of items we may have stacked in a single cell.
	public static int MaxStackHeight = 4;

	// Represents an object in the stack which we want to instantiate
	// at the given height (i.e. a stacked clutter object).
	private class StackedClutterObject 
	{
		public GameObject gameObject;
		public Quaternion rotation;
		public Vector3 offset;
	}

	// Store all stacked clutter objects in here (also index-based to allow
	// potential to place things next to each other).
	private System.Collections.Generic.List<StackedClutterObject> stackedClutter;

	// Whether we've allocated a full list to this clutter object
	// (for GroundClutterObjects on walls)
	private bool indexedMode = false;
	
	// Whether the bucket or chest should be shown on the minimap.
	private bool showOnMap = false;
	// Whether the player can move through the clutter in this ClutterObject.
	private bool traversable = false;
	// The clutter image drawn on the minimap if showOnMap is true.
	private Texture2D minimapImage;
	// Which stackable layer to match objects against.
	private int layer = -1;

	public ClutterObject( GameObject obj, Quaternion rot, Vector3 offset ) : base( obj, rot ) {
		if (obj != null) {
			// Null clutter leaves stackedClutter null. Every method checks for that before use.
			stackedClutter = new System.Collections.Generic.List<StackedClutterObject>(MaxStackHeight);
			AddObject( obj, rot, offset );
		}
	}
	
	// Construct an array indexed by direction (0-3) to support this object being
	// in a wall, and therefore needing directionality to stack.
	public ClutterObject( GameObject obj, Quaternion rot, Vector3 offset, int index ) : base( obj, rot ) {
		if (obj != null) {
			// One slot per direction.
			stackedClutter = new System.Collections.Generic.List<StackedClutterObject>(MaxStackHeight);
			// The list is pre-filled with nulls so direction indices can be assigned directly. An
			// empty slot means nothing is placed in that direction.
			for(int i=0; i<MaxStackHeight; ++i) {
				stackedClutter.Add( null );
			}
			indexedMode = true;
			AddObject( obj, rot, offset, index );
		}
	}

	// Whether or not we should show ourselves on the minimap as a chest or a bucket.
	public bool ShowOnMap {
		get { return showOnMap; }
	}

	public Texture2D MinimapImage {
		get { return minimapImage; }
	}

	public bool Traversable {
		get { return traversable; }
	}

	// Add an object to the stack (as long as we won't violate constraints).
	// Object is passed the stack of rotations, offsets etc. when no argument
	// is given this is the normal mode of operation, where the index is ignored.
	// The alternative is indexed mode, used by ground clutter that sits against
	// walls (such as buckets). There is only supposed to be one object in each
	// index here, but the muliple items *can* stack up - objects aren't supposed
	// to be able to stack on an occupied index.
	public void AddObject(GameObject obj, Quaternion rot, Vector3 offset, int index = -1 )
	{
		if (stackedClutter == null) {
			return;
		}

		// Accidental indexed use without an index
		if (indexedMode && index < 0) {
			Debug.LogWarning("Attempting to use indexed clutter list without index.");
			return;
		}
		// In non-indexed mode we would expect an index of -1
		if (!indexedMode && index >= 0) {
			Debug.LogWarning("Attempting to use non-indexed clutter list with index.");
			return;
		}
		// An occupied direction slot rejects the add without any warning.
		if (indexedMode && stackedClutter[index] != null) {
			return;
		}
		if (!indexedMode && stackedClutter.Count >= MaxStackHeight) {
			return;
		}

		StackedClutterObject so = new StackedClutterObject();
		so.gameObject = obj;
		so.rotation = rot;
		so.offset = offset;
		if (indexedMode) {
			stackedClutter[index] = so; 
		} else {
			stackedClutter.Add(so);
		}

		// Cache the minimap properties for this object.
		ClutterProperties properties = obj.GetComponent<ClutterProperties>();
		if (properties != null) {
			showOnMap = properties.showOnMap;
			traversable = properties.traversable;
		}
		// A prefab without ClutterProperties fails on these two lines. The layer and minimap image
		// are taken from the most recent object added.
		layer = properties.layer;
		minimapImage = properties.minimapImage;
	}

	// The next item is allowed to be stacked on top of us.
	// Can be specified as an indexed operation (for objects on walls).
	public bool HasStackSpace(bool indexed, int l, int index = -1)
	{
		if (stackedClutter == null) {
			return false;
		}

		// Only objects with the same layer can share a cell. The default layer of -1 matches other
		// -1 objects.
		if (layer != l) {
			return false;
		}

		// If the object we're trying to add isn't using the same method
		// as we are, it doesn't fit.
		if (indexedMode) {
			// In indexed mode, only an indexed request for a free slot fits. The count and
			// stackability checks below do not apply.
			return indexed && stackedClutter[index] == null;
		} else if (!indexedMode && indexed) {
			return false;
		}
	
		// Check if the max height is met.
		if (stackedClutter.Count >= MaxStackHeight) {
			return false;
		}

		// Finally, check if we can actually stack on what's in this list.
		foreach(StackedClutterObject obj in stackedClutter) {
			GroundClutterProperties prop = obj.gameObject.GetComponent<GroundClutterProperties>();
			// For some reason, some clutter can't be stacked on.
			if (prop == null || prop.stackTop || !prop.stackable) {
				return false;
			}
		}

		return true;
	}

	// Spawn all stacked objects.
	// Pass coordinates for the top-most stacked object.
	public override GameObject Instantiate( float x, float y, float z ) {
		GameObject parent = null;
		if (stackedClutter != null) { 
			float heightOffset = 0.0f;
			// Null slots in indexed lists are skipped. Each stacked object's stackOffset raises
			// the base of every object after it.
			foreach (StackedClutterObject obj in stackedClutter) {
				if (obj == null) { continue; }
				parent = UnityEngine.Object.Instantiate( obj.gameObject,
				                                         new Vector3( x, y+heightOffset, z ) + obj.offset,
				                                         obj.rotation ) as GameObject;
		
				// Add the appropriate height offset for the next stacked object.
				GroundClutterProperties prop = obj.gameObject.GetComponent<GroundClutterProperties>();
				if (prop) {
					heightOffset += prop.stackOffset;
				}
			}
		}

		// This returns the last object instantiated, not the first one.
		return parent;
	}

}
