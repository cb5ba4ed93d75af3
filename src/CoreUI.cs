/*
 * Holds one Image per core and colours it by owning side, starting every core as unknown. SetFlash
 * drives the CoreStateFlasher on the same image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoreUI : SingletonBehavior<CoreUI>
{
	public Image[] coreStates;
	public Text pointScores;

	protected override void Awake ()
	{
		base.Awake ();
		foreach(Image coreState in coreStates)
			coreState.color = Utils.UnitColor (UnitType.Unknown);
	}

	public void SetState (int id, UnitType owner)
	{
		Color color;
		switch (owner) {
		case UnitType.Player:
			color = Utils.UnitColor (UnitType.Player);
			break;
		case UnitType.Enemy:
			color = Utils.UnitColor (UnitType.Enemy);
			break;
		default:
		// Neutral and any unlisted owner share the unknown colour.
		case UnitType.Neutral:
			color = Utils.UnitColor (UnitType.Unknown);
			break;
		}
		coreStates [id].color = color; 
	}

	public void SetFlash (int id, bool flashOn)
	{
		// Requires a CoreStateFlasher on that image's GameObject. id indexes coreStates directly.
		coreStates [id].GetComponent<CoreStateFlasher>().flashOn = flashOn;
	}
}
