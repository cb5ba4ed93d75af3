using UnityEngine;

public class BlockClutterGenerator : ClutterGenerator {

	/// <summary>
	/// This fills every free floor cell of the element with the first ground prefab, instead of
	/// placing clutter at random positions.
	/// </summary>
	public override void Generate(CellType[,] map, CellObject[,] cells, ClutterObject[,] clutter, Coordinate offset, TopologyElement element)
	{
		int w = element.Width;
		int h = element.Height;

		// Get actual coordinates, inclusive of offset for border area.
		int originX = element.Origin.x + offset.x;
		int originZ = element.Origin.z + offset.z;

		// Remove clutter from any doors.
		bool isRoom = element is TopologyRoom;
		if (isRoom) {
			foreach(Coordinate coord in (element as TopologyRoom).ClosedSet) {
				// Door cells in ClosedSet are marked with the shared sentinel, so every later
				// check skips them.
				clutter[coord.x+originX, coord.z+originZ] = ClutterObject.NullClutterObject;
			}
		}

		// Iterate over every cell of the element.
		for (int x=0; x<w; ++x) {
			for (int z=0; z<h; ++z) {
				int x2 = x+originX;
				int z2 = z+originZ;

				// The sentinel is compared by reference. It is the single static instance.
				if (clutter[x2,z2] == ClutterObject.NullClutterObject)
					continue;
				
				// Do nothing for wall cells and occupied clutter cells
				if (MapUtils.IsWall(cells[x2,z2]) || clutter[x2,z2]!=null)
					continue;

				// If we would block the path of the player, we want to move on.
				if (MapUtils.BlocksPassage(x2, z2, cells, clutter))
					continue;
				
				// Choose a ground clutter prefab - could easily change this in the future.
				GameObject prefab = groundClutterPrefabs[0];
				
				clutter[x2,z2] = new ClutterObject(prefab, Quaternion.identity, new Vector3(0, 0, 0));
			}
		}
	}
}
