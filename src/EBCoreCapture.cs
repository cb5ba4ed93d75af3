/*
 * Each Think first makes sure it has a core the enemies do not yet own, taking the next uncaptured
 * one from the state, and stops if none is left. In capture range it stops and interacts,
 * otherwise it walks there, while facing the player when detected or else its direction of travel.
 */
using UnityEngine;

/// <summary>
/// Goes to its core and holds the interaction there until the enemies own it. Without a core it
/// takes the nearest known uncaptured one.
/// </summary>
public class EBCoreCapture : EnemyBehavior {

    private const float captureRange = 1.5f;

    GameObject core;

    public EBCoreCapture(EnemyState state) : base(state) { }

    public void SetCore(GameObject core) {
        // A new path is made only when the core changes, so repeated calls with the same core do
        // not restart the walk.
        if (core != this.core) {
            this.core = core;
            SetNewDestination(core.transform.position);
            Go(MovementState.Walking);
        }
    }

    public override void Think() {
        base.Think();
        if (core == null || state.CoreCaptured(core)) {
            GameObject next = state.GetCore(EnemyState.GetCoreType.Uncaptured);
            if (next == null) {
                state.eBase.Stop();
                return;
            }
            SetCore(next);
        }
        // Height is dropped, so only ground distance counts: a core 1 across and 2 above is in
        // range at 1.0.
        Vector3 offset = core.transform.position - state.pos;
        offset.y = 0;
        if (offset.magnitude <= captureRange) {
            state.eBase.Stop();
            state.eBase.StartInteraction();
        }
        else if (!OngoingPath()) {
            SetNewDestination(core.transform.position);
            Go(MovementState.Walking);
        }
        if (state.PlayerDetected()) {
            state.eBase.LookAtPlayer();
        }
        else {
            state.eBase.LookTowardsMovement();
        }
    }
}
