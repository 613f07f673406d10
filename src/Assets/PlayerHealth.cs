/*
 * Keeps the player's hit points and turns hits into health loss, a short invulnerability window, a
 * red sprite flash and, at zero, death. Enemy contacts through trigger or solid colliders call
 * TakeDamageFromAI, which sends a fixed amount through TakeDamage; Heal, SetHealth and ResetHealth
 * move the value the other way. Update and TakeDamage share isInvulnerable and its timer, which
 * decide whether the next hit lands. Each change raises OnHealthChanged for listeners, and Die
 * turns off the WASDMovement and PlayerWeapon on the same object.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerHealth : MonoBehaviour
{
    [Header("Health Settings")]
    public int maxHealth = 100;
    public int currentHealth;

    [Header("Damage Settings")]
    public int damageAmount = 25;
    public float invulnerabilityTime = 1f;
    private bool isInvulnerable = false;

    [Header("Events")]
    public UnityEvent OnHealthChanged;
    public UnityEvent OnPlayerDeath;
    public UnityEvent OnPlayerDamaged;

    [Header("Visual Feedback")]
    public Color normalColor = Color.white;
    public Color damageColor = Color.red;
    public float flashDuration = 0.1f;

    private SpriteRenderer spriteRenderer;
    private float invulnerabilityTimer = 0f;

    void Start()
    {
        // Overwrites any inspector value, so every spawn starts at full health before the first
        // change event fires.
        currentHealth = maxHealth;
        spriteRenderer = GetComponent<SpriteRenderer>();
        OnHealthChanged?.Invoke();
    }

    void Update()
    {
        // Update invulnerability timer
        if (isInvulnerable)
        {
            // Counts down the window StartInvulnerability opened; when it runs out, hits land
            // again and the sprite goes back to normalColor, which also ends a red flash that
            // FlashDamage left on.
            invulnerabilityTimer -= Time.deltaTime;
            if (invulnerabilityTimer <= 0)
            {
                isInvulnerable = false;
                if (spriteRenderer != null)
                {
                    spriteRenderer.color = normalColor;
                }
            }
        }
    }

    public void TakeDamage(int damage)
    {
        if (!CanTakeDamage())
            return; // Player is invulnerable or already dead

        // Example: 30 health and 25 damage leave 5; a second 25 within invulnerabilityTime is
        // dropped by the guard, and one after it gives -20, clamped to 0, which leads to Die.
        currentHealth -= damage;
        
        // Ensure health doesn't go below 0
        if (currentHealth < 0)
            currentHealth = 0;

        // Trigger events
        OnPlayerDamaged?.Invoke();
        OnHealthChanged?.Invoke();

        // Start invulnerability
        StartInvulnerability();

        // Visual feedback
        if (spriteRenderer != null)
        {
            StartCoroutine(FlashDamage());
        }

        // Check for death
        if (currentHealth <= 0)
        {
            // Die runs once per life here, because CanTakeDamage rejects every later hit while
            // health is 0; SetHealth(0) does not call it.
            Die();
        }

        Debug.Log($"Player took {damage} damage! Health: {currentHealth}/{maxHealth}");
    }

    public void TakeDamageFromAI()
    {
        TakeDamage(damageAmount);
    }

    public void Heal(int healAmount)
    {
        // Heal does not check IsAlive, so it can raise health from 0, while the movement and
        // weapon that Die disabled stay off.
        currentHealth += healAmount;
        
        // Ensure health doesn't exceed maximum
        if (currentHealth > maxHealth)
            currentHealth = maxHealth;

        OnHealthChanged?.Invoke();
        Debug.Log($"Player healed {healAmount}! Health: {currentHealth}/{maxHealth}");
    }

    public void SetHealth(int newHealth)
    {
        currentHealth = Mathf.Clamp(newHealth, 0, maxHealth);
        OnHealthChanged?.Invoke();
    }

    public void ResetHealth()
    {
        currentHealth = maxHealth;
        // Clears the hit window but leaves the timer, the sprite color and the components Die
        // disabled as they are.
        isInvulnerable = false;
        OnHealthChanged?.Invoke();
        Debug.Log("Health reset to full!");
    }

    private void StartInvulnerability()
    {
        isInvulnerable = true;
        invulnerabilityTimer = invulnerabilityTime;
    }

    private System.Collections.IEnumerator FlashDamage()
    {
        if (spriteRenderer == null) yield break;

        spriteRenderer.color = damageColor;
        yield return new WaitForSeconds(flashDuration);
        
        // With the defaults, the 0.1 s flash ends inside the 1 s window, so the sprite stays
        // damageColor until Update restores it when the window closes.
        if (!isInvulnerable)
        {
            spriteRenderer.color = normalColor;
        }
    }

    private void Die()
    {
        Debug.Log("Player died!");
        OnPlayerDeath?.Invoke();
        
        // Disable player controls
        WASDMovement movement = GetComponent<WASDMovement>();
        if (movement != null)
        {
            movement.enabled = false;
        }

        // Disable weapon
        PlayerWeapon weapon = GetComponent<PlayerWeapon>();
        if (weapon != null)
        {
            weapon.enabled = false;
        }
    }

    // Public methods for UI and other systems
    public int GetCurrentHealth()
    {
        return currentHealth;
    }

    public int GetMaxHealth()
    {
        return maxHealth;
    }

    public float GetHealthPercentage()
    {
        // Example: 75 of 100 gives 0.75.
        return (float)currentHealth / maxHealth;
    }

    public bool IsInvulnerable()
    {
        return isInvulnerable;
    }

    public bool IsAlive()
    {
        return currentHealth > 0;
    }

    public bool CanTakeDamage()
    {
        return !isInvulnerable && currentHealth > 0;
    }

    // Collision detection with AI
    void OnTriggerEnter2D(Collider2D other)
    {
        // Each new contact deals damageAmount once; staying in contact does not repeat it, and
        // only the invulnerability window limits hits from several contacts.
        if (other.CompareTag("Enemy") || other.CompareTag("AI"))
        {
            TakeDamageFromAI();
        }
    }

    // Alternative collision detection for non-trigger colliders
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Enemy") || collision.gameObject.CompareTag("AI"))
        {
            TakeDamageFromAI();
        }
    }

    // Visualize health in editor
    void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            // Draw health bar above player
            Vector3 healthBarPos = transform.position + Vector3.up * 1.5f + Vector3.left * 0.5f;
            
            // Background (red)
            Gizmos.color = Color.red;
            Gizmos.DrawCube(healthBarPos, new Vector3(1f, 0.1f, 0));
            
            // Foreground (green) - shows current health
            Gizmos.color = Color.green;
            float healthPercentage = (float)currentHealth / maxHealth;
            // Both cubes share a center, so the green bar shrinks toward the middle: at 50% it is
            // 0.5 wide over the 1-wide red one.
            Gizmos.DrawCube(healthBarPos, new Vector3(healthPercentage, 0.1f, 0));
        }
    }
}
