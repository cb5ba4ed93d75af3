/*
 * Fills a row of weapon slots with icons and ammo counts, tints the selected slot and moves one of
 * two selector frames onto it. InitWeapons fills the slots and then selects a slot through
 * UpdateWeapon, which can also be called on its own to change the selection or ammo.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponDisplay : MonoBehaviour
{
  public RawImage[] weaponImages;
  public RawImage selector;
  public RawImage selectorPartial;
  public Text[]   weaponAmmos;
  public Color selectedColor;
  public Color unselectedColor;
    
  public void InitWeapons(int index, Weapon[] weapons)
  {
    if (weapons.Length > weaponImages.Length)
    {
      Debug.LogWarning("Invalid weapon vector in InitWeapons");
      return;
    }

    for (int i = 0; i < weaponImages.Length; i++)
    {
      // Slots past the end of the array or holding null are hidden, and a negative Ammo hides that
      // slot's counter.
      if (i >= weapons.Length || weapons[i] == null)
      {
        weaponImages[i].enabled = false;
        weaponAmmos[i].enabled = false;
        continue;
      }

      Weapon weapon = weapons[i];
      weaponImages[i].texture = weapon.Projectile.image;
      if (weapon.Ammo >= 0)
      {
        weaponAmmos[i].text = weapon.Ammo.ToString();
      }
      else
      {
        weaponAmmos[i].enabled = false;
      }
    }
    // index must name a non-null weapon in the array, because its Ammo is read directly.
    UpdateWeapon(index, weapons[index].Ammo);
  }

	public void UpdateWeapon(int index, int ammo)
	{
		for(int i=0; i<weaponImages.Length; ++i)
		{
			if (i == index)
			{
				weaponImages[i].color = selectedColor;
				weaponAmmos[i].color = selectedColor;
				// ugly format step needed to move the selector square
				Vector3 pos = new Vector3(10 - i * 105, 0, 0);
                // The selector's x is 10 - i * 105, so slot 2 sits at -200. Non-negative ammo
                // updates the count and uses the partial selector; otherwise the full selector is
                // shown and the text is left unchanged.
                if (ammo >= 0)
                {
                    weaponAmmos[i].text = ammo.ToString();
                    selectorPartial.GetComponent<RectTransform>().anchoredPosition = pos;
                    selectorPartial.enabled = true;
                    selector.enabled = false;
                }
                else
                {
                    selector.GetComponent<RectTransform>().anchoredPosition = pos;
                    selectorPartial.enabled = false;
                    selector.enabled = true;
                }
			}
			else
			{
				weaponImages[i].color = unselectedColor;
				weaponAmmos[i].color = unselectedColor;
            }
		}
	}
}
