/*
 * Cycles the system cursor through a list of textures at a fixed interval and restores the default
 * cursor on destroy.
 */
using UnityEngine;

public class AnimatedCursor : MonoBehaviour
{
	public Texture2D[] cursorImages;

	private int cursorIndex;
	private float cursorTimer;

	private Vector2 cursorHotspot = new Vector2(32/2, 32/2);

	public float cursorUpdateTime = 0.05f;

	void Awake ()
	{
		Cursor.SetCursor (cursorImages [cursorIndex], cursorHotspot, CursorMode.Auto);
	}

	void FixedUpdate ()
	{
		cursorTimer += Time.deltaTime;
		if (cursorTimer > cursorUpdateTime) {
			// Subtracting rather than zeroing keeps the leftover time, so frames change at a
			// steady average rate.
			cursorTimer -= cursorUpdateTime;
			Cursor.SetCursor(cursorImages[cursorIndex], cursorHotspot, CursorMode.Auto);
			cursorIndex = (cursorIndex + 1) % cursorImages.Length;
		}
	}

	void OnDestroy ()
	{
		Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
	}
}
