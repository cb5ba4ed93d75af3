using JetBrains.Annotations;
using UnityEngine;


// To manage camera behaviour, both during gameplay and among transition states.
public class CameraFollow : MonoBehaviour
{
    // --- CONSTANTS

    // The camera smoothly lerps to its target.
    private const float sSmoothing = 0.2f;
    
    // A multiplier to scale how far away the camera can follow based on mouse position offset from centre of screen.
    private const float sMouseBiasMultiplier = 7.5f;
    
    // How far from the from the centre point of the screen the mouse must be before the camera starts to follow.
    private const float sCameraBiasThreshold = 0.22f;
    
    
    // --- FIELDS
    
    // The offset of the camera from its desired position.
    public Vector3 offset;
    
    // The game object which the camera is following/tracking.
    private Transform target;
    
    [UsedImplicitly]
    private void FixedUpdate()
    {
        // Only the player is followed in the physics step. Other targets are followed in
        // LateUpdate, after they have moved for the frame.
        if (target != null && target.CompareTag("Player"))
        {
            // Update camera depending on whether player is dead or alive.
            if (!GameController.Instance.PlayerDead())
            {
                BiasedFollow();
            }
            else
            {
                FixedFollow();
            }
        }
    }

    // Observe the CameraFollower object and move the camera to match (if not the player object).
    [UsedImplicitly]
    private void LateUpdate()
    {
        if (target != null && !target.CompareTag("Player"))
        {
            FixedFollow();
        }
    }
    
    // Set the target for the camera to follow.
    public void SetTarget(Transform t, bool snap = false)
    {
        target = t;
        
        // Immediately change to follow new target.
        if (snap)
        {
            // Snapping reads t, so t must not be null when snap is true.
            transform.position = target.position + offset;
        }
    }

    
    // --- PRIVATE METHODS

    // Follow the target without deviating from the calculated fixed position.
    private void FixedFollow()
    {
        var newPos = target.position + offset;
        // Inside FixedUpdate, Time.deltaTime is the fixed step. At 0.02 s the camera covers 10% of
        // the remaining gap per step.
        transform.position = Vector3.Lerp(transform.position, newPos, 5 * Time.deltaTime);
    }
    
    // Follow the target taking mouse position into account.
    private void BiasedFollow()
    {
        // Get mouse position and clamp it.
        var mousePos = Input.mousePosition;
        // Clamping keeps a cursor outside the window from pushing the bias further. The z value is
        // left at 0.
        var clampedMousePos = new Vector3(
            Mathf.Clamp(mousePos.x, 0, Screen.width),
            Mathf.Clamp(mousePos.y, 0, Screen.height)
        );
        
        // Calculate the distance of the mouse from the center of the screen.
        var screenCenter = new Vector3(0.5f, 0.5f);
        var mouseOffset = Camera.main.ScreenToViewportPoint(clampedMousePos) - screenCenter;
        
        // As long as distance is greater than threshold, camera will be biased.
        var clampedMouse = Vector3.ClampMagnitude(mouseOffset, sCameraBiasThreshold);
        // Only the part of the offset beyond the 0.22 radius counts. A cursor at viewport (0.9,
        // 0.5) is 0.4 out, leaving 0.18 * 7.5 = 1.35 units along world x. Screen y drives world z.
        var fakeOffset = new Vector3(
            (mouseOffset.x - clampedMouse.x) * sMouseBiasMultiplier,
            0,
            (mouseOffset.y - clampedMouse.y) * sMouseBiasMultiplier
        );
        
        // Follow if distance from center greater than threshold.
        if (mouseOffset.magnitude > clampedMouse.magnitude)
        {
            // But deviate from the target by some multiplier of the offset.
            var newPos = target.position + offset + fakeOffset;
            transform.position = Vector3.Lerp(transform.position, newPos, 5 * Time.deltaTime);
        }
        else
        {
            FixedFollow();
        }
        
    }
}
