/*
 * Builds, caches and frees a static set of meshes holding one triangle per cell of a width by
 * height grid. GetMeshes reuses the cache while the cell count is unchanged and every mesh still
 * exists, otherwise it rebuilds, splitting the triangles across several meshes.
 */
using System;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects {
	class Triangles {

		static int currentTris = 0;

		public Triangles (){}
		
		static Mesh[] meshes = null;

		static bool HasMeshes() {

			if (meshes == null)
				return false;

			for (int i=0; i<meshes.Length; i++) {
				if (null == meshes[i])
					return false;			
			}

			return true;
		}

		static void Cleanup ()
		{
			if (meshes == null)
				return;

			for (int i=0; i<meshes.Length; i++) {
				if (null != meshes[i]) {
					UnityEngine.Object.DestroyImmediate(meshes[i]);
					meshes[i] = null;
				}			
			}

			meshes = null;
		}

		static Mesh[] GetMeshes (int totalWidth, int totalHeight)
		{
			if (HasMeshes () && currentTris == totalWidth * totalHeight)
				return meshes;
        
			// 21666 triangles use 64998 vertices per mesh.
			int maxTrisPerMesh = 21666; 
			// number of tris is x , number of meshes is y

			int totalTris = totalWidth * totalHeight;
			currentTris = totalTris;
        
			// For a 200 by 150 grid, 30000 triangles give two meshes: 21666 and 8334.
			int meshCount = Mathf.CeilToInt (1.0f * totalTris / (1.0f * maxTrisPerMesh));

			meshes = new Mesh[meshCount];

			int tris = 0;
			int index = 0;
			for (tris = 0; tris < totalTris; ) {
				int meshTris = Mathf.FloorToInt (Mathf.Clamp(totalTris - tris, 0, maxTrisPerMesh));

				meshes [index] = GetMesh (meshTris, tris, totalWidth, totalHeight);
            
				index++;
				tris += maxTrisPerMesh;
			}
        	
			return meshes;
		}

		static Mesh GetMesh (int triCount, int triOffset, int totalWidth, int totalHeight)
		{
			Mesh mesh = new Mesh ();
			mesh.hideFlags = HideFlags.DontSave;

			// Each triangle is degenerate, with its three vertices all at the cell's position,
			// mapped from 0..1 to -1..1.
			Vector3[] verts = new Vector3[triCount * 3];
			Vector2[] uvs = new Vector2[triCount * 3];
			Vector2[] uv1s = new Vector2[triCount * 3];
			int[] tris = new int[triCount * 3];

			for (int i = 0; i < triCount; i++) {
				int i3 = i * 3;
				int idx = triOffset + i;

				// With width 200 and height 150, index 205 is column 5 and row 1, giving x 0.025
				// and y 1/150.
				float x = Mathf.Floor (idx % totalWidth) / totalWidth;
				float y = Mathf.Floor (idx / totalWidth) / totalHeight;

				Vector3 cell = new Vector3 (x * 2 - 1, y * 2 - 1, 1.0f);

				verts [i3] = verts [i3 + 1] = verts [i3 + 2] = cell;

				// These fixed corners are the only difference between a triangle's three vertices.
				uvs [i3] = new Vector2 (0.0f, 0.0f);
				uvs [i3 + 1] = new Vector2 (1.0f, 0.0f);
				uvs [i3 + 2] = new Vector2 (0.0f, 1.0f);

				uv1s [i3] = uv1s [i3 + 1] = uv1s [i3 + 2] = new Vector2 (x, y);

				tris [i3] = i3;
				tris [i3 + 1] = i3 + 1;
				tris [i3 + 2] = i3 + 2;
			}

			mesh.vertices = verts;
			mesh.triangles = tris;
			mesh.uv = uvs;
			mesh.uv2 = uv1s;
        
			return mesh;
		}
    }
}
