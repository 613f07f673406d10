/*
 * Moves the camera each frame toward the target's position plus a fixed offset. It can freeze the
 * X or Y axis, clamp to a rectangle and ease with SmoothDamp. Without an assigned target, Start
 * looks one up by the Player tag, and public setters swap target, speed or bounds at runtime.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Header("Follow Settings")]
    public Transform target;
    public float followSpeed = 2f;
    public Vector3 offset = new Vector3(0f, 0f, -10f);
    
    [Header("Follow Options")]
    public bool followX = true;
    public bool followY = true;
    public bool smoothFollow = true;
    
    [Header("Bounds (Optional)")]
    public bool useBounds = false;
    public float minX = -10f;
    public float maxX = 10f;
    public float minY = -5f;
    public float maxY = 5f;
    
    /// <summary>
    /// Current speed carried from frame to frame by SmoothDamp; it has to live in a field for the
    /// easing to build up and settle.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    
    void Start()
    {
        if (target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                target = player.transform;
            }
            else
            {
                Debug.LogWarning("CameraFollow: No target assigned and no Player found. Please assign a target in the inspector.");
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so the target has already moved this frame when the camera follows
    /// it.
    /// </summary>
    void LateUpdate()
    {
        if (target == null) return;
        
        Vector3 desiredPosition = target.position + offset;
        
        if (!followX)
        {
            desiredPosition.x = transform.position.x;
        }
        
        if (!followY)
        {
            desiredPosition.y = transform.position.y;
        }
        
        // Clamping runs after the axis locks, so even a frozen axis is pulled back inside the
        // bounds.
        if (useBounds)
        {
            desiredPosition.x = Mathf.Clamp(desiredPosition.x, minX, maxX);
            desiredPosition.y = Mathf.Clamp(desiredPosition.y, minY, maxY);
        }
        
        if (smoothFollow)
        {
            // Smooth time is 1 / followSpeed: the default 2 gives about 0.5 seconds to close the
            // gap, and higher speeds track more tightly.
            transform.position = Vector3.SmoothDamp(transform.position, desiredPosition, ref velocity, 1f / followSpeed);
        }
        else
        {
            transform.position = desiredPosition;
        }
    }
    
    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }
    
    public void SetFollowSpeed(float speed)
    {
        followSpeed = speed;
    }
    
    public void SetBounds(bool enabled, float minX, float maxX, float minY, float maxY)
    {
        useBounds = enabled;
        this.minX = minX;
        this.maxX = maxX;
        this.minY = minY;
        this.maxY = maxY;
    }
    
    void OnDrawGizmosSelected()
    {
        if (useBounds)
        {
            Gizmos.color = Color.yellow;
            // With the defaults, X from -10 to 10 and Y from -5 to 5 give a box centred at (0, 0),
            // 20 wide and 10 high, drawn at the camera's depth.
            Vector3 center = new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, transform.position.z);
            Vector3 size = new Vector3(maxX - minX, maxY - minY, 0f);
            Gizmos.DrawWireCube(center, size);
        }
    }
}
