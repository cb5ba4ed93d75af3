/*
 * Spawns a decoy prefab above the aim point, sends it falling, and tags it with the user's unit
 * type and ability before returning the base cooldown.
 */
using UnityEngine;

public class AbilityDecoy : Ability
{
    public GameObject decoyPrefab;
    public float dropHeight;
    public float dropVelocity;

    public override float Use(UnitBase unit, Vector3 aimPoint)
    {
        // Determine decoy placement on map.
        Vector3 offset = new Vector3(0.0f, dropHeight, 0.0f);
        GameObject decoy = Instantiate(decoyPrefab, aimPoint + offset, Quaternion.identity) as
          GameObject;
        // The offset vector is reused as the velocity with only y changed to minus dropVelocity,
        // so the decoy drops straight down with x and z still zero.
        offset.y = -1.0f * dropVelocity;
        decoy.GetComponent<Rigidbody>().velocity = offset;

        // Set the decoy spawn ability for tracking.
        AbilityDecoyObject behavior = decoy.GetComponent<AbilityDecoyObject>();
        behavior.Owner = unit.type;
        behavior.Ability = ability;

        return base.Use(unit, aimPoint);
    }
}
