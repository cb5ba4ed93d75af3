/*
 * Static game counters and behavior type names, readable from any scene.
 */
using UnityEngine;

public static class BehaviorAttributes {
    public static int firstGamesPlayed, gameNumber = 0;
    public static string firstBehavior, nextBehavior;
}
