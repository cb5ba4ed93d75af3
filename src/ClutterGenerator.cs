using System;
using UnityEngine;

public class ClutterGenerator : MonoBehaviour {
	
	// Scale (>0.0 and <1.0) determining how many clutter
	// objects of each type we place on the map.
	public float coarseClutterScale;

	public float groundClutterProbability;
	public float wallClutterProbability;

	public GameObject[] groundClutterPrefabs;
	public GameObject[] wallClutterPrefabs;

	private GroundClutterProperties[] groundClutterProperties;
	private WallClutterProperties[] wallClutterProperties;

	private float totalGroundWeight;
	private float totalWallWeight;
	
	/// <summary>
	/// The weights are summed once here. Generate must not run before Start, or the totals stay 0
	/// and the arrays stay null.
	/// </summary>
	private void Start()
	{
		totalGroundWeight = 0.0f;
		totalWallWeight = 0.0f;

		// Retrieve all the properties objects on the clutter prefab objects
		groundClutterProperties = new GroundClutterProperties[groundClutterPrefabs.Length];
		wallClutterProperties = new WallClutterProperties[wallClutterPrefabs.Length];

		for(int i=0; i<groundClutterPrefabs.Length; ++i)
		{
			GameObject prefab = groundClutterPrefabs[i];
			// Each ground prefab needs a GroundClutterProperties component, and each wall prefab
			// needs a WallClutterProperties component.
			groundClutterProperties[i] = prefab.GetComponent<GroundClutterProperties>();
			totalGroundWeight += groundClutterProperties[i].weight;
		}
		
		for(int i=0; i<wallClutterPrefabs.Length; ++i)
		{
			GameObject prefab = wallClutterPrefabs[i];
			wallClutterProperties[i] = prefab.GetComponent<WallClutterProperties>();
			totalWallWeight += wallClutterProperties[i].weight;
		}
	}

	// Consider x/z plane directions when generating wall clutter.
	private static int[,] neighbourOffsets = new int[,]{
		{0,-1},
		{1,0},
		{0,1},
		{-1,0}
	};

	// Corresponding rotations to have wall objects facing inwards.
	private static float[] neighbourRotations = new float[]{
		180f,
		90f,
		0f,
		270f
	};

	// Place clutter objects on the leftover map (mostly away from doors and corridors).
	// Called by MapGenerator.
	public virtual void Generate(CellType[,] map, CellObject[,] cells, ClutterObject[,] clutter, Coordinate offset, TopologyElement element)
	{
		int w = element.Width;
		int h = element.Height;
		// Number of potential cells we have to populate (the Generate
		// method itself determines how many clutter objects to actually
		// place).
		int coarseCellCount = w*h;

		// Get actual coordinates, inclusive of offset for border area.
		int originX = element.Origin.x + offset.x;
		int originZ = element.Origin.z + offset.z;

		// Remove clutter from any doors.
		bool isRoom = element is TopologyRoom;
		if (isRoom) {
			foreach(Coordinate coord in (element as TopologyRoom).ClosedSet) {
				clutter[coord.x+originX, coord.z+originZ] = ClutterObject.NullClutterObject;
			}
		}

		// Try a number of random positions scaled by the element's size.
		for (int n=0; n<coarseCellCount * coarseClutterScale; ++n) {
			// If we're inside a room, don't expand our search.
			int offsetBottom = -1;
			int offsetTop = 1;
			if (!isRoom)
			{
				offsetBottom = offsetTop = 0;
			}
				
			// Choose a random room cell with +/-1 widening due to walls
			int x = UnityEngine.Random.Range(offsetBottom, w+offsetTop) + originX;
			// Now a random height with +/-1 widening (allows clutter in front
			// of doors).
			int z = UnityEngine.Random.Range(offsetBottom, h+offsetTop) + originZ;


			if (clutter[x,z] == ClutterObject.NullClutterObject)
				continue;
			CellObject chosenCell = cells[x,z];
		
			// Conditionally select ground or wall clutter.
			// Allow these to overlap (i.e. 1 wall spot, 1 ground spot).
			if (chosenCell == null || chosenCell.AllowClutter) {
				ClutterObject cell = null;

				float height = 0.0f;
				if (chosenCell != null && MapUtils.IsWall(chosenCell)) {
					height = chosenCell.Height();
				}

				// A wall cell can receive wall clutter and then ground clutter in the same
				// attempt. The ground pass stacks onto the object just placed, or is rejected.
				if (MapUtils.IsWall(chosenCell) && UnityEngine.Random.value < wallClutterProbability) {
					cell = WallClutter(map, cells, clutter, height, x, z, isRoom);
					if (cell != null) {
						clutter[x,z] = cell;
					}
				}

				if (UnityEngine.Random.value < groundClutterProbability) {
					cell = GroundClutter(cells, clutter, height, x, z);
					if (cell != null) {
						clutter[x,z] = cell;
					}
				}
			}

		}

	}

