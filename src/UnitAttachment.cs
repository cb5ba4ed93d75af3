using UnityEngine;

/// <summary>
/// The points on a unit's body where effects are placed (0: shield, 1: movement).
/// </summary>
public class UnitAttachment : MonoBehaviour
{
    public Transform[] effectPoints;

    public Transform EffectPoint(int i)
    {
        return effectPoints[i];
    }
}
