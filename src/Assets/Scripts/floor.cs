using UnityEngine;

/// <summary>
/// Sets up a ground collider, its physics material, its layer and optional one-way behaviour when
/// the scene starts.
/// </summary>
public class floor : MonoBehaviour
{
    [Header("Ground Settings")]
    public bool isSolidGround = true;
    public bool canBeJumpedThrough = false;
    
    [Header("Ground Properties")]
    public float friction = 0.4f;
    public PhysicsMaterial2D groundPhysicsMaterial;
    
    private Collider2D groundCollider;
    
    void Start()
    {
        // Get collider component
        groundCollider = GetComponent<Collider2D>();
        
        // Add collider if none exists
        if (groundCollider == null)
        {
            // A collider is guaranteed before SetJumpThrough and SetupPhysicsMaterial, which both
            // use groundCollider.
            groundCollider = gameObject.AddComponent<BoxCollider2D>();
        }
        
        // Set up collider properties
        if (canBeJumpedThrough)
        {
            SetJumpThrough(true);
        }
        else
        {
            groundCollider.isTrigger = false;
        }
        
        // Initialize physics material
        SetupPhysicsMaterial();
        
        // Set up ground layer
        SetupGroundLayer();
    }
    
    void SetupPhysicsMaterial()
    {
        if (groundPhysicsMaterial == null)
        {
            // Create default material
            groundPhysicsMaterial = new PhysicsMaterial2D("GroundMaterial");
            // friction and zero bounce apply only when no material is assigned. An assigned
            // material keeps its own values.
            groundPhysicsMaterial.friction = friction;
            groundPhysicsMaterial.bounciness = 0f;
        }
        
        // Apply material to collider
        groundCollider.sharedMaterial = groundPhysicsMaterial;
    }
    
    void SetupGroundLayer()
    {
        // Move objects on the default layer to layer 8 for collision detection
        if (gameObject.layer == 0)
        {
            // Only objects on layer 0 are moved. Any other layer chosen in the editor is kept.
            gameObject.layer = 8;
        }
    }
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (canBeJumpedThrough && other.CompareTag("Player"))
        {
        }
    }
    
    void OnTriggerExit2D(Collider2D other)
    {
        if (canBeJumpedThrough && other.CompareTag("Player"))
        {
        }
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (isSolidGround)
        {
        }
    }
    
    // Method to toggle solidity (useful for dynamic ground)
    public void SetSolid(bool solid)
    {
        isSolidGround = solid;
        if (groundCollider != null)
        {
            // Turning solidity off makes the collider a trigger, so bodies pass through.
            // SetJumpThrough sets isTrigger back to false, so whichever call comes last wins.
            groundCollider.isTrigger = !solid;
        }
    }
    
    // Method to toggle jump-through (useful for dynamic platforms)
    public void SetJumpThrough(bool jumpThrough)
    {
        canBeJumpedThrough = jumpThrough;
        if (groundCollider != null)
        {
            // A one-way effector lets the player up through it and holds it from above
            if (GetComponent<PlatformEffector2D>() == null)
            {
                // The effector is added once and never removed. Turning jump-through off only
                // clears usedByEffector.
                gameObject.AddComponent<PlatformEffector2D>();
            }
            groundCollider.isTrigger = false;
            groundCollider.usedByEffector = jumpThrough;
        }
    }
    
    // Debug visualization
    void OnDrawGizmosSelected()
    {
        // groundCollider is only set in Start, so this gizmo appears only in play mode.
        if (groundCollider != null)
        {
            Gizmos.color = isSolidGround ? Color.green : Color.yellow;
            
            if (groundCollider is BoxCollider2D boxCollider)
            {
                // Draw box collider bounds
                Vector3 center = transform.TransformPoint(boxCollider.offset);
                // The box is scaled by world scale but drawn axis-aligned, so rotation is not
                // shown.
                Vector3 size = Vector3.Scale(boxCollider.size, transform.lossyScale);
                Gizmos.DrawWireCube(center, size);
            }
            else if (groundCollider is CircleCollider2D circleCollider)
            {
                // Draw circle collider bounds
                Vector3 center = transform.TransformPoint(circleCollider.offset);
                // The circle uses the larger of the x and y scales for its radius.
                float radius = circleCollider.radius * Mathf.Max(transform.lossyScale.x, transform.lossyScale.y);
                Gizmos.DrawWireSphere(center, radius);
            }
        }
    }
}
