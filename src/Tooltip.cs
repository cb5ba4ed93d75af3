/*
 * Shows a sprite tooltip next to a tracked world object. Reset snaps it to the object's screen
 * position plus a diagonal offset, sets the sprite at native size and fades it in over twice
 * tooltipFadeTime. Update then eases it after the object, and Clear fades it out without stopping
 * the tracking.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public float tooltipOffset;
    public float tooltipFadeTime;
    
    private Image tooltip;
    private GameObject trackObject;
    private Vector3 tooltipOffsetVector;

    // Use this for initialization
    private void Awake()
    {
        tooltip = GetComponent<Image>();
        trackObject = null;
        tooltipOffsetVector = new Vector3(tooltipOffset, tooltipOffset, 0);
        tooltip.canvasRenderer.SetAlpha(0);
    }

    // Update is called once per frame
    void Update()
    {
        if (trackObject != null)
        {
            Vector3 newPos = Camera.main.WorldToScreenPoint(trackObject.transform.position) + tooltipOffsetVector;
            // Each frame covers 70% of the remaining distance, which smooths the motion but makes
            // its speed depend on frame rate.
            tooltip.transform.position = Vector3.Lerp(tooltip.transform.position, newPos, .7f);
        }
    }

    public void Reset(GameObject track, Sprite image)
    {
        trackObject = track;
        tooltip.transform.position = Camera.main.WorldToScreenPoint(trackObject.transform.position) + tooltipOffsetVector;
        tooltip.sprite = image;
        tooltip.SetNativeSize();
        tooltip.CrossFadeAlpha(1, tooltipFadeTime * 2, false);
    }

    public void Clear()
    {
        tooltip.CrossFadeAlpha(0, tooltipFadeTime, false);
    }
}
