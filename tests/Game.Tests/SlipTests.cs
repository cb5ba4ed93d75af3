using UnityEngine;
using Xunit;

/// <summary>The mends of the first commit's slips.</summary>
public class SlipTests
{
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
        Assert.True(floors > 0 && walls > 0);
        Assert.Equal(Utils.UnitColor(UnitType.Player), pixel(map.PlayerSpawn));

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
            float spawnDistance = map.clutterGen.groundClutterPrefabs[1].GetComponent<GroundClutterProperties>().spawnDistance;
            foreach (GameObject turret in Utils.Neutrals())
            {
                Coordinate cell = MapUtils.WorldToMap(turret.transform.position.x, turret.transform.position.z);
                Assert.True(map.PlayerSpawn.Distance(cell) >= spawnDistance, "seed " + seed);
                Assert.True(map.EnemySpawn.Distance(cell) >= spawnDistance, "seed " + seed);
                turrets++;
            }
        }
        Assert.True(turrets > 0);
    }
}
