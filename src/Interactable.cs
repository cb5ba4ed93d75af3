using UnityEngine;

/// <summary>
/// Something a unit can interact with through an InteractionObject on the same object.
/// </summary>
public interface Interactable
{
    bool IsInteractable(UnitBase unit);
    void StartInteraction(UnitBase unit);
    void StopInteraction(UnitBase unit);
    bool ShowProgress();
    float InteractionProgress();
    Color InteractionColor();
}
