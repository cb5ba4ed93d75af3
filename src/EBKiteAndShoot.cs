using UnityEngine;

/// <summary>
/// Keeps between 40 and 80 percent of its attack range from the player and fires while it sees
/// the player.
/// </summary>
public class EBKiteAndShoot : EnemyBehavior {

    protected const float nearFactor = 0.4f, farFactor = 0.8f;

    bool backingOff;

    public EBKiteAndShoot(EnemyState state) : base(state) { }

    public override void Think() {
        base.Think();
        KeepDistance(state.eBase.attackRange * nearFactor, state.eBase.attackRange * farFactor, MovementState.Walking);
        ShootOrLook();
    }

    /// <summary>
    /// Closes in beyond maxDistance, backs off inside minDistance and holds still between.
    /// </summary>
    protected void KeepDistance(float minDistance, float maxDistance, MovementState gait) {
        if (!state.HasKnownLocation()) {
            return;
        }
        Vector3 player = (Vector3)state.LastPlayerLocation;
        Vector3 away = state.pos - player;
        away.y = 0;
        float distance = away.magnitude;
        if (distance > maxDistance) {
            backingOff = false;
            SetNewDestination(player);
            Go(gait);
        }
        else if (distance < minDistance) {
            if (!backingOff || !OngoingPath()) {
                backingOff = true;
                float middle = (minDistance + maxDistance) / 2;
                SetNewDestination(RandomRadialGroundPoint(player + away.normalized * middle, minDistance / 2));
                Go(gait);
            }
        }
        else {
            backingOff = false;
            state.eBase.Stop();
        }
    }
}
