/*
 * Player-controlled unit. Each frame it reads input for weapons, movement, abilities, interaction
 * and the minimap. It forwards health, death, respawn and interaction events to the main UI, the
 * camera and the trackers. Movement input is sampled in OnUpdate and stored in fields that
 * OnFixedUpdate turns into a force on the Rigidbody. The mouse position is projected into the
 * world by raycast, against the ground to turn the body and against most layers to aim abilities.
 */
using System;
using UnityEngine;

public class PlayerBase : UnitBase, MetricSource
{
    /// <summary>
    /// Button names for ability slots 0 to 2; the index matches the slot passed to UseAbility and
    /// ability.Cooldown.
    /// </summary>
    private static string[] abilityNames = { "Ability1", "Ability2", "Ability3" };

    private bool quickCast;
    private float horizontalMovement;
    private float verticalMovement;

    // Use this for initialization
    public override void OnStart()
    {
        // The preference is stored as an int, and any nonzero value casts abilities on button
        // press instead of on release.
        quickCast = Convert.ToBoolean(PlayerPrefs.GetInt(Settings.quickCastSetting));
        SingletonBehavior<MainUI>.Instance.InitHealth(health.maxHealth, health.maxShield);
        // GetMetric below answers this registration with current health plus shield.
        SingletonBehavior<MetricTracker>.Instance.Register(this, MetricType.PlayerHealth, 0, health.maxHealth + health.maxShield, -1);
    }
	
	// Update is called once per frame
	public override void OnUpdate()
    {
        HandleCombat();
        HandleMovement();
        HandleAbilities();

        // Interaction buttons are read only while an interaction target is set.
        if (interaction != null)
        {
            if (Input.GetButtonDown("Interact"))
            {
                StartInteraction();
            }
            else if (Input.GetButtonUp("Interact"))
            {
                StopInteraction();
            }
        }

        SingletonBehavior<MainUI>.Instance.ShowMinimap(Input.GetButton("Map"));
    }

    // Update for physics movement (arbitrary rate set in project settings)
    public override void OnFixedUpdate()
    {
        // No force and no movement event when neither axis has input.
        if (!(horizontalMovement == 0 && verticalMovement == 0))
        {
            MovePlayer();
        }
    }