	// Get a ground clutter object at the given coordinates, standing at the given ground height.
	private ClutterObject GroundClutter(CellObject[,] cells, ClutterObject[,] clutter, float height, int x, int z)
	{
		int index = RandomGroundIndex();
		GameObject prefab = groundClutterPrefabs[index];
		GroundClutterProperties prop = groundClutterProperties[index];

		// Check we don't spawn too close to the player / enemy.
		if (!SpawnCheck(x, z, prop.spawnDistance)) {
			return null;
		}

		float rotation = 0.0f;
		if (!prop.fixedRotation) {
			rotation = UnityEngine.Random.Range(0.0f, 360.0f);
		}
		Quaternion rot = Quaternion.Euler(0, rotation, 0);
	
		// If the height doesn't fit, don't place here.
		if (prop.minimumHeight > height ||
			prop.maximumHeight < height) {
			return null;
		}

		Vector3 offset = new Vector3( 0, height, 0 );

		// Check for existing ground clutter in this cell.
		if (clutter[x,z] != null) {
			// If stackable, attempt to create a stack here, and if successful, we're done.
			if (clutter[x,z].HasStackSpace( false, prop.layer ) && prop.stackable) {
				clutter[x,z].AddObject( prefab, rot, offset );
			}

			return null;
		}
	
		// If spawning here would cut off a passage, skip this spot.
		if (MapUtils.BlocksPassage(x,z,cells,clutter)) {
			return null;
		}

		// If needed, check that no walls are adjacent as well.
		if (prop.isolate && height < 0.1f) {
			CellObject[] neighbours = MapUtils.CellNeighbours8(x,z,cells);
			for (int i=0; i<8; ++i) {
				if (MapUtils.IsWall(neighbours[i])) {
					return null;
				}
			}
		}
	
		return new ClutterObject( prefab, rot, offset );
	}

