/*
 * Static grid helpers shared by the generators. Neighbour lookups substitute OutOfBounds or null
 * past the array edges. Pattern matching works over neighbour arrays. There are wall and bounds
 * tests and a check of whether a cell sits in a gap between obstacles. Conversions between map
 * cells and world positions use two world units per cell.
 */
using UnityEngine;

public class MapUtils {
	/// <summary>
	/// Indices into the eight-neighbour arrays, going round from N_TOP at z - 1, then N_TOPR at x +
	/// 1, z - 1.
	/// </summary>
	public static int N_TOP = 0;
	public static int N_TOPR = 1;
	public static int N_RIGHT = 2;
	public static int N_BOTTOMR = 3;
	public static int N_BOTTOM = 4;
	public static int N_BOTTOML = 5;
	public static int N_LEFT = 6;
	public static int N_TOPL = 7;

    /// <summary>
    /// Past the array edge a neighbour reads as OutOfBounds, which IsWall does not count as a wall.
    /// </summary>
    public static CellType[] MapNeighbours8(int x, int z, CellType[,] map) {
        int xdim = map.GetLength(0);
        int zdim = map.GetLength(1);
        CellType[] neighbours = new CellType[8];
        neighbours[N_TOP] = z > 0 ? map[x, z - 1] : CellType.OutOfBounds;
        neighbours[N_TOPR] = (z > 0 && x < xdim - 1) ? map[x + 1, z - 1] : CellType.OutOfBounds;
        neighbours[N_RIGHT] = x < xdim - 1 ? map[x + 1, z] : CellType.OutOfBounds;
        neighbours[N_BOTTOMR] = (z < zdim - 1 && x < xdim - 1) ? map[x + 1, z + 1] : CellType.OutOfBounds;
        neighbours[N_BOTTOM] = z < zdim - 1? map[x, z + 1] : CellType.OutOfBounds;
        neighbours[N_BOTTOML] = (z < zdim - 1 && x > 0) ? map[x - 1, z + 1] : CellType.OutOfBounds;
        neighbours[N_LEFT] = x > 0? map[x - 1, z] : CellType.OutOfBounds;
        neighbours[N_TOPL] = (z > 0 && x  > 0) ? map[x - 1, z - 1] : CellType.OutOfBounds;
        return neighbours;
    }

	/// <summary>
	/// Order is z - 1, x + 1, z + 1, x - 1, matching the even N_ indices of the eight-neighbour
	/// layout.
	/// </summary>
	public static CellType[] MapNeighbours4(int x, int z, CellType[,] map) {
		int xdim = map.GetLength(0);
		int zdim = map.GetLength(1);
		CellType[] neighbours = new CellType[4];
		neighbours[0] = z > 0 ? map[x, z - 1] : CellType.OutOfBounds;
		neighbours[1] = x < xdim - 1 ? map[x + 1, z] : CellType.OutOfBounds;
		neighbours[2] = z < zdim - 1 ? map[x, z + 1] : CellType.OutOfBounds;
		neighbours[3] = x > 0 ? map[x - 1, z] : CellType.OutOfBounds;
		return neighbours;
	}

	/// <summary>
	/// Same layout as MapNeighbours8 but over cell objects, with null past the edges.
	/// </summary>
	public static CellObject[] CellNeighbours8(int x, int z, CellObject[,] cells) {
		int xdim = cells.GetLength(0);
		int zdim = cells.GetLength(1);
		CellObject[] neighbours = new CellObject[8];

		neighbours[N_TOP] = z > 0 ? cells[x, z - 1] : null;
		neighbours[N_TOPR] = (z > 0 && x < xdim - 1) ? cells[x + 1, z - 1] : null;
		neighbours[N_RIGHT] = x < xdim - 1 ? cells[x + 1, z] : null;
		neighbours[N_BOTTOMR] = (z < zdim - 1 && x < xdim - 1) ? cells[x + 1, z + 1] : null;
		neighbours[N_BOTTOM] = z < zdim - 1? cells[x, z + 1] : null;
		neighbours[N_BOTTOML] = (z < zdim - 1 && x > 0) ? cells[x - 1, z + 1] : null;
		neighbours[N_LEFT] = x > 0? cells[x - 1, z] : null;
		neighbours[N_TOPL] = (z > 0 && x  > 0) ? cells[x - 1, z - 1] : null;
		return neighbours;
	}

	public static CellObject[] CellNeighbours4(int x, int z, CellObject[,] cells) {
		int xdim = cells.GetLength(0);
		int zdim = cells.GetLength(1);
		CellObject[] neighbours = new CellObject[4];
		neighbours[0] = z > 0 ? cells[x, z - 1] : null;
		neighbours[1] = x < xdim - 1 ? cells[x + 1, z] : null;
		neighbours[2] = z < zdim - 1 ? cells[x, z + 1] : null;
		neighbours[3] = x > 0 ? cells[x - 1, z] : null;
		return neighbours;
	}

	// Returns true if every value in values is not Unset, and is equal to the corresponding
	// neighbour
	public static bool NeighboursEqual(CellType[] neighbours, CellType[] values) {
		for (int i = 0; i < values.Length; i++) {
			if (values[i] != CellType.Unset && neighbours[i] != values[i]) {
				return false;
			}
		}
		return true;
	}

