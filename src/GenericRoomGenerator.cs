/*
 * Carves a room's interior into the shared map grid in three passes. A growth pass opens
 * dead-end-shaped cells outward from the room's open set. An expansion pass clears small random
 * clusters. A cleanup pass sometimes removes walls whose eight neighbours are all empty. Inside
 * the passes, coordinates are room-local and are shifted by the room origin plus the map offset
 * only when the map is read or written.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenericRoomGenerator : RoomGenerator {

	/// <summary>
	/// Number of expansion seeds as a fraction of the room's cell count; 0.1 in a 10 by 10 room
	/// gives (int)(0.1 * 100) = 10 seeds.
	/// </summary>
	public float expansionPercentage;
	/// <summary>
	/// Chance that a wall whose eight neighbours are all empty is removed.
	/// </summary>
	public float eliminationPercentage;

	/// <summary>
	/// Created in Awake, so Generate depends on Awake having run first.
	/// </summary>
	private Coordinate[] sampleOffsets;

	void Awake() {
		this.sampleOffsets = new Coordinate[4];
		this.sampleOffsets[0] = new Coordinate(-1, 0);
		this.sampleOffsets[1] = new Coordinate(1, 0);
		this.sampleOffsets[2] = new Coordinate(0, -1);
		this.sampleOffsets[3] = new Coordinate(0, 1);
	}

	public override void Generate (CellType[,] map, Coordinate offset, TopologyRoom room) {
		int w = room.Width;
		int h = room.Height;
		int dim = w * h;
		// Map offset in generation
		int mapx = room.Origin.x + offset.x;
		int mapz = room.Origin.z + offset.z;
		// Algorithm state
		List<Coordinate> open = new List<Coordinate>();
		foreach (Coordinate c in room.OpenSet) {
			open.Add(new Coordinate(c.x, c.z));
		}
		List<Coordinate> closed = new List<Coordinate>();
		foreach (Coordinate c in room.ClosedSet) {
			closed.Add(new Coordinate(c.x, c.z));
		}
		// Cellular automata...
		while (closed.Count != dim && open.Count != 0) {
			int openindex = Random.Range(0, open.Count);
			Coordinate current = open[openindex];
			int wallcount = 0;
			for (int i = 0; i < this.sampleOffsets.Length; i++) {
				Coordinate sample = this.sampleOffsets[i];
				int sampleX = current.x + sample.x;
				int sampleZ = current.z + sample.z;
				// Neighbours outside the room count as wall, so an edge cell starts with at least
				// one wall side before the map is read.
				CellType type = CellType.Wall;
				if (sampleX >= 0 && sampleX < w && sampleZ >= 0 && sampleZ < h) {
					type = map[mapx + sampleX, mapz + sampleZ];
				}
				if (MapUtils.IsWall(type)) {
					wallcount++;
				}
			}
			// Exactly three wall sides means the cell touches open space on one side only, so
			// clearing it extends a corridor without joining two open areas; its unvisited in-room
			// neighbours then become candidates.
			if (wallcount == 3) {
				map[mapx + current.x, mapz + current.z] = CellType.Empty;
				Coordinate next = new Coordinate(current.x - 1, current.z);
				if (current.x - 1 >= 0 && !closed.Contains(next) && !open.Contains(next)) {
					open.Add(next);
				}
				next = new Coordinate(current.x + 1, current.z);
				if (current.x + 1 < w && !closed.Contains(next) && !open.Contains(next)) {
					open.Add(next);
				}
				next = new Coordinate(current.x, current.z - 1);
				if (current.z - 1 >= 0 && !closed.Contains(next) && !open.Contains(next)) {
					open.Add(next);
				}
				next = new Coordinate(current.x, current.z + 1);
				if (current.z + 1 < h && !closed.Contains(next) && !open.Contains(next)) {
					open.Add(next);
				}
			}
			closed.Add(current);
			open.RemoveAt(openindex);
		}
		for (int i = 0; i < (int)(this.expansionPercentage * dim); i++) {
			int sx = UnityEngine.Random.Range(0, w);
			int sz = UnityEngine.Random.Range(0, h);
			map[mapx + sx, mapz + sz] = CellType.Empty;
			// Each in-room 4-neighbour of the seed is also cleared with probability one half.
			if (sx - 1 >= 0 && UnityEngine.Random.value > 0.5f) {
				map[mapx + sx - 1, mapz + sz] = CellType.Empty;
			}
			if (sx + 1 < w && UnityEngine.Random.value > 0.5f) {
				map[mapx + sx + 1, mapz + sz] = CellType.Empty;
			}
			if (sz - 1 >= 0 && UnityEngine.Random.value > 0.5f) {
				map[mapx + sx, mapz + sz - 1] = CellType.Empty;
			}
			if (sz + 1 < h && UnityEngine.Random.value > 0.5f) {
				map[mapx + sx, mapz + sz + 1] = CellType.Empty;
			}
		}
		for (int z = 0; z < h; z++) {
			for (int x = 0; x < w; x++) {
				// MapNeighbours8 reads the whole map, so cells just outside the room count too; at
				// the map edge the OutOfBounds default keeps allempty false.
				if (map[mapx + x, mapz + z] == CellType.Wall) {
					CellType [] neighbours = MapUtils.MapNeighbours8(mapx + x, mapz + z, map);
					bool allempty = true;
					for (int i = 0; i < 8; i++) {
						if (neighbours[i] != CellType.Empty) {
							allempty = false;
							break;
						}
					}
					if (allempty && UnityEngine.Random.value < this.eliminationPercentage) {
						map[mapx + x, mapz + z] = CellType.Empty;
					}
				}
			}
		}
	}
}
