/*
 * Draws health and shield as six bars each. Init fixes how much one bar is worth. Each update then
 * fills whole bars and fades the next bar by the remainder. Init must run before any update, since
 * both step values start at zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthDisplay : MonoBehaviour
{
	public const int numOfBars = 6;

	public Image[] shieldBars;
	public Image[] healthBars;

	private float stepHealth;
	private float stepShield;

	public void Init (float health, float shield)
	{
		stepHealth = health / numOfBars;
		stepShield = shield / numOfBars;
	}

	public void UpdateHealth(float health)
	{
		UpdateBarGraphics (health, stepHealth, healthBars);
	}

	public void UpdateShield(float shield)
	{
		UpdateBarGraphics (shield, stepShield, shieldBars);
	}

	void UpdateBarGraphics (float value, float stepValue, Image[] barGraphics)
	{
		// With a maximum of 60 the step is 10. A value of 25 gives 2 full bars, alpha 0.5 on the
		// third bar, and the rest cleared. Negative values count as zero.
		int stepsToFill = (int)Mathf.Floor (Mathf.Max(0f, value) / stepValue);
		float alpha = Mathf.Max (0f, value) % stepValue / stepValue;

		for (int i = 0; i < barGraphics.Length; i++) {
			if (i < stepsToFill) {
				SetBarOpacity (barGraphics [i], 1f);
			} else if (i == stepsToFill) {
				SetBarOpacity (barGraphics [i], alpha);
			} else {
				SetBarOpacity (barGraphics [i], 0f);
			}
		}
	}

	void SetBarOpacity (Image barGraphic, float alpha)
	{
		Color color = barGraphic.color;
		color.a = alpha;
		barGraphic.color = color;
	}
}