	// Get a wall clutter object to spawn at the given coordinates. The first four arguments are used for determining
	// where the object can fit, the fifth and sixth for determining spawn location, and the last indicates whether
	// we are actually inside a room (or a hallway).
	private ClutterObject WallClutter(CellType[,] map, CellObject[,] cells, ClutterObject[,] clutter, float height, int x, int z, bool room)
	{
		int index = RandomWallIndex();
		GameObject prefab = wallClutterPrefabs[index];
		WallClutterProperties prop = wallClutterProperties[index];

		// Check we don't spawn too close to the player / enemy.
		if (!SpawnCheck(x, z, prop.spawnDistance)) {
			return null;
		}

		// Check that the object's minimum height fits.
		if (prop.minimumHeight > height || (!room && !prop.placeInHall)) {
			return null;
		}

		CellObject[] neighbours = MapUtils.CellNeighbours4(x,z,cells);

		// Get random direction to attempt this spawn.
		int neighbourDirection = UnityEngine.Random.Range(0,4);
		int propx = x + neighbourOffsets[neighbourDirection,0];
		int propz = z + neighbourOffsets[neighbourDirection,1];

		// Ensure that the clutter isn't next to the map boundary.
		if (MapUtils.OutOfBounds(propx,propz,cells,map)) {
			return null;
		}

		// Calculate any minimum y (height) value due to adjacent walls. Also calculate the maximum y. This accounts
		// for a scenario where the direct adjacent cell is lower (e.g. a door here, but a window next to it).
		float minY = prop.minimumY;
		// The 0.1 margin keeps the upper limit just below the top of the wall.
		float maxY = Mathf.Min(height - 0.1f, prop.maximumY);

		// Check for a bridging gap in a wall, and only place if this object would actually bridge - i.e. not stick
		// out the other side. We do not check that we're spawning above a free space on the tile in front of the gap.
		int[] gaps = prop.gapBridge;
		// gapBridge has one entry per direction, taken relative to the chosen direction. A 0 skips
		// that direction. A value n greater than 0 checks n-1 cells and then requires a
		// clutterable wall.
		if (gaps.Length > 0) {
			if (gaps.Length != 3) {
				Debug.LogWarning("Invalid gapBridge length - must be 0 or 3");
				return null;
			}

			// Iterate through each lookahead check and check whether the object will fit.
			int gapDirection = (neighbourDirection+3)%4;
			Mesh mesh = prefab.GetComponent<MeshFilter>().sharedMesh;
			if (mesh == null) { return null; }

			for (int i=0; i<gaps.Length; ++i) {
				// If we're not allowed to reach this gap offset, proceed to next gap.
				if (gaps[i] > 0) {
					int checkx = propx + neighbourOffsets[gapDirection,0];
					int checkz = propz + neighbourOffsets[gapDirection,1];
					// Check walls before the gap - we need to be able to place on top of them.
					// (empty space before the gap and after is ok).
					if (gaps[i] > 1) {
						for (int j=1; j<gaps[i]; ++j) {
							// Check that we are in-bounds for the map.
							if (MapUtils.OutOfBounds(checkx,checkz, cells, map)) {
								return null;
							}

							// If we are a wall, check that we can fit on top of the wall.
							if (MapUtils.IsWall(cells[checkx,checkz])) {
								CellObject wall = cells[checkx,checkz];

								// The extra 0.2 adds headroom above a wall that is being bridged
								// over.
								float minHeight = wall.Height() + mesh.bounds.size.y*0.5f + 0.2f;
								if (wall == null || minHeight > maxY) {
									return null;
								}
								minY = UnityEngine.Mathf.Max(minY, minHeight);
							}

							// Consider next cell over.
							checkx += neighbourOffsets[gapDirection,0];
							checkz += neighbourOffsets[gapDirection,1];
						}
					}

					// Check that we do have a wall and that it is a clutterable one.
					if (!MapUtils.IsClutterableWall(checkx,checkz,cells,map)) {
						return null;
					}

					// Check that this position on the wall doesn't conflict with another object.
					if (clutter[checkx,checkz] != null && !clutter[checkx,checkz].HasStackSpace( true, prop.layer, (neighbourDirection+2)%4 )) {
						return null;
					}

					// Finally, constrain the max y by finding the gap's wall height.
					// We also subtract the half height of the wall clutter;
					maxY = Mathf.Min(maxY, cells[checkx,checkz].Height()-mesh.bounds.size.y*0.5f);
				}
				gapDirection = (gapDirection+1)%4;
			}
		}
	
		// If the cell is not a wall, and not empty, don't place here.
		// Walls are allowed to have clutter to allow as much coverage
		// as possible, but this might need to change in the future.
		// Also, only place wall clutter next to a wall. We don't consider
		// non-room areas as an alternative (for now).
		if (MapUtils.IsWall(neighbours[neighbourDirection])) {
			CellObject wall = neighbours[neighbourDirection];

			// Add half of the wall clutter's height to the minimum.
			Mesh mesh = prefab.GetComponent<MeshFilter>().sharedMesh;
			if (mesh == null) { return null; }
			float minHeight = wall.Height() + mesh.bounds.size.y*0.5f;
			if (wall == null || minHeight > maxY) {
				return null;
			}
			minY = UnityEngine.Mathf.Max(minY, minHeight);
		} 

		float rotation = 0.0f;
		if (!prop.fixedRotation) {
			rotation = UnityEngine.Random.Range(0.0f, 360.0f);
		}

		// If the height doesn't fit, don't place here.
		if (minY > maxY) {
			return null;
		}

		// The wall tilt goes into z, and neighbourRotations turns the object to face the chosen
		// direction.
		Quaternion rot = Quaternion.Euler(0, neighbourRotations[neighbourDirection], rotation);
		// The horizontal offset is one whole cell toward the neighbour, and the height is random
		// in [minY, maxY].
		Vector3 offset = new Vector3(neighbourOffsets[neighbourDirection,0], UnityEngine.Random.Range(minY, maxY), neighbourOffsets[neighbourDirection,1]);

		// Check for existing wall clutter in this cell.
		if (clutter[x,z] != null) {
			// If stackable, attempt to create a stack here, and if successful, we're done.
			if (clutter[x,z].HasStackSpace( true, prop.layer, neighbourDirection )) {
				clutter[x,z].AddObject( prefab, rot, offset, neighbourDirection );
			}

			return null;
		}

		return new ClutterObject( prefab, rot, offset, neighbourDirection );
	}

	// Get a random index from the list of ground clutter prefabs.
	protected int RandomGroundIndex()
	{
		float random = UnityEngine.Random.value;
		float current = 0.0f;
		for (int i=0; i<groundClutterProperties.Length; ++i)
		{
			// This is a cumulative normalized weight. For example, weights {1, 3} with a roll of
			// 0.3 give 0.25 and then 1.0, which picks index 1. The fallback to 0 covers rounding
			// left over after the final sum.
			current += groundClutterProperties[i].weight / totalGroundWeight;
			if (random < current)
			{
				return i;
			}
		}

		return 0;
	}

	// Get a random index from the list of wall clutter prefabs.
	protected int RandomWallIndex()
	{
		float random = UnityEngine.Random.value;
		float current = 0.0f;
		for (int i=0; i<wallClutterProperties.Length; ++i)
		{
			current += wallClutterProperties[i].weight / totalWallWeight;
			if (random < current)
			{
				return i;
			}
		}                       
		
		return 0;
	}

	// Return true if we're not too close to the player / enemy spawn points.
	protected bool SpawnCheck(int x, int z, float spawnDistance) {
		// A value of 0 or below turns off the spawn-distance check. The default is -1.
		if (spawnDistance <= 0.0f) { return true; }
		// Spawn points are stored in map coordinates, border offset included, like x and z.
		if (SingletonBehavior<Map>.Instance.PlayerSpawn.Distance(x, z) < spawnDistance ||
		    SingletonBehavior<Map>.Instance.EnemySpawn.Distance(x, z) < spawnDistance) {
			return false;
		}

		return true;
	}
}
