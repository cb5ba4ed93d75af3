using UnityEngine;

/// <summary>
/// One thing an enemy does, run by its BehaviorSet each Think. Every behaviour type needs a
/// constructor that takes an EnemyState, because sets create them by reflection.
/// </summary>
public abstract class EnemyBehavior {

    /// <summary>
    /// RandomRadialGroundPoint gives up after this many misses and returns the centre.
    /// </summary>
    private const int maxPointTries = 20;

    protected EnemyState state;
    private NavMeshAgent agent;

    protected EnemyBehavior(EnemyState state) {
        this.state = state;
        agent = state.eBase.GetComponent<NavMeshAgent>();
    }

    public virtual int Priority { get { return 0; } }

    public virtual void Think() {
        // Nothing shared yet; behaviours call it first so upkeep can go here.
    }

    public virtual void GotHit() {
        // Most behaviours ignore hits; the state keeps the hit's details either way.
    }

    protected bool OngoingPath() {
        return agent.pathPending || agent.remainingDistance > agent.stoppingDistance;
    }

    protected void SetNewDestination(Vector3 destination) {
        agent.SetDestination(destination);
    }

    protected void Go(MovementState gait) {
        state.eBase.Go(gait);
    }

    /// <summary>
    /// A walkable cell within radius of center, as a world point.
    /// </summary>
    protected Vector3 RandomRadialGroundPoint(Vector3 center, float radius) {
        bool[,] walkable = SingletonBehavior<Map>.Instance.Traversability();
        for (int i = 0; i < maxPointTries; i++) {
            float x = center.x + Random.Range(-radius, radius);
            float z = center.z + Random.Range(-radius, radius);
            Coordinate cell = MapUtils.WorldToMap(x, z);
            Vector3 point = MapUtils.MapToWorld(cell);
            if (cell.x >= 0 && cell.z >= 0 && cell.x < walkable.GetLength(0) && cell.z < walkable.GetLength(1)
                && walkable[cell.x, cell.z] && Vector3.Distance(new Vector3(center.x, 0, center.z), point) <= radius) {
                return point;
            }
        }
        return center;
    }

    /// <summary>
    /// Turns to a seen player and fires once facing it; otherwise faces the way it moves.
    /// </summary>
    protected void ShootOrLook() {
        if (state.PlayerDetected()) {
            state.eBase.LookAtPlayer();
            if (state.eBase.FacingPlayer()) {
                state.eBase.UseWeapon(WeaponSlot.Primary);
            }
        }
        else {
            state.eBase.LookTowardsMovement();
        }
    }
}
