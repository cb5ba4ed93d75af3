/*
 * Drives the three images of an interaction ring (outline, fill and progress), setting their
 * alpha, fades, fill amount and colours for callers such as InteractionObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class InteractionRing : MonoBehaviour
{
    public Color ringColor;
    public Color progressColor;
    public Image ringImage;
    public Image fillImage;
    public Image progressImage;
    public float fillFade;
    public bool rotationLock;

    // Use this for initialization
    void Start()
    {
        SetColor(ringColor);
        progressImage.fillAmount = 0;
    }

    // Keep ring flat despite parent rotation
    void Update()
    {
        if (rotationLock && GetComponent<Canvas>().enabled)
        {
            // With rotationLock on, the ring ignores its parent's rotation and sits at the
            // parent's x and z, 0.05 above world y zero.
            gameObject.transform.rotation = Quaternion.identity;
            Vector3 newPos = gameObject.transform.parent.position;
            newPos.y = 0.05f;
            gameObject.transform.position = newPos;
        }
    }

    public void SetOpacity(float opacity)
    {
        ringImage.canvasRenderer.SetAlpha(opacity);
        fillImage.canvasRenderer.SetAlpha(opacity);
        progressImage.canvasRenderer.SetAlpha(opacity);
    }

    /// <summary>
    /// All three images fade over the same time so they stay in step; passing false as the last
    /// argument makes the fade follow Time.timeScale.
    /// </summary>
    public void Fade(float opacity, float time)
    {
        ringImage.CrossFadeAlpha(opacity, time, false);
        fillImage.CrossFadeAlpha(opacity, time, false);
        progressImage.CrossFadeAlpha(opacity, time, false);
    }

    public void ShowRing(bool show)
    {
        GetComponent<Canvas>().enabled = show;
    }

    public void ShowProgress(bool show)
    {
        progressImage.enabled = show;
    }

    public void SetProgress(float progress)
    {
        progressImage.fillAmount = progress;
        progressImage.color = progressColor;
    }

    public void SetProgress(float progress, Color color)
    {
        progressImage.fillAmount = progress;
        progressImage.color = color;
    }

    public void SetColor(Color color)
    {
        ringColor = color;
        ringImage.color = ringColor;
        // The fill takes the ring's RGB, with its alpha scaled by fillFade. For example, a ring
        // alpha of 1 and a fillFade of 0.3 give a fill alpha of 0.3.
        Color fillColor = new Color(ringColor.r, ringColor.g, ringColor.b);
        fillColor.a = ringColor.a * fillFade;
        fillImage.color = fillColor;
    }
}
