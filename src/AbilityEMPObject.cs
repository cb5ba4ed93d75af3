/*
 * Starts its sphere and ring expanding at Start, then each frame, after the base lifetime
 * countdown, sizes its trigger collider to the sphere's current radius.
 */
using UnityEngine;

public class AbilityEMPObject : AbilityObject
{
    public ExpandingSphere sphere;
    public ExpandingRing ring;
    public SphereCollider physicsCollider;

    // Use this for initialization
    void Start()
    {
        sphere.Simulate = true;
        ring.Simulate = true;
    }

    protected override void Update()
    {
        base.Update();
        physicsCollider.radius = sphere.Radius;
    }
}
