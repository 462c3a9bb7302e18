using UnityEngine;

/// <summary>
/// Follows the target, yOffset above it, with SmoothDamp each physics step, then pins the camera at
/// z = -zOffset.
/// </summary>
public class CameraFollow2D : MonoBehaviour
{
    public Transform target;
    Camera camera;

    // Time in Seconds to reach the target
    public float dampTime = 0.15f;

    // Used by SmoothDamp
    private Vector3 velocity = Vector3.zero;
    public float yOffset = 0.5f;
    public float zOffset = 4f;

    // Use this for initialization
    private void Start()
    {
        camera = gameObject.GetComponent<Camera>();
    }

    private void FixedUpdate()
    {
        // With no target the camera stays still until FindPlayer assigns one.
        if (target)
        {
            // Gather Viewportpoint of player
            Vector3 vPoint = camera.WorldToViewportPoint(target.position);

            // Calculate "worldposition" at the center of screen with the same point from above
            Vector3 delta = target.position - camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, vPoint.z));

            // Add actual position with delta to get target position, yOffset above it
            Vector3 destination = transform.position + delta + Vector3.up * yOffset;

            // Move towards that position
            transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
            // The z offset is applied after damping, so z ends at -zOffset every step (zOffset 4
            // gives z = -4).
            destination = transform.position;
            destination.z = -zOffset;
            transform.position = destination;
        }
    }

    public void FindPlayer(Transform p)
    {
        target = p;
    }
}
