using UnityEngine;

/// <summary>
/// Provides pause menu functionality for buttons
/// </summary>
public class PauseDisplayController : MonoBehaviour
{
	public void Resume()
	{
		SingletonBehavior<GameController>.Instance.Unpause();
	}

	public void Exit()
	{
		// This uses the deprecated scene-loading call and skips the fade used by MenuController.
		Application.LoadLevel("userTestingReplayScreen");
	}

}
