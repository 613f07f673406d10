/*
 * Deals weaponDamage to Enemy or AI colliders that enter the weapon's trigger while the owning
 * PlayerWeapon reports an attack; PlayerWeapon wires in the owner through SetWeapon when it builds
 * the weapon.
 */
using UnityEngine;

public class WeaponTrigger : MonoBehaviour
{
    private PlayerWeapon weapon;

    public void SetWeapon(PlayerWeapon weaponScript)
    {
        weapon = weaponScript;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (weapon != null && weapon.IsAttacking())
        {
            if (other.CompareTag("Enemy") || other.CompareTag("AI"))
            {
                // Deal damage to enemy
                EnemyHealth enemyHealth = other.GetComponent<EnemyHealth>();
                if (enemyHealth != null)
                {
                    enemyHealth.TakeDamage(weapon.weaponDamage);
                    Debug.Log($"WeaponTrigger: Hit enemy for {weapon.weaponDamage} damage!");
                }
            }
        }
    }
}
