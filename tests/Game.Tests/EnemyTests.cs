using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs one behaviour alone. The learners scan only the game's assembly, so they never pick it.
/// </summary>
class Only<T> : BehaviorSet where T : EnemyBehavior
{
    public Only(EnemyState state) : base(state) { }

    // The info ring's colour reads every set's own static Attributes; BehaviorSet has none to fall back on.
    public static Attributes Attributes { get { return new Attributes(); } }

    protected override System.Type DefaultBehavior()
    {
        return typeof(T);
    }

    public override void Think()
    {
        behavior.Think();
    }
}

/// <summary>
/// The stationary learner, keeping each enemy's state as the game hands it over, so that a test can
/// give an enemy a set of its own.
/// </summary>
class StateKeeper : StationaryLearner
{
    public const string Name = "StateKeeper, Game.Tests";
    public static EnemyState[] States;

    public StateKeeper(BehaviorListener listener) : base(listener)
    {
        States = states;
    }
}

public class EnemyTests
{
    // Seed 5: the enemies spawn at (40, 18) in a room whose rows z = 16..20 are open floor from
    // x = 38 to x = 50; the player spawns 30 units north, beyond sight range (12).
    static readonly Vector3 Spawn = new Vector3(40, 0, 18);
    static readonly Vector3 PlayerSpawn = new Vector3(42, 0, 48);

    static readonly Regex Pick = new Regex(@"Enemy (\d+): fitness (\d+), spatial (\d+), urgency (\d+) -> (\w+)");

    static readonly Dictionary<string, Attributes> EnabledSets = new Dictionary<string, Attributes>
    {
        { "CaptureAndGuard", CaptureAndGuard.Attributes }, { "CoreAssault", CoreAssault.Attributes },
        { "CoreExploration", CoreExploration.Attributes }, { "CorePatrol", CorePatrol.Attributes },
        { "MadChase", MadChase.Attributes }, { "RoamingPatrol", RoamingPatrol.Attributes },
        { "Scout", Scout.Attributes }, { "SplitPush", SplitPush.Attributes },
    };

    /// <summary>
    /// Enemy 0 alone, halted at the spawn and playing set S, with the player placed; the game must
    /// play the StateKeeper.
    /// </summary>
    static EnemyBase Run<S>(PlayerBase player, Vector3 playerAt, Vector3? enemyAt = null) where S : BehaviorSet
    {
        EnemyBase enemy = Play.Enemy(0);
        enemy.transform.position = enemyAt ?? Spawn;
        enemy.Stop();
        enemy.ChangeBehaviorSet((S)System.Activator.CreateInstance(typeof(S), StateKeeper.States[0]));
        player.transform.position = playerAt;
        return enemy;
    }

    /// <summary>What each enemy's info ring shows (its set and behaviour), by enemy id.</summary>
    static Dictionary<int, string> Rings()
    {
        List<InfoRingFollow> rings = new List<InfoRingFollow>();
        // Each ring found is hidden, so that the next search finds another; all are shown again after.
        for (InfoRingFollow ring; (ring = Object.FindObjectOfType<InfoRingFollow>()) != null; ring.gameObject.SetActive(false))
        {
            rings.Add(ring);
        }
        rings.ForEach(ring => ring.gameObject.SetActive(true));
        return rings.ToDictionary(ring => ring.trackedObject.EnemyId, ring => ring.GetComponentInChildren<Text>().text);
    }

    /// <summary>Every cell explored but those the filter picks.</summary>
    static void ExploredAllBut(System.Func<int, int, bool> unexplored)
    {
        for (int x = 0; x < EnemyState.explored.GetLength(0); x++)
        {
            for (int z = 0; z < EnemyState.explored.GetLength(1); z++)
            {
                EnemyState.explored[x, z] = !unexplored(x, z);
            }
        }
    }

    static float Distance(Component a, Component b)
    {
        return Vector3.Distance(a.transform.position, b.transform.position);
    }

    static bool Fired(EnemyBase enemy, PlayerBase player)
    {
        // Only this enemy is in play, so any bolt about is its own.
        Projectile bolt = Object.FindObjectOfType<Projectile>();
        return player.health.Shield() < player.health.maxShield || (bolt != null && bolt.owner == enemy);
    }

    [Fact]
    public void EveryEnemyShowsTheSetItIsGivenOnItsInfoRingAndAStationaryOneKeepsItOnRespawn()
    {
        Play.Load("generated", 5, LearnerType.StationaryLearner);
        MatchCollection plays = Regex.Matches(Play.Log("frames 1"), @"Enemy (\d) plays (\w+)");
        Assert.Equal(3, plays.Count);
        Assert.All(plays, play => Assert.StartsWith(play.Groups[2].Value + "\n", Rings()[int.Parse(play.Groups[1].Value)]));

        // All three die, so a learner that picked again at random would rarely keep every type.
        EnemyBase[] enemies = Utils.Enemies().Select(e => e.GetComponent<EnemyBase>()).ToArray();
        foreach (EnemyBase enemy in enemies)
        {
            enemy.Damage(1000, WeaponType.Ranged, Vector3.forward, null);
        }
        Play.Do("frames 260");
        Assert.All(enemies, enemy => Assert.True(enemy.Alive));
        Assert.All(plays, play => Assert.StartsWith(play.Groups[2].Value + "\n", Rings()[int.Parse(play.Groups[1].Value)]));
    }

