using UnityEngine;

/// <summary>
/// Fires projectiles from its own transform in its own facing (a turret's gun turns; a drone's gun
/// faces with the drone), limited by a fire delay, heat and ammo.
/// </summary>
public class Weapon : MonoBehaviour
{
    public GameObject projectilePrefab;
    /// <summary>
    /// Negative means unlimited; 0 means empty.
    /// </summary>
    public int ammo = -1;
    public float fireDelay;
    public float heatPerShot;
    public float maxHeat;
    /// <summary>
    /// Heat lost per second.
    /// </summary>
    public float coolRate;

    private float delay;
    private float heat;
    private bool overheated;

    public Projectile Projectile
    {
        get { return projectilePrefab.GetComponent<Projectile>(); }
    }

    public int Ammo
    {
        get { return ammo; }
    }

    /// <summary>
    /// Once overheated, the weapon stays unusable until it has cooled all the way down.
    /// </summary>
    public bool Overheated
    {
        get { return overheated; }
    }

    void Update()
    {
        if (delay > 0)
        {
            delay -= Time.deltaTime;
        }
        if (heat > 0)
        {
            heat = Mathf.Max(0, heat - coolRate * Time.deltaTime);
            if (heat == 0)
            {
                overheated = false;
            }
        }
    }

    /// <summary>
    /// Returns whether a shot was fired.
    /// </summary>
    public bool Fire(UnitBase owner)
    {
        if (delay > 0 || overheated || ammo == 0)
        {
            return false;
        }

        delay = fireDelay;
        heat += heatPerShot;
        // A weapon that gains no heat never overheats.
        if (heat > 0 && heat >= maxHeat)
        {
            overheated = true;
        }
        if (ammo > 0)
        {
            ammo--;
        }

        GameObject obj = Instantiate(projectilePrefab, transform.position, transform.rotation) as GameObject;
        obj.GetComponent<Projectile>().owner = owner;
        return true;
    }
}
