/*
 * Holds one placed wall cell: the prefab and rotation kept by the base MapObject, plus its clutter
 * permission, cell type and minimap texture, all fixed at construction.
 */
using System;
using UnityEngine;

public class CellObject : MapObject {

	private bool allowClutter;
	private CellType cellType;
	private Texture2D minimapImage;

	public CellObject( GameObject obj, Quaternion rot, bool clutter, CellType type, Texture2D image )
		: base( obj, rot ) {
		allowClutter = clutter;
		cellType = type;
		minimapImage = image;
	}

	public bool AllowClutter {
		get { return allowClutter; }
	}

	public CellType Type {
		get { return cellType; }
	}

	public Texture2D MinimapImage {
		get { return minimapImage; }
	}

	/// <summary>
	/// Reports the shared mesh's unscaled vertical extent, or 0 when there is no object or no mesh.
	/// </summary>
	public float Height() {
		if (gameObject == null) { return 0.0f; }

		Mesh mesh = gameObject.GetComponent<MeshFilter>().sharedMesh;
		if (mesh) {
			return mesh.bounds.size.y;
		}

		return 0.0f;
	}
}
