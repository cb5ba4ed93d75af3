/*
 * Drives a unit's walk and sprint particles, sprint sound and front light from its movement state.
 * Init records the current state and the optional AudioSource. Bind spawns both particle systems
 * at effect point 1 and parents them to the bind point, and Unbind destroys them, so Activate and
 * UpdateInternal need Bind to have run first. Each update reacts only to a change of state:
 * running plays the sprint effects, walking plays the walk particles, and crawling turns the front
 * light off.
 */
using System;
using UnityEngine;

public class MovementEffect : EffectBase
{
    public ParticleSystem sprintPrefab;
    public ParticleSystem walkPrefab;
    private AudioSource sprintSound;
    private ParticleSystem sprintParticles;
    private ParticleSystem walkParticles;
    private MovementState lastState;

    public override void Init(UnitBase owner)
    {
        base.Init(owner);

        // Seeding lastState here means the state at Init time triggers nothing until it changes.
        lastState = unit.MoveState;
        sprintSound = GetComponent<AudioSource>();
    }

    public override void Bind(Transform bindPoint)
    {
        base.Bind(bindPoint);

        Transform attachment = attachments.EffectPoint(1);
        // Both systems spawn at the same attachment point but are parented to the bind point
        // passed in.
        sprintParticles = Instantiate(sprintPrefab, attachment.position, attachment.rotation) as ParticleSystem;
        walkParticles = Instantiate(walkPrefab, attachment.position, attachment.rotation) as ParticleSystem;

        sprintParticles.transform.parent = bindPoint;
        walkParticles.transform.parent = bindPoint;
    }

    public override void Unbind()
    {
        base.Unbind();

        Destroy(sprintParticles.gameObject);
        Destroy(walkParticles.gameObject);
    }

    public override void Activate(bool activate, params System.Object[] args)
    {
        base.Activate(activate, args);
        sprintParticles.gameObject.SetActive(activate);
        walkParticles.gameObject.SetActive(activate);
    }

    protected override void UpdateInternal()
    {
        // no point in updating effect if state has not changed
        MovementState state = unit.MoveState;
        if (state == lastState)
        {
            return;
        }
        lastState = state;

        if (lastState == MovementState.Running)
        {
            // The sound is optional, so a unit without an AudioSource still gets the particles.
            if (sprintSound != null)
                sprintSound.Play();

            sprintParticles.Play();
        }
        else
        {
            if (sprintSound != null)
                sprintSound.Stop();
            sprintParticles.Stop();
        }

        if (lastState == MovementState.Walking)
        {       
            walkParticles.Play();
        }
        else
        {
            walkParticles.Stop();
        }

        // Any state other than Crawling turns the front light back on.
        SneakEffect(lastState == MovementState.Crawling);
    }

    private void SneakEffect(bool enabled) 
    {
        if (unit.type == UnitType.Player) {
            // The light is found by a fixed child path per unit type; other unit types are left
            // unchanged.
            unit.transform.Find("Player_DroneBody/FrontLight").gameObject.SetActive(!enabled);
        } else if (unit.type == UnitType.Enemy) {
            unit.transform.Find("Enemy_DroneBody/FrontLight").gameObject.SetActive(!enabled);
        }
    }
}
