using UnityEngine;

/// <summary>
/// Flies straight ahead for its lifetime. It damages the first unit of another side it touches
/// and stops at anything else solid.
/// </summary>
public class Projectile : MonoBehaviour
{
    /// <summary>
    /// Shown for the weapon in the HUD.
    /// </summary>
    public Texture image;
    public float speed;
    public float damage;
    public float lifetime;
    public WeaponType weaponType;

    [HideInInspector]
    public UnitBase owner;

    void Start()
    {
        Destroy(gameObject, lifetime);
    }

    void Update()
    {
        transform.position += transform.forward * speed * Time.deltaTime;
    }

    void OnTriggerEnter(Collider other)
    {
        // Other triggers (cores, ability volumes, turret ranges) are passed through.
        if (other.isTrigger)
        {
            return;
        }

        if (Utils.IsUnit(other))
        {
            // The owner and its own side are passed through.
            UnitBase unit = other.gameObject.GetComponent<UnitBase>();
            if (unit != null && unit.type != owner.type)
            {
                unit.Damage(damage, weaponType, transform.forward, owner);
                Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
