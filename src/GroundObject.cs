using UnityEngine;

// Represents the floor, which is a seperate prefab in order to allow
// exact-match scaling for any map size.
public class GroundObject : MapObject {
	
	private Vector3 position;
	private Vector3 scale;

	public GroundObject( GameObject obj, Vector3 pos, Vector3 scl ) 
		: base( obj, Quaternion.identity ) {
		position = pos;
		scale = scl;
	}
	
	// Accounts for constant scaling when instantiating the ground.
	public GameObject Instantiate() {
		GameObject parent = base.Instantiate( position.x, position.y, position.z );
		if (parent != null) {
			parent.transform.localScale = scale;
		}

		return parent;
		
	}

}
