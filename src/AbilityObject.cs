/*
 * Base for timed ability objects placed in the world. Each frame it counts lifetime down, and once
 * it drops below zero it tells every unit still in its list that the ability is lost, then
 * destroys itself. Units entering its trigger are added to that list and notified. Units that stay
 * are notified on each physics step, and units that exit are removed and notified.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbilityObject : MonoBehaviour
{
    public float lifetime;
    protected UnitType owner;
    protected AbilityList ability;

    protected List<UnitBase> unitList;

    public UnitType Owner
    {
        set { owner = value; }
        get { return owner; }
    }

    public AbilityList Ability
    {
        set { ability = value; }
        get { return ability; }
    }

    private void Awake()
    {
        // Created in Awake so the list exists before trigger callbacks add to it.
        unitList = new List<UnitBase>();
    }

    protected virtual void Update()
    {
        lifetime -= Time.deltaTime;
        // A lifetime of zero expires on the first Update, since any positive frame time pushes it
        // below zero.
        if (lifetime < 0)
        {
            foreach (UnitBase unit in unitList)
            {
                unit.OnAbilityLost(this);
            }
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (Utils.IsUnit(collider))
        {
            UnitBase unit = collider.gameObject.GetComponent<UnitBase>();
            unitList.Add(unit);
            unit.OnAbilityFound(this);
        }
    }

    void OnTriggerStay(Collider collider)
    {
        if (Utils.IsUnit(collider))
        {
            UnitBase unit = collider.gameObject.GetComponent<UnitBase>();
            unit.OnAbilityStay(this);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (Utils.IsUnit(collider))
        {
            UnitBase unit = collider.gameObject.GetComponent<UnitBase>();
            // Remove drops only one matching entry, so a unit added twice stays listed once.
            unitList.Remove(unit);
            unit.OnAbilityLost(this);
        }
    }
}
