using System.Collections.Generic;
using UnityEngine;

public class TopologyRoom : TopologyElement
{
	/// <summary>
	/// PathArray and GenerateHall add carved path cells and hall mouths here.
	/// </summary>
	List<Coordinate> openSet;		// List of coordinates to discount from further path iteration
	List<Coordinate> closedSet;		// List of coordinates signifying occupied space
	List<Coordinate> carveSet;		// List of coordinates for carving paths

	bool[] hallSides = new bool[4];			// whether each of the room sides has a hall or not
	// 0 - below, 1 - left, 2 - above, 3 - right

	TopologyRoom (Coordinate o, int w, int h)
	{
		origin = o;
		width = w;
		height = h;

		openSet = new List<Coordinate> ();
		closedSet = new List<Coordinate> ();

		carveSet = new List<Coordinate> ();

		carveSet.Add (new Coordinate (0, 0));
		carveSet.Add (new Coordinate (w - 1, h - 1));
	}

	public bool HasHallSpace
	{
		get { return !hallSides [0] || !hallSides [1] || !hallSides [2] || !hallSides [3]; }
	}

	public List<Coordinate> OpenSet
	{
		get { return openSet; }
	}

	public List<Coordinate> ClosedSet
	{
		get { return closedSet; }
	}

	/// <summary>
	/// A null hall makes the first room at (0, 0); otherwise the room is placed past the hall's
	/// free end, shifted by a random amount along the hall's width, and the hall is marked
	/// occupied.
	/// </summary>
	public static TopologyRoom GenerateRoom (int width, int height, TopologyHall hall)
	{
		if (hall == null) {
			return new TopologyRoom (new Coordinate (0, 0), width, height);
		}

		// Get free end of hall as origin of room
		Coordinate parentOrigin = hall.FreeOrigin;
		Coordinate hallEnd = hall.FreeOrigin;
		int cellSide = -1;
		if (hall.Direction) {
			// Requires width >= hall.Width so the room spans the whole hall mouth. With width 8
			// and hall width 3, the shift is 0 to 4.
			parentOrigin.x -= (int)(Random.value * (width - hall.Width));
			if (hall.OriginEmpty) {
				parentOrigin.z -= height;
				hallEnd.z -= 1;
				cellSide = 0;
			} else {
				parentOrigin.z += 1;
				hallEnd.z += 1;
				cellSide = 2;
			}
		} else {
			parentOrigin.z -= (int)(Random.value * (height - hall.Height));
			if (hall.OriginEmpty) {
				parentOrigin.x -= width;
				hallEnd.x -= 1;
				cellSide = 1;
			} else {
				parentOrigin.x += 1;
				hallEnd.x += 1;
				cellSide = 3;
			}
		}

		TopologyRoom room = new TopologyRoom (parentOrigin, width, height);
		room.hallSides [cellSide] = true;

		// From here hallEnd is relative to the room, which is the frame that openSet and carveSet
		// use.
		hallEnd.x -= parentOrigin.x;
		hallEnd.z -= parentOrigin.z;

		// Add cells near end of the hall to the open set
		if (hall.Direction) {
			for (int x = 0; x < hall.Width; x++) {
				room.openSet.Add (new Coordinate (hallEnd.x + x, hallEnd.z));
			}
		} else {
			for (int z = 0; z < hall.Height; z++) {
				room.openSet.Add (new Coordinate (hallEnd.x, hallEnd.z + z));
			}
		}

		hall.Occupied = true;

		room.carveSet.Add (hallEnd);

		return room;
	}

	/// <summary>
	/// Returns null once all four sides have halls. The loop that retries sides is reached only
	/// while one side is still free.
	/// </summary>
	public TopologyHall GenerateHall (int l, int w)
	{
		if (!HasHallSpace)
			return null;

		int hallW = w;
		int hallL = l;

		// find free room space
		int i = UnityEngine.Random.Range (0, 4);
		while (hallSides [i]) {
			i = UnityEngine.Random.Range (0, 4);
		}

		bool direction;
		bool originOcc;
		Coordinate coord;
		Coordinate origin;

		// Odd sides are left and right, so length and width swap and the hall runs along x.
		if (i % 2 != 0) {
			// Horizontal hall
			int temp = hallW;
			hallW = hallL;
			hallL = temp;

			// Random.Range with ints excludes the upper bound, so the hall fits inside the room's
			// side. This needs height > hallL.
			int z = Random.Range (0, height - hallL);
			origin = new Coordinate (0, z);

			coord = new Coordinate (this.origin.x - 1, z + this.origin.z);

			direction = false;
		} else {
			// Vertical hall
			int x = Random.Range (0, width - hallW);
			origin = new Coordinate (x, 0);
			coord = new Coordinate (x + this.origin.x, this.origin.z - 1);

			direction = true;
		}

		// Side 0 (below) and side 1 (left) are computed with the opposite offsets, so the hall's
		// origin end is the one touching this room.
		if (i < 2) {
			// Primarily below room - direction
			if (direction) {
				origin.z += height - 1;
				coord.z += height + 1;
			} else {
				origin.x += width - 1;
				coord.x += width + 1;
			}
			originOcc = true;
		} else {
			// Primarily left of room - anti-direction
			if (direction) {
				coord.z -= hallL - 1;
			} else {
				coord.x -= hallW - 1;
			}
			originOcc = false;
		}

		hallSides [i] = true;

		// Add cells near hall into open set
		if (direction) {
			for (int x = 0; x < hallW; x++) {
				openSet.Add (new Coordinate (origin.x + x, origin.z));
			}
		} else {
			for (int z = 0; z < hallL; z++) {
				openSet.Add (new Coordinate (origin.x, origin.z + z));
			}
		}

		TopologyHall hall = new TopologyHall (coord, hallW, hallL, direction, originOcc);

		carveSet.Add (origin);

		return hall;
	}

