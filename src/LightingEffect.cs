/*
 * Switches a set of light objects on or off, optionally flickering each one on its own timer.
 * Activate reads an optional first argument as the flicker flag. With flicker, each light starts
 * in a random state with its own countdown; otherwise all lights follow the activate flag. While
 * bound and active, UpdateInternal counts each timer down and toggles its light at zero, drawing a
 * new duration for the new state.
 */
using System;
using UnityEngine;

public class LightingEffect : EffectBase
{
    public GameObject[] lightObjects;
    public float minOff;
    public float maxOff;
    public float minOn;
    public float maxOn;

    private bool flicker;
    private float[] flickerSwap;

    public override void Init(UnitBase owner)
    {
        flickerSwap = new float[lightObjects.Length];
        flicker = false;
    }

    public override void Activate(bool activate, params object[] args)
    {
        base.Activate(activate, args);
        if (args.Length == 0)
        {
            flicker = false;
        }
        else
        {
            // The cast throws if the first argument is not a boxed bool.
            flicker = (bool) args[0];
        }

        if (flicker && activate)
        {
            for (int i = 0; i < lightObjects.Length; i++)
            {
                UpdateFlicker(i, UnityEngine.Random.value > 0.5f);
            }
        }
        else
        {
            for (int i = 0; i < lightObjects.Length; i++)
            {
                // This path also handles deactivation with flicker requested, so every light ends
                // up off.
                lightObjects[i].SetActive(activate);
            }
        }
    }

    protected override void UpdateInternal()
    {
        if (flicker)
        {
            for (int i = 0; i < lightObjects.Length; i++)
            {
                flickerSwap[i] -= Time.deltaTime;
                // Each light has its own countdown, so lights toggle independently of each other.
                if (flickerSwap[i] <= 0)
                {
                    bool active = lightObjects[i].activeSelf;
                    UpdateFlicker(i, !active);
                }
            }
        }
    }

    private void UpdateFlicker(int index, bool active)
    {
        lightObjects[index].SetActive(active);
        if (active)
        {
            // Example: with minOn 0.1 and maxOn 0.3, the light stays on for between 0.1 and 0.3
            // seconds before the next toggle.
            flickerSwap[index] = UnityEngine.Random.Range(minOn, maxOn);
        }
        else
        {
            flickerSwap[index] = UnityEngine.Random.Range(minOff, maxOff);
        }
    }
}
