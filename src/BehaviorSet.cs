/*
 * Defines per-enemy strategies. On each Think, a BehaviorSet subclass reads its EnemyState,
 * chooses which EnemyBehavior should run, and then calls that behavior's own Think. Switching goes
 * through AssignBehavior, which builds a new behavior only when the requested type differs. Set-up
 * calls such as SetCore, Patrol or Avoid that are guarded by its result therefore run once per
 * switch, while unguarded ones repeat on every Think. Each subclass exposes a static Attributes
 * vector of exploration, objectiveness and aggressiveness.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BehaviorSet {

    /// <summary>
    /// Never null after construction, because the constructor assigns the default behavior. Every
    /// subclass Think relies on this when it ends with behavior.Think().
    /// </summary>
    public EnemyBehavior behavior;
    protected EnemyState state;
    protected List<EnemyState> partners;

    /// <summary>
    /// This runs before any subclass constructor body, so the abstract DefaultBehavior and the
    /// OnBehaviorChanged call on state.eBase both happen first. The state and its eBase must
    /// already exist.
    /// </summary>
    protected BehaviorSet(EnemyState state) {
        this.state = state;
        partners = new List<EnemyState>();
        AssignBehavior(DefaultBehavior());
    }

    public abstract void Think();

    protected abstract System.Type DefaultBehavior(); //mostly for debug. Use BehaviorSet.behavior.GetType() for checking behavior

    /// <summary>
    /// Static, so it is read per class by name. Subclasses that declare their own static IsEnabled
    /// hide this value rather than override it.
    /// </summary>
    public static bool IsEnabled { get { return true; } } //Overridden in subclasses to un-catalog them

    /// <summary>
    /// Returns true only when a new instance replaced the old one. Asking for the current type
    /// keeps the existing behavior along with its targets and progress. The type is created with
    /// the EnemyState as its single constructor argument, so every EnemyBehavior used here needs
    /// such a constructor.
    /// </summary>
    protected bool AssignBehavior(System.Type behaviorType) {
        if(behavior == null || behavior.GetType() != behaviorType) {
            behavior = (EnemyBehavior)System.Activator.CreateInstance(behaviorType, state);
            state.eBase.OnBehaviorChanged();
            return true;
        }
        return false;
    }

    protected bool LocalInterest(Vector3 interest, float maxInterestDistance) {
        return Vector3.Distance(state.pos, interest) <= maxInterestDistance;
    }

    /// <summary>
    /// Inside threatRange the enemy flees. Outside it, the enemy explores and passes on the player
    /// point only at the moment exploration starts, so later player points are not forwarded while
    /// exploration continues.
    /// </summary>
    protected void SafeExploration(Vector3 player, float threatRange) {
        if(Vector3.Distance(state.pos, player) <= threatRange) {
            AssignBehavior(typeof(EBAvoidPlayer));
        }
        else if(AssignBehavior(typeof(EBMapExplore))) {
            ((EBMapExplore)behavior).Avoid(player);
        }
    }

    protected void OpenExploration() {
        if (AssignBehavior(typeof(EBMapExplore)))
            ((EBMapExplore)behavior).ResetAvoid();
    }

    protected void ConditionalExploration() {
        if (state.HasKnownLocation()) {
            if (AssignBehavior(typeof(EBMapExplore)))
                ((EBMapExplore)behavior).Avoid((Vector3)state.LastPlayerLocation);
        }
        else if (AssignBehavior(typeof(EBMapExplore)))
            ((EBMapExplore)behavior).ResetAvoid();
    }

    protected bool HasPartners() {
        return partners.Count != 0;
    }

    /// <summary>
    /// Pairs two sets only when they are the same concrete class, with each storing the other's
    /// EnemyState. The Contains checks stop repeated links from adding duplicates.
    /// </summary>
    public static void Link(BehaviorSet A, BehaviorSet B) {
        if(A.GetType() == B.GetType()) {
            if (!A.partners.Contains(B.state))
                A.partners.Add(B.state);
            if (!B.partners.Contains(A.state))
                B.partners.Add(A.state);
        }
    }


}
public class CaptureAndGuard : BehaviorSet {
    const float corePatrolRadius = 8, guardRadius = 14f;
    const float threshold = 4;
    GameObject objective;

    public CaptureAndGuard(EnemyState state) : base(state) {}

    private static Attributes attributes = new Attributes(0, 10, 4);
    public static Attributes Attributes { get { return attributes; } }


    protected override System.Type DefaultBehavior() {
        return typeof(EBCoreCapture);
    }

    public override void Think() {
        // Picks a new core when there is none, or when this one is already taken and an uncaptured
        // one is known. The uncaptured core nearest the enemy comes first.
        if(objective == null || (state.CoreCaptured(objective) && state.HasKnownUncapturedCores())) {
            GameObject nearestCore = state.GetCore(EnemyState.GetCoreType.Uncaptured);
            if(nearestCore != null) { //there is an uncaptured core
                // Picking an objective does not change the behavior. The current behavior runs
                // once more in this Think, and the capture or guard branch takes over on the next
                // call.
                objective = nearestCore;
            }
            else if(EnemyState.KnownCoreCount == ((CoreCaptureLogic)GameController.Instance.logic).coreCount) {
                nearestCore = state.GetCore(EnemyState.GetCoreType.EnemyOwned);
                if(nearestCore != null) {
                    objective = nearestCore;
                }
                else {
                    Debug.LogError("Impossible situation: all cores captured, but cannot find a captured core.");
                }
            }
            else {
                AssignBehavior(typeof(EBMapExplore));
            }
        }
        else if(!state.CoreCaptured(objective)) { //do not have this core yet. Go to capture
            // SetCore runs on every Think in this branch, not only on a switch, so the capture
            // target always tracks objective.
            AssignBehavior(typeof(EBCoreCapture));
            ((EBCoreCapture)behavior).SetCore(objective);
        }
        else if(state.HasKnownLocation() && Vector3.Distance((Vector3)state.LastPlayerLocation, objective.transform.position) < guardRadius) {
            if (state.PlayerDetected()) {
                if (Vector3.Distance((Vector3)state.LastPlayerLocation, objective.transform.position) < threshold) {
                    AssignBehavior(typeof(EBDeathCharge));
                }
                else {
                    AssignBehavior(typeof(EBKiteAndShoot));
                }
            }
            else {
                AssignBehavior(typeof(EBSearchAndDestroy));
            }
        }
        else {
            if(AssignBehavior(typeof(EBAreaPatrol)))
                ((EBAreaPatrol)behavior).Patrol(objective.transform.position, corePatrolRadius);
        }
        behavior.Think();
    }


}
public class CoreAssault : BehaviorSet {

    const float engagementRange = 20f;
    const float healthThreshold = .8f, shieldThreshold = 0;
    GameObject objective;

    public CoreAssault(EnemyState state) : base(state) {}

    private static Attributes attributes = new Attributes(4, 6, 8);
    public static Attributes Attributes { get { return attributes; } }


    protected override System.Type DefaultBehavior() {
        return typeof(EBCoreCapture);
    }

    public override void Think() {
        if(state.HasKnownLocation() && LocalInterest((Vector3)state.LastPlayerLocation, maxInterestDistance: engagementRange)) {
            if(state.PlayerInRange()) {
                // The 0 shield and .8 health thresholds are handed over only when engagement
                // starts. A continuing engagement keeps the values it already has.
                if(AssignBehavior(typeof(EBSmartEngage))) {
                    ((EBSmartEngage)behavior).SetThresholds(shieldThreshold, healthThreshold);
                }
            }
            else {
                AssignBehavior(typeof(EBSearchAndDestroy));
            }
        }
        else if(objective == null || state.CoreCaptured(objective)) {
            GameObject nearestCore = state.GetCore(EnemyState.GetCoreType.Uncaptured);
            if (nearestCore != null) {
                objective = nearestCore;
            }
            else {
                AssignBehavior(typeof(EBMapExplore));
            }
        }
        else {
            AssignBehavior(typeof(EBCoreCapture));
            ((EBCoreCapture)behavior).SetCore(objective);
        }
            
        behavior.Think();
    }

}
public class CoreExploration : BehaviorSet {

    const float threatRange = 12f;
    const float coreRange = 8f;

    public CoreExploration(EnemyState state) : base(state) { }

    private static Attributes attributes = new Attributes(8, 4, 0);
    public static Attributes Attributes { get { return attributes; } }


    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        if(state.HasKnownLocation() && Vector3.Distance(state.pos, (Vector3)state.LastPlayerLocation) <= threatRange) {
            AssignBehavior(typeof(EBAvoidPlayer));
        }
        else{
            GameObject uncapturedCore = state.GetCore(EnemyState.GetCoreType.Uncaptured);
            if (uncapturedCore != null) {
                // The enemy commits to capturing only once every objective is known or the nearest
                // uncaptured core lies within 8 units. Otherwise it keeps exploring, steering
                // clear of the last player position when one exists.
                if (EnemyState.KnownCoreCount == EnemyState.objectives.Count || LocalInterest(uncapturedCore.transform.position, coreRange)) {
                    AssignBehavior(typeof(EBCoreCapture));
                    ((EBCoreCapture)behavior).SetCore(uncapturedCore);
                }
                else {
                    ConditionalExploration();
                }
            }
            else {
                ConditionalExploration();
            }
        }
        behavior.Think();
    }


}
public class CorePatrol : BehaviorSet {
    const float corePatrolRadius = 18f;
    /// <summary>
    /// The number of completed pauses at a patrolled core before it is set aside for another one.
    /// </summary>
    private static int maxHoldCount = 3;

    /// <summary>
    /// Cores already patrolled maxHoldCount times. These are passed as the reject list so the next
    /// pick skips them. Nothing in this class removes entries.
    /// </summary>
    HashSet<GameObject> heldObjectives;
    GameObject objective;

    public CorePatrol(EnemyState state) : base(state) {
        heldObjectives = new HashSet<GameObject>();
    }

    private static Attributes attributes = new Attributes(0, 1, 3);
    public static Attributes Attributes { get { return attributes; } }

    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        if (objective == null) {
            // When idle, the order of choice is: the nearest enemy-owned core not yet held, then
            // the nearest uncaptured core, then fighting toward a known player location, then
            // exploring.
            GameObject captured = state.GetCore(EnemyState.GetCoreType.EnemyOwned, rejectList: heldObjectives);
            if (captured != null) {
                objective = captured;
                AssignBehavior(typeof(EBAreaPatrol));
                ((EBAreaPatrol)behavior).Patrol(objective.transform.position, corePatrolRadius);
            }
            else {
                GameObject uncaptured = state.GetCore(EnemyState.GetCoreType.Uncaptured);
                if (uncaptured != null) {
                    objective = uncaptured;
                    AssignBehavior(typeof(EBCoreCapture));
                    ((EBCoreCapture)behavior).SetCore(objective);
                }
                else if(state.HasKnownLocation()) {
                    Fight(false);
                }
                else {
                    AssignBehavior(typeof(EBMapExplore));
                }
            }
        }
        else if(state.HasKnownLocation() && Vector3.Distance((Vector3)state.LastPlayerLocation, objective.transform.position) < corePatrolRadius) {
            Fight(true);
        }
        else if (!state.CoreCaptured(objective)) { //do not have this core yet. Go to capture
            if (AssignBehavior(typeof(EBCoreCapture))) {
                ((EBCoreCapture)behavior).SetCore(objective);
            }
        }
        else {
            if (AssignBehavior(typeof(EBAreaPatrol)))
                ((EBAreaPatrol)behavior).Patrol(objective.transform.position, corePatrolRadius);
            // The cast holds because AssignBehavior has just ensured an EBAreaPatrol. Example with
            // maxHoldCount 3: once HoldCount reaches 3, this check adds the core to heldObjectives
            // and clears objective, and the following Think picks a different enemy-owned core.
            if(((EBAreaPatrol)behavior).HoldCount >= maxHoldCount) {
                heldObjectives.Add(objective);
                objective = null;
            }
        }
        behavior.Think();
    }

    /// <summary>
    /// While guarding, the enemy keeps its distance with EBKiteAndShoot. Away from a core it uses
    /// EBSmartEngage, without the thresholds other sets pass. An undetected player is searched for
    /// in both cases.
    /// </summary>
    private void Fight(bool guarding) {
        if (state.PlayerDetected()) {
            if (guarding) {
                AssignBehavior(typeof(EBKiteAndShoot));
            }
            else {
                AssignBehavior(typeof(EBSmartEngage));
            }
        }
        else { //player not detected
            AssignBehavior(typeof(EBSearchAndDestroy));
        }
    }


}
public class Greedy : BehaviorSet {

    public Greedy(EnemyState state) : base(state) { }

    private static Attributes attributes = new Attributes(0, 0, 0);
    public static Attributes Attributes { get { return attributes; } }

    public static bool IsEnabled { get { return false; } }

    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        // Precedence: a player in range first; then capture, when the player's location is unknown
        // and uncaptured cores are known; then a search; then exploration.
        if(state.PlayerInRange()) {
            AssignBehavior(typeof(EBKiteAndShoot));
        }
        else if (!state.HasKnownLocation() && state.HasKnownUncapturedCores()) {
            AssignBehavior(typeof(EBCoreCapture));
        }
        else if (state.HasKnownLocation()) {
            AssignBehavior(typeof(EBSearchAndDestroy));
        }
        else {
            AssignBehavior(typeof(EBMapExplore));
        }
        behavior.Think();
    }

}
public class MadChase : BehaviorSet {

    public MadChase(EnemyState state) : base(state) { }

    private static Attributes attributes = new Attributes(1, 0, 10);
    public static Attributes Attributes { get { return attributes; } }

    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        if (state.PlayerDetected()) {
            AssignBehavior(typeof(EBDeathCharge));
        }
        else if (state.HasKnownLocation()) {
            AssignBehavior(typeof(EBSearchAndDestroy));
        }
        else {
            AssignBehavior(typeof(EBMapExplore));
        }
        behavior.Think();
    }


}
//unique case. Will never select an action optimized for core capture, as this test case
//has no opportunity to do that within,
public class RoamingPatrol : BehaviorSet {

    const float healthThreshold = .8f;
    const float shieldThreshold = 0;

    public RoamingPatrol(EnemyState state) : base(state) {}

    private static Attributes attributes = new Attributes(5, 0, 5);
    public static Attributes Attributes { get { return attributes; } }

    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        if (state.PlayerInRange()) {
            // A lone enemy engages on its own, passing 0 shield and .8 health thresholds when
            // engagement starts.
            if (!HasPartners()) {
                if (AssignBehavior(typeof(EBSmartEngage))) {
                    ((EBSmartEngage)behavior).SetThresholds(shieldThreshold, healthThreshold);
                }
            }
            else {
                // With partners, only an enemy that no partner beats in distance to the last
                // player location charges; the rest kite. Example: if this enemy is 10 units away
                // and a partner is 6 away, this enemy kites; if the partner is 12 away, this enemy
                // charges. Equal distances do not count as closer, so tied enemies both charge.
                float distanceToEnemy = Vector3.Distance(state.pos, (Vector3)state.LastPlayerLocation);
                bool shouldDeathCharge = true;
                foreach(EnemyState partner in partners) {
                    float partnerDist = Vector3.Distance(partner.pos, (Vector3)state.LastPlayerLocation);
                    if(partnerDist < distanceToEnemy) {
                        AssignBehavior(typeof(EBKiteAndShoot));
                        shouldDeathCharge = false;
                        break;
                    }
                }
                if (shouldDeathCharge) {
                    AssignBehavior(typeof(EBDeathCharge));
                }
            }
        }
        else if (state.HasKnownLocation()) {
            AssignBehavior(typeof(EBSearchAndDestroy));
        }
        else {
            AssignBehavior(typeof(EBMapExplore));
        }
        behavior.Think();
    }

}
public class Scout : BehaviorSet {

    const float threatRange = 12;


    public Scout(EnemyState state) : base(state) { }

    private static Attributes attributes = new Attributes(10, 2, 0);
    public static Attributes Attributes { get { return attributes; } }


    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        // The enemy never leaves exploration. It flees within 12 units of a remembered player;
        // otherwise it explores, with any avoid point cleared when exploration starts.
        if(state.HasKnownLocation()) {
            SafeExploration((Vector3)state.LastPlayerLocation, threatRange);
        }
        else {
            OpenExploration();
        }
        behavior.Think();
    }

}
public class SplitPush : BehaviorSet {
    const float avoidanceRange = 15;
    const float escapeRange = 7;
    GameObject objective;

    public SplitPush(EnemyState state) : base(state) { }

    private static Attributes attributes = new Attributes(2, 7, 0);
    public static Attributes Attributes { get { return attributes; } }


    protected override System.Type DefaultBehavior() {
        return typeof(EBCoreCapture);
    }

    public override void Think() {

        // Within 7 units of the last player location, the enemy flees and drops its objective, so
        // a fresh core is chosen once it is out of range.
        if (state.HasKnownLocation() && LocalInterest((Vector3)state.LastPlayerLocation, escapeRange)) {
            AssignBehavior(typeof(EBAvoidPlayer));
            objective = null;
        }
        else if( objective == null || state.CoreCaptured(objective) || (state.HasKnownLocation() && Vector3.Distance((Vector3)state.LastPlayerLocation, objective.transform.position) < avoidanceRange)) {
            GameObject nextObjective = state.GetCore(EnemyState.GetCoreType.Uncaptured, avoidanceRange);
            if(nextObjective != null) {
                objective = nextObjective;
                AssignBehavior(typeof(EBCoreCapture));
                ((EBCoreCapture)behavior).SetCore(objective);
            }
            else {
                AssignBehavior(typeof(EBMapExplore));
            }
        }
        behavior.Think();
    }
}
public class SuperGreedy : BehaviorSet {
    const int urgencyCount = 2;
    const float maxInterestDistance = 14;
    const float healthThreshold = .6f, shieldThreshold = 0;


    public SuperGreedy(EnemyState state) : base(state) { }

    private static Attributes attributes = new Attributes(0, 0, 0);
    public static Attributes Attributes { get { return attributes; } }

    public static bool IsEnabled { get { return false; } }

    protected override System.Type DefaultBehavior() {
        return typeof(EBMapExplore);
    }

    public override void Think() {
        DetermineBehavior();
        behavior.Think();
    }

    /// <summary>
    /// Checked in order: the player holding 2 or more cores, the enemy team winning, a player
    /// nearby, then cores. If the player holds 2 cores but none is found, the else-if skips the
    /// winning-team check and control falls through to the player and core checks.
    /// </summary>
    private void DetermineBehavior() {
        CoreCaptureLogic logic = (CoreCaptureLogic)GameController.Instance.logic;
        if (logic.PlayerCoreCount >= urgencyCount) {
            GameObject playerCore = state.GetCore(EnemyState.GetCoreType.PlayerOwned);
            if (playerCore != null) {
                AssignBehavior(typeof(EBCoreCapture));
                ((EBCoreCapture)behavior).SetCore(playerCore);
                return;
            }
        }
        else if(logic.WinningTeam == UnitType.Enemy) {
            if (state.HasKnownLocation()) {
                if (state.PlayerDetected()) {
                    AssignBehavior(typeof(EBDeathCharge));
                }
                else {
                    AssignBehavior(typeof(EBSearchAndDestroy));
                }
            }
            else {
                // A patrol starts only when the enemy is not already patrolling, so an ongoing
                // patrol keeps its center. With no enemy-owned core found, the current behavior
                // stays.
                if (behavior.GetType() != typeof(EBAreaPatrol)) {
                    GameObject nearestEnemyBase = state.GetCore(EnemyState.GetCoreType.EnemyOwned);
                    if (nearestEnemyBase != null) {
                        if (AssignBehavior(typeof(EBAreaPatrol)))
                            ((EBAreaPatrol)behavior).Patrol(nearestEnemyBase.transform.position, 10);
                    }
                }
            }
            return;
        }
        if(state.HasKnownLocation() && LocalInterest((Vector3)state.LastPlayerLocation, maxInterestDistance)) {
            // When WeaknessCheck reports true for shield 0 and health .6, the enemy avoids the
            // player even when the player is in range.
            if (state.eBase.WeaknessCheck(shieldThreshold, healthThreshold)) {
                AssignBehavior(typeof(EBAvoidPlayer));
            }
            else if (state.PlayerInRange()) {
                AssignBehavior(typeof(EBSmartEngage));
            }
            else {
                AssignBehavior(typeof(EBSearchAndDestroy));
            }
        }
        else {
            GameObject uncapCore = state.GetCore(EnemyState.GetCoreType.Uncaptured);
            if (uncapCore != null) {
                // Same rule as CoreExploration, with 14 units as the local range.
                if (EnemyState.KnownCoreCount == EnemyState.objectives.Count || LocalInterest(uncapCore.transform.position, maxInterestDistance)) {
                    AssignBehavior(typeof(EBCoreCapture));
                    ((EBCoreCapture)behavior).SetCore(uncapCore);
                }
                else {
                    AssignBehavior(typeof(EBMapExplore));
                }
            }
            else {
                AssignBehavior(typeof(EBMapExplore));
            }
        }
    }


}
public class EBAreaPatrol : EnemyBehavior {


    private const float holdTime = 2, defaultPatrolRadius = 10;
    private const float onHitLookTime = 1.5f;
    private const float meleeDistance = 2.0f, rangedDistance = 6.0f;

    Vector3 approxAttackerLocation;
    Vector3 patrolPoint;
    float patrolRadius;
    float holdTimer;
    bool holding;
    int holdCount;

    public EBAreaPatrol(EnemyState state) : base(state) { }

    public override int Priority { get { return 0; } }

    public int HoldCount { get { return holdCount; } }

    public override void Think() {
        base.Think();
        // Each time a path ends, the first Think stops the enemy and starts a pause. After
        // holdTime, 2 seconds of summed frame time, the enemy walks to a new random point around
        // patrolPoint and one more hold is counted.
        if (!OngoingPath()) {
            if (holding) {
                holdTimer += Time.deltaTime;
                if (holdTimer >= holdTime) {
                    // A zero patrolPoint means Patrol was never called, so the current position
                    // becomes the center, with the default radius of 10.
                    if(patrolPoint == Vector3.zero) {
                        patrolPoint = state.pos;
                        patrolRadius = defaultPatrolRadius;
                    }
                    SetNewDestination(RandomRadialGroundPoint(patrolPoint, patrolRadius));
                    Go(MovementState.Walking);
                    holdCount++;
                    holding = false;
                }
            }
            else {
                holdTimer = 0;
                holding = true;
                state.eBase.Stop();
            }

        }

        //look logic
        if (state.PlayerDetected()) {
            state.eBase.LookAtPlayer();
        }
        else if (state.gotHit) {
            // The enemy faces the estimated attacker for 1.5 seconds after the hit time. After
            // that the hit flag is cleared, and the enemy goes back to facing its movement.
            if (Time.timeSinceLevelLoad - state.hitTime < onHitLookTime) {
                state.eBase.LookAt(approxAttackerLocation);
            }
            else {
                state.gotHit = false;
            }
        }
        else {
            state.eBase.LookTowardsMovement();
        }
    }

    public void Patrol(Vector3 patrolPoint, float patrolRadius = defaultPatrolRadius) {
        // Resets the count so each new patrol, such as a different core in CorePatrol, starts from
        // 0 holds.
        holdCount = 0;
        this.patrolPoint = patrolPoint;
        this.patrolRadius = patrolRadius;
        SetNewDestination(RandomRadialGroundPoint(patrolPoint, patrolRadius));
        Go(MovementState.Walking);
    }

    /// <summary>
    /// Estimates the attacker as a point along hitDirection from the enemy: 2 units away for melee,
    /// 6 for ranged. Example: a ranged hit with hitDirection (0, 0, 3) gives pos + (0, 0, 6). Other
    /// weapon types leave the previous estimate in place.
    /// </summary>
    public override void GotHit() {
        if (state.hitWeaponType == WeaponType.Melee) {
            approxAttackerLocation = state.pos + state.hitDirection.normalized * meleeDistance;
        }
        else if (state.hitWeaponType == WeaponType.Ranged) {
            approxAttackerLocation = state.pos + state.hitDirection.normalized * rangedDistance;
        }
    }

}
