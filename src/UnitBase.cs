/*
 * Gathers a unit's sibling components in Awake, sets up whichever body effects exist in Start,
 * then forwards Update and FixedUpdate to the subclass hooks only while the unit is alive and not
 * stunned. Damage goes through UnitHealth: a drop in shield fires OnShield and turns the shield
 * shell toward the hit, a drop in health fires OnHealth, and reaching zero runs Die before
 * OnDeath. Contact with another side's EMP sets stunTime, which Update counts down and which
 * blocks OnUpdate, OnFixedUpdate and weapon fire until it runs out. Trigger enter and exit keep at
 * most one current interaction object.
 */
using UnityEngine;

/// <summary>
/// What every unit shares: health, weapons, abilities, interaction, stuns, death and respawn, and
/// the effects on its body. Subclasses act through the On* hooks, which run only while the unit
/// can act.
/// </summary>
public class UnitBase : MonoBehaviour
{
    private const float runFactor = 1.5f;

    public UnitType type;
    public float turnRate;
    public Animator animator;

    [HideInInspector]
    public UnitHealth health;
    [HideInInspector]
    public UnitWeapon weapon;
    [HideInInspector]
    public UnitAbility ability;

    protected MovementState moveState;
    protected InteractionObject interaction;

    [SerializeField] private float speed;
    private bool alive;
    private float stunTime;
    private UnitSounds sounds;
    private AudioSource audioSource;

    // Any of these may be missing (turrets have none).
    private MovementEffect movementEffect;
    private ShieldEffect shieldEffect;
    private StunEffect stunEffect;
    private LightingEffect lightingEffect;

    public int ID
    {
        get { return GetInstanceID(); }
    }

    public bool Alive
    {
        get { return alive; }
    }

    private bool Stunned
    {
        get { return stunTime > 0; }
    }

    public MovementState MoveState
    {
        get { return moveState; }
    }

    /// <summary>
    /// The speed for the move state: the set speed, runFactor times it while running.
    /// </summary>
    public float Speed
    {
        // Running multiplies the stored speed, so with speed 4 a running unit reports 6; the
        // setter always writes the base value, so a value set while running reads back scaled.
        get { return moveState == MovementState.Running ? speed * runFactor : speed; }
        set { speed = value; }
    }

    void Awake()
    {
        health = GetComponent<UnitHealth>();
        weapon = GetComponent<UnitWeapon>();
        ability = GetComponent<UnitAbility>();
        sounds = GetComponent<UnitSounds>();
        audioSource = GetComponent<AudioSource>();

        movementEffect = GetComponentInChildren<MovementEffect>();
        shieldEffect = GetComponentInChildren<ShieldEffect>();
        stunEffect = GetComponentInChildren<StunEffect>();
        lightingEffect = GetComponentInChildren<LightingEffect>();

        alive = true;
        moveState = MovementState.Resting;
    }

    void Start()
    {
        // Missing effects show up as null entries here and are skipped; each present effect gets
        // Init and Bind before any Activate below.
        foreach (EffectBase effect in new EffectBase[] { movementEffect, shieldEffect, stunEffect, lightingEffect })
        {
            if (effect != null)
            {
                effect.Init(this);
                effect.Bind(transform);
            }
        }
        if (movementEffect != null)
        {
            movementEffect.Activate(true);
        }
        if (lightingEffect != null)
        {
            lightingEffect.Activate(true);
        }

        OnStart();
    }

    void Update()
    {
        if (!alive)
        {
            return;
        }

        if (Stunned)
        {
            // Only Update counts the stun down. With 0.01 s left and a 0.02 s frame it reaches
            // -0.01, the stun display is switched off and OnUpdate already runs this same frame.
            stunTime -= Time.deltaTime;
            if (Stunned)
            {
                return;
            }
            ShowStun(false);
        }

        OnUpdate();
    }

    void FixedUpdate()
    {
        // Nothing counts down here, so FixedUpdate just skips the hook until Update has ended the
        // stun.
        if (alive && !Stunned)
        {
            OnFixedUpdate();
        }
    }

    public void UseWeapon(WeaponSlot slot)
    {
        if (alive && !Stunned)
        {
            weapon.Use(slot);
        }
    }

    public void ChangeWeapon(bool next)
    {
        // Unlike UseWeapon, weapon switching and UseAbility below are not checked against alive or
        // stun.
        weapon.ChangeWeapon(next);
    }

    public void UseAbility(int index, Vector3 aimPoint)
    {
        ability.Use(index, aimPoint);
    }

    public void StartInteraction()
    {
        if (interaction != null && interaction.IsInteractable(this))
        {
            interaction.StartInteraction(this);
        }
    }

    public void StopInteraction()
    {
        if (interaction != null)
        {
            interaction.StopInteraction(this);
        }
    }

    /// <summary>
    /// Plays the first clip set for the sound type, if any, through the unit's AudioSource.
    /// </summary>
    public void PlayOnce2D(UnitSounds.SoundType soundType, float volume)
    {
        // Only the first clip of the type is played; an empty array plays nothing.
        AudioClip[] clips = sounds.clips.GetClean(soundType);
        if (clips.Length > 0)
        {
            audioSource.PlayOneShot(clips[0], volume);
        }
    }

