using UnityEngine;

public class RangeDisplay : MonoBehaviour
{
    public float maxRange;
    public float scale;
    private LineRenderer line;
    private Vector3 endPos;
    
    void Awake()
    {
        line = GetComponent<LineRenderer>();
        endPos = new Vector3(0, 0, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (gameObject.activeSelf)
        {
            // clamp distance to obstructions in layers other than
            // the player/AI collider layer
            RaycastHit info;
            float dist = maxRange;
            if (Physics.Raycast(
                transform.position,
                transform.forward,
                out info,
                maxRange,
                ~LayerMask.GetMask("InteractionCollider")))
            {
                dist = info.distance;
            }

            // The line runs along local z, and scale converts world distance into the line's local
            // units.
            endPos.z = dist * scale;
            // Only the end point changes, so the line needs at least two positions.
            line.SetPosition(1, endPos);
        }
    }
}
