/*
 * Writes a smoothed frame rate and frame time into a Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour 
{
	Text fpsText;
	float deltaTime;

	void Awake ()
	{
		fpsText = GetComponent<Text> ();
	}

	void Update () 
	{
		// Moving average: each frame shifts the value 10% toward the latest frame time, which
		// damps jitter.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		float ms = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		fpsText.text = string.Format("{0:0.} fps ({1:0.0} ms)", fps, ms);
	}	
}
