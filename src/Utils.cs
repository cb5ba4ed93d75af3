/*
 * Static helpers for finding units by layer or tag, colouring each side and picking a random array
 * element.
 */
using UnityEngine;

public static class Utils
{
    public static bool IsUnit(Collider collider)
    {
        return collider.gameObject.layer == LayerMask.NameToLayer("Unit");
    }

    public static Color UnitColor(UnitType type)
    {
        switch (type)
        {
            case UnitType.Player:
                return new Color(0.2f, 0.6f, 1f);
            case UnitType.Enemy:
                return new Color(1f, 0.25f, 0.2f);
            case UnitType.Neutral:
                return new Color(1f, 0.85f, 0.2f);
            default:
                // Environment, Unknown and any other value fall back to gray.
                return Color.gray;
        }
    }

    public static GameObject Player()
    {
        return GameObject.FindWithTag("Player");
    }

    public static GameObject[] Enemies()
    {
        return GameObject.FindGameObjectsWithTag("Enemy");
    }

    public static GameObject[] Neutrals()
    {
        return GameObject.FindGameObjectsWithTag("Neutral");
    }

    public static T ArrayRandom<T>(T[] array)
    {
        // The integer Random.Range excludes its upper bound, so indices 0 to Length-1 are picked
        // evenly; an empty array throws on index 0.
        return array[Random.Range(0, array.Length)];
    }
}
