using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemyHealth : MonoBehaviour
{
    [Header("Health Settings")]
    public int maxHealth = 50;
    private int currentHealth;

    [Header("Health Bar Settings")]
    public GameObject healthBarPrefab;
    private GameObject healthBarInstance;
    private Slider healthBarSlider;

    [Header("Death Settings")]
    public float deathDelay = 0.5f; // Delay before removing enemy
    private bool isDead = false;

    // Set the initial health to max health
    void Start()
    {
        currentHealth = maxHealth;

        // Instantiate health bar UI if it's assigned
        if (healthBarPrefab != null)
        {
            // The bar is parented to the object named "Canvas" without keeping its world position.
            // From then on Update places it in screen coordinates.
            healthBarInstance = Instantiate(healthBarPrefab, transform.position + Vector3.up * 1.5f, Quaternion.identity);
            healthBarInstance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            
            // Get the Slider component from the prefab
            healthBarSlider = healthBarInstance.GetComponentInChildren<Slider>();

            if (healthBarSlider != null)
            {
                healthBarSlider.maxValue = maxHealth;
                healthBarSlider.value = currentHealth;
            }
        }
    }

    void Update()
    {
        // Move the health bar with the enemy
        if (healthBarInstance != null)
        {
            // The point 1.5 units above the enemy is converted to screen pixels every frame.
            healthBarInstance.transform.position = Camera.main.WorldToScreenPoint(transform.position + Vector3.up * 1.5f);
        }
    }

    // Trigger when enemy takes damage from the weapon
    public void TakeDamage(int damage)
    {
        if (isDead) return; // Don't take damage if already dead

        currentHealth -= damage;
        // Negative damage heals, capped at maxHealth. With 50 health and 10 per hit, the fifth hit
        // kills.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth); // Prevent health from going below 0 or above max

        // Update the health bar UI
        if (healthBarSlider != null)
        {
            healthBarSlider.value = currentHealth;
        }

        // If health reaches 0, the enemy dies
        if (currentHealth <= 0)
        {
            Die();
        }
    }

    // Handle enemy death
    void Die()
    {
        // isDead stops repeated hits during deathDelay from running death twice.
        if (isDead) return; // Prevent multiple death calls
        isDead = true;

        Debug.Log("Enemy died!");

        // Destroy the health bar UI when the enemy dies
        if (healthBarInstance != null)
        {
            Destroy(healthBarInstance);
        }

        // Change color to gray to indicate death
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.color = Color.gray;

        // Load the main menu when the enemy dies
        SceneManager.LoadScene("MainMenu");

        // Destroy enemy after a delay
        Destroy(gameObject, deathDelay);
    }

    // Trigger when enemy collides with the player's weapon (using TriggerEnter2D for 2D colliders)
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("PlayerWeapon")) // Ensure your weapon has this tag
        {
            // The trigger path and the collision path below both deal a fixed 10, whatever the
            // weapon.
            TakeDamage(10);
        }
    }

    // Handle regular (non-trigger) collisions with the player's weapon
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("PlayerWeapon")) // Ensure your weapon has this tag
        {
            TakeDamage(10);
        }
    }
}
