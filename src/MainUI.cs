/*
 * Singleton front for the in-game HUD. Awake looks up each child display once, and the public
 * methods forward health, weapon, ability, message, damage, minimap and tooltip calls to them. The
 * controls overlay starts hidden and is cross-faded in or out on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUI : SingletonBehavior<MainUI>
{
	public Image controlsOverlay;
	public float controlsOverlayFadeTime;

	public Tooltip tooltip;

	private AbilityDisplay abilityDisplay;
	private DamageDisplay damageDisplay;
	private HealthDisplay healthDisplay;
	private MessageDisplay messageDisplay;
	private WeaponDisplay weaponDisplay;
	private Minimap minimap;

	protected override void Awake ()
	{
		base.Awake ();

		// Each lookup takes the first matching component under this object, so every display must
		// be a child before Awake runs.
		abilityDisplay = GetComponentInChildren<AbilityDisplay> ();
		damageDisplay = GetComponentInChildren<DamageDisplay> ();
		healthDisplay = GetComponentInChildren<HealthDisplay> ();
		messageDisplay = GetComponentInChildren<MessageDisplay> ();
		weaponDisplay = GetComponentInChildren<WeaponDisplay> ();
		minimap = GetComponentInChildren<Minimap> ();

		// Setting the renderer alpha hides the overlay at once. Later CrossFadeAlpha calls animate
		// from this value.
		controlsOverlay.canvasRenderer.SetAlpha (0f);
	}

	public void ShowControlsOverlay ()
	{
		DisplayControlsOverlay (true);
	}

	public void HideControlsOverlay ()
	{
		DisplayControlsOverlay (false);
	}

	void DisplayControlsOverlay (bool show)
	{
		float alpha = show ? 1f : 0f;
		controlsOverlay.CrossFadeAlpha (alpha, controlsOverlayFadeTime, false);
	}

	// Tooltip
	public void ResetTooltip(InteractionObject interaction)
	{
		tooltip.Reset (interaction.gameObject, interaction.tooltip);
	}
	public void ClearTooltip()
	{
		tooltip.Clear ();
	}

	// Damage display
	public void ShowDamage(bool permanent = false)
	{
		damageDisplay.Show (permanent);
	}

	// Minimap
	public void ShowMinimap(bool fullscreen)
	{
		minimap.SetFullscreen (fullscreen);
	}

	// Health
	public void InitHealth (float maxHealth, float maxShield)
	{
		// Must come before UpdateHealth, since HealthDisplay derives its per-bar step sizes from
		// these maxima.
		healthDisplay.Init (maxHealth, maxShield);
	}

	public void UpdateHealth (float health, float shield)
	{
		healthDisplay.UpdateHealth (health);
		healthDisplay.UpdateShield (shield);
	}

	// Weapons
	public void InitWeapons(int index, Weapon[] weapons)
	{
		weaponDisplay.InitWeapons(index, weapons);
	}

	public void UpdateWeapon(int index, int ammo)
	{
		weaponDisplay.UpdateWeapon(index, ammo);
	}

	// Abilities
	public void InitAbilities (AbilityList[] abilities)
	{
		// Takes one to three abilities. AbilityDisplay rejects other counts with a warning.
		abilityDisplay.InitAbilities (abilities);
	}

	public void UpdateAbilities (float[] cooldowns, float[] baseCooldowns)
	{
		abilityDisplay.UpdateAbilities (cooldowns, baseCooldowns);
	}

	// Message
	public void UpdateMessage(string message)
	{
		messageDisplay.SetMessage (message);
	}
}
