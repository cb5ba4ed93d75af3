using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Both sides fight over coreCount cores; the side holding every core wins at once, otherwise the
/// side holding more cores when time runs out.
/// </summary>
public class CoreCaptureLogic : GameLogic, MetricSource
{
    public int coreCount;
    public GameObject corePrefab;

    private List<GameObjective> cores = new List<GameObjective>();

    public int PlayerCoreCount
    {
        get { return CoreCount(UnitType.Player); }
    }

    private int EnemyCoreCount
    {
        get { return CoreCount(UnitType.Enemy); }
    }

    public override UnitType WinningTeam
    {
        get
        {
            int player = PlayerCoreCount;
            int enemy = EnemyCoreCount;
            if (player > enemy)
            {
                return UnitType.Player;
            }
            if (enemy > player)
            {
                return UnitType.Enemy;
            }
            return UnitType.Neutral;
        }
    }

    void Start()
    {
        MetricTracker tracker = SingletonBehavior<MetricTracker>.Instance;
        tracker.Register(this, MetricType.EnemyObjectives, 0, coreCount);
        tracker.Register(this, MetricType.PlayerObjectives, 0, coreCount);
        // Without a time limit nothing is registered, so the share of time left reads as all of it.
        if (gameLength > 0)
        {
            tracker.Register(this, MetricType.TimeRemaining, 0, gameLength);
        }
    }

    public override int[] ObjectiveCounts()
    {
        return new int[] { coreCount };
    }

    public override GameObject[] ObjectivePrefabs()
    {
        return new GameObject[] { corePrefab };
    }

    public override void AddObjective(GameObjective objective)
    {
        cores.Add(objective);
    }

    public override bool IsDecided()
    {
        return cores.Count > 0 && (PlayerCoreCount == cores.Count || EnemyCoreCount == cores.Count);
    }

    private int CoreCount(UnitType owner)
    {
        int count = 0;
        foreach (GameObjective core in cores)
        {
            if (core.Owner == owner)
            {
                count++;
            }
        }
        return count;
    }

    #region MetricSource Implementation

    public float GetMetric(MetricType type, int unitId)
    {
        switch (type)
        {
            case MetricType.EnemyObjectives:
                return EnemyCoreCount;
            case MetricType.PlayerObjectives:
                return PlayerCoreCount;
            case MetricType.TimeRemaining:
                // Time elapsed, so that its percentage is the share of the game already played.
                return gameLength - SingletonBehavior<GameController>.Instance.GameTimer;
            default:
                break;
        }
        return 0;
    }

    #endregion
}
