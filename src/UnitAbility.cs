/*
 * Holds a unit's ability keys with a cooldown for each slot. Use looks the ability up in
 * AbilityPool, runs it for this unit at the aim point and starts that slot's cooldown. Update
 * counts running cooldowns down and, when any changed, sends the current and full cooldowns to
 * MainUI. Player units also register their abilities with MainUI at Start.
 */
using UnityEngine;

public class UnitAbility : MonoBehaviour
{
    public AbilityList[] abilities;
    private float[] cooldowns;
    private float[] baseCooldowns;
    private UnitBase unit;

    // Use this for initialization
    void Start()
    {
        cooldowns = new float[abilities.Length];
        baseCooldowns = new float[abilities.Length];
        unit = GetComponent<UnitBase>();
        if (unit.type == UnitType.Player)
        {
            SingletonBehavior<MainUI>.Instance.InitAbilities(abilities);
        }
    }

    // Update is called once per frame
    void Update()
    {
        bool changed = false;
        for (int i = 0; i < abilities.Length; i++)
        {
            // Counters stop once they reach or pass zero, so a slot can end slightly negative; Use
            // treats anything at or below 0 as ready.
            if (cooldowns[i] > 0)
            {
                cooldowns[i] -= Time.deltaTime;
                changed = true;
            }
        }
        if (changed)
        {
            SingletonBehavior<MainUI>.Instance.UpdateAbilities(cooldowns, baseCooldowns);
        }
    }

    public void Use(int index, Vector3 aimPoint)
    {
        // Out-of-range indices and slots still cooling down are ignored.
        if (index >= 0 && index < cooldowns.Length && cooldowns[index] <= 0f)
        {
            Ability ability = SingletonBehavior<AbilityPool>.Instance.Ability(abilities[index]);
            ability.Use(unit, aimPoint);
            cooldowns[index] = ability.cooldown;
            // The full cooldown is kept alongside the countdown so MainUI gets both values.
            baseCooldowns[index] = ability.cooldown;
        }
    }

    public float Cooldown(int index)
    {
        // Positive while cooling down; PlayerBase reads this to play the invalid-action sound.
        return cooldowns[index];
    }
}
