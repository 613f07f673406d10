/*
 * Drives a 2D enemy through four states: patrolling between points, chasing the player, attacking
 * in range and waiting at patrol points. Each Update measures the distance to the player, lets
 * UpdateAIState pick the state, lets ExecuteCurrentState act on it, then counts down the wait
 * timer, so a transition acts in the same frame it is decided. Movement sets the Rigidbody2D's
 * horizontal velocity when a body exists and otherwise translates the transform. Attacks call
 * PlayerHealth.TakeDamage on a cooldown, and colour and sprite swaps mark each state change.
 */
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    [Header("AI Settings")]
    public Transform player;
    public Transform[] patrolPoints;
    public float moveSpeed = 2f;
    public float attackRange = 1.5f;
    public float detectionRange = 5f;
    public float attackCooldown = 2f;
    
    [Header("AI Behavior")]
    public bool canMove = true;
    public bool canAttack = true;
    public bool patrolMode = true;
    public float waitTime = 2f;
    
    [Header("Attack Settings")]
    public int attackDamage = 25;
    public float attackDuration = 0.5f;
    
    [Header("Sprite Changes")]
    public Sprite normalSprite;   // Sprite used when the enemy is not mad
    public Sprite madSprite;      // Sprite used when the enemy is attacking
    
    [Header("Visual Feedback")]
    public Color normalColor = Color.red;
    public Color attackColor = Color.yellow;
    public Color detectionColor = Color.orange;
    public bool changeSpriteOnState = true; // Enable sprite changes based on state
    
    // Simple state enum
    public enum AIState
    {
        Patrolling,
        Chasing,
        Attacking,
        Waiting
    }
    
    /// <summary>
    /// Starts in Patrolling, so the enemy heads for patrol point 0 until the player comes within
    /// detection range.
    /// </summary>
    private AIState currentState = AIState.Patrolling;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Animator animator;  // To reference the Animator component
    /// <summary>
    /// Time.time of the last attack; starting at 0 means the first attack also waits for the
    /// cooldown from startup, e.g. with cooldown 2, reaching the player at 1 s fires at 2 s.
    /// </summary>
    private float lastAttackTime = 0f;
    private int currentPatrolIndex = 0;
    /// <summary>
    /// Seconds left in Waiting; Patrol sets it to waitTime and UpdateTimers counts it down once per
    /// frame.
    /// </summary>
    private float waitTimer = 0f;
    private Vector2 lastKnownPlayerPosition;
    /// <summary>
    /// Latched flag: set inside detectionRange and cleared only beyond 1.5 times that range,
    /// keeping its old value in between.
    /// </summary>
    private bool playerDetected = false;
    
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();  // Get Animator component

        // Falls back to the object tagged Player, then to the first PlayerHealth in the scene; if
        // both fail, Update returns early every frame.
        if (player == null)
        {
            GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
            if (playerObj != null)
            {
                player = playerObj.transform;
            }
            else
            {
                PlayerHealth playerHealth = FindFirstObjectByType<PlayerHealth>();
                if (playerHealth != null)
                {
                    player = playerHealth.transform;
                }
            }
        }
        
        // Set up visual feedback
        if (spriteRenderer != null)
        {
            spriteRenderer.color = normalColor;
            if (normalSprite != null)
            {
                spriteRenderer.sprite = normalSprite;  // Set the normal sprite initially
            }
        }
        
        // Make sure the Animator component is present and play the animation
        if (animator == null)
        {
            Debug.LogError("EnemyAI: No Animator component found on the enemy!");
        }
        else
        {
            animator.Play("Sponge");  // This tells the Animator to play the "Sponge" animation
        }
        
        // Initialize patrol points if none are set
        if (patrolMode && patrolPoints.Length == 0)
        {
            CreateDefaultPatrolPoints();
        }
    }
    
    void Update()
    {
        if (player == null)
        {
            Debug.LogWarning("EnemyAI: No player assigned!");
            return;
        }
        
        // The Vector2 conversion drops z, so every range check uses only the x-y distance.
        float distanceToPlayer = Vector2.Distance(transform.position, player.position);
        
        // Debug output to help troubleshoot
        Debug.Log($"EnemyAI: State = {currentState}, Distance to player = {distanceToPlayer:F2}, Player detected = {playerDetected}, CanAttack = {canAttack}, AttackRange = {attackRange}");
        
        // Order matters: the state chosen here runs this same frame, and the timer ticks after
        // Patrol may have just set it, so a Waiting entered this frame already loses one
        // deltaTime.
        UpdateAIState(distanceToPlayer);
        ExecuteCurrentState();
        UpdateTimers();
        
        // Force attack state when T is pressed (for testing)
        if (Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log("EnemyAI: FORCING ATTACK STATE FOR TESTING!");
            currentState = AIState.Attacking;
        }
    }
    
    void UpdateAIState(float distanceToPlayer)
    {
        // Update player detection
        if (distanceToPlayer <= detectionRange)
        {
            playerDetected = true;
            lastKnownPlayerPosition = player.position;
        }
        else if (distanceToPlayer > detectionRange * 1.5f) // Add buffer zone
        {
            playerDetected = false;
        }
        
        // State transitions
        switch (currentState)
        {
            case AIState.Patrolling:
                // Both checks are needed: a player between 5 and 7.5 can still be flagged from
                // before, but chasing starts only inside detectionRange itself.
                if (playerDetected && distanceToPlayer <= detectionRange)
                {
                    currentState = AIState.Chasing;
                    ChangeColor(detectionColor);
                    ChangeSprite(AIState.Chasing);  // Change to normal sprite while chasing
                }
                break;
                
            case AIState.Chasing:
                // canAttack gates entry, so with attacks disabled the enemy stays in Chasing even
                // when right next to the player.
                if (distanceToPlayer <= attackRange && canAttack)
                {
                    Debug.Log($"EnemyAI: Switching to ATTACKING state! Distance: {distanceToPlayer}, Attack Range: {attackRange}");
                    currentState = AIState.Attacking;
                    ChangeColor(attackColor);
                    ChangeSprite(AIState.Attacking);  // Change to mad sprite when attacking
                }
                else if (!playerDetected && distanceToPlayer > detectionRange * 1.5f)
                {
                    Debug.Log("EnemyAI: Switching to PATROLLING state (lost player)");
                    currentState = AIState.Patrolling;
                    ChangeColor(normalColor);
                    ChangeSprite(AIState.Patrolling);  // Change back to normal sprite when patrolling
                }
                break;
                
            case AIState.Attacking:
                // Leaving attack range falls back to Chasing, never straight to Patrolling.
                if (distanceToPlayer > attackRange)
                {
                    currentState = AIState.Chasing;
                    ChangeColor(detectionColor);
                    ChangeSprite(AIState.Chasing);  // Change back to normal sprite when chasing
                }
                break;
                
            // Waiting ignores the player and ends only when the timer runs out, returning to
            // Patrolling.
            case AIState.Waiting:
                if (waitTimer <= 0)
                {
                    currentState = AIState.Patrolling;
                    ChangeColor(normalColor);
                    ChangeSprite(AIState.Patrolling);  // Change back to normal sprite after waiting
                }
                break;
        }
    }
    
    void ExecuteCurrentState()
    {
        Debug.Log($"EnemyAI: Executing state: {currentState}");
        
        switch (currentState)
        {
            case AIState.Patrolling:
                Patrol();
                break;
                
            case AIState.Chasing:
                ChasePlayer();
                break;
                
            case AIState.Attacking:
                Debug.Log("EnemyAI: In ATTACKING state - calling AttackPlayer()");
                AttackPlayer();
                break;
                
            case AIState.Waiting:
                Wait();
                break;
        }
    }
    
    void Patrol()
    {
        if (!canMove) 
        {
            Debug.Log("EnemyAI: Cannot move - canMove is false");
            return;
        }

        if (patrolPoints.Length == 0) 
        {
            Debug.Log("EnemyAI: No patrol points assigned");
            return;
        }
        
        // The modulo below keeps the index in range; a generated list has two entries.
        Vector2 targetPoint = patrolPoints[currentPatrolIndex].position;
        Vector2 direction = (targetPoint - (Vector2)transform.position).normalized;
        
        Debug.Log($"EnemyAI: Patrolling to point {currentPatrolIndex}. Target: {targetPoint}, Direction: {direction}");
        
        // Move towards patrol point
        if (rb != null)
        {
            // For 2D platformer, only move horizontally and keep Y velocity from gravity
            Vector2 velocity = new Vector2(direction.x * moveSpeed, rb.linearVelocity.y);
            rb.linearVelocity = velocity;
            Debug.Log($"EnemyAI: Using Rigidbody2D. Velocity: {velocity}");
        }
        else
        {
            // Without a Rigidbody2D the whole normalized direction, y included, moves the
            // transform, scaled by deltaTime so speed is per second.
            Vector3 movement = direction * moveSpeed * Time.deltaTime;
            transform.Translate(movement);
            Debug.Log($"EnemyAI: Using Transform.Translate. Movement: {movement}");
        }
        
        // Check if reached patrol point
        if (Vector2.Distance(transform.position, targetPoint) < 0.5f)
        {
            Debug.Log($"EnemyAI: Reached patrol point {currentPatrolIndex}, moving to next point");
            // Arrival means within 0.5 units in 2D; the index wraps, e.g. with two points 1
            // becomes 0, and the enemy then waits waitTime seconds.
            currentPatrolIndex = (currentPatrolIndex + 1) % patrolPoints.Length;
            currentState = AIState.Waiting;
            waitTimer = waitTime;
        }
    }

    
    void ChasePlayer()
    {
        if (!canMove) 
        {
            Debug.Log("EnemyAI: Cannot move - canMove is false");
            return;
        }
        
        // Chasing moves at 1.5 times moveSpeed, e.g. 2 becomes 3 units per second.
        Vector2 direction = (player.position - transform.position).normalized;
        
        Debug.Log($"EnemyAI: Chasing player. Direction: {direction}, Move Speed: {moveSpeed}");
        
        // Move towards player - make enemy faster while chasing
        if (rb != null)
        {
            // For 2D platformer, only move horizontally and keep Y velocity from gravity
            Vector2 velocity = new Vector2(direction.x * moveSpeed * 1.5f, rb.linearVelocity.y);
            rb.linearVelocity = velocity;
            Debug.Log($"EnemyAI: Using Rigidbody2D. Velocity: {velocity}");
        }
        else
        {
            Vector3 movement = direction * moveSpeed * 1.5f * Time.deltaTime;
            transform.Translate(movement);
            Debug.Log($"EnemyAI: Using Transform.Translate. Movement: {movement}");
        }
        
        // Flip sprite to face player direction
        if (direction.x > 0)
        {
            // The scale flip mirrors the enemy toward the player; a direction with x of exactly 0
            // leaves the facing unchanged.
            transform.localScale = new Vector3(1, 1, 1);
        }
        else if (direction.x < 0)
        {
            transform.localScale = new Vector3(-1, 1, 1);
        }
    }

    
    void AttackPlayer()
    {
        Debug.Log($"EnemyAI: AttackPlayer called. CanAttack: {canAttack}, Time since last attack: {Time.time - lastAttackTime}, Cooldown: {attackCooldown}");
        
        // Stop movement during attack (but keep Y velocity for gravity)
        if (rb != null)
        {
            // Zeroing only x holds the enemy in place while gravity keeps acting.
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
        }
        
        // Check cooldown
        if (Time.time - lastAttackTime >= attackCooldown)
        {
            Debug.Log("EnemyAI: Performing attack!");
            PerformAttack();
            // Updated even when PerformAttack returns early because canAttack is false, so the
            // cooldown restarts either way.
            lastAttackTime = Time.time;
        }
        else
        {
            Debug.Log($"EnemyAI: Attack on cooldown. Time remaining: {attackCooldown - (Time.time - lastAttackTime):F2} seconds");
        }
    }

    
    void PerformAttack()
    {
        // Checked again because SetState or the T key can enter Attacking without the entry check,
        // and attacks can be disabled after entry.
        if (!canAttack) return;
        
        // FORCE sprite change regardless of other conditions
        if (madSprite != null && spriteRenderer != null)
        {
            // Sets the mad sprite even when changeSpriteOnState is false, unlike ChangeSprite.
            spriteRenderer.sprite = madSprite;
            Debug.Log("EnemyAI: FORCED sprite change to MAD sprite during attack!");
        }
        
        // Visual feedback during attack
        ChangeColor(attackColor);
        // After attackDuration the colour returns to normalColor, not attackColor, even if the
        // enemy is still in Attacking.
        Invoke(nameof(ResetColor), attackDuration);
        
        // Attack player
        PlayerHealth playerHealth = player.GetComponent<PlayerHealth>();
        // Damage lands only if the player object itself carries PlayerHealth; otherwise the attack
        // changes visuals only.
        if (playerHealth != null)
        {
            playerHealth.TakeDamage(attackDamage);
        }
        
        Debug.Log($"Enemy attacked player for {attackDamage} damage!");
    }
    
    void Wait()
    {
        // Stop movement while waiting (but keep Y velocity for gravity)
        if (rb != null)
        {
            rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
        }
    }
    
    void UpdateTimers()
    {
        // Stops counting on the first frame that reaches zero or below; UpdateAIState treats any
        // such value as done.
        if (waitTimer > 0)
        {
            waitTimer -= Time.deltaTime;
        }
    }
    
    void ChangeColor(Color newColor)
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = newColor;
        }
    }
    
    void ResetColor()
    {
        if (spriteRenderer != null)
        {
            spriteRenderer.color = normalColor;
        }
    }
    
    void ChangeSprite(AIState state)
    {
        Debug.Log($"EnemyAI: ChangeSprite called with state: {state}");
        Debug.Log($"EnemyAI: changeSpriteOnState = {changeSpriteOnState}, spriteRenderer = {spriteRenderer != null}");
        
        if (!changeSpriteOnState)
        {
            Debug.Log("EnemyAI: Sprite changing is disabled!");
            return;
        }
        
        if (spriteRenderer == null) 
        {
            Debug.LogError("EnemyAI: No SpriteRenderer found!");
            return;
        }

        // Only Attacking uses madSprite; the other three states share normalSprite.
        switch (state)
        {
            case AIState.Patrolling:
            case AIState.Waiting:
                if (normalSprite != null)
                {
                    spriteRenderer.sprite = normalSprite;
                    Debug.Log("EnemyAI: Changed to normal sprite");
                }
                else
                {
                    Debug.LogWarning("EnemyAI: Normal sprite is not assigned!");
                }
                break;
            case AIState.Chasing:
                if (normalSprite != null)
                {
                    spriteRenderer.sprite = normalSprite;
                    Debug.Log("EnemyAI: Changed to normal sprite (chasing)");
                }
                else
                {
                    Debug.LogWarning("EnemyAI: Normal sprite is not assigned!");
                }
                break;
            case AIState.Attacking:
                if (madSprite != null)
                {
                    spriteRenderer.sprite = madSprite;
                    Debug.Log("EnemyAI: Changed to MAD sprite!");
                }
                else
                {
                    Debug.LogWarning("EnemyAI: Mad sprite is not assigned!");
                }
                break;
        }
    }
    
    void CreateDefaultPatrolPoints()
    {
        // Create two patrol points on either side of the enemy
        patrolPoints = new Transform[2];
        
        GameObject point1 = new GameObject("PatrolPoint_Left");
        // Points sit 3 units left and right of the start position and have no parent, so they stay
        // fixed in the world as the enemy moves.
        point1.transform.position = transform.position + Vector3.left * 3f;
        patrolPoints[0] = point1.transform;
        
        GameObject point2 = new GameObject("PatrolPoint_Right");
        point2.transform.position = transform.position + Vector3.right * 3f;
        patrolPoints[1] = point2.transform;
    }
    
    // Public methods for external control
    public void SetPlayer(Transform newPlayer)
    {
        player = newPlayer;
    }
    
    public void SetMoveSpeed(float speed)
    {
        moveSpeed = speed;
    }
    
    public void SetAttackDamage(int damage)
    {
        attackDamage = damage;
    }
    
    public void EnableMovement(bool enable)
    {
        canMove = enable;
    }
    
    public void EnableAttack(bool enable)
    {
        canAttack = enable;
    }
    
    /// <summary>
    /// Changes state without the colour and sprite updates the transitions make, so visuals stay as
    /// they were until the next transition.
    /// </summary>
    public void SetState(AIState newState)
    {
        currentState = newState;
    }
    
    public AIState GetCurrentState()
    {
        return currentState;
    }
    
    public bool IsPlayerDetected()
    {
        return playerDetected;
    }
    
    public float GetDistanceToPlayer()
    {
        if (player != null)
        {
            return Vector2.Distance(transform.position, player.position);
        }
        // MaxValue never falls inside any range, so callers can compare it without a null check.
        return float.MaxValue;
    }
    
    void OnDrawGizmosSelected()
    {
        // Draw detection range
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, detectionRange);
        
        // Draw attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);
        
        // Draw patrol points and paths
        if (patrolPoints != null)
        {
            Gizmos.color = Color.blue;
            for (int i = 0; i < patrolPoints.Length; i++)
            {
                if (patrolPoints[i] != null)
                {
                    Gizmos.DrawWireSphere(patrolPoints[i].position, 0.3f);
                    
                    // Draw path to next point
                    int nextIndex = (i + 1) % patrolPoints.Length;
                    if (patrolPoints[nextIndex] != null)
                    {
                        Gizmos.DrawLine(patrolPoints[i].position, patrolPoints[nextIndex].position);
                    }
                }
            }
        }
    }
}
