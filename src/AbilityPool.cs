/*
 * Singleton table from ability keys to ability definitions. Register creates the table on first
 * use and ignores a duplicate key with a warning. Ability returns null with a warning when the
 * table is empty or the key is missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityPool : SingletonBehavior<AbilityPool>
{
    private Dictionary<AbilityList, Ability> abilities;

    public void Register(AbilityList list, Ability ability)
    {
        if (abilities == null)
        {
            abilities = new Dictionary<AbilityList, Ability>();
        }
        if (abilities.ContainsKey(list))
        {
            Debug.LogWarning("Duplicate ability for key " + list);
            return;
        }
        abilities.Add(list, ability);
    }

    public Ability Ability(AbilityList list)
    {
        if (abilities == null || !abilities.ContainsKey(list))
        {
            Debug.LogWarning("Ability table not intialized or key not found " + list);
            return null;
        }
        return abilities[list];
    }
}
