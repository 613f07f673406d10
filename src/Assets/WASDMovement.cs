/*
 * Reads keyboard input each frame and drives a Rigidbody2D as a side-on walker with jumping.
 * Update stores the horizontal direction, jumps when grounded and refreshes isGrounded;
 * FixedUpdate then applies the stored direction as velocity, so the two share horizontalInput
 * across frame and physics steps.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class WASDMovement : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveSpeed = 5f;
    public float jumpForce = 10f;
    public float groundCheckRadius = 0.2f;
    /// <summary>
    /// A mask of 1 selects only layer 0.
    /// </summary>
    public LayerMask groundLayerMask = 1;
    
    [Header("Ground Check")]
    public Transform groundCheck;
    
    private Rigidbody2D rb;
    private bool isGrounded;
    private float horizontalInput;
    private bool jumpPressed;
    
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        
        // Create ground check if not assigned
        if (groundCheck == null)
        {
            GameObject groundCheckObj = new GameObject("GroundCheck");
            groundCheckObj.transform.SetParent(transform);
            groundCheckObj.transform.localPosition = new Vector3(0, -0.5f, 0);
            groundCheck = groundCheckObj.transform;
        }
    }

    void Update()
    {
        // Get input
        horizontalInput = 0;
        if (Keyboard.current != null)
        {
            if (Keyboard.current.aKey.isPressed || Keyboard.current.leftArrowKey.isPressed)
                horizontalInput = -1;
            // Checked second, so holding both directions moves right.
            if (Keyboard.current.dKey.isPressed || Keyboard.current.rightArrowKey.isPressed)
                horizontalInput = 1;
            
            // Jump
            if ((Keyboard.current.spaceKey.wasPressedThisFrame || Keyboard.current.wKey.wasPressedThisFrame) && isGrounded)
            {
                // The grounded test uses the value from the previous frame, since CheckGrounded
                // runs after this.
                Jump();
            }
        }

        // Debug movement input
        if (horizontalInput != 0)
        {
            Debug.Log("Horizontal Input: " + horizontalInput);
        }

        // Check if grounded
        CheckGrounded();
    }

    void FixedUpdate()
    {
        // Move the player
        Move();
    }

    void Move()
    {
        // Only x comes from input; keeping the current y lets gravity and jumps act, and releasing
        // the keys stops sideways motion at once.
        Vector2 movement = new Vector2(horizontalInput * moveSpeed, rb.linearVelocity.y);
        rb.linearVelocity = movement;
        
        // Debug movement
        if (horizontalInput != 0)
        {
            Debug.Log("Moving with velocity: " + movement);
        }
    }

    void Jump()
    {
        // Sets upward speed directly to jumpForce, whatever the mass or current fall speed.
        rb.linearVelocity = new Vector2(rb.linearVelocity.x, jumpForce);
    }

    void CheckGrounded()
    {
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, groundCheckRadius, groundLayerMask);
    }

    void OnDrawGizmosSelected()
    {
        if (groundCheck != null)
        {
            Gizmos.color = isGrounded ? Color.green : Color.red;
            Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
        }
    }
}
