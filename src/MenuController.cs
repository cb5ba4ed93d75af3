/*
 * Base for menu screens: fades the current page in on Start, fades it out before loading another
 * scene, and leaves Back to subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Abstract class to handle menus with common buttons
/// </summary>
public abstract class MenuController : MonoBehaviour
{
	public float fadeRate;

	public CanvasGroup currentPage;

	protected virtual void Start()
	{
		StartCoroutine(FadeIn(currentPage));
	}

	protected void GoTo(string level)
	{
		StartCoroutine(TransitionTo(level, currentPage));
	}

	protected IEnumerator TransitionTo(string level, CanvasGroup page)
	{
		// Clicks stop reaching the page's controls as soon as the fade-out begins.
		page.blocksRaycasts = false;

		float alpha = 1;

		// One fadeRate step per frame until alpha drops below 0; fadeRate 0.1 takes about 11
		// frames, and a fadeRate of zero or less never ends.
		while (alpha >= 0)
		{
			alpha -= fadeRate;
			page.alpha = alpha;

			yield return null;
		}

		SceneManager.LoadScene(level);
	}

	protected IEnumerator FadeIn(CanvasGroup page)
	{
		page.alpha = 0;

		float alpha = 0;
		while (alpha <= 1)
		{
			alpha += fadeRate;
			page.alpha = alpha;
			yield return null;
		}

		// Raycasts come back only after alpha passes 1, so the page is unclickable until fully
		// shown.
		page.blocksRaycasts = true;
	}

	public abstract void Back();

}
