using UnityEngine;

/// <summary>
/// Heads for the nearest walkable cell the team has not explored, skipping cells near the avoided
/// point. With every cell explored it wanders.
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
            target = NearestUnexplored();
            SetNewDestination(target != null ? MapUtils.MapToWorld(target) : RandomRadialGroundPoint(state.pos, wanderRadius));
            Go(MovementState.Walking);
        }
        state.eBase.LookTowardsMovement();
    }

    private Coordinate NearestUnexplored() {
        bool[,] walkable = SingletonBehavior<Map>.Instance.Traversability();
        Coordinate nearest = null;
        float nearestDistance = float.MaxValue;
        for (int x = 0; x < walkable.GetLength(0); x++) {
            for (int z = 0; z < walkable.GetLength(1); z++) {
                if (!walkable[x, z] || EnemyState.explored[x, z]) {
                    continue;
                }
                Vector3 point = MapUtils.MapToWorld(x, z);
                if (avoidPoint != null && Vector3.Distance(point, (Vector3)avoidPoint) < avoidRadius) {
                    continue;
                }
                float distance = Vector3.Distance(state.pos, point);
                if (distance < nearestDistance) {
                    nearestDistance = distance;
                    nearest = new Coordinate(x, z);
                }
            }
        }
        return nearest;
    }
}
