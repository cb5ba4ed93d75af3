using UnityEngine;
using Xunit;

public class PhysicsTests
{
    static bool InWallCell(Vector3 position)
    {
        Coordinate cell = MapUtils.WorldToMap(position.x, position.z);
        return SingletonBehavior<Map>.Instance.Walls[cell.x, cell.z] != CellType.Empty;
    }

    [Fact]
    public void ThePlayerWalkingIntoAWallStopsAtIt()
    {
        // Seed 5: the player spawns at (42, 48); the wall cell at (52, 48) spans x 51 to 53.
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        Play.Do("axis Horizontal 1", "frames 300");
        Assert.Equal(50.5, player.transform.position.x, 2);
    }

    [Fact]
    public void AnEnemySentToACoreBehindWallsGoesAroundThemAndTakesIt()
    {
        // Seed 5: walls lie on the straight way from the enemies' spawn (40, 18) to core 1 at (8, 12), in
        // the west room; the player waits out of sight in the north room.
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        player.transform.position = new Vector3(46, 0, 46);
        EnemyBase enemy = Play.Enemy(0);
        Only<EBCoreCapture> set = new Only<EBCoreCapture>(StateKeeper.States[0]);
        enemy.ChangeBehaviorSet(set);
        GameObjective core = SingletonBehavior<Map>.Instance.Objectives[1].GetComponent<GameObjective>();
        ((EBCoreCapture)set.behavior).SetCore(core.gameObject);
        for (int i = 0; i < 700 && core.Owner != UnitType.Enemy; i++)
        {
            Play.Do("frames 1");
            Assert.False(InWallCell(enemy.transform.position));
        }
        Assert.Equal(UnitType.Enemy, core.Owner);
    }

    [Fact]
    public void ADroneWalkingThroughACapturingOneLeavesItOnTheCoreToTakeIt()
    {
        // Seed 5: core 1 at (8, 12) has open floor north and south of it; enemy 0 holds the capture
        // just north of it, and enemy 1 walks from the north past it to the south.
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0, 1);
        player.transform.position = new Vector3(46, 0, 46);
        GameObject core = SingletonBehavior<Map>.Instance.Objectives[1];
        EnemyBase capturing = Play.Enemy(0), passing = Play.Enemy(1);
        capturing.transform.position = core.transform.position + new Vector3(0, 0, 1.4f);
        capturing.Stop();
        Only<EBCoreCapture> set = new Only<EBCoreCapture>(StateKeeper.States[0]);
        capturing.ChangeBehaviorSet(set);
        ((EBCoreCapture)set.behavior).SetCore(core);
        passing.transform.position = new Vector3(8, 0, 17);
        passing.Stop();
        passing.ChangeBehaviorSet(new Only<EBSearchAndDestroy>(StateKeeper.States[1]));
        StateKeeper.States[1].LastPlayerLocation = new Vector3(8, 0, 8);
        Vector3 held = capturing.transform.position;
        Play.Do("frames 100");
        Assert.True(passing.transform.position.z < 10);
        Assert.Equal(held, capturing.transform.position);
        Play.Do("frames 100");
        Assert.Equal(UnitType.Enemy, core.GetComponent<GameObjective>().Owner);
    }
}
