/// <summary>
/// Tells OnDamage hooks whether a hit was melee or ranged.
/// </summary>
public enum WeaponType
{
    Melee,
    Ranged
}
