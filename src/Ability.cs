/*
 * Base for abilities: on Awake each one registers itself with the AbilityPool under its ability
 * value, and Use returns its cooldown.
 */
using UnityEngine;

public abstract class Ability : MonoBehaviour
{
    public AbilityList ability;
    public float cooldown;
    public Texture image;

    private void Awake()
    {
        SingletonBehavior<AbilityPool>.Instance.Register(ability, this);
    }

    public virtual float Use(UnitBase unit, Vector3 aimPoint)
    {
        return cooldown;
    }
}
