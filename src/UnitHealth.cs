using UnityEngine;

/// <summary>
/// A unit's health and shield. Damage takes the shield first and the rest from health.
/// </summary>
public class UnitHealth : MonoBehaviour
{
    public float maxHealth;
    public float maxShield;

    private float health;
    private float shield;

    void Awake()
    {
        Restore();
    }

    public float Health()
    {
        return health;
    }

    public float Shield()
    {
        return shield;
    }

    public bool ShieldEmpty()
    {
        return shield <= 0;
    }

    public void Damage(float amount)
    {
        float absorbed = Mathf.Min(shield, amount);
        shield -= absorbed;
        health = Mathf.Max(0, health - (amount - absorbed));
    }

    /// <summary>
    /// Back to full health and shield.
    /// </summary>
    public void Restore()
    {
        health = maxHealth;
        shield = maxShield;
    }
}
