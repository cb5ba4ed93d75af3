/*
 * Plays a stun sound while active. Each frame while bound and active, with probability
 * sparkChance, it spawns a random spark prefab near the bind point, parents it there and destroys
 * it after its duration. Init fetches the AudioSource and Bind records the bind point the sparks
 * attach to.
 */
using System;
using UnityEngine;

public class StunEffect : EffectBase
{
    public ParticleSystem[] sparkPrefabs;
    public float sparkChance;
    private AudioSource stunnedSound;

    private Transform stunParent;

    public override void Init(UnitBase owner)
    {
        base.Init(owner);
        stunnedSound = GetComponent<AudioSource>();
    }

    public override void Bind(Transform bindPoint)
    {
        base.Bind(bindPoint);

        stunParent = bindPoint;
    }

    public override void Activate(bool activate, params System.Object[] args)
    {
        base.Activate(activate, args);

        if (activate)
        {
            stunnedSound.Play();
        }
        else
        {
            stunnedSound.Stop();
        }
    }

    protected override void UpdateInternal()
    {
        // sparkChance is a per-frame chance, so 0.1 gives about one spark every ten frames.
        if (UnityEngine.Random.value < sparkChance)
        {
            Vector3 pos = UnityEngine.Random.insideUnitSphere;
            // Each spark points outward from the centre along its random offset and sits within
            // half a unit of the bind point.
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, pos);
            pos = pos * 0.5f + stunParent.transform.position;
            ParticleSystem sparks = Instantiate(Utils.ArrayRandom(sparkPrefabs), pos, rot) as ParticleSystem;
            sparks.Play();
            sparks.transform.parent = stunParent;
            Destroy(sparks.gameObject, sparks.duration);
        }
    }
}