	// Values, array where 1 requires a wall, -1 disregards the value, anything else requires no wall
	public static bool NeighboursEqual(CellType[] neighbours, int[] values) {
		// Example: values {1, -1, 0} matches a wall at index 0, anything at index 1 and a non-wall
		// at index 2; OutOfBounds and Unset count as non-wall.
		for (int i = 0; i < values.Length; i++) {
			if (values[i] != -1) {
				if (values[i] == 1 && !IsWall(neighbours[i])) {
					return false;
				} else if (values[i] != 1 && IsWall(neighbours[i])) {
					return false;
				}
			}
		}
		return true;
	}

	public static bool IsWall(CellType type) {
		return type == CellType.Wall || type == CellType.OuterWall;
	}

	public static bool IsWall(CellObject cell) {
		// A null cell counts as not a wall.
		if (cell == null) {
			return false;
		} else {
			return IsWall(cell.Type);
		}
	}

	// Clutter-Wall Utilities
	public static bool IsClutterableWall(int x, int z, CellObject[,] cells, CellType[,] map) {
		// Positions off the array or marked OutOfBounds never count.
		if (OutOfBounds(x, z, cells, map)) {
			return false;
		}
		CellObject cell = cells[x, z];
		return IsWall(cell) && cell.AllowClutter;
	}

	public static bool OutOfBounds(int x, int z, CellObject[,] cells, CellType[,] map) {
		int xdim = cells.GetLength(0);
		int zdim = cells.GetLength(1);
		if (x < 0 || x >= xdim || z < 0 || z >= zdim) {
			return true;
		}
		return map[x, z] == CellType.OutOfBounds;
	}

	/// <summary>
	/// Checks whether cell (x, z) lies in a gap between obstacles. The blocks entries, in order,
	/// are the neighbours at (x-1,z+1), (x,z+1), (x+1,z+1), (x-1,z), (x+1,z), (x-1,z-1), (x,z-1)
	/// and (x+1,z-1). Each counts as blocking when it is off the grid, holds a wall, or has any
	/// non-null clutter entry.
	/// </summary>
	public static bool BlocksPassage(int x, int z, CellObject[,] cells, ClutterObject[,] clutter) {
		int xdim = cells.GetLength(0);
		int zdim = cells.GetLength(1);
		bool [] blocks = new bool [] {
			x-1 < 0 || z+1 >= zdim || IsWall(cells[x-1, z+1]) || clutter[x-1, z+1] != null,
			z + 1 >= zdim || IsWall(cells[x, z+1]) || clutter[x, z+1] != null,
			x+1 >= xdim || z+1 >= zdim || IsWall(cells[x+1, z+1]) || clutter[x+1, z+1] != null,
			x-1 < 0 || IsWall(cells[x-1, z]) || clutter[x-1, z] != null,
			x+1 >= xdim || IsWall(cells[x+1, z]) || clutter[x+1, z] != null,
			x-1 < 0 || z-1 < 0 || IsWall(cells[x-1, z-1]) || clutter[x-1, z-1] != null,
			z-1 < 0 || IsWall(cells[x, z-1]) || clutter[x, z-1] != null,
			x+1 >= xdim || z-1 < 0 || IsWall(cells[x+1, z-1]) || clutter[x+1, z-1] != null
		};
		// The first four tests each take one side that is open, here z + 1, and return true when
		// something blocks on both flanks of (x, z) beside it, here the left and right columns.
		if ((blocks[0] || blocks[3]) &&
			(blocks[2] || blocks[4]) &&
			!blocks[1]) {
			return true;
		}
		if ((blocks[2] || blocks[1]) &&
			(blocks[7] || blocks[6]) &&
			!blocks[4]) {
			return true;
		}
		if ((blocks[5] || blocks[3]) &&
			(blocks[7] || blocks[4]) &&
			!blocks[6]) {
			return true;
		}
		if ((blocks[5] || blocks[6]) &&
			(blocks[0] || blocks[1]) &&
			!blocks[3]) {
			return true;
		}
		// The last two tests take opposite diagonal corners that are both blocked, here (x-1,z+1)
		// and (x+1,z-1), while each route around the cell between them still has an open
		// neighbour.
		if (blocks[0] && blocks[7] &&
			(!blocks[1] || !blocks[4]) &&
			(!blocks[3] || !blocks[6])) {
			return true;
		}
		if (blocks[2] && blocks[5] &&
			(!blocks[1] || !blocks[3]) &&
			(!blocks[4] || !blocks[6])) {
			return true;
		}
		return false;
	}

	public static Vector3 MapToWorld(int x, int z) {
		// Example: cell (3, 4) maps to world (6, 0, 8).
		return new Vector3(x*2, 0, z*2);
	}

	public static Vector3 MapToWorld(Coordinate coord) {
		return MapToWorld(coord.x, coord.z);
	}

	public static Coordinate WorldToMap(float x, float z) {
		// Inverse of MapToWorld. Each cell m covers the world range (2m - 1, 2m + 1], so x = 2.0
		// and x = 3.0 give 1 while x = 3.01 gives 2.
		int mx = (int)System.Math.Ceiling((x - 1)/2);
		int mz = (int)System.Math.Ceiling((z - 1)/2);
		return new Coordinate(mx, mz);
	}
}