    /// <summary>Checks a logged pick: the map entry for its scores and the nearest enabled set.</summary>
    static void AssertNearest(Match pick)
    {
        int fitness = int.Parse(pick.Groups[2].Value);
        int spatial = int.Parse(pick.Groups[3].Value);
        int urgency = int.Parse(pick.Groups[4].Value);
        Vector3 wanted = SingletonBehavior<ConversionMap>.Instance.Map[fitness, spatial, urgency].GetVector3();
        // Ties pass: the chosen set's distance only has to equal the least one.
        float least = EnabledSets.Values.Min(a => Vector3.Distance(wanted, a.GetVector3()));
        Assert.Equal(least, Vector3.Distance(wanted, EnabledSets[pick.Groups[5].Value].GetVector3()));
    }

    [Fact]
    public void DynamicLearnerGivesARespawnedEnemyTheSetNearestItsScores()
    {
        PlayerBase player = Play.Game(5, LearnerType.DynamicLearner, 0);
        EnemyBase enemy = Play.Enemy(0);
        // A badly hurt player raises the enemy's fitness, so the pick differs from its first set.
        player.Damage(140, WeaponType.Ranged, Vector3.forward, null);
        enemy.Damage(1000, WeaponType.Ranged, Vector3.forward, null);
        Match pick = Pick.Match(Play.Log("frames 260"));
        Assert.True(pick.Success);
        Assert.Equal("0", pick.Groups[1].Value);
        // Read after the respawn: 10 * (0.5 + (1 - 10 / 150) / 2) rounds to 10.
        Assert.Equal("10", pick.Groups[2].Value);
        AssertNearest(pick);
        Assert.StartsWith(pick.Groups[5].Value + "\n", Rings()[0]);
    }

    [Fact]
    public void DynamicLearnerPicksAgainForEveryEnemyEveryThirtySeconds()
    {
        // Frames of 0.02 s: the first picks come in frame 1, the next at 30 s, frame 1500.
        Play.Game(5, LearnerType.DynamicLearner);
        Assert.DoesNotMatch(Pick, Play.Log("frames 1489"));

        Match[] picks = Pick.Matches(Play.Log("frames 20")).Cast<Match>().ToArray();
        Assert.Equal(new[] { "0", "1", "2" }, picks.Select(m => m.Groups[1].Value).OrderBy(id => id));
        foreach (Match pick in picks)
        {
            AssertNearest(pick);
            Assert.StartsWith(pick.Groups[5].Value + "\n", Rings()[int.Parse(pick.Groups[1].Value)]);
        }
    }

    [Fact]
    public void MadChaseChargesASeenPlayerAndSearchesWhereALostOneWas()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        Run<MadChase>(player, Spawn + 8 * Vector3.right);
        Play.Do("frames 2");
        Assert.Equal("MadChase\nEBDeathCharge", Rings()[0]);

