using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Picks the BehaviorSet type each enemy plays. The set types are the concrete BehaviorSet
/// subclasses whose static IsEnabled is true; sets of one type are linked as partners.
/// </summary>
public abstract class Learner {

    protected BehaviorListener listener;
    /// <summary>
    /// Each enemy's state and live set, indexed by enemy id.
    /// </summary>
    protected EnemyState[] states;
    protected BehaviorSet[] sets;
    /// <summary>
    /// Set when the game ends; no timeouts run after it.
    /// </summary>
    protected bool gameOver;

    protected Learner(BehaviorListener listener) {
        this.listener = listener;
        int enemyCount = SingletonBehavior<GameController>.Instance.logic.enemyCount;
        states = new EnemyState[enemyCount];
        sets = new BehaviorSet[enemyCount];
    }

    /// <summary>
    /// The enemy's first set; the learner keeps its state for later sets.
    /// </summary>
    public abstract BehaviorSet InitializeBehavior(int id, EnemyState state);

    /// <summary>
    /// A new set for an enemy that respawned.
    /// </summary>
    public abstract BehaviorSet InitializeBehavior(int id);

    public virtual void OnStart() {
        Debug.Log("Behavior sets: " + string.Join(", ", System.Array.ConvertAll(SetTypes(), t => t.Name)));
    }

    public virtual void EndGame() {
        gameOver = true;
    }

    /// <summary>
    /// Called every timeoutInterval seconds of the BehaviorController.
    /// </summary>
    public virtual void Timeout() {
        // Only learners that change their minds mid-game act on it.
    }

    /// <summary>
    /// Makes a set of the given type for the enemy and links it with every other live set of that type.
    /// </summary>
    protected BehaviorSet MakeSet(int id, System.Type setType) {
        BehaviorSet set = (BehaviorSet)System.Activator.CreateInstance(setType, states[id]);
        for (int i = 0; i < sets.Length; i++) {
            if (i != id && sets[i] != null && sets[i].GetType() == setType) {
                BehaviorSet.Link(set, sets[i]);
            }
        }
        sets[id] = set;
        return set;
    }

    protected static System.Type[] SetTypes() {
        List<System.Type> types = new List<System.Type>();
        foreach (System.Type type in typeof(BehaviorSet).Assembly.GetTypes()) {
            if (type.IsSubclassOf(typeof(BehaviorSet)) && !type.IsAbstract && (bool)StaticProperty(type, "IsEnabled")) {
                types.Add(type);
            }
        }
        return types.ToArray();
    }

    internal static Attributes AttributesOf(System.Type setType) {
        return (Attributes)StaticProperty(setType, "Attributes");
    }

    /// <summary>
    /// Static properties cannot be overridden, so a set's own is looked up on its concrete type;
    /// IsEnabled falls back to BehaviorSet's when the set hides none, and every set has its own
    /// Attributes.
    /// </summary>
    private static object StaticProperty(System.Type type, string name) {
        BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly;
        PropertyInfo property = type.GetProperty(name, flags) ?? typeof(BehaviorSet).GetProperty(name, flags);
        return property.GetValue(null, null);
    }
}
