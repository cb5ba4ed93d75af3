using UnityEngine;

/// <summary>
/// Runs straight at the player's last known location, firing whenever it sees the player.
/// </summary>
public class EBDeathCharge : EnemyBehavior {

    public EBDeathCharge(EnemyState state) : base(state) { }

    public override void Think() {
        base.Think();
        if (state.HasKnownLocation()) {
            SetNewDestination((Vector3)state.LastPlayerLocation);
            Go(MovementState.Running);
        }
        ShootOrLook();
    }
}
