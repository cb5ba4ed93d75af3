using UnityEngine;

/// <summary>
/// A behaviour with one live instance per scene, reachable through Instance once it has woken.
/// </summary>
public class SingletonBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
