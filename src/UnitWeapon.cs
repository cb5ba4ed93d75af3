using UnityEngine;

/// <summary>
/// A unit's weapons: a primary chosen among weapons, and a secondary. The player's primaries are
/// shown in the HUD.
/// </summary>
public class UnitWeapon : MonoBehaviour
{
    public Weapon[] weapons;
    public Weapon secondary;

    private int current;
    private UnitBase unit;

    void Awake()
    {
        unit = GetComponent<UnitBase>();
    }

    void Start()
    {
        if (unit.type == UnitType.Player)
        {
            SingletonBehavior<MainUI>.Instance.InitWeapons(current, weapons);
        }
    }

    public void Use(WeaponSlot slot)
    {
        if (Slot(slot).Fire(unit))
        {
            UpdateDisplay();
        }
    }

    public int Ammo(WeaponSlot slot)
    {
        return Slot(slot).Ammo;
    }

    public bool Overheated(WeaponSlot slot)
    {
        return Slot(slot).Overheated;
    }

    /// <summary>
    /// Cycles the primary weapon forward or back, wrapping around.
    /// </summary>
    public void ChangeWeapon(bool next)
    {
        current = (current + (next ? 1 : weapons.Length - 1)) % weapons.Length;
        UpdateDisplay();
    }

    private Weapon Slot(WeaponSlot slot)
    {
        return slot == WeaponSlot.Primary ? weapons[current] : secondary;
    }

    private void UpdateDisplay()
    {
        if (unit.type == UnitType.Player)
        {
            SingletonBehavior<MainUI>.Instance.UpdateWeapon(current, weapons[current].Ammo);
        }
    }
}
