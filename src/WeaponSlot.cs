/// <summary>
/// Chooses between a unit's current primary weapon and its secondary.
/// </summary>
public enum WeaponSlot
{
    Primary,
    Secondary
}
