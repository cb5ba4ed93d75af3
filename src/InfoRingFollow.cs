/*
 * Moves a UI element toward an enemy's screen position every frame, and sets its child Text and
 * its Image color.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoRingFollow : MonoBehaviour
{
    public EnemyBase trackedObject;

    void Update()
    {
        if (trackedObject != null)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(trackedObject.transform.position);
            // Covers 97% of the remaining gap each frame, so it nearly snaps into place.
            transform.position = Vector3.Lerp(transform.position, screenPos, 0.97f);
        }
    }

    public void SetText(string text)
    {
        GetComponentInChildren<Text>().text = text;
    }

    public void SetColor(Color color)
    {
        GetComponent<Image>().color = color;
    }
}
