/*
 * A single shield flash run as a state machine in Update. After StartShield it resets alpha and
 * plays particles, then fades the material tint alpha up to maximumAlpha and back down to
 * minimumAlpha. It then clears the particles and hides. Fade rates are computed once in Awake from
 * the alpha span and the fade durations. IsActive reports any state other than hidden, which
 * ShieldEffect uses to pick an idle shell.
 */
using UnityEngine;

public class ShieldShell : MonoBehaviour
{
    public float maximumAlpha = 0.4f;
    public float minimumAlpha;
    public float fadeInDuration = 0.2f;
    public float fadeOutDuration = 0.1f;
    public ParticleSystem shieldParticles;

    private enum ShieldState
    {
        eHidden,
        eStart,
        eFadeIn,
        eFadeOut,
        eEnd
    }

    private ShieldState state;

    private float fadeInRate;
    private float fadeOutRate;
    private float fadeValue;

    void Awake()
    {
        SetAlpha(minimumAlpha);
        shieldParticles.Clear();
        state = ShieldState.eHidden;
        // Example: with the defaults, (0.4 - 0) / 0.2 gives 2 alpha per second in and (0.4 - 0) /
        // 0.1 gives 4 per second out. Changing the durations after Awake has no effect.
        fadeInRate = (maximumAlpha - minimumAlpha) / fadeInDuration;
        fadeOutRate = (maximumAlpha - minimumAlpha) / fadeOutDuration;
    }

    void Update()
    {
        if (state != ShieldState.eHidden)
        {
            if (state == ShieldState.eStart)
            {
                // fadeValue starts at 0, not minimumAlpha, so a nonzero minimum lengthens the
                // fade-in and briefly sets alpha below the minimum.
                fadeValue = 0f;
                SetAlpha(minimumAlpha);
                shieldParticles.Play();
                state = ShieldState.eFadeIn;
            }
            else
            {
                if (state == ShieldState.eFadeIn)
                {
                    fadeValue += Time.deltaTime * fadeInRate;
                    SetAlpha(fadeValue);
                    // Any overshoot past maximumAlpha is kept, and the fade-out starts from there.
                    if (fadeValue >= maximumAlpha)
                    {
                        state = ShieldState.eFadeOut;
                    }
                }
                else
                {
                    if (state == ShieldState.eFadeOut)
                    {
                        fadeValue -= Time.deltaTime * fadeOutRate;
                        SetAlpha(fadeValue);
                        if (fadeValue <= minimumAlpha)
                        {
                            state = ShieldState.eEnd;
                        }
                    }
                    else
                    {
                        if (state == ShieldState.eEnd)
                        {
                            SetAlpha(minimumAlpha);
                            shieldParticles.Clear();
                            state = ShieldState.eHidden;
                        }
                        else
                        {
                            Debug.LogWarning("Invalid shield state");
                        }
                    }
                }
            }
        }
    }

    public void StartShield()
    {
        // Calling this mid-fade restarts the flash from eStart on the next Update.
        state = ShieldState.eStart;
    }

    public bool IsActive()
    {
        return state != ShieldState.eHidden;
    }

    private void SetAlpha(float alpha)
    {
        // Reads and writes the material's _TintColor; using .material gives this renderer its own
        // material instance.
        Color col = GetComponent<Renderer>().material.GetColor("_TintColor");
        col.a = alpha;
        GetComponent<Renderer>().material.SetColor("_TintColor", col);
    }
}
