/*
 * Links unit contact to an Interactable on the same object and fades an InteractionRing in and
 * out. Entering shows the ring only if the Interactable accepts the unit. StartInteraction and
 * StopInteraction track unit IDs in a set, so each unit starts or stops the Interactable at most
 * once per pairing. ExitInteraction hides the ring only when that set is empty. While the ring is
 * visible, Update pushes the Interactable's progress and colour to it.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractionObject : MonoBehaviour
{
    public InteractionRing ring;
    public bool alwaysShow;
    public bool showProgress;
    public float fadeRate;
    public float sqrDistance;
    public Sprite tooltip;
    private bool ringVisible;
    private Interactable interactable;
    private HashSet<int> interactions;

    /// <summary>
    /// Returns null for a missing collider or object; otherwise it returns the InteractionObject on
    /// the collider's own object, which may itself be null.
    /// </summary>
    public static InteractionObject GetInteraction(Collider other)
    {
        if (other == null || other.gameObject == null)
        {
            return null;
        }
        return other.gameObject.GetComponent<InteractionObject>();
    }

    // Use this for initialization
    void Start()
    {
        interactable = GetComponent<Interactable>();
        interactions = new HashSet<int>();
        // ringVisible starts equal to alwaysShow, so Update draws progress at once for rings that
        // are always shown.
        ringVisible = alwaysShow;
        ring.SetOpacity(alwaysShow ? 1 : 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (ringVisible && interactable.ShowProgress() && showProgress)
        {
            ring.ShowProgress(true);
            ring.SetProgress(interactable.InteractionProgress(), interactable.InteractionColor());
        }
    }

    public void EnterInteraction(UnitBase unit)
    {
        if (alwaysShow || !interactable.IsInteractable(unit))
        {
            return;
        }
        ringVisible = true;
        ring.Fade(1.0f, fadeRate);
    }

    public void ExitInteraction(UnitBase unit)
    {
        if (alwaysShow)
        {
            return;
        }

        // Leaving keeps the ring up while any unit still has an active interaction.
        if (interactions.Count == 0)
        {
            ring.ShowProgress(false);
            ring.Fade(0.0f, fadeRate);
            ringVisible = false;
        }
    }

    public void StartInteraction(UnitBase unit)
    {
        int id = unit.ID;
        if (interactions.Contains(id) || !interactable.IsInteractable(unit))
        {
            return;
        }

        interactions.Add(id);
        interactable.StartInteraction(unit);
    }

    public void StopInteraction(UnitBase unit)
    {
        int id = unit.ID;
        if (!interactions.Contains(id))
        {
            return;
        }
        interactions.Remove(id);
        interactable.StopInteraction(unit);
    }

    public bool IsInteractable(UnitBase unit)
    {
        if (interactable == null || SingletonBehavior<GameController>.Instance.GameOver)
        {
            return false;
        }
        return interactable.IsInteractable(unit);
    }
}