	/// <summary>
	/// The frame one cell outside the room becomes OuterWall and the inside becomes Wall, but only
	/// where no cell was set before. Carving comes later and opens the inside.
	/// </summary>
	public void FillArray (CellType[,] map, Coordinate offset)
	{
		int xp = origin.x + offset.x;
		int zp = origin.z + offset.z;

		// Fill empty cells as walls, pre-generation
		for (int x = 0; x < width + 2; x++) {
			for (int z = 0; z < height + 2; z++) {
				if (map [x + xp - 1, z + zp - 1] == CellType.Unset) {
					CellType val = CellType.Wall;

					// OuterWall positions
					if (x == 0 || z == 0 || x == width + 1 || z == height + 1) {
						val = CellType.OuterWall;
					}

					map [x + xp - 1, z + zp - 1] = val;
				}
			}
		}
	}

	/// <summary>
	/// Coordinates are relative to the room; every carved cell is also recorded as occupied in
	/// closedSet.
	/// </summary>
	public void CarveArray (CellType[,] map, Coordinate offset, int xs, int zs, int w, int h)
	{
		int xp = origin.x + offset.x;
		int zp = origin.z + offset.z;

		// room space from (xs, zs) to (w, h)
		for (int x = 0; x < w; x++) {
			for (int z = 0; z < h; z++) {
				Coordinate coord = new Coordinate (xs + x, zs + z);
				closedSet.Add (coord);

				map [xp + coord.x, zp + coord.z] = CellType.Empty;
			}
		}
	}

	public void PathArray (CellType[,] map, Coordinate offset)
	{
		int xp = origin.x + offset.x;
		int zp = origin.z + offset.z;

		// Clear out the direct path
		foreach (Coordinate c in openSet) {
			map [c.x + xp, c.z + zp] = CellType.Empty;
		}

		// Every pair in carveSet is joined, so n points carve n(n-1)/2 paths.
		for (int i = 0; i < carveSet.Count; i++) {
			for (int j = i + 1; j < carveSet.Count; j++) {
				Coordinate carvePos = carveSet [i];
				Coordinate target = carveSet [j];

				// randomly criss-cross between source and target
				int x = carvePos.x;
				int z = carvePos.z;
				map [x + xp, z + zp] = CellType.Empty;
				openSet.Add (new Coordinate (x, z));
				while (!(x == target.x && z == target.z)) {
					// Each step moves one axis toward the target, so the walk ends in exactly |dx|
					// + |dz| steps.
					if ((x != target.x) && Random.value > 0.5f) {
						x += x < target.x ? 1 : -1;
					} else if (z != target.z) {
						z += z < target.z ? 1 : -1;
					}
					map [x + xp, z + zp] = CellType.Empty;
					openSet.Add (new Coordinate (x, z));
				}
			}
		}
	}

	public void AddCarve (Coordinate coord)
	{
		carveSet.Add (coord);
	}

	/// <summary>
	/// Requires width and height &gt; 4 so that Random.Range(2, size - 2) has values. The loop
	/// keeps drawing until the point is at least 2 from both spawns and matches no carve point, and
	/// it runs forever if no such point exists.
	/// </summary>
	public Coordinate AddObjective (int xOffset, int zOffset)
	{
		Coordinate coord = new Coordinate (0, 0);
		Coordinate mapCoord = new Coordinate (0, 0);
		//Repeat until no other objectives lay too close
		bool repeat = false;
		do {
			repeat = false;

			//Generate new room relative coordinates for objective
			coord.x = Random.Range (2, width - 2);
			coord.z = Random.Range (2, height - 2);

			//Determine full map coordinates of objective
			mapCoord.x = coord.x + origin.x + xOffset;
			mapCoord.z = coord.z + origin.z + zOffset;

			//Check for proximity to spawns
			if (Map.Instance.PlayerSpawn.Distance (mapCoord) < 2 || Map.Instance.EnemySpawn.Distance (mapCoord) < 2) {
				repeat = true;
			} else {
				//Check for proximity to other objectives
				foreach (Coordinate c in carveSet) {
					if (c.Equals (coord)) {
						repeat = true;
						break;
					}
				}
			}
		} while(repeat);
		//End of repeat

		carveSet.Add (coord);
		closedSet.Add (coord);

		return mapCoord;
	}

	public override string ToString()
	{
		return "{" + origin.ToString () + ", w: " + width.ToString () + ", h: " + height.ToString () + "}";
	}
}
