using UnityEngine;

/// <summary>
/// An enemy drone: each frame its state perceives and its behaviour set thinks. It moves through its
/// NavMeshAgent and reports its health and the team's knowledge as metrics.
/// </summary>
public class EnemyBase : UnitBase, MetricSource
{
    /// <summary>
    /// The weapon fires only when the player lies within this many degrees of the drone's facing.
    /// </summary>
    private const float fireAngle = 10f;

    public int EnemyId;
    public InfoRingFollow infoRingPrefab;
    public float sightRange, attackRange;

    private BehaviorSet behaviorSet;
    private EnemyState state;
    private InfoRingFollow infoRing;
    private NavMeshAgent agent;
    private string shownText;
    private AbilityObject reachedDecoy;

    public override void OnStart()
    {
        agent = GetComponent<NavMeshAgent>();
        // The drone turns only through its Look methods.
        agent.updateRotation = false;
        state = new EnemyState(this);
        infoRing = (InfoRingFollow)Instantiate(infoRingPrefab);
        infoRing.trackedObject = this;

        MetricTracker tracker = SingletonBehavior<MetricTracker>.Instance;
        tracker.Register(this, MetricType.EnemyHealth, 0, health.maxHealth + health.maxShield, EnemyId);
        tracker.Register(this, MetricType.MapExplored, 0, EnemyState.WalkableCount);
        tracker.Register(this, MetricType.ObjectivesKnown, 0, EnemyState.objectives.Count);
        tracker.Register(this, MetricType.PlayerLocation, 0, 1);

        SingletonBehavior<BehaviorController>.Instance.RegisterEnemy(this, state);
    }

    public override void OnUpdate()
    {
        state.Perceive();
        behaviorSet.Think();
    }

    public void ChangeBehaviorSet(BehaviorSet set)
    {
        behaviorSet = set;
        OnBehaviorChanged();
    }

    public void OnBehaviorChanged()
    {
        // A new set picks its first behaviour before it is handed here, so there may be no set yet,
        // or the call may repeat the current one.
        if (behaviorSet == null)
        {
            return;
        }
        string setName = behaviorSet.GetType().Name;
        string behaviorName = behaviorSet.behavior.GetType().Name;
        string text = setName + "\n" + behaviorName;
        if (text == shownText)
        {
            return;
        }
        shownText = text;
        infoRing.SetText(text);
        Attributes colour = Attributes.Scaled(Learner.AttributesOf(behaviorSet.GetType()));
        infoRing.SetColor(new Color(colour[0], colour[1], colour[2]));
        Debug.Log("Enemy " + EnemyId + ": " + setName + " / " + behaviorName);

        // Only a capture behaviour holds an interaction.
        if (!(behaviorSet.behavior is EBCoreCapture))
        {
            StopInteraction();
        }
    }

    /// <summary>
    /// Starts the agent towards its destination at the speed of the given gait.
    /// </summary>
    internal void Go(MovementState gait)
    {
        moveState = gait;
        agent.speed = Speed;
        agent.Resume();
    }

    public void Stop()
    {
        moveState = MovementState.Resting;
        agent.Stop();
    }

    public void LookAtPlayer()
    {
        if (state.HasKnownLocation())
        {
            LookAt((Vector3)state.LastPlayerLocation);
        }
    }

    public void LookAt(Vector3 point)
    {
        Vector3 dir = point - transform.position;
        dir.y = 0;
        if (dir != Vector3.zero)
        {
            // turnRate is a per-frame slerp factor, as for the player.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir, Vector3.up), turnRate);
        }
    }

    public void LookTowardsMovement()
    {
        LookAt(transform.position + agent.velocity);
    }

    /// <summary>
    /// True when the player's known location lies within fireAngle of the drone's facing.
    /// </summary>
    internal bool FacingPlayer()
    {
        Vector3 dir = (Vector3)state.LastPlayerLocation - transform.position;
        dir.y = 0;
        return Vector3.Angle(transform.forward, dir) <= fireAngle;
    }

    public bool WeaknessCheck(float shieldThreshold, float healthThreshold)
    {
        float shield = health.maxShield > 0 ? health.Shield() / health.maxShield : 0;
        float hp = health.maxHealth > 0 ? health.Health() / health.maxHealth : 0;
        return shield <= shieldThreshold && hp <= healthThreshold;
    }

    public override void OnDamage(WeaponType type, Vector3 direction)
    {
        state.gotHit = true;
        state.hitTime = Time.timeSinceLevelLoad;
        state.hitWeaponType = type;
        // The hit's direction is the way it travelled; the state keeps the way back to the attacker.
        state.hitDirection = -direction;
        behaviorSet.behavior.GotHit();
    }

    public override void OnDeath(UnitBase killer)
    {
        Stop();
        SingletonBehavior<EventTracker>.Instance.Track(new DeathEvent(this));
    }

    public override void OnRespawn()
    {
        SingletonBehavior<BehaviorController>.Instance.ResetEnemy(EnemyId);
    }

    public override void OnAbilityFound(AbilityObject ability)
    {
        base.OnAbilityFound(ability);
        FollowDecoy(ability);
    }

    public override void OnAbilityStay(AbilityObject ability)
    {
        base.OnAbilityStay(ability);
        FollowDecoy(ability);
    }

    /// <summary>
    /// A player's decoy is taken for the player until the enemy has come near enough to forget it.
    /// </summary>
    private void FollowDecoy(AbilityObject ability)
    {
        if (ability is AbilityDecoyObject && ability.Owner == UnitType.Player && ability != reachedDecoy)
        {
            state.LastPlayerLocation = ability.transform.position;
            if (Vector3.Distance(transform.position, ability.transform.position) <= EnemyState.forgetDistance)
            {
                reachedDecoy = ability;
            }
        }
    }

    #region MetricSource Implementation

    public float GetMetric(MetricType type, int unitId)
    {
        switch (type)
        {
            case MetricType.EnemyHealth:
                return health.Health() + health.Shield();
            case MetricType.MapExplored:
                return EnemyState.ExploredCount;
            case MetricType.ObjectivesKnown:
                return EnemyState.KnownCoreCount;
            case MetricType.PlayerLocation:
                return state.HasKnownLocation() ? 1 : 0;
            default:
                break;
        }
        return 0;
    }

    #endregion
}
