/*
 * Builds a child weapon object at runtime and turns attack key presses into melee hits. Start
 * finds the movement script and calls CreateWeapon, which adds the sprite, a trigger collider, a
 * WeaponTrigger pointed back at this component and a WeaponSwingAnimation. Each frame Update reads
 * input, then sets the weapon's local position and flip. An attack records lastAttackTime, sets
 * isAttacking for 0.2 s, starts the swing and scale flash, and damages every Enemy or AI collider
 * within attackRange of the player; WeaponTrigger reads isAttacking and weaponDamage to hit
 * enemies touching the weapon during that window.
 */
using UnityEngine;

public class PlayerWeapon : MonoBehaviour
{
    [Header("Weapon Settings")]
    public Sprite weaponSprite;
    public Transform weaponParent;
    public Vector3 weaponOffset = new Vector3(0.5f, 0f, 0f);
    public bool flipWithPlayer = true;

    [Header("Weapon Behavior")]
    public bool canAttack = true;
    public float attackCooldown = 0.5f;
    public float attackRange = 2f;
    public int weaponDamage = 50;

    [Header("Input Settings")]
    public KeyCode attackKey = KeyCode.Mouse0;
    public KeyCode alternativeAttackKey = KeyCode.Space;

    [Header("Visual Settings")]
    public bool showWeaponTrail = false;
    public Color weaponTrailColor = Color.white;
    public float trailDuration = 0.2f;

    private SpriteRenderer weaponRenderer;
    private GameObject weaponObject;
    private float lastAttackTime = 0f;
    private bool isAttacking = false;
    private PlayerHealth playerHealth;
    private WASDMovement playerMovement;
    private WeaponSwingAnimation swingAnimation;

    void Start()
    {
        playerHealth = GetComponent<PlayerHealth>();
        playerMovement = GetComponent<WASDMovement>();
        
        // Set weapon parent if not specified
        if (weaponParent == null)
        {
            weaponParent = transform;
        }

        CreateWeapon();
    }

    void Update()
    {
        HandleWeaponInput();
        // Order matters: HandleWeaponFlipping runs after UpdateWeaponPosition and writes
        // localPosition again whenever flipWithPlayer is on and the weapon exists.
        UpdateWeaponPosition();
        HandleWeaponFlipping();
    }

    void CreateWeapon()
    {
        // Create weapon GameObject
        weaponObject = new GameObject("PlayerWeapon");
        weaponObject.transform.SetParent(weaponParent);
        weaponObject.transform.localPosition = weaponOffset;

        // Add sprite renderer
        weaponRenderer = weaponObject.AddComponent<SpriteRenderer>();
        weaponRenderer.sprite = weaponSprite;
        weaponRenderer.sortingOrder = 1; // Above player

        // Add collider for trigger detection
        BoxCollider2D weaponCollider = weaponObject.AddComponent<BoxCollider2D>();
        weaponCollider.isTrigger = true;
        weaponCollider.size = new Vector2(1f, 0.5f);

        // Add rigidbody (kinematic)
        if (GetComponent<Rigidbody2D>() == null)
        {
            // Added only when the player has no Rigidbody2D; a 2D trigger needs a rigidbody on one
            // side of the contact, and with one on the player the child collider is attached to
            // that body instead.
            Rigidbody2D weaponRb = weaponObject.AddComponent<Rigidbody2D>();
            weaponRb.bodyType = RigidbodyType2D.Kinematic;
            weaponRb.gravityScale = 0f;
        }

        // Add weapon trigger script
        WeaponTrigger trigger = weaponObject.AddComponent<WeaponTrigger>();
        // Gives the trigger the back-reference it needs to read IsAttacking and weaponDamage.
        trigger.SetWeapon(this);

        // Add swing animation
        swingAnimation = weaponObject.AddComponent<WeaponSwingAnimation>();

        Debug.Log("PlayerWeapon: Weapon created and attached to player");
    }

    void HandleWeaponInput()
    {
        if ((Input.GetKeyDown(attackKey) || Input.GetKeyDown(alternativeAttackKey)) && 
            canAttack && !isAttacking)
        {
            // Example: with a 0.5 s cooldown and the last attack at 10.0, a press at 10.3 logs
            // 0.20 s remaining, and one at 10.5 attacks. Presses while isAttacking or with
            // canAttack off are ignored without a log.
            if (Time.time - lastAttackTime >= attackCooldown)
            {
                Attack();
                return;
            }
            Debug.Log($"Weapon on cooldown. Time remaining: {(attackCooldown - (Time.time - lastAttackTime)):F2} seconds");
        }
    }

    void Attack()
    {
        Debug.Log("PlayerWeapon: Player attacking!");
        // isAttacking stays true until ResetAttack runs 0.2 s later through Invoke, which blocks
        // new presses and opens the window in which WeaponTrigger deals damage.
        isAttacking = true;
        lastAttackTime = Time.time;

        // Trigger swing animation
        if (swingAnimation != null)
        {
            swingAnimation.StartSwing();
        }

        // Visual feedback
        if (weaponRenderer != null)
        {
            StartCoroutine(WeaponAttackAnimation());
        }

        // Check for enemies in range
        CheckForEnemiesInRange();

        // Reset attack state after duration
        Invoke(nameof(ResetAttack), 0.2f);
    }

