/*
 * Shows up to three ability icons with cooldown overlays. InitAbilities sets the icons once and
 * hides unused slots. UpdateAbilities is then called repeatedly with remaining and full cooldowns
 * to tint each icon and fill its overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityDisplay : MonoBehaviour
{
	public RawImage[] abilityImages;
	public Image[] cooldownImages;
	public Text[] cooldownTexts;

	public Color availableColor;
	public Color unavailableColor;

	public bool displayCooldowns;

	public void InitAbilities (AbilityList[] abilities)
	{
		if (abilities.Length < 1 || abilities.Length > 3) {
			Debug.LogWarning ("Invalid ability array");
			return;
		}

		for (int i = 0; i < abilities.Length; i++) {
			Ability ability = AbilityPool.Instance.Ability(abilities[i]);
			if (ability != null)
				abilityImages [i].texture = ability.image;
			cooldownTexts [i].enabled = false;
			cooldownImages [i].enabled = false;
		}

		// Slots past the ability count are hidden. This loop indexes cooldownImages and
		// cooldownTexts up to abilityImages.Length, so those arrays must be at least that long.
		for (int i = abilities.Length; i < abilityImages.Length; i++) {
			abilityImages [i].enabled = false;
			cooldownImages [i].enabled = false;
			cooldownTexts [i].enabled = false;
		}
	}

	public void UpdateAbilities (float[] cooldowns, float[] baseCooldowns)
	{
		if (cooldowns.Length < 1 || cooldowns.Length > 3) {
			Debug.LogWarning ("Invalid cooldown array");
			return;
		}

		for (int i = 0; i < cooldowns.Length; i++) {
			if (cooldowns [i] <= 0f) {
				abilityImages [i].color = availableColor;
				cooldownImages [i].enabled = false;
				cooldownTexts [i].enabled = false;
			} else {
				abilityImages [i].color = unavailableColor;
				cooldownImages [i].enabled = true;

				// The fill grows toward 1 as the cooldown elapses: 3 s left of a 12 s base gives 1
				// - 0.25 = 0.75.
				cooldownImages [i].fillAmount = 1f - (cooldowns[i] / baseCooldowns[i]);

				cooldownTexts [i].enabled = displayCooldowns;
				// Rounding up keeps the text at 1 until the cooldown ends; 0.2 shows "1".
				cooldownTexts [i].text = Mathf.CeilToInt (cooldowns[i]).ToString ();
			}
		}
	}
}
