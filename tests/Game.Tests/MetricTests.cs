/*
 * Checks the range guard of Metric and that the fitness and urgency scores react to the game. The
 * score test loads the generated level with a 7-second length and hides every enemy, so only the
 * player's damage, the capture and the clock move the scores.
 */
using UnityEngine;
using Xunit;

public class MetricTests
{
    [Fact]
    public void CurrentRejectsAnOutOfRangeValueAndKeepsTheLastGoodOne()
    {
        // Percentage places the value in the range: 2.5 of 10 gives 0.25.
        Metric metric = new Metric(0, 10);
        metric.Current = 2.5f;
        Assert.Equal(0.25f, metric.Percentage);

        Assert.Throws<UnityException>(() => metric.Current = 11);
        Assert.Equal(2.5f, metric.Current);

        // The maximum itself is accepted, so the range includes its top: 10 of 10 gives 1.
        metric.Current = 10;
        Assert.Equal(1f, metric.Percentage);
    }

    [Fact]
    public void TheScoresMoveWhenAUnitIsHurtACoreIsTakenAndTimeRuns()
    {
        Play.Load("generated");
        SingletonBehavior<GameController>.Instance.logic.gameLength = 7;
        Play.Do("frames 1");
        foreach (GameObject enemy in Utils.Enemies())
        {
            enemy.SetActive(false);
        }
        PlayerBase player = Utils.Player().GetComponent<PlayerBase>();
        FitnessCalculator fitness = new FitnessCalculator(0);
        UrgencyCalculator urgency = new UrgencyCalculator();
        float fit = fitness.Calculate();
        // Urgency is 4 plus 2 a player core, less the enemy's cores and, in the last half, the time.
        Assert.Equal(4, urgency.Calculate());

        player.Damage(60, WeaponType.Ranged, Vector3.forward, null);
        Play.Do("frames 1");
        Assert.True(fitness.Calculate() > fit);

        SingletonBehavior<Map>.Instance.Objectives[0].GetComponent<InteractionObject>().StartInteraction(player);
        Play.Do("frames 160");
        // After the capture, 4 plus 2 for the one player core gives 6, with the clock still in the
        // first half.
        Assert.Equal(6, urgency.Calculate());
        // Around 262 frames have now run, past the 3.5 s half of the 7 s game, so the time term
        // lowers urgency.
        Play.Do("frames 100");
        Assert.True(urgency.Calculate() < 6);
    }
}
