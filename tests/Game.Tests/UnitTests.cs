/*
 * Plays short scripted sessions through the Play helper to check player movement, weapons and
 * their HUD, abilities, damage with death and respawn, and turrets. Each test starts a game with
 * Play.Game, seed 5, and then feeds Play.Do input steps, which run in the order given. The third
 * argument to Play.Game is Play.NoEnemies or 0, and tests that need an enemy use 0 and fetch it
 * with Play.Enemy(0). Assertions read the player's state, weapon and health, and HUD components
 * found with FindObjectOfType.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UnitTests
{
    /// <summary>Enemy 0 held still where the player faces; the mouse above the centre makes the
    /// player face +z.</summary>
    static EnemyBase EnemyAhead(PlayerBase player, float distance)
    {
        // The twenty frames let the player turn before transform.forward is read below.
        Play.Do("mouse 960 700", "frames 20");
        EnemyBase enemy = Play.Enemy(0);
        // Both the enemy script and its NavMeshAgent are switched off, so neither moves it away
        // from the position set next.
        enemy.enabled = false;
        enemy.GetComponent<NavMeshAgent>().enabled = false;
        enemy.transform.position = player.transform.position + player.transform.forward * distance;
        return enemy;
    }

    [Fact]
    public void ThePlayerMovesWithTheAxesAndRunsFasterOrCrawlsWithTheButtons()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        Vector3 start = player.transform.position;
        // Seed 5: a wall stands 8.5 units east of the spawn.
        Play.Do("axis Horizontal 1", "frames 25");
        // With the wall 8.5 units away, 25 frames of walking should cover more than one unit
        // unblocked.
        Assert.True(player.transform.position.x - start.x > 1);
        Assert.Equal(MovementState.Walking, player.MoveState);
        // The walking speed is kept as the baseline for the running check.
        float walking = player.GetComponent<Rigidbody>().velocity.x;

        Play.Do("hold Crawl", "frames 1");
        Assert.Equal(MovementState.Crawling, player.MoveState);
        // Run is held while Crawl is still held, and the state must still become Running.
        Play.Do("hold Run", "frames 25");
        Assert.Equal(MovementState.Running, player.MoveState);
        // For example, a walking speed of 4 means running must exceed 5.6.
        Assert.True(player.GetComponent<Rigidbody>().velocity.x > 1.4f * walking);
        // Releasing the axis gives Resting even with Run and Crawl still held.
        Play.Do("axis Horizontal 0", "frames 1");
        Assert.Equal(MovementState.Resting, player.MoveState);
    }

    [Fact]
    public void AShotHitsTheEnemyAhead()
    {
        PlayerBase player = Play.Game(5, null, 0);
        EnemyBase enemy = EnemyAhead(player, 2.5f);
        // A single one-frame tap is followed by 20 frames for the shot to land, and a hit shows as
        // a lowered shield.
        Play.Do("hold Fire1", "frames 1", "release Fire1", "frames 20");
        Assert.True(enemy.health.Shield() < enemy.health.maxShield);
    }

    [Fact]
    public void TheRepeaterCountsDownOnTheHudAndOverheatsAndTheLauncherRunsOutOfAmmo()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        // The test expects HUD entry 1 to mirror the Primary slot's ammo once ChangeWeapon(true)
        // has run.
        Text count = Object.FindObjectOfType<WeaponDisplay>().weaponAmmos[1];
        string full = count.text;
        player.ChangeWeapon(true);
        // Eighty frames of held fire are expected to overheat the weapon.
        Play.Do("hold Fire1", "frames 80");
        Assert.True(player.weapon.Overheated(WeaponSlot.Primary));
        Assert.Equal(player.weapon.Ammo(WeaponSlot.Primary).ToString(), count.text);
        Assert.True(int.Parse(count.text) < int.Parse(full));

        // Holding Fire2 for 420 frames is expected to empty the Secondary slot.
        Play.Do("release Fire1", "hold Fire2", "frames 420");
        Assert.Equal(0, player.weapon.Ammo(WeaponSlot.Secondary));
    }

    [Fact]
    public void ScrollingSwitchesTheWeaponAndTheSelectorFollows()
    {
        Play.Game(5, null, Play.NoEnemies);
        WeaponDisplay display = Object.FindObjectOfType<WeaponDisplay>();
        Assert.Equal(display.selectedColor, display.weaponImages[0].color);

        // The scroll axis goes back to 0 after one frame, so each step is a single scroll.
        Play.Do("axis Mouse ScrollWheel 1", "frames 1", "axis Mouse ScrollWheel 0", "frames 1");
        Assert.Equal(display.selectedColor, display.weaponImages[1].color);
        Assert.Equal(display.unselectedColor, display.weaponImages[0].color);

        Play.Do("axis Mouse ScrollWheel -1", "frames 1", "axis Mouse ScrollWheel 0", "frames 1");
        Assert.Equal(display.selectedColor, display.weaponImages[0].color);
    }

    [Fact]
    public void AnAbilityCastsOnReleaseAndWaitsOutItsCooldown()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        // Holding the ability button alone must not place a decoy.
        Play.Do("mouse 960 700", "hold Ability1", "frames 1");
        Assert.Null(Object.FindObjectOfType<AbilityDecoyObject>());

        Play.Do("release Ability1", "frames 1");
        Assert.NotNull(Object.FindObjectOfType<AbilityDecoyObject>());
        float cooldown = player.ability.Cooldown(0);
        // The cooldown is read right after the cast.
        Assert.True(cooldown > 7);
        Assert.True(Object.FindObjectOfType<AbilityDisplay>().cooldownImages[0].enabled);

        // Pressing again during the cooldown leaves it still counting down.
        Play.Do("hold Ability1", "frames 1", "release Ability1", "frames 1");
        Assert.True(player.ability.Cooldown(0) < cooldown);
    }

    [Fact]
    public void AnEmpStunsAnEnemyButNotItsCaster()
    {
        // Passing 0 instead of Play.NoEnemies gives the test an enemy to stun.
        PlayerBase player = Play.Game(5, null, 0);
        // Enemy 0 plays CoreAssault and, unstunned, keeps shooting the player so near it.
        EnemyAhead(player, 2).enabled = true;
        Play.Do("hold Ability2", "frames 1", "release Ability2", "frames 30");
        // Shield is sampled after the EMP, and it must stay unchanged over the next 70 frames.
        float shield = player.health.Shield();
        Vector3 caster = player.transform.position;
        Play.Do("frames 50", "axis Horizontal 1", "frames 20");
        Assert.Equal(shield, player.health.Shield());
        // The caster can still walk, so it was not stunned.
        Assert.True(player.transform.position.x - caster.x > 0.5f);
    }

    [Fact]
    public void DamageTakesTheShieldFirstThenKillsAndThePlayerRespawns()
    {
        PlayerBase player = Play.Game(5, null, 0);
        EnemyBase killer = Play.Enemy(0);
        // The enemy is disabled, so only the direct Damage calls below affect the player.
        killer.enabled = false;
        Vector3 spawn = player.transform.position;
        HealthDisplay bars = Object.FindObjectOfType<HealthDisplay>();

        player.Damage(30, WeaponType.Ranged, Vector3.forward, killer);
        Assert.Equal(20, player.health.Shield());
        Assert.Equal(100, player.health.Health());
        // The 20 left in the shield absorb part of the hit and the other 40 come off health: 100
        // minus 40 is 60.
        player.Damage(60, WeaponType.Ranged, Vector3.forward, killer);
        Assert.Equal(0, player.health.Shield());
        Assert.Equal(60, player.health.Health());
        Assert.Equal(0f, bars.healthBars[5].color.a);

        player.Damage(100, WeaponType.Ranged, Vector3.forward, killer);
        Assert.False(player.Alive);
        Assert.True(SingletonBehavior<GameController>.Instance.PlayerDead());
        // Input is ignored while dead, so x stays at the spawn to three decimals.
        Play.Do("axis Horizontal 1", "frames 20");
        Assert.Equal(spawn.x, player.transform.position.x, 3);

        // After 240 frames the player is back, with full health and at the exact spawn point.
        Play.Do("axis Horizontal 0", "frames 240");
        Assert.True(player.Alive);
        Assert.False(SingletonBehavior<GameController>.Instance.PlayerDead());
        Assert.Equal(player.health.maxHealth, player.health.Health());
        Assert.Equal(spawn, player.transform.position);
    }

    [Fact]
    public void ATurretWakesForAUnitInRangeAndShootsIt()
    {
        PlayerBase player = Play.Game(5, null, Play.NoEnemies);
        GameObject prefab = SingletonBehavior<Map>.Instance.clutterGen.groundClutterPrefabs[1];
        // The clutter prefab is placed 2.5 units on -z from the player and used as a turret
        // through its TurretBase.
        GameObject turret = (GameObject)Object.Instantiate(prefab, player.transform.position - Vector3.forward * 2.5f, Quaternion.identity);
        Play.Do("frames 400");
        Assert.True(player.health.Shield() < player.health.maxShield);

        // A unit disabled inside the range gets no trigger exit; the turret winds down and stays down.
        GameObject indicator = turret.GetComponent<TurretBase>().rangeIndicator.gameObject;
        player.gameObject.SetActive(false);
        Play.Do("frames 500");
        // After the wind-down, each of 300 further frames checks that the indicator stays off.
        for (int i = 0; i < 300; i++)
        {
            Play.Do("frames 1");
            Assert.False(indicator.activeSelf);
        }
    }
}