    private void HandleCombat()
    {
        if (Input.GetButton("Fire1"))
        {
            UseWeapon(WeaponSlot.Primary);
        }

        if (Input.GetButton("Fire2"))
        {
            // On the press frame only, an empty or overheated secondary plays a feedback sound,
            // while UseWeapon is still called on every held frame.
            if (Input.GetButtonDown("Fire2"))
            {
                if (weapon.Ammo(WeaponSlot.Secondary) == 0)
                {
                    PlayOnce2D(UnitSounds.SoundType.AmmoDepleted, 0.75f);
                }
                else if (weapon.Overheated(WeaponSlot.Secondary))
                {
                    PlayOnce2D(UnitSounds.SoundType.InvalidAction, 0.50f);
                }
            }
            UseWeapon(WeaponSlot.Secondary);
        }
        
        // Positive scroll passes true and negative passes false; zero changes nothing.
        if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            ChangeWeapon(true);
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            ChangeWeapon(false);
        }

    }

    private void HandleMovement()
    {
        // Put here so input can be polled in Update
        // Movement is applied in FixedUpdate
        horizontalMovement = Input.GetAxisRaw("Horizontal");
        verticalMovement = Input.GetAxisRaw("Vertical");

        bool moving = horizontalMovement != 0 || verticalMovement != 0;
        if (moving)
        {
            // Running needs the Run button and a shield that is not empty; Run wins when Run and
            // Crawl are both held.
            if (Input.GetButton("Run") && !health.ShieldEmpty())
            {
                moveState = MovementState.Running;
            }
            else if (Input.GetButton("Crawl"))
            {
                moveState = MovementState.Crawling;
            }
            else
            {
                moveState = MovementState.Walking;
            }
            // The moving flag follows raw input, not the Rigidbody's actual velocity.
            animator.SetBool("IsMoving", true);
        }
        else
        {
            moveState = MovementState.Resting;
            animator.SetBool("IsMoving", false);
        }

        // Facing follows the cursor projected onto the ControlGround layer.
        RotatePlayer(ScreenPointToWorld(Input.mousePosition, true));
    }

    private void HandleAbilities()
    {
        Vector3 worldPoint = ScreenPointToWorld(Input.mousePosition, false);
        // Loops over all three slots, but ShouldUse refuses the third.
        for (int i = 0; i < 3; i++)
        {
            if (ShouldUse(i))
            {
                UseAbility(i, worldPoint);
            }
        }
    }

    private bool ShouldUse(int abilityIndex)
    {
        string abilityName = abilityNames[abilityIndex];
		// Slot 2 ("Ability3") never fires from player input here.
		if (abilityName == abilityNames[2]) {
			return false;
		}
        // The invalid sound plays on any press while the slot is cooling down, whichever cast mode
        // is set.
        if(Input.GetButtonDown(abilityName) && ability.Cooldown(abilityIndex) > 0)
        {
            PlayOnce2D(UnitSounds.SoundType.InvalidAction, 0.50f);
        }
        
        // Quick cast fires on press; otherwise it fires on release, after the press-time sound
        // check above.
        if (quickCast)
        {
            return Input.GetButtonDown(abilityName);
        }
        else
        {
            return Input.GetButtonUp(abilityName);
        }
    }

    public override void OnDamage(WeaponType type, Vector3 direction)
    {
        SingletonBehavior<MainUI>.Instance.ShowDamage(false);
    }

    public override void OnHealth()
    {
        SingletonBehavior<MainUI>.Instance.UpdateHealth(health.Health(), health.Shield());
    }

    public override void OnShield()
    {
        SingletonBehavior<MainUI>.Instance.UpdateHealth(health.Health(), health.Shield());
    }

    public override void OnDeath(UnitBase killer)
    {
        SingletonBehavior<GameController>.Instance.SetPlayerDead(true);

        SingletonBehavior<EventTracker>.Instance.Track(new DeathEvent(this));

        SingletonBehavior<MainUI>.Instance.ShowDamage(true);
        
        // The camera follows the killer until OnRespawn points it back at this player.
        Camera.main.GetComponent<CameraFollow>().SetTarget(killer.transform);
    }
    
    public override void OnRespawn()
    {
        SingletonBehavior<GameController>.Instance.SetPlayerDead(false);
        SingletonBehavior<MainUI>.Instance.UpdateHealth(health.Health(), health.Shield());
        SingletonBehavior<MainUI>.Instance.ShowDamage(false);
        
        Camera.main.GetComponent<CameraFollow>().SetTarget(transform);
    }

    public override void OnInteractionFound()
    {
        SingletonBehavior<MainUI>.Instance.ResetTooltip(interaction);
    }

    public override void OnInteractionLost()
    {
        SingletonBehavior<MainUI>.Instance.ClearTooltip();
    }

    private void MovePlayer()
    {
        Vector3 movement = new Vector3(horizontalMovement, 0.0f, verticalMovement);
        // Normalising gives diagonal input such as (1, 0, 1) the same magnitude as (1, 0, 0)
        // before scaling. This runs from OnFixedUpdate, where Time.deltaTime returns the fixed
        // step.
        movement = movement.normalized * Speed * Time.deltaTime;
        transform.GetComponent<Rigidbody>().AddForce(movement);

        SingletonBehavior<EventTracker>.Instance.Track(new MovementEvent(movement, this));
    }

    private void RotatePlayer(Vector3 lookAt)
    {
        Vector3 dir = lookAt - transform.position;
        dir.y = 0;
        Quaternion rot = Quaternion.LookRotation(dir, Vector3.up);
        // turnRate is the Slerp fraction per frame, so 0.2 closes a fifth of the remaining angle
        // each frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rot, turnRate);
    }

    private Vector3 ScreenPointToWorld(Vector3 screenPoint, bool groundOnly)
    {
        // Takes the cursor ray through a point 15 units in front of the camera, then raycasts
        // along it.
        screenPoint.z = 15.0f;
        Vector3 wp = Camera.main.ScreenToWorldPoint(screenPoint);
        int mask = 0;
        if (groundOnly)
        {
            mask = LayerMask.GetMask("ControlGround");
        }
        else
        {
            // Every layer except InteractionCollider and HoloPhase.
            mask = ~LayerMask.GetMask("InteractionCollider", "HoloPhase");
        }
        RaycastHit hit;
        // from, direction, what it hit, distance, mask
        if (Physics.Raycast(Camera.main.transform.position, wp - Camera.main.transform.position, out hit, 100.0f, mask))
        {
            return hit.point;
        }
        // A miss within 100 units yields the world origin, so the player turns toward it or
        // abilities aim there.
        return Vector3.zero;
    }

    #region MetricSource Implementation

    public float GetMetric(MetricType type, int unitId)
    {
        switch (type)
        {
            case MetricType.PlayerHealth:
                return health.Health() + health.Shield();
            default:
                break;
        }
        // Metric types other than PlayerHealth report 0.
        return 0;
    }

    #endregion
}
