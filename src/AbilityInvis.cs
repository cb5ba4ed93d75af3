/*
 * Logs the unit that used it, then returns the base cooldown.
 */
using UnityEngine;

public class AbilityInvis : Ability
{
    public override float Use(UnitBase unit, Vector3 aimPoint)
    {
        Debug.Log("Unit " + unit + " used Invis");
        return base.Use(unit, aimPoint);
    }
}
