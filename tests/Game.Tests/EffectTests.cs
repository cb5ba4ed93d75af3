/*
 * Drives the game frame by frame through Play.Do and checks what units and the world show: the
 * player's front light while crawling, the shield shell's facing and tint after a hit, stun sparks
 * and lights going off on an enemy caught by Ability2, holo walls switching between the HoloPhase
 * and HoloWall layers, and the sphere and rings that grow after Ability2 in a game with no
 * enemies. Watch samples one unit after every single frame, so a test can assert on the peak spark
 * count and on whether any light went off within that window.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>Runs the frames one by one: the most stun sparks on the unit at once, and whether
    /// one of its lights was ever off.</summary>
    static int Watch(UnitBase unit, int frames, out bool dark)
    {
        int sparks = 0;
        dark = false;
        for (int i = 0; i < frames; i++)
        {
            Play.Do("frames 1");
            // Counts child particle systems whose name starts with Sparks and keeps the largest
            // count seen, so a burst lasting only some frames still shows.
            sparks = Mathf.Max(sparks, unit.GetComponentsInChildren<ParticleSystem>().Count(p => p.name.StartsWith("Sparks")));
            // Once any light is seen inactive in any frame, dark stays true through the rest of
            // the window.
            dark |= unit.GetComponentInChildren<LightingEffect>().lightObjects.Any(light => !light.activeSelf);
        }
        return sparks;
    }

    [Fact]
    public void AUnitsBodyShowsItsMovementAShieldHitFromItsSideAndItsStun()
    {
        PlayerBase player = Play.Game(5, null, 0);
        GameObject frontLight = player.transform.Find("Player_DroneBody/FrontLight").gameObject;
        // Moving and holding Crawl together for two frames is expected to switch the front light
        // off; releasing Crawl brings it back.
        Play.Do("axis Horizontal 1", "hold Crawl", "frames 2");
        Assert.False(frontLight.activeSelf);
        Play.Do("release Crawl", "frames 2", "axis Horizontal 0");
        Assert.True(frontLight.activeSelf);

        // The hit travels along +x, so the shell must face -x, back toward the shot, with its
        // forward within 0.01 of that direction.
        player.Damage(10, WeaponType.Ranged, Vector3.right, null);
        ShieldShell shell = player.GetComponentInChildren<ShieldShell>();
        Assert.True(Vector3.Distance(-Vector3.right, shell.transform.forward) < 0.01f);
        Play.Do("frames 5");
        Assert.True(shell.GetComponent<Renderer>().material.GetColor("_TintColor").a > 0);

        EnemyBase enemy = Play.Enemy(0);
        // With the agent off, the enemy keeps the spot two units in front of the player that the
        // next line gives it.
        enemy.GetComponent<NavMeshAgent>().enabled = false;
        enemy.transform.position = player.transform.position + Vector3.forward * 2;
        bool dark;
        Play.Do("hold Ability2", "frames 1", "release Ability2");
        Assert.True(Watch(enemy, 30, out dark) > 0);
        Assert.True(dark);
        // After 240 more frames the stun has to be over: no sparks and no dark light through a
        // further 10 frames.
        Play.Do("frames 240");
        Assert.Equal(0, Watch(enemy, 10, out dark));
        Assert.False(dark);
    }

    [Fact]
    public void HoloWallsPhaseAndTheEmpsRingsAndSpheresExpand()
    {
        Play.Game(5, null, Play.NoEnemies);
        HoloFlicker holo = Object.FindObjectOfType<HoloFlicker>();
        bool phased = false, solid = false;
        for (int i = 0; i < 60; i++)
        {
            Play.Do("frames 1");
            bool phase = holo.gameObject.layer == LayerMask.NameToLayer("HoloPhase");
            // In every frame the tint alpha and the obstacle follow the layer: the phase layer
            // gives minIntensity with no obstacle, any other layer maxIntensity with the obstacle
            // on; over 60 frames both layers must appear.
            Assert.Equal(phase ? holo.minIntensity : holo.maxIntensity, holo.GetComponent<Renderer>().material.GetColor("_TintColor").a);
            Assert.Equal(!phase, holo.GetComponent<NavMeshObstacle>().enabled);
            phased |= phase;
            solid |= holo.gameObject.layer == LayerMask.NameToLayer("HoloWall");
        }
        Assert.True(phased && solid);

        Play.Do("hold Ability2", "frames 1", "release Ability2", "frames 10");
        ExpandingSphere sphere = Object.FindObjectOfType<ExpandingSphere>();
        ExpandingRing ring = Object.FindObjectOfType<ExpandingRing>();
        float scale = sphere.spheres[0].transform.localScale.x;
        float[] widths = ring.rings.Select(line => line.startWidth).ToArray();
        // Ten frames after Ability2 only the first sphere is active; the second has to turn on
        // within the next 30 frames.
        Assert.False(sphere.spheres[1].activeSelf);

        Play.Do("frames 30");
        Assert.True(sphere.spheres[0].transform.localScale.x > scale);
        Assert.True(sphere.spheres[1].activeSelf);
        // A ring thins as it grows; the second one starts once the first is part way out.
        Assert.True(ring.rings[0].startWidth < widths[0]);
        Assert.NotEqual(widths[1], ring.rings[1].startWidth);
    }
}
