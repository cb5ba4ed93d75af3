using UnityEngine;

public class AbilityEMP : Ability
{
    public GameObject empPrefab;
    public float stunDuration;

    // Pulse an EMP effect that stuns affected units for stunDuration.
    public override float Use(UnitBase unit, Vector3 aimPoint)
    {
        // Spin up the EMP on the user's position.
        GameObject emp = Instantiate(empPrefab, unit.transform.position, Quaternion.identity) as
            GameObject;
        // The EMP is parented to the user so it moves with them.
        emp.transform.parent = unit.transform;

        // Set the EMP owner for disambiguation.
        AbilityEMPObject behavior = emp.GetComponent<AbilityEMPObject>();
        // Owner lets the EMP distinguish the user's side from others.
        behavior.Owner = unit.type;
        behavior.Ability = ability;

        return base.Use(unit, aimPoint);
    }
}
