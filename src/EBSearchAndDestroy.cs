using UnityEngine;

/// <summary>
/// Goes to the player's last known location, firing when it sees the player. Once the location is
/// forgotten it searches the area around itself.
/// </summary>
public class EBSearchAndDestroy : EnemyBehavior {

    private const float searchRadius = 8f;

    public EBSearchAndDestroy(EnemyState state) : base(state) { }

    public override void Think() {
        base.Think();
        if (state.HasKnownLocation()) {
            SetNewDestination((Vector3)state.LastPlayerLocation);
            Go(MovementState.Walking);
        }
        else if (!OngoingPath()) {
            SetNewDestination(RandomRadialGroundPoint(state.pos, searchRadius));
            Go(MovementState.Walking);
        }
        ShootOrLook();
    }
}
