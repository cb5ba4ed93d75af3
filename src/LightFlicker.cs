/*
 * Applies each flicker intensity to every light in lightObjects.
 */
using UnityEngine;

public class LightFlicker : Flicker {
    public Light[] lightObjects;

    protected override void SetIntensity(float intensity) {
        for (int i = 0; i < lightObjects.Length; i++) {
            lightObjects[i].intensity = intensity;
        }
    }
}
