/*
 * On its first collision the decoy freezes its Rigidbody, disables its solid collider and starts
 * its expanding ring.
 */
using UnityEngine;

public class AbilityDecoyObject : AbilityObject
{
    public float minDist;
    public ExpandingRing ring;
    public Collider physicsCollider;

    private void OnCollisionEnter(Collision collision)
    {
        ring.Simulate = true;
        GetComponent<Rigidbody>().isKinematic = true;
        physicsCollider.enabled = false;
    }
}
