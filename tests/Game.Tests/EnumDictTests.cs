/*
 * Checks the two enum-keyed dictionaries: the variant dictionary read from the player's unit
 * sounds, where each key holds a fixed row of slots padded with nulls, and a two-key table built
 * fresh. Both take either enum values or their names, and a name that is not a member throws
 * ArgumentException.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnumDictTests
{
    [Fact]
    public void EnumDictionariesKeepEachKeysSlotsPadWithEmptiesAndRefuseABadName()
    {
        Play.Game(5, null, Play.NoEnemies);
        EnumVariantDict<UnitSounds.SoundType, AudioClip> clips = Utils.Player().GetComponent<UnitSounds>().clips;
        AudioClip[] ammo = clips.Get("AmmoDepleted");
        // Get returns all four slots of the key, and only the first holds a clip, so the other
        // three come back null.
        Assert.Equal(new[] { "AmmoDepleted", null, null, null }, ammo.Select(clip => clip == null ? null : clip.name));
        // GetClean drops the empty slots, leaving just the one clip that Get returned first.
        Assert.Equal(new[] { ammo[0] }, clips.GetClean(UnitSounds.SoundType.AmmoDepleted));
        Assert.Equal("InvalidAction", clips.GetClean(UnitSounds.SoundType.InvalidAction).Single().name);
        Assert.Throws<ArgumentException>(() => clips.Get("Explosion"));

        EnumTableDict<UnitType, WeaponSlot, float> table = new EnumTableDict<UnitType, WeaponSlot, float>();
        table.Set(WeaponSlot.Secondary, UnitType.Enemy, 2);
        table.Set("Primary", "Enemy", 1);
        Assert.Equal(2, table.Get("Secondary", "Enemy"));
        Assert.Equal(1, table.Get(WeaponSlot.Primary, UnitType.Enemy));
        // A pair that was never set reads as the float default, 0.
        Assert.Equal(0, table.Get(WeaponSlot.Secondary, UnitType.Player));
        Assert.Throws<ArgumentException>(() => table.Get("Tertiary", "Enemy"));
    }
}
