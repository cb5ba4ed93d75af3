/*
 * Main menu buttons: fade out to the game or settings scene, and quit on Back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuController : MenuController
{
	public void StartGame()
	{
		GoTo("generated");
	}

	public void GoToSettings()
	{
		GoTo("settings");
	}

	/// <summary>
	/// Quit game
	/// </summary>
	public override void Back()
	{
		Application.Quit();
	}
}
