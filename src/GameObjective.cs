using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A core. A player or enemy unit that keeps interacting with it for captureTime seconds takes it
/// for its side; stopping loses the progress.
/// </summary>
public class GameObjective : MonoBehaviour, Interactable
{
    public float captureTime;
    public Texture2D minimapIcon;

    private UnitType owner = UnitType.Neutral;
    /// <summary>
    /// Units interacting, in the order they started; only the first one's capture progresses.
    /// </summary>
    private List<UnitBase> capturers = new List<UnitBase>();
    private float progress;
    private bool flashing;

    public int Index { get; set; }

    public UnitType Owner
    {
        get { return owner; }
    }

    void Update()
    {
        bool capturing = capturers.Count > 0 && !SingletonBehavior<GameController>.Instance.GameOver;
        if (capturing != flashing)
        {
            flashing = capturing;
            SingletonBehavior<CoreUI>.Instance.SetFlash(Index, capturing);
        }
        if (!capturing)
        {
            return;
        }

        progress += Time.deltaTime;
        if (progress >= captureTime)
        {
            Capture(capturers[0]);
        }
    }

    private void Capture(UnitBase unit)
    {
        owner = unit.type;
        progress = 0;
        // Units of the new owner's side have nothing left to capture here.
        capturers.RemoveAll(u => u.type == owner);

        SingletonBehavior<CoreUI>.Instance.SetState(Index, owner);
        SingletonBehavior<MainUI>.Instance.UpdateMessage(owner == UnitType.Player ? "You captured a core!" : "The enemy captured a core!");
        Debug.Log("Core " + Index + " captured by " + owner);
    }

    public Color MinimapTint()
    {
        return Utils.UnitColor(owner);
    }

    #region Interactable Implementation

    public bool IsInteractable(UnitBase unit)
    {
        return unit.Alive && (unit.type == UnitType.Player || unit.type == UnitType.Enemy) && unit.type != owner;
    }

    public void StartInteraction(UnitBase unit)
    {
        capturers.Add(unit);
    }

    public void StopInteraction(UnitBase unit)
    {
        if (capturers.Count > 0 && capturers[0] == unit)
        {
            progress = 0;
        }
        capturers.Remove(unit);
    }

    public bool ShowProgress()
    {
        // Always shown, so that the ring also empties when a capture stops.
        return true;
    }

    public float InteractionProgress()
    {
        return progress / captureTime;
    }

    public Color InteractionColor()
    {
        return Utils.UnitColor(capturers.Count > 0 ? capturers[0].type : owner);
    }

    #endregion
}
