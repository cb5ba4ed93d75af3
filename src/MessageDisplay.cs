/*
 * Shows a text message, then fades it out once messageTime seconds pass without a new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageDisplay : MonoBehaviour
{
	public Text textBox;
	public float messageTime;
	public float messageFadeTime;

	private float messageTimer;
	private bool messageOn;

	void Update ()
	{
		if (messageOn) {
			messageTimer += Time.deltaTime;
			if (messageTimer > messageTime) {
				textBox.CrossFadeAlpha (0f, messageFadeTime, false);
				messageOn = false;
			}
		}
	}

	public void SetMessage(string text)
	{
		textBox.text = text;
		// A message arriving while one is visible only swaps the text and resets the timer,
		// without restarting the fade-in.
		if (!messageOn) {
			textBox.CrossFadeAlpha (1f, messageFadeTime, false);
		}
		messageOn = true;
		messageTimer = 0f;
	}
}
