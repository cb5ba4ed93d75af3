/*
 * Stationary turret unit run as a timed state machine: Deactivated, Activating, Seeking, Locked,
 * Unseeking, Deactivating. Units entering its trigger are collected, and while any are present it
 * activates. It then sweeps its gun back and forth, checking the collected units with CanSee at a
 * set interval. A visible living unit locks it on: the gun turns toward the target and fires the
 * primary weapon when roughly aligned, until the target dies or goes unseen for lockTime. When
 * seeking time runs out, the gun returns to its base rotation and the turret shuts down. SetState
 * sets each state's timer, animator and sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TurretBase : UnitBase
{
    public float activationTime;
    public float seekTime;
    public float lockTime;
    public float unseekTime;
    public float deactivationTime;
    public float deactivatedTime;
	public Transform eyePoint;

    public float seekMax;
    public float seekRate;
    public float seekUpdate;
    public float lockAngle;
    public bool canOverextend;
    public LineRenderer rangeIndicator;
    public GameObject turretGun;

    public AudioClip activationSound;
    public AudioClip deactivationSound;
    public AudioClip seekSound;
    public AudioClip lockSound;
    private AudioSource turretAudio;

    private enum State
    {
        Deactivated,
        Activating,
        Seeking,
        Locked,
        Unseeking,
        Deactivating
    }

    private State state;
    /// <summary>
    /// Countdown for the current state; SetState resets it, and so does every sighting while
    /// Locked.
    /// </summary>
    private float time;

    private bool seekDirection;
    /// <summary>
    /// Gun yaw in degrees, kept in [0, 360). The sweep turns around local yaw 0 within seekMax
    /// either side.
    /// </summary>
    private float seekAngle;
    private float seekUpdateTime;
    private Quaternion baseRot;
    private Quaternion targetRot;

    private List<Collider> colliders;
    private UnitBase target;

    private Quaternion targetRotation;
    /// <summary>
    /// Set by CanSee on success: the angle between the direction to the target and the gun's
    /// forward.
    /// </summary>
    private float targetAngle;
    /// <summary>
    /// Slerp progress toward targetRotation; it restarts at 0 on each sighting.
    /// </summary>
    private float targetRotationTime;

    /// <summary>
    /// Set when a unit enters while Deactivated, so activation skips the rest of deactivatedTime.
    /// </summary>
    private bool forceAwake;

    public override void OnStart()
    {
        state = State.Deactivated;
        time = 0;
        forceAwake = false;

        colliders = new List<Collider>();
        rangeIndicator.gameObject.SetActive(false);
        turretAudio = GetComponent<AudioSource>();
        baseRot = turretGun.transform.localRotation;
    }

    public override void OnUpdate()
    {
        time -= Time.deltaTime;
        // A unit destroyed or disabled inside the trigger gets no trigger exit, so its collider is dropped here.
        colliders.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);

        if (state == State.Deactivated)
        {
            if (time <= 0 || forceAwake)
            {
                forceAwake = false;
                // With no units present it stays Deactivated and re-checks every frame once the
                // timer has run out.
                if (colliders.Count > 0) SetState(State.Activating);
            }
        }
        else if (state == State.Activating)
        {
            if (time <= 0) SetState(State.Seeking);
        }
        else if (state == State.Seeking)
        {
            if (seekDirection)
            {
                // Example: with seekMax 60, sweeping up from 50 crosses 60 and turns back. The <
                // 180 test stops angles such as 350, still on the far side, from turning it early.
                seekAngle += seekRate * turnRate * Time.deltaTime;
                if (seekAngle >= 360)
                    seekAngle -= 360;
                if (seekAngle > seekMax && seekAngle < 180)
                    seekDirection = false;
            }
            else
            {
                seekAngle -= seekRate * turnRate * Time.deltaTime;
                if (seekAngle <= 0)
                    seekAngle += 360;
                // Mirror case: sweeping down turns back below 360 - seekMax, e.g. 300, and the >
                // 180 test ignores small positive angles.
                if (seekAngle < 360 - seekMax && seekAngle > 180)
                    seekDirection = true;
            }
            turretGun.transform.localRotation = Quaternion.Euler(0, seekAngle, 0);
           
            if (seekUpdateTime <= 0)
            {
                seekUpdateTime = seekUpdate;
                // Each visible living unit locks in turn, so the last one in the list becomes the
                // target.
                foreach (Collider collider in colliders)
                {
                    UnitBase unit = collider.gameObject.GetComponent<UnitBase>();
                    if (unit != null && unit.Alive && CanSee(unit))
                    {
                        SetState(State.Locked);
                        target = unit;
                    }
                }
            }
            else seekUpdateTime -= Time.deltaTime;
                 
            // After a lock above, time was just reset to lockTime, so this check does not fire.
            if (time <= 0) SetState(State.Unseeking);
        }
        else if (state == State.Locked)
        {
            if (target == null || !target.Alive || time <= 0)
            {
                // Seeking then resumes the sweep from the gun's current yaw and clears the target.
                SetState(State.Seeking);
            }
            else
            {
                bool ready = false;
                // skipAngle keeps the lock on a target outside lockAngle as long as the ray
                // reaches it, and each sighting refreshes the lock timer.
                if(CanSee(target, true))
                {
                    targetRotationTime = 0f;
                    time = lockTime;
                    ready = true; //in forward position
                }
                if(targetRotationTime < 1f)
                {
                    // While the target stays visible the fraction is reset every frame, so each
                    // frame moves turnRate times deltaTime of the remaining angle.
                    targetRotationTime += turnRate * Time.deltaTime;
                    turretGun.transform.rotation = Quaternion.Slerp(turretGun.transform.rotation, targetRotation, targetRotationTime);
                }
                // Fires only when this frame's sighting found the target within 20 degrees of the
                // gun's forward; otherwise the range indicator shows.
                if(Mathf.Abs(targetAngle) < 20f && ready)
				{	
                    weapon.Use(WeaponSlot.Primary);
					rangeIndicator.gameObject.SetActive(false);
				}
                else
				{
					rangeIndicator.gameObject.SetActive(true);
				}
            }
        }
        else if (state == State.Unseeking)
        {
            // Eases a fixed 10% per frame toward the gun's starting local rotation.
            turretGun.transform.localRotation = Quaternion.Slerp(turretGun.transform.localRotation, baseRot, 0.1f);
            if (time <= 0) SetState(State.Deactivating);
        }
        else if (state == State.Deactivating)
        {
            if (time <= 0) SetState(State.Deactivated);
        }
    }

    private void SetState(State newState)
    {
        state = newState;
        switch (newState)
        {
            case State.Deactivated:
                {
                    time = deactivatedTime;
                    turretAudio.Stop();
                } break;
            case State.Activating:
                {
                    time = activationTime;
                    animator.enabled = true;
                    animator.SetBool("Activate", true);
                    turretAudio.clip = activationSound;
                    turretAudio.loop = false;
                    turretAudio.Play();
                } break;
            case State.Seeking:
                {
                    time = seekTime;
                    target = null;
                    // The sweep resumes from wherever the gun points, for example after a lock.
                    seekAngle = turretGun.transform.localRotation.eulerAngles.y;
                    seekUpdateTime = 0.0f;
                    // Each seek starts by sweeping toward decreasing angles.
                    seekDirection = false;
                    rangeIndicator.gameObject.SetActive(true);
                    // The animator stays off through Seeking, Locked and Unseeking, and only
                    // Activating and Deactivating enable it again.
                    animator.enabled = false;
                    turretAudio.Stop(); // if looping a sound, necessary to stop before playing again
                    turretAudio.clip = seekSound;
                    turretAudio.loop = true;
                    turretAudio.Play();
                } break;
            case State.Locked:
                {
                    time = lockTime;
                    turretAudio.Stop();
                    turretAudio.clip = lockSound;
                    turretAudio.loop = false;
                    turretAudio.Play();
                } break;
            case State.Unseeking:
                {
                    time = unseekTime;
                    rangeIndicator.gameObject.SetActive(false);
                    turretAudio.Stop();
                } break;
            case State.Deactivating:
                {
                    time = deactivationTime;
                    animator.enabled = true;
                    animator.SetBool("Activate", false);
                    turretAudio.clip = deactivationSound;
                    turretAudio.loop = false;
                    turretAudio.Play();
                } break;
            default:
                {
                    Debug.LogWarning("Invalid turret state");
                } break;
        }
    }

    protected override void OnTriggerEnter(Collider collider)
    {
        if (colliders != null && collider != null && Utils.IsUnit(collider))
        {
            UnitBase unit = collider.gameObject.GetComponent<UnitBase>();
            // Environment units never wake the turret or become targets.
            if (unit != null && unit.type != UnitType.Environment)
            {
                colliders.Add(collider);
                // Entering in any other state clears the flag.
                forceAwake = state == State.Deactivated;
            }
        }
    }

    protected override void OnTriggerExit(Collider collider)
    {
        if (colliders != null && collider != null)
        {
            // Removal works even for colliders that were never added, such as Environment units.
            colliders.Remove(collider);
        }
    }

    private bool CanSee(UnitBase unit, bool skipAngle = false)
    {
		Vector3 eyeLook = eyePoint.transform.position;
        Vector3 dir = (unit.gameObject.transform.position - eyeLook).normalized;
        
        Vector3 flatDir = dir;
        flatDir.y = 0;
        
        // A horizontal angle check against the gun's facing, skipped when skipAngle is set; e.g.
        // lockAngle 15 accepts units within 15 degrees either side.
        if (Vector3.Angle(flatDir, turretGun.transform.forward) <= lockAngle || skipAngle)
        {
            // Test if we can see the player
            int ignore = LayerMask.GetMask("Ignore Raycast", "InteractionCollider", "Weapon", "HoloPhase");
            // -1 ^ ignore sets every bit except the ignored layers, the same as ~ignore.
            int mask = -1 ^ ignore;

            // The ray runs 12 units from the eye point, and the first thing it hits must be on the
            // Unit layer, so walls block sight. The hit need not be the unit being checked.
            RaycastHit hit;
			// from, direction, what it hit, distance, mask
            if (Physics.Raycast(eyeLook, dir, out hit, 12, mask) &&
                hit.collider.gameObject.layer == LayerMask.NameToLayer("Unit"))
            {
                // if we cant overextend then the units angle must not
                // go past the max seek range
                if (!canOverextend && Vector3.Angle(flatDir, transform.forward) > seekMax)
                {
                    return false;
                }
                // Aim data for the Locked state is stored only when the check succeeds.
                targetAngle = Vector3.Angle(dir, turretGun.transform.forward);
                targetRotation = Quaternion.LookRotation(dir);
                return true;
            }
        }
		return false;
    }
}
