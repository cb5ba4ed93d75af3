/*
 * Flees from the player's last known location, keeping one goal until its path ends, and stops
 * once the location is forgotten and the path is done.
 */
using UnityEngine;

/// <summary>
/// Runs to a walkable point away from the player's last known location.
/// </summary>
public class EBAvoidPlayer : EnemyBehavior {

    private const float fleeDistance = 12f, fleeRadius = 4f;

    bool fleeing;

    public EBAvoidPlayer(EnemyState state) : base(state) { }

    public override void Think() {
        base.Think();
        if (state.HasKnownLocation()) {
            // The goal stays fixed while fleeing and a path runs, so the drone does not pick a new
            // random point every frame.
            if (!fleeing || !OngoingPath()) {
                fleeing = true;
                Vector3 away = state.pos - (Vector3)state.LastPlayerLocation;
                away.y = 0;
                SetNewDestination(RandomRadialGroundPoint(state.pos + away.normalized * fleeDistance, fleeRadius));
                Go(MovementState.Running);
            }
        }
        else if (!OngoingPath()) {
            state.eBase.Stop();
        }
        state.eBase.LookTowardsMovement();
    }
}