    void CheckForEnemiesInRange()
    {
        // The circle is centered on the player, not the weapon, so hits do not depend on facing; a
        // collider with a matching tag but no EnemyHealth is destroyed outright.
        Collider2D[] enemiesInRange = Physics2D.OverlapCircleAll(transform.position, attackRange);
        
        foreach (Collider2D collider in enemiesInRange)
        {
            if (collider != null && (collider.CompareTag("Enemy") || collider.CompareTag("AI")))
            {
                // Deal damage to enemy
                EnemyHealth enemyHealth = collider.GetComponent<EnemyHealth>();
                if (enemyHealth != null)
                {
                    enemyHealth.TakeDamage(weaponDamage);
                    Debug.Log($"PlayerWeapon: Hit enemy for {weaponDamage} damage!");
                }
                else
                {
                    Debug.Log("PlayerWeapon: Hit enemy (no health script)");
                    // Simple destroy if no health system
                    Destroy(collider.gameObject);
                }
            }
        }
    }

    void UpdateWeaponPosition()
    {
        if (weaponObject != null)
        {
            Vector3 targetOffset = weaponOffset;
            
            // Adjust offset based on player movement
            if (playerMovement != null)
            {
                Vector2 playerVelocity = playerMovement.GetComponent<Rigidbody2D>().linearVelocity;
                // Example: velocity (5, 10) adds (0.5, 0.5) to weaponOffset (0.5, 0, 0), giving
                // (1.0, 0.5, 0).
                targetOffset += new Vector3(playerVelocity.x * 0.1f, playerVelocity.y * 0.05f, 0);
            }

            weaponObject.transform.localPosition = targetOffset;
        }
    }

    void HandleWeaponFlipping()
    {
        if (!flipWithPlayer || weaponObject == null)
            return;

        // Check if player is facing left
        float playerScaleX = transform.localScale.x;
        
        // Flip weapon horizontally
        Vector3 weaponScale = weaponObject.transform.localScale;
        // Keeps the weapon's own scale magnitude and copies only the sign of the player's x scale,
        // so a player scaled to -1 mirrors the weapon and its x offset.
        weaponScale.x = Mathf.Abs(weaponScale.x) * Mathf.Sign(playerScaleX);
        weaponObject.transform.localScale = weaponScale;

        // Adjust offset position
        Vector3 adjustedOffset = weaponOffset;
        if (playerScaleX < 0)
        {
            adjustedOffset.x = -weaponOffset.x;
        }
        weaponObject.transform.localPosition = adjustedOffset;
    }

    System.Collections.IEnumerator WeaponAttackAnimation()
    {
        if (weaponRenderer == null) yield break;

        // Store original scale and color
        Vector3 originalScale = weaponObject.transform.localScale;
        Color originalColor = weaponRenderer.color;

        // Attack animation
        float animationTime = 0.1f;
        float elapsedTime = 0f;

        while (elapsedTime < animationTime)
        {
            elapsedTime += Time.deltaTime;
            // Sin(progress·π) rises from 0 to 1 at the midpoint and back, so at 0.05 s the weapon
            // is 1.3 times its size and fully white; the last frame can overshoot, which the
            // restore after the loop undoes.
            float progress = elapsedTime / animationTime;

            // Scale up and flash
            float scaleMultiplier = 1f + Mathf.Sin(progress * Mathf.PI) * 0.3f;
            weaponObject.transform.localScale = originalScale * scaleMultiplier;
            
            weaponRenderer.color = Color.Lerp(originalColor, Color.white, Mathf.Sin(progress * Mathf.PI));

            yield return null;
        }

        // Return to original state
        weaponObject.transform.localScale = originalScale;
        weaponRenderer.color = originalColor;
    }

    void ResetAttack()
    {
        isAttacking = false;
    }

    // Public methods for upgrades and customization
    public void SetWeaponSprite(Sprite newSprite)
    {
        weaponSprite = newSprite;
        if (weaponRenderer != null)
        {
            weaponRenderer.sprite = newSprite;
        }
    }

    public void SetWeaponDamage(int damage)
    {
        weaponDamage = damage;
    }

    public void SetAttackCooldown(float cooldown)
    {
        attackCooldown = cooldown;
    }

    public void EnableWeapon(bool enable)
    {
        canAttack = enable;
        if (weaponObject != null)
        {
            // Deactivating the object also stops the WeaponTrigger and swing animation on it.
            weaponObject.SetActive(enable);
        }
    }

    public bool IsAttacking()
    {
        return isAttacking;
    }

    public float GetAttackCooldownRemaining()
    {
        // Example: cooldown 0.5, last attack at 10.0 and now 10.2 give 0.3; from 10.5 on it stays
        // 0.
        return Mathf.Max(0, attackCooldown - (Time.time - lastAttackTime));
    }

    // Visualize weapon attack range in editor
    void OnDrawGizmosSelected()
    {
        // Draw attack range
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, attackRange);

        // Draw weapon position
        Gizmos.color = Color.yellow;
        // weaponOffset is added in world axes, ignoring the player's rotation, scale and flip.
        Gizmos.DrawWireSphere(transform.position + weaponOffset, 0.2f);
    }
}
