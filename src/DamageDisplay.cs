/*
 * Fades a damage overlay in on Show. Unless the show is permanent, it fades the overlay back out
 * over twice fadeTime after lingerTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageDisplay : MonoBehaviour
{
	public float fadeTime;
	public float lingerTime;

	private Image damage;

	private bool shown;
	private float linger;

	void Awake ()
	{
		damage = GetComponent<Image> ();

		linger = 0f;
		shown = false;

		damage.canvasRenderer.SetAlpha (0f);
	}

	void Update ()
	{
		if (shown) {
			linger += Time.deltaTime;
			if (linger > lingerTime) {
				damage.CrossFadeAlpha(0f, fadeTime * 2f, false);
				shown = false;
			}
		}
	}

	public void Show (bool permanent = false)
	{
		// A permanent show never starts the linger timer, so the overlay stays until a later
		// non-permanent Show.
		shown = !permanent;
		linger = 0f;
		damage.CrossFadeAlpha (1f, fadeTime, false);
	}
}
