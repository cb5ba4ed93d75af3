using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What one enemy knows. The statics are the team's shared knowledge (cores found, cells explored),
/// rebuilt for each new map.
/// </summary>
public class EnemyState {

    public enum GetCoreType { Uncaptured, EnemyOwned, PlayerOwned }

    /// <summary>
    /// Cells within this many cells of an enemy count as explored, and so do the cells it has in sight.
    /// </summary>
    const int exploreRadius = 2;
    /// <summary>
    /// A known location this close that shows no player is forgotten.
    /// </summary>
    internal const float forgetDistance = 2f;

    public static List<GameObject> objectives;
    public static bool[,] explored;
    public static int ExploredCount { get; private set; }
    public static int WalkableCount { get; private set; }

    private static Map map;
    private static HashSet<GameObject> knownCores;

    public EnemyBase eBase;
    public Vector3? LastPlayerLocation;
    public bool gotHit;
    public float hitTime;
    public WeaponType hitWeaponType;
    public Vector3 hitDirection;

    private bool playerDetected;
    private Coordinate lookedFrom;

    public EnemyState(EnemyBase eBase) {
        this.eBase = eBase;
        // The first state made on a new map starts the team's knowledge afresh.
        if (map != SingletonBehavior<Map>.Instance) {
            Reset();
        }
    }

    private static void Reset() {
        map = SingletonBehavior<Map>.Instance;
        objectives = map.Objectives;
        knownCores = new HashSet<GameObject>();
        bool[,] walkable = map.Traversability();
        explored = new bool[walkable.GetLength(0), walkable.GetLength(1)];
        ExploredCount = 0;
        WalkableCount = 0;
        foreach (bool cell in walkable) {
            if (cell) WalkableCount++;
        }
    }

    public static int KnownCoreCount {
        get { return knownCores.Count; }
    }

    public Vector3 pos {
        get { return eBase.transform.position; }
    }

    /// <summary>
    /// Called by the enemy each frame before its set thinks.
    /// </summary>
    public void Perceive() {
        Vector3 here = pos;
        bool[,] walkable = map.Traversability();
        Coordinate cell = MapUtils.WorldToMap(here.x, here.z);
        // Looked over only from a new cell, as far as the sight range reaches (two world units a cell).
        int lookRadius = cell.Equals(lookedFrom) ? 0 : Mathf.CeilToInt(eBase.sightRange / 2);
        lookedFrom = cell;
        int maxX = Mathf.Min(cell.x + lookRadius, walkable.GetLength(0) - 1);
        int maxZ = Mathf.Min(cell.z + lookRadius, walkable.GetLength(1) - 1);
        for (int x = Mathf.Max(cell.x - lookRadius, 0); x <= maxX; x++) {
            for (int z = Mathf.Max(cell.z - lookRadius, 0); z <= maxZ; z++) {
                bool near = Mathf.Abs(x - cell.x) <= exploreRadius && Mathf.Abs(z - cell.z) <= exploreRadius;
                if (walkable[x, z] && !explored[x, z] && (near || InSight(MapUtils.MapToWorld(x, z)))) {
                    explored[x, z] = true;
                    ExploredCount++;
                }
            }
        }

        foreach (GameObject core in objectives) {
            if (Vector3.Distance(here, core.transform.position) <= eBase.sightRange) {
                knownCores.Add(core);
            }
        }

        playerDetected = CanSeePlayer();
        if (!playerDetected && HasKnownLocation() && Vector3.Distance(here, (Vector3)LastPlayerLocation) <= forgetDistance) {
            LastPlayerLocation = null;
        }
    }

    private bool CanSeePlayer() {
        GameObject player = Utils.Player();
        if (player == null || !player.GetComponent<UnitBase>().Alive) {
            return false;
        }
        Vector3 dir = player.transform.position - pos;
        if (dir.magnitude > eBase.sightRange) {
            return false;
        }
        int mask = ~LayerMask.GetMask("InteractionCollider", "Weapon", "HoloPhase", "Ignore Raycast");
        RaycastHit hit;
        if (Physics.Raycast(pos, dir, out hit, eBase.sightRange, mask) && hit.collider.gameObject == player) {
            LastPlayerLocation = player.transform.position;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Within sight range with nothing but units in the way.
    /// </summary>
    private bool InSight(Vector3 point) {
        Vector3 dir = point - pos;
        dir.y = 0;
        int mask = ~LayerMask.GetMask("Unit", "InteractionCollider", "Weapon", "HoloPhase", "Ignore Raycast");
        return dir.magnitude <= eBase.sightRange && !Physics.Raycast(pos, dir, dir.magnitude, mask);
    }

    public bool PlayerDetected() {
        return playerDetected;
    }

    public bool HasKnownLocation() {
        return LastPlayerLocation != null;
    }

    public bool PlayerInRange() {
        return HasKnownLocation() && Vector3.Distance(pos, (Vector3)LastPlayerLocation) <= eBase.attackRange;
    }

    public bool CoreCaptured(GameObject core) {
        return core.GetComponent<GameObjective>().Owner == UnitType.Enemy;
    }

    /// <summary>
    /// The known core of this kind nearest the enemy, skipping rejected cores and, when avoidRange
    /// is set and the player's location is known, cores within avoidRange of it. Null if none.
    /// </summary>
    public GameObject GetCore(GetCoreType type, float avoidRange = 0, HashSet<GameObject> rejectList = null) {
        GameObject nearest = null;
        float nearestDistance = float.MaxValue;
        foreach (GameObject core in objectives) {
            if (!knownCores.Contains(core) || !IsCoreType(core, type) || (rejectList != null && rejectList.Contains(core))) {
                continue;
            }
            if (avoidRange > 0 && HasKnownLocation() && Vector3.Distance((Vector3)LastPlayerLocation, core.transform.position) < avoidRange) {
                continue;
            }
            float distance = Vector3.Distance(pos, core.transform.position);
            if (distance < nearestDistance) {
                nearestDistance = distance;
                nearest = core;
            }
        }
        return nearest;
    }

    public bool HasKnownUncapturedCores() {
        return GetCore(GetCoreType.Uncaptured) != null;
    }

    private bool IsCoreType(GameObject core, GetCoreType type) {
        UnitType owner = core.GetComponent<GameObjective>().Owner;
        switch (type) {
            case GetCoreType.EnemyOwned:
                return owner == UnitType.Enemy;
            case GetCoreType.PlayerOwned:
                return owner == UnitType.Player;
            default:
                return owner != UnitType.Enemy;
        }
    }
}
