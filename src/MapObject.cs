/*
 * Wraps a prefab and rotation so grid code can place it later; Instantiate clones it at a world
 * position, or returns null when no prefab is set.
 */
using UnityEngine;

public abstract class MapObject {
	protected GameObject gameObject;
	protected Quaternion rotation;
	public MapObject(GameObject obj, Quaternion rot) {
		this.gameObject = obj;
		this.rotation = rot;
	}

	public Quaternion Rotation {
		get {
			return this.rotation;
		}
	}

	public virtual GameObject Instantiate(float x, float y, float z) {
		if (this.gameObject != null) {
			return GameObject.Instantiate(gameObject, new Vector3(x, y, z), rotation) as GameObject;
		} else {
			return null;
		}
	}
}
