/*
 * Pulses an Image's alpha down to zero and back up, playing a sound at the start of each pulse,
 * for as long as flashOn is set. CoreUI.SetFlash toggles that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoreStateFlasher : MonoBehaviour
{
	public AudioClip flashSound;

	private Image coreState;
	private AudioSource audioSource;

	public float fadeRate = 0.1f;

	public bool flashOn = false;

	void Awake ()
	{
		coreState = GetComponent<Image> ();
		audioSource = GetComponent<AudioSource> ();
	}

	void Start ()
	{
		StartCoroutine (FlashCore ());
	}

	IEnumerator FlashCore ()
	{
		while (true) {
			// flashOn is only checked between pulses, so clearing it mid-pulse still lets the
			// current pulse finish.
			if (flashOn) {
				float alpha = 1f;
				audioSource.PlayOneShot (flashSound);
				// Each step waits a frame, so at fadeRate 0.1 a pulse takes roughly twenty frames.
				while (alpha >= 0f) {
					alpha -= fadeRate;
					SetAlpha (alpha);
					yield return null;
				}
				while (alpha <= 1f) {
					alpha += fadeRate;
					SetAlpha (alpha);
					yield return null;
				}
				// The last step overshoots past 1, so alpha is reset to fully opaque.
				SetAlpha (1f);
			}
			yield return null;
		}
	}

	void SetAlpha (float alpha)
	{
		Color color = coreState.color;
		color.a = alpha;
		coreState.color = color;
	}
}