        player.transform.position = PlayerSpawn;
        Play.Do("frames 2");
        Assert.Equal("MadChase\nEBSearchAndDestroy", Rings()[0]);
    }

    [Fact]
    public void DeathChargeClosesInAndFires()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBDeathCharge>>(player, Spawn + 10 * Vector3.right);
        Play.Do("frames 50");
        Assert.True(Distance(enemy, player) < 7);
        Assert.True(Fired(enemy, player));
    }

    [Fact]
    public void KiteAndShootFiresFromBetweenFortyAndEightyPercentOfItsRange()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBKiteAndShoot>>(player, Spawn - 2 * Vector3.right);
        Play.Do("frames 100");
        float distance = Distance(enemy, player);
        Assert.InRange(distance, 0.4f * enemy.attackRange, 0.8f * enemy.attackRange);
        Assert.True(Fired(enemy, player));
    }

    [Fact]
    public void SmartEngageBacksOffBeyondKitingRangeButNotOutOfAttackRangeWhenWeak()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBSmartEngage>>(player, Spawn + 5 * Vector3.right);
        // No shield and under half health: weak by the default thresholds.
        enemy.Damage(enemy.health.maxShield + 0.6f * enemy.health.maxHealth, WeaponType.Ranged, Vector3.forward, null);
        Assert.True(enemy.WeaknessCheck(0, 0.5f));
        // Five units lies inside the plain kite's band, where it would hold still; the sets keep it
        // only within attack range.
        Play.Do("frames 100");
        Assert.InRange(Distance(enemy, player), 0.8f * enemy.attackRange, enemy.attackRange);
    }

    [Fact]
    public void AvoidPlayerEndsFartherFromThePlayer()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBAvoidPlayer>>(player, Spawn - 2 * Vector3.right);
        Play.Do("frames 100");
        // Away, not through: nearer where it started than the player.
        Assert.True(Distance(enemy, player) > 8);
        Assert.True(Distance(enemy, player) > Vector3.Distance(enemy.transform.position, Spawn));
    }

    [Fact]
    public void ASplitPushDroneFleesAPlayerInSightAndExploresElsewhere()
    {
        // Eleven units south-west in the spawn room: it flees within seven, and the cells round the
        // player are in its sight and so explored, so exploring takes it elsewhere, not back to the player.
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<SplitPush>(player, Spawn + new Vector3(-10, 0, -4));
        string log = Play.Log("frames 200");
        Assert.True(Regex.Matches(log, "Enemy 0: ").Count < 5);
        Assert.True(Distance(enemy, player) > 12);
    }

    [Fact]
    public void CaptureAndGuardPatrolsItsCoreAndFightsAPlayerWhoComesNear()
    {
        // The core below the spawn room is the only one it knows of.
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        Run<CaptureAndGuard>(player, PlayerSpawn);
        Play.Do("frames 300");
        Assert.Equal("CaptureAndGuard\nEBAreaPatrol", Rings()[0]);

        // Within four units of the core and in sight: it charges.
        player.transform.position = new Vector3(43, 0, 12);
        Play.Do("frames 2");
        Assert.Equal("CaptureAndGuard\nEBDeathCharge", Rings()[0]);
    }

    [Fact]
    public void ADecoyDrawsAnEnemyOnceWithoutSwitchingEveryFrame()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        Run<MadChase>(player, PlayerSpawn);
        player.UseAbility(0, Spawn + 4 * Vector3.right);
        // It searches at the decoy, forgets it there and explores on.
        MatchCollection shown = Regex.Matches(Play.Log("frames 200"), @"Enemy 0: MadChase / (\w+)");
        Assert.Equal(new[] { "EBSearchAndDestroy", "EBMapExplore" }, shown.Select(m => m.Groups[1].Value));
    }

    [Fact]
    public void MapExploreHeadsForAnUnexploredCellAndExploresIt()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBMapExplore>>(player, PlayerSpawn);
        Play.Do("frames 1");
        Vector3 target = enemy.GetComponent<NavMeshAgent>().destination;
        Coordinate cell = MapUtils.WorldToMap(target.x, target.z);
        Assert.False(EnemyState.explored[cell.x, cell.z]);
        Play.Do("frames 100");
        Assert.True(EnemyState.explored[cell.x, cell.z]);
    }

    [Fact]
    public void MapExploreGoesOnToACellItCanReachInsteadOfANearerWalledOffOne()
    {
        // Seed 1: cell (26, 2), 8 units from the drone, is walled off but for a diagonal gap; cell
        // (19, 10), 14 units off and out of sight, lies up the way north.
        PlayerBase player = Play.Game(1, StateKeeper.Name, 0);
        Run<Only<EBMapExplore>>(player, player.transform.position, new Vector3(44.5f, 0, 7.1f));
        ExploredAllBut((x, z) => (x == 26 && z == 2) || (x == 19 && z == 10));
        Play.Do("frames 300");
        Assert.True(EnemyState.explored[19, 10]);
    }

    [Fact]
    public void AScoutThatFledThePlayerExploresAwayFromHimNotPastHim()
    {
        // Seed 1: the player stands in the corridor that alone leads to the unexplored north rooms; the
        // Scout starts eight units south of him.
        PlayerBase player = Play.Game(1, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Scout>(player, new Vector3(39, 0, 28), new Vector3(40, 0, 20));
        StateKeeper.States[0].LastPlayerLocation = player.transform.position;
        ExploredAllBut((x, z) => z >= 19);
        string log = Play.Log("frames 500");
        Assert.Equal(new[] { "EBAvoidPlayer", "EBMapExplore" }, Regex.Matches(log, @"Enemy 0: Scout / (\w+)").Select(m => m.Groups[1].Value));
        Assert.True(Distance(enemy, player) > 12);
    }

    [Fact]
    public void SearchAndDestroyHeadsForThePlayersLastKnownLocation()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBSearchAndDestroy>>(player, Spawn + 10 * Vector3.right);
        Play.Do("frames 1");
        Vector3 seen = player.transform.position;
        player.transform.position = PlayerSpawn;
        Play.Do("frames 60");
        Assert.True(Vector3.Distance(enemy.transform.position, seen) < 6.5f);
    }

    [Fact]
    public void AHitTurnsAreaPatrolTowardTheAttacker()
    {
        PlayerBase player = Play.Game(5, StateKeeper.Name, 0);
        EnemyBase enemy = Run<Only<EBAreaPatrol>>(player, PlayerSpawn);
        // Facing north; halted, so the way to the attacker stays west.
        enemy.transform.rotation = Quaternion.LookRotation(Vector3.forward);
        // A bolt travelling east: the attacker stands to the west.
        enemy.Damage(5, WeaponType.Ranged, Vector3.right, player);
        Play.Do("frames 25");
        Assert.True(Vector3.Angle(enemy.transform.forward, -Vector3.right) < 10);
    }
}
