/*
 * Loads generated levels to check the level generator and the minimap. Level builds a seed's
 * level, checks that every core lies on an empty cell and returns the wall grid, so levels can be
 * compared cell by cell. The minimap tests take the minimap texture from the first recorded GUI
 * draw call and sample one pixel inside each cell to see which tint it was painted. The last test
 * scans twelve seeds and checks every neutral turret against the spawn distance set on the second
 * ground clutter prefab.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Each call reloads the scene, so two calls with one seed build the level twice from scratch.
    /// </summary>
    static CellType[,] Level(int seed)
    {
        Play.Load("generated", seed);
        Play.Do("frames 1");
        Map map = SingletonBehavior<Map>.Instance;
        foreach (Coordinate core in map.ObjectiveLocations)
        {
            Assert.Equal(CellType.Empty, map.Walls[core.x, core.z]);
        }
        return map.Walls;
    }

    [Fact]
    public void ASeedGivesTheSameLevelAnotherSeedAnotherAndTheCoresLieOnFloor()
    {
        CellType[,] first = Level(5);
        // Assert.Equal compares the two 2D arrays element by element.
        Assert.Equal(first, Level(5));
        Assert.NotEqual(first, Level(6));
    }

    [Fact]
    public void TheMinimapDiscoversTheCellsAroundThePlayerAsItWalks()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        Minimap minimap = Object.FindObjectOfType<Minimap>();
        Texture2D texture = (Texture2D)GUI.DrawCalls[0].texture;
        // Cell (x, z) starts at pixel x*cellSize, and the +1 stays inside it: cell 3 with a size
        // of 4 reads pixel 13.
        System.Func<int, int, Color> cell = (x, z) => texture.GetPixel(x * minimap.cellSize + 1, z * minimap.cellSize + 1);
        Coordinate start = MapUtils.WorldToMap(player.transform.position.x, player.transform.position.z);
        // This cell lies two cells past the discovery distance east of the start, so it is out of
        // reach until the player walks that way.
        int ahead = start.x + minimap.mapDiscoveryDist + 2;
        Assert.Equal(minimap.undiscoveredTint, cell(ahead, start.z));

        // Sixty frames of full Horizontal input walk the player east, and the zero axis stops the
        // player before sampling.
        Play.Do("axis Horizontal 1", "frames 60", "axis Horizontal 0", "frames 1");
        Coordinate at = MapUtils.WorldToMap(player.transform.position.x, player.transform.position.z);
        Assert.NotEqual(minimap.undiscoveredTint, cell(ahead, start.z));
        // A cell one past the discovery distance south of the new position stays undiscovered, so
        // discovery reaches only a bounded area around the player.
        Assert.Equal(minimap.undiscoveredTint, cell(at.x, at.z - minimap.mapDiscoveryDist - 1));
    }

    [Fact]
    public void TheFullscreenMapShrinksToFitTheScreen()
    {
        Play.Load("generated", 7);
        Minimap minimap = Object.FindObjectOfType<Minimap>();
        // 44 x 28 cells of 42 pixels: wider and taller than the screen less its margins.
        minimap.cellSize = 42;
        Play.Do("frames 1", "hold Map", "frames 1");
        // With Map held, the second recorded draw call carries the rect of the fullscreen map.
        Rect map = GUI.DrawCalls[1].rect;
        int maxHeight = Screen.height - 2 * minimap.fullscreenOffset;
        // Height is the binding limit: the map fills the screen height less both margins, give or
        // take a pixel of rounding, while its width stays inside.
        Assert.InRange(map.height, maxHeight - 1, maxHeight);
        Assert.True(map.width <= Screen.width - 2 * minimap.fullscreenOffset);
    }

    [Fact]
    public void TheMinimapPaintsDiscoveredFloorWallsSpawnsAndCoresInTheirTints()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        Play.Do("frames 2");
        Minimap minimap = Object.FindObjectOfType<Minimap>();
        Map map = SingletonBehavior<Map>.Instance;
        Texture2D texture = (Texture2D)GUI.DrawCalls[0].texture;
        System.Func<Coordinate, Color> pixel = c => texture.GetPixel(c.x * minimap.cellSize + 1, c.z * minimap.cellSize + 1);
        Coordinate at = MapUtils.WorldToMap(player.transform.position.x, player.transform.position.z);
        int floors = 0, walls = 0;
        for (int x = at.x - minimap.mapDiscoveryDist; x <= at.x + minimap.mapDiscoveryDist; x++)
        {
            for (int z = at.z - minimap.mapDiscoveryDist; z <= at.z + minimap.mapDiscoveryDist; z++)
            {
                // The 3 by 3 block around the player spawn is left out, as are cores and cluttered
                // cells, since those take other tints.
                bool spawnArea = Mathf.Abs(x - map.PlayerSpawn.x) <= 1 && Mathf.Abs(z - map.PlayerSpawn.z) <= 1;
                if (map.Walls[x, z] == CellType.Empty && map.Clutter[x, z] == null && !spawnArea &&
                    !map.ObjectiveLocations.Contains(new Coordinate(x, z)))
                {
                    Assert.Equal(minimap.floorTint, pixel(new Coordinate(x, z)));
                    floors++;
                }
                else if (MapUtils.IsWall(map.Walls[x, z]))
                {
                    Assert.Equal(minimap.discoveredTint, pixel(new Coordinate(x, z)));
                    walls++;
                }
            }
        }
        // Both counts must be positive, so the scan really covered both floor and wall.
        Assert.True(floors > 0 && walls > 0);
        // The spawn cell is painted in the player's unit colour.
        Assert.Equal(Utils.UnitColor(UnitType.Player), pixel(map.PlayerSpawn));

        // Standing on the core discovers its cell, which then takes the core's own minimap tint.
        player.transform.position = map.Objectives[0].transform.position;
        Play.Do("frames 2");
        Assert.Equal(map.Objectives[0].GetComponent<GameObjective>().MinimapTint(), pixel(map.ObjectiveLocations[0]));
    }

    [Fact]
    public void TurretsKeepTheirSpawnDistanceFromBothSpawns()
    {
        int turrets = 0;
        for (int seed = 1; seed <= 12; seed++)
        {
            Play.Load("generated", seed);
            Play.Do("frames 1");
            Map map = SingletonBehavior<Map>.Instance;
            // The test reads this bound from the prefab at index 1 of the ground clutter list and
            // checks turrets against it.
            float spawnDistance = map.clutterGen.groundClutterPrefabs[1].GetComponent<GroundClutterProperties>().spawnDistance;
            foreach (GameObject turret in Utils.Neutrals())
            {
                Coordinate cell = MapUtils.WorldToMap(turret.transform.position.x, turret.transform.position.z);
                // The seed in the message names the level that failed.
                Assert.True(map.PlayerSpawn.Distance(cell) >= spawnDistance, "seed " + seed);
                Assert.True(map.EnemySpawn.Distance(cell) >= spawnDistance, "seed " + seed);
                turrets++;
            }
        }
        // At least one turret across the twelve seeds, so the distance checks did run.
        Assert.True(turrets > 0);
    }
}
