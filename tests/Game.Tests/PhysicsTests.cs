using UnityEngine;
using Xunit;

public class PhysicsTests
{
    [Fact]
    public void ThePlayerWalkingIntoAWallStopsAtIt()
    {
        // Seed 5: the player spawns at (42, 48); the wall cell at (52, 48) spans x 51 to 53.
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        Play.Do("axis Horizontal 1", "frames 300");
        Assert.Equal(50.5, player.transform.position.x, 2);
    }
}
