/*
 * Owns the level grid for the scene. Awake seeds Unity's random generator and builds the topology.
 * Start then runs a fixed pipeline: it places spawns and objectives, fills walls per room and
 * hall, picks cell and clutter prefabs, and instantiates them. Only after that does it set
 * mapReady and register the map area as a metric. Every grid is indexed [x, z] in map space, which
 * is topology space shifted by mapOffset. Each step reads arrays written by the steps before it,
 * so the order in Start must be kept.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : SingletonBehavior<Map>, MetricSource {
	public float cellSize;
	public TopologyGenerator topologyGen;
	public RoomGenerator roomGen;
	public CellGenerator cellGen;
	public ClutterGenerator clutterGen;
	public GameObject groundObject;
	public int seed;
	private int mapWidth;
	private int mapHeight;
	private Coordinate mapOffset;
	private Coordinate playerSpawn;
	private Coordinate enemySpawn;
	private Topology mapTopology;
	private CellType [,] mapWalls;
	private CellObject [,] mapCellPrefabs;
	private ClutterObject [,] mapClutterPrefabs;
	private GameObject [,] mapCells;
	private List<GroundObject> groundCellPrefabs;

	// Navigation
	private bool [,] traversability;

	// Misc
	private List<Coordinate> objectiveLocations = new List<Coordinate>();
	public bool mapReady { get; private set; }
	private List<GameObject> objectives = new List<GameObject>();

	// Awake is called when the script instance is being loaded
	protected override void Awake() {
		base.Awake();
		// A nonzero seed makes the level reproducible; zero draws a fresh seed and logs it so the
		// same level can be rebuilt by entering that value.
		if (seed != 0) {
			Random.seed = seed;
		} else {
			Random.seed = Random.Range(int.MinValue, int.MaxValue);
			Debug.Log("Map seed: " + Random.seed);
		}
		NavMesh.avoidancePredictionTime = 4.0f;
		mapReady = false;
		GenerateTopology();
	}
    
	// Use this for initialization
	void Start () {
		// Spawns and objectives are recorded on the rooms before GenerateWalls; cells need the
		// finished walls, clutter needs the cells, and ApplyMap needs all three.
		GenerateSpawns();
		ApplyObjectives();
		GenerateWalls();
		GenerateCells();
		GenerateClutter();
		ApplyMap();
		SingletonBehavior<SpawnController>.Instance.InitialSpawn();
		mapReady = true;
		SingletonBehavior<MetricTracker>.Instance.Register(this, MetricType.Map, mapHeight*mapWidth, mapHeight*mapWidth, -1);
	}

	public float CellSize {
		get {
			return cellSize;
		}
	}

	public int Width {
		get {
			return mapWidth;
		}
	}

	public float WidthWorld {
		get {
			return mapWidth * cellSize;
		}
	}

	public int Height {
		get {
			return mapHeight;
		}
	}

	public float HeightWorld {
		get {
			return mapHeight * cellSize;
		}
	}

	public Coordinate MapOffset {
		get {
			return mapOffset;
		}
	}

	public List<Coordinate> ObjectiveLocations {
		get {
			return objectiveLocations;
		}
	}

	public List<GameObject> Objectives {
		get {
			return objectives;
		}
	}

	public CellType [,] Walls {
		get {
			return mapWalls;
		}
	}

	public CellObject [,] Cells {
		get {
			return mapCellPrefabs;
		}
	}

	public ClutterObject [,] Clutter {
		get {
			return mapClutterPrefabs;
		}
	}

	public Coordinate PlayerSpawn {
		get {
			return playerSpawn;
		}
	}

	public Coordinate EnemySpawn {
		get {
			return enemySpawn;
		}
	}

	/// <summary>
	/// Built on the first call and cached. A cell is passable only if its wall type is Empty and it
	/// either has no clutter or its clutter reports Traversable; NullClutterObject counts as no
	/// clutter. It must not be called before GenerateClutter, and later changes to walls or clutter
	/// are not reflected in the cached grid.
	/// </summary>
	public bool [,] Traversability() {
		if (traversability == null) {
			traversability = new bool[mapWidth, mapHeight];
			for (int x = 0; x < mapWidth; x++) {
				for (int z = 0; z < mapHeight; z++) {
					traversability[x, z] = false;
					if (mapWalls[x, z] == CellType.Empty) {
						traversability[x, z] = true;
						if (mapClutterPrefabs[x, z] != null && mapClutterPrefabs[x, z] != ClutterObject.NullClutterObject) {
							traversability[x, z] = mapClutterPrefabs[x, z].Traversable;
						}
					}
				}
			}
		}
		return traversability;
	}

	/// <summary>
	/// Draws a minimap silhouette. Each map cell becomes cell by cell pixels inside a border on
	/// every side. Everything starts transparent, and each room and hall is filled with fillColor,
	/// including a one-cell margin.
	/// </summary>
	public Texture2D MapTexture(int cell, int border, Color fillColor) {
		int width = mapWidth * cell + border * 2;
		int height = mapHeight * cell + border * 2;
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				texture.SetPixel(i, j, Color.clear);
			}
		}
		List<TopologyRoom> rooms = mapTopology.Rooms;
		List<TopologyHall> halls = mapTopology.Halls;
		foreach (TopologyRoom r in rooms) {
			int bx = (r.Origin.x + mapOffset.x) * cell + border;
			int bz = (r.Origin.z + mapOffset.z) * cell + border;
			// The range starts one cell before the origin and ends one cell past the far edge; a
			// room 3 wide with cell 4 covers x from -4 to 15, which is 20 pixels or five cells.
			for (int x = -cell; x < (r.Width + 1)*cell; x++) {
				for (int z = -cell; z < (r.Height + 1)*cell; z++) {
					texture.SetPixel(x + bx, z + bz, fillColor);
				}
			}
		}
		foreach (TopologyHall r in halls) {
			int bx = (r.Origin.x + mapOffset.x) * cell + border;
			int bz = (r.Origin.z + mapOffset.z) * cell + border;
			for (int x = -cell; x < (r.Width + 1)*cell; x++) {
				for (int z = -cell; z < (r.Height + 1)*cell; z++) {
					texture.SetPixel(x + bx, z + bz, fillColor);
				}
			}
		}
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// Colour key: gray Wall, red Unset, blue OutOfBounds, green passable Empty, yellow Empty
	/// blocked by clutter, black any other type; the background is red.
	/// </summary>
	public Texture2D MapDebugTexture(int cell, int border) {
		int width = mapWidth * cell + border * 2;
		int height = mapHeight * cell + border * 2;
		Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
		bool [,] traversability = Traversability();
		for (int i = 0; i < width; i++) {
			for (int j = 0; j < height; j++) {
				texture.SetPixel(i, j, Color.red);
			}
		}
		for (int x = 0; x < mapWidth; x++) {
			for (int z = 0; z < mapHeight; z++) {
				Color fill = Color.black;
				if (mapWalls[x, z] == CellType.Wall) {
					fill = Color.gray;
				} else if  (mapWalls[x, z] == CellType.Unset) {
					fill = Color.red;
				} else if  (mapWalls[x, z] == CellType.OutOfBounds) {
					fill = Color.blue;
				} else if  (mapWalls[x, z] == CellType.Empty) {
					if (!traversability[x, z]) {
						fill = Color.yellow;
					} else {
						fill = Color.green;
					}
				}
				int basex = x  * cell + 1;
				int basez = z * cell + 1;
				for (int i = 0; i < cell; i++) {
					for (int j = 0; j < cell; j++) {
						texture.SetPixel(i + basex, j + basez, fill);
					}
				}
			}
		}
		texture.wrapMode = TextureWrapMode.Clamp;
		texture.Apply();
		return texture;
	}

	private void GenerateTopology() {
		mapTopology = topologyGen.Generate();
		Coordinate tmin = mapTopology.Min;
		mapOffset = new Coordinate(0, 0);
		// With a topology minimum of (-5, -3) the offset is (6, 4), so topology x -5 lands on map
		// x 1 and map index 0 stays free below the topology.
		mapOffset.x = -tmin.x + 1;
		mapOffset.z = -tmin.z + 1;
		mapWidth = mapTopology.Width + 2;
		mapHeight = mapTopology.Height + 2;

		// Every cell starts Unset; GenerateWalls turns whatever no room or hall claimed into
		// OutOfBounds.
		mapWalls = new CellType [mapWidth, mapHeight];
		for (int x = 0; x < mapWidth; x++) {
			for (int z = 0; z < mapHeight; z++) {
				mapWalls[x, z] = CellType.Unset;
			}
		}
	}

	private void GenerateSpawns() {
		List<TopologyRoom> rooms = mapTopology.Rooms;
		int pr = Random.Range(0, rooms.Count);
		int er = Random.Range(0, rooms.Count);
		// Rerolls until the enemy room differs from the player room; with a single room both
		// spawns share it.
		while (rooms.Count > 1 && er == pr) {
			er = Random.Range(0, rooms.Count);
		}
		SingletonBehavior<SpawnController>.Instance.SetPlayerSpawn(AddSpawn(rooms[pr], true));
		SingletonBehavior<SpawnController>.Instance.SetEnemySpawn(AddSpawn(rooms[er], false));
	}

	private void GenerateWalls() {
		List<TopologyRoom> rooms = mapTopology.Rooms;
		List<TopologyHall> halls = mapTopology.Halls;
		groundCellPrefabs = new List<GroundObject>();
		for (int i = 0; i < rooms.Count; i++) {
			TopologyRoom cr = rooms[i];
			cr.FillArray(mapWalls, mapOffset);
			cr.PathArray(mapWalls, mapOffset);
			roomGen.Generate(mapWalls, mapOffset, cr);
			AddGround(cr.Origin, cr.Width, cr.Height);
		}
		foreach (TopologyHall h in halls) {
			h.FillArray(mapWalls, mapOffset);
			AddGround(h.Origin, h.Width, h.Height);
		}
		// After this pass no Unset cell remains, which later stages and the debug colours rely on.
		for (int x = 0; x < mapWidth; x++) {
			for (int z = 0; z < mapHeight; z++) {
				if (mapWalls[x, z] == CellType.Unset) {
					mapWalls[x, z] = CellType.OutOfBounds;
				}
			}
		}
	}

	private void GenerateCells() {
		// Only allocated here; ApplyMap fills it with the instances.
		mapCells = new GameObject [mapWidth, mapHeight];
		mapCellPrefabs = cellGen.GenerateCells(mapWalls);
	}

	private void GenerateClutter() {
		mapClutterPrefabs = new ClutterObject [mapWidth, mapHeight];
		List<TopologyRoom> rooms = mapTopology.Rooms;
		List<TopologyHall> halls = mapTopology.Halls;
		// The clutter generator gets the finished walls and chosen cell prefabs, and every room
		// and hall writes into one shared clutter grid.
		foreach (TopologyRoom r in rooms) {
			clutterGen.Generate(mapWalls, mapCellPrefabs, mapClutterPrefabs, mapOffset, r);
		}
		foreach (TopologyHall r in halls) {
			clutterGen.Generate(mapWalls, mapCellPrefabs, mapClutterPrefabs, mapOffset, r);
		}
	}

	private void AddGround(Coordinate origin, int width, int height) {
		Vector3 gscale = new Vector3(width, 1, height);
		Vector3 gpos = new Vector3(origin.x + mapOffset.x, 0, origin.z + mapOffset.z);
		gpos.x *= cellSize;
		gpos.z *= cellSize;
		// With a cell size of 2, cell i is centred at 2i, so a run of width cells starting at cell
		// o is centred at 2o + width - 1; for o = 3 and width 4 that is 9.
		gpos.x += width - 1;
		gpos.z += height - 1; // Magic numbers!
		groundCellPrefabs.Add(new GroundObject(groundObject, gpos, gscale));
	}

	// Returns actual world position
	private Vector3 AddSpawn(TopologyRoom r, bool player) {
		// Integer Random.Range excludes the upper bound, so x lies in 1..Width-2 and the 3 by 3
		// carve stays inside the room; width 6 gives x in 1..4 and carved columns 0..5.
		int x = Random.Range(1, r.Width - 1);
		int z = Random.Range(1, r.Height - 1);
		r.CarveArray(mapWalls, mapOffset, x-1, z-1, 3, 3);
		r.AddCarve(new Coordinate(x, z));
		int mapX = r.Origin.x + mapOffset.x + x;
		int mapZ = r.Origin.z + mapOffset.z + z;
		Coordinate spawnCell = new Coordinate(mapX, mapZ);
		if (player) {
			playerSpawn = spawnCell;
		} else {
			enemySpawn = spawnCell;
		}
		// MapUtils.MapToWorld uses its own fixed factor of 2, independent of cellSize.
		return MapUtils.MapToWorld(mapX, mapZ);
	}

	private void ApplyMap() {
		// mapCells keeps each instantiated cell, with null where no prefab was chosen.
		for (int x = 0; x < mapWidth; x++) {
			for (int z = 0; z < mapHeight; z++) {
				if (mapCellPrefabs[x, z] != null) {
					mapCells[x, z] = mapCellPrefabs[x, z].Instantiate(x * cellSize, 0, z * cellSize);
				} else {
					mapCells[x, z] = null;
				}
			}
		}

		// Carry out clutter generation afterwards so we have
		// a guarantee that all the walls have been instantiated
		for (int x = 0; x < mapWidth; x++) {
			for (int z = 0; z < mapHeight; z++) {
				if (mapClutterPrefabs[x, z] != null) {
					mapClutterPrefabs[x, z].Instantiate(x * cellSize, 0, z *cellSize);
				}
			}
		}

		// Ground pieces come last and their instances are not stored.
		foreach (GroundObject g in this.groundCellPrefabs) {
			g.Instantiate();
		}
	}

	/// <summary>
	/// For each objective type i, places ObjectiveCounts()[i] copies of ObjectivePrefabs()[i] in
	/// random rooms. It records each object and its map cell and registers it with the
	/// GameController. A prefab without ObjectiveProperties is skipped with a warning.
	/// </summary>
	private void ApplyObjectives() {
		int[] objectiveCounts = SingletonBehavior<GameController>.Instance.ObjectiveCounts();
		GameObject[] prefabs = SingletonBehavior<GameController>.Instance.ObjectivePrefabs();
		List<TopologyRoom> rooms = mapTopology.Rooms;
		for (int i = 0; i < objectiveCounts.Length; i++) {
			int current = 0;
			GameObject objectivePrefab = prefabs[i];
			ObjectiveProperties properties = objectivePrefab.GetComponent<ObjectiveProperties>();
			if (properties == null) {
				Debug.LogWarning("Objetive " + i + " missing objective properties script.");
				continue;
			}
			HashSet<int> unusedRooms = new HashSet<int>();
			for (int j = 0; j < rooms.Count; j++) {
				unusedRooms.Add(j);
			}
			while (current < objectiveCounts[i]) {
				int rIndex = 0;
				// Rooms are redrawn until one not yet used for this type comes up, so no room gets
				// a second copy until each room has one; after that, rooms are picked uniformly.
				if (properties.preferRoomSpread && unusedRooms.Count > 0) {
					do {
						rIndex = Random.Range(0, rooms.Count);
					} while (!unusedRooms.Remove(rIndex));
				} else {
					rIndex = Random.Range(0, rooms.Count);
				}
				TopologyRoom r = rooms[rIndex];
				Coordinate loc = r.AddObjective(mapOffset.x, mapOffset.z);
				// loc is a map cell, scaled by cellSize to get the world position.
				GameObject obj = Instantiate(objectivePrefab, new Vector3(loc.x * cellSize, 0, loc.z * cellSize), Quaternion.identity) as GameObject;
				objectives.Add(obj);
				objectiveLocations.Add(loc);
				SingletonBehavior<GameController>.Instance.AddObjective(obj.GetComponent<GameObjective>());
				current++;
			}
		}
	}

    /// <summary>
    /// Reports the map's cell count for MetricType.Map and 0 for any other type; unitId is not
    /// used.
    /// </summary>
    public float GetMetric(MetricType type, int unitId) {
        switch(type) {
            case MetricType.Map:
            return mapHeight * mapWidth;
            default:
            return 0;
        }
    }
}
