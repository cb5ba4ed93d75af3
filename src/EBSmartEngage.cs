using UnityEngine;

/// <summary>
/// Kites and shoots like EBKiteAndShoot, but once weak it backs off beyond kiting range to the edge
/// of its attack range, where its sets keep it, while still firing.
/// </summary>
public class EBSmartEngage : EBKiteAndShoot {

    float shieldThreshold = 0, healthThreshold = 0.5f;

    public EBSmartEngage(EnemyState state) : base(state) { }

    public void SetThresholds(float shield, float health) {
        shieldThreshold = shield;
        healthThreshold = health;
    }

    public override void Think() {
        if (state.eBase.WeaknessCheck(shieldThreshold, healthThreshold)) {
            KeepDistance(state.eBase.attackRange * farFactor, state.eBase.attackRange, MovementState.Running);
            ShootOrLook();
        }
        else {
            base.Think();
        }
    }
}
