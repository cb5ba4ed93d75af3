using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Heads for the walkable cell the team has not explored that is fewest steps away, keeping clear of
/// cells near the avoided point. With no such cell in reach it wanders to a cell it can reach.
/// </summary>
public class EBMapExplore : EnemyBehavior {

    private const float avoidRadius = 12f, wanderRadius = 10f;

    Vector3? avoidPoint;
    Coordinate target;
    bool picked;

    public EBMapExplore(EnemyState state) : base(state) { }

    public void Avoid(Vector3 point) {
        avoidPoint = point;
        picked = false;
    }

    public void ResetAvoid() {
        avoidPoint = null;
        picked = false;
    }

    public override void Think() {
        base.Think();
        // The agent may still follow the previous behaviour's path, so the first Think always picks.
        if (!picked || !OngoingPath() || (target != null && EnemyState.explored[target.x, target.z])) {
            picked = true;
            List<Coordinate> near = new List<Coordinate>();
            target = NearestUnexplored(near);
            SetNewDestination(target != null ? MapUtils.MapToWorld(target)
                : near.Count > 0 ? MapUtils.MapToWorld(near[Random.Range(0, near.Count)]) : RandomRadialGroundPoint(state.pos, wanderRadius));
            Go(MovementState.Walking);
        }
        state.eBase.LookTowardsMovement();
    }

    /// <summary>
    /// The unexplored walkable cell fewest steps away, walking to the four neighbours through walkable
    /// cells that are not within the avoid radius of the avoided point (the drone's own cell aside). The
    /// walkable cells reached within the wander radius are added to near.
    /// </summary>
    private Coordinate NearestUnexplored(List<Coordinate> near) {
        bool[,] walkable = SingletonBehavior<Map>.Instance.Traversability();
        bool[,] reached = new bool[walkable.GetLength(0), walkable.GetLength(1)];
        Queue<Coordinate> open = new Queue<Coordinate>();
        Coordinate start = MapUtils.WorldToMap(state.pos.x, state.pos.z);
        reached[start.x, start.z] = true;
        open.Enqueue(start);
        while (open.Count > 0) {
            Coordinate cell = open.Dequeue();
            if (walkable[cell.x, cell.z] && !EnemyState.explored[cell.x, cell.z]) {
                return cell;
            }
            if (walkable[cell.x, cell.z] && Vector3.Distance(MapUtils.MapToWorld(cell), state.pos) <= wanderRadius) {
                near.Add(cell);
            }
            foreach (Coordinate next in new[] { new Coordinate(cell.x + 1, cell.z), new Coordinate(cell.x - 1, cell.z),
                                                new Coordinate(cell.x, cell.z + 1), new Coordinate(cell.x, cell.z - 1) }) {
                if (next.x < 0 || next.z < 0 || next.x >= walkable.GetLength(0) || next.z >= walkable.GetLength(1)
                    || reached[next.x, next.z] || !walkable[next.x, next.z]) {
                    continue;
                }
                if (avoidPoint != null && Vector3.Distance(MapUtils.MapToWorld(next), (Vector3)avoidPoint) < avoidRadius) {
                    continue;
                }
                reached[next.x, next.z] = true;
                open.Enqueue(next);
            }
        }
        return null;
    }
}