    /// <summary>
    /// direction is the way the hit travelled. Units without UnitHealth (turrets) take no damage.
    /// </summary>
    public void Damage(float amount, WeaponType type, Vector3 direction, UnitBase attacker)
    {
        if (!alive || health == null)
        {
            return;
        }

        // Both values are read before the hit so the checks below can tell which one fell. With
        // shield 10, health 50 and 15 damage, shield drops to 0 and health to 45, so OnShield and
        // OnHealth both fire; 8 damage fires only OnShield.
        float oldHealth = health.Health();
        float oldShield = health.Shield();
        health.Damage(amount);

        OnDamage(type, direction);
        if (health.Shield() < oldShield)
        {
            OnShield();
            if (shieldEffect != null)
            {
                // The shell faces back toward where the hit came from, in the unit's own frame.
                float yaw = Quaternion.LookRotation(-direction).eulerAngles.y - transform.eulerAngles.y;
                // A hit travelling along +z gives LookRotation(-z) a yaw of 180; on a unit facing
                // yaw 90 the shell is set to 90.
                shieldEffect.Activate(true, yaw);
            }
        }
        if (health.Health() < oldHealth)
        {
            OnHealth();
        }

        // UnitHealth clamps health at 0, so this catches the killing hit, and later hits stop at
        // the alive check above.
        if (health.Health() <= 0)
        {
            Die(attacker);
        }
    }

    private void Die(UnitBase killer)
    {
        StopInteraction();
        if (Stunned)
        {
            // Stun is cleared on death so the sparks and flicker stop and a respawned unit starts
            // unstunned.
            stunTime = 0;
            ShowStun(false);
        }
        alive = false;
        moveState = MovementState.Resting;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        if (movementEffect != null)
        {
            movementEffect.Activate(false);
        }

        OnDeath(killer);
    }

    public void Respawn(Vector3 position)
    {
        // Die already cleared stun, interaction, move state and velocity, so only health, alive,
        // position and the movement effect are restored here before OnRespawn.
        health.Restore();
        alive = true;
        transform.position = position;
        if (movementEffect != null)
        {
            movementEffect.Activate(true);
        }

        OnRespawn();
    }

    public virtual void OnAbilityFound(AbilityObject abilityObject)
    {
        EmpCheck(abilityObject);
    }

    /// <summary>
    /// Stay also runs the check, so each stay call inside an enemy EMP raises the remaining stun
    /// back up to stunDuration.
    /// </summary>
    public virtual void OnAbilityStay(AbilityObject abilityObject)
    {
        EmpCheck(abilityObject);
    }

    public virtual void OnAbilityLost(AbilityObject abilityObject)
    {
        EmpCheck(abilityObject);
    }

    /// <summary>
    /// An EMP of another side stuns the unit for the EMP ability's stunDuration from this contact.
    /// </summary>
    private void EmpCheck(AbilityObject abilityObject)
    {
        // An EMP owned by the unit's own UnitType is ignored, as is any contact after death.
        if (!alive || !(abilityObject is AbilityEMPObject) || abilityObject.Owner == type)
        {
            return;
        }

        AbilityEMP emp = (AbilityEMP)SingletonBehavior<AbilityPool>.Instance.Ability(AbilityList.EMP);
        if (!Stunned)
        {
            ShowStun(true);
        }
        // Max keeps the longer stun: 1.5 s left and a 2 s duration gives 2, while 3 s left stays
        // 3.
        stunTime = Mathf.Max(stunTime, emp.stunDuration);
    }

    /// <summary>
    /// Sparks and flickering lights while stunned, steady lights after.
    /// </summary>
    private void ShowStun(bool stunned)
    {
        if (stunEffect != null)
        {
            stunEffect.Activate(stunned);
        }
        if (lightingEffect != null)
        {
            if (stunned)
            {
                lightingEffect.Activate(true, true);
            }
            else
            {
                lightingEffect.Activate(true);
            }
        }
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        InteractionObject found = InteractionObject.GetInteraction(other);
        if (found != null)
        {
            // Only one interaction is tracked: entering another replaces this one, and a later
            // exit from the earlier one fails the match in OnTriggerExit.
            interaction = found;
            interaction.EnterInteraction(this);
            OnInteractionFound();
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        InteractionObject found = InteractionObject.GetInteraction(other);
        if (found != null && found == interaction)
        {
            // StopInteraction runs before the field is cleared, because it does nothing once
            // interaction is null.
            StopInteraction();
            interaction.ExitInteraction(this);
            interaction = null;
            OnInteractionLost();
        }
    }

    #region Hooks for subclasses

    public virtual void OnStart() { }
    public virtual void OnUpdate() { }
    public virtual void OnFixedUpdate() { }
    public virtual void OnDamage(WeaponType type, Vector3 direction) { }
    public virtual void OnHealth() { }
    public virtual void OnShield() { }
    public virtual void OnDeath(UnitBase killer) { }
    public virtual void OnRespawn() { }
    public virtual void OnInteractionFound() { }
    public virtual void OnInteractionLost() { }

    #endregion
}
