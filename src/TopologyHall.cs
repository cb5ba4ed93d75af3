/*
 * A rectangular hall on the level grid that tracks which of its two ends joins a room. FreeOrigin
 * gives the open end's cell for attaching a new room. FillArray writes the hall's floor and walls
 * into a shared cell map.
 */
using UnityEngine;

public class TopologyHall : TopologyElement
{
	bool direction;	// true for vertically facing hall, false for horizontally facing hall
	bool originOcc;	// origin occupied
	bool antiOcc;	// far end occupied

	public TopologyHall (Coordinate o, int w, int h, bool d, bool occ)
	{
		origin = o;
		width = w;
		height = h;

		direction = d;

		originOcc = occ;
		// A new hall starts with exactly one end attached.
		antiOcc = !originOcc;
	}

	public Coordinate FreeOrigin
	{
		get {
			// When the origin end is attached, the free end is the last cell along the axis: a
			// vertical hall at (4,10) with height 5 gives (4,14).
			if (originOcc) {
				int x = origin.x;
				int z = origin.z;
				if (direction) z += height - 1;
				else x += width - 1;
				return new Coordinate (x, z);
			} else return new Coordinate (origin.x, origin.z);
		}
	}

	public bool Direction
	{
		get { return direction; }
	}

	public bool OriginEmpty
	{
		get { return !originOcc; }
	}

	public bool Occupied
	{
		// Reads true only when both ends are attached. Setting it writes the same value to both
		// ends.
		get { return originOcc && antiOcc; }
		set { originOcc = value; antiOcc = value; }
	}

	public void FillArray (CellType[,] map, Coordinate offset)
	{
		int xp = origin.x + offset.x;
		int zp = origin.z + offset.z;
		if (direction) {
			for (int z = zp; z != zp + height; z++) {
				// Side walls only claim Unset cells, so cells already written by neighbouring
				// elements are kept.
				if (map [xp - 1, z] == CellType.Unset) map [xp - 1, z] = CellType.OuterWall;
				if (map [xp + width, z] == CellType.Unset) map [xp + width, z] = CellType.OuterWall;
				for (int x = 0; x < width; x++) {
					map [xp + x, z] = CellType.Empty;
				}
			}

			// An unattached end turns its own edge row of the hall into outer wall, sealing it.
			if (!originOcc) {
				for (int x = 0; x < width; x++) {
					map [xp + x, zp] = CellType.OuterWall;
				}
			}
			if (!antiOcc) {
				for (int x = 0; x < width; x++) {
					map [xp + x, zp + height - 1] = CellType.OuterWall;
				}
			}
		} else {
			// Mirrors the vertical case with x and z swapped.
			for (int x = xp; x != xp + width; x++) {
				if (map [x, zp - 1] == CellType.Unset) map [x, zp - 1] = CellType.OuterWall;
				if (map [x, zp + height] == CellType.Unset) map [x, zp + height] = CellType.OuterWall;
				for (int z = 0; z < height; z++) {
					map [x, zp + z] = CellType.Empty;
				}
			}

			if (!originOcc) {
				for (int z = 0; z < height; z++) {
					map [xp, zp + z] = CellType.OuterWall;
				}
			}
			if (!antiOcc) {
				for (int z = 0; z < height; z++) {
					map [xp + width - 1, zp + z] = CellType.OuterWall;
				}
			}
		}
	}

	public override string ToString()
	{
		return "{" + origin.ToString () + ", w: " + width.ToString () + ", h: " + height.ToString () + ", d: " + direction.ToString () + "}";
	}
}
