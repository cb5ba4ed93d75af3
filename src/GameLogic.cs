using UnityEngine;

/// <summary>
/// The rules of a game mode: how many enemies, how long, which objectives and who is winning.
/// </summary>
public abstract class GameLogic : MonoBehaviour
{
    public int enemyCount;
    /// <summary>
    /// In seconds; 0 or less means no time limit.
    /// </summary>
    public float gameLength;

    /// <summary>
    /// How many of each objective prefab the map places, paired by index with ObjectivePrefabs.
    /// </summary>
    public abstract int[] ObjectiveCounts();
    public abstract GameObject[] ObjectivePrefabs();
    public abstract void AddObjective(GameObjective objective);

    /// <summary>
    /// True once one side has won outright, before the time runs out.
    /// </summary>
    public abstract bool IsDecided();

    /// <summary>
    /// The side ahead right now, UnitType.Neutral on a tie.
    /// </summary>
    public abstract UnitType WinningTeam { get; }
}
