/*
 * Plays the Game scene by typing strings such as "d x10" or "mouse0" to Program.Type, then checks
 * movement, landing, the camera, spawning, enemy states, player health and the weapon against
 * objects found by tag and name. Every test loads the scene by typing "game", either directly or
 * through StillEnemy. The properties at the top look objects up again on each read, so they always
 * reach the current scene. PlayerPrefs outlives scenes, so tests that change the saved character
 * set it back afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// Each job of the Game scene, played through example's start on typed keys
public class GameTests
{
    static GameObject Player => GameObject.FindGameObjectWithTag("Player");
    static GameObject Enemy => GameObject.FindGameObjectWithTag("Enemy");
    static EnemyAI.AIState State => Enemy.GetComponent<EnemyAI>().GetCurrentState();
    /// <summary>
    /// The value of the first Slider under Canvas, which these tests read as the enemy's health.
    /// </summary>
    static float HealthBar => GameObject.Find("Canvas").GetComponentInChildren<Slider>().value;

    // A new game, past the weapon's first cooldown, with the enemy standing still
    static void StillEnemy()
    {
        Program.Type("game");
        // With EnemyAI disabled, Engine.Message skips it, so it gets no Update; its body still
        // falls under Physics2D.Step, and zeroing the velocity stops any drift already set.
        Enemy.GetComponent<EnemyAI>().enabled = false;
        Enemy.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0, 0);
        Program.Type("x30");
    }

    [Fact]
    public void PlayerRunsAndJumpsOnlyFromTheGround()
    {
        Program.Type("game");
        Transform player = Player.transform;
        Program.Type("d x10");
        Assert.InRange(player.position.x, 0.9f, 1.1f);
        Program.Type("left x20");
        Assert.InRange(player.position.x, -1.1f, -0.9f);

        Program.Type("space");
        // Engine.Frame runs Physics2D.Step before Update, so a velocity set in Update is read
        // before gravity acts on it, and an exact 10 holds.
        Assert.Equal(10f, Player.GetComponent<Rigidbody2D>().linearVelocity.y);
        Program.Type("x10");
        float height = player.position.y;
        Program.Type("w");
        // A second jump in the air must not set the velocity back to 10: the player is still
        // rising, but slower than at takeoff.
        Assert.True(player.position.y > height && Player.GetComponent<Rigidbody2D>().linearVelocity.y < 10f);
        Program.Type("x100");
        Assert.InRange(player.position.y, -0.01f, 0.01f);
        Assert.Equal(0f, Player.GetComponent<Rigidbody2D>().linearVelocity.y);
    }

    [Fact]
    public void FloorHoldsThePlayerAndAJumpThroughPlatformOnlyFromAbove()
    {
        Program.Type("game");
        GameObject ground = GameObject.Find("Floor");
        var collider = ground.GetComponent<BoxCollider2D>();
        Assert.False(collider.isTrigger);
        Assert.Equal(8, ground.layer);
        Assert.Equal(0.4f, collider.sharedMaterial.friction);
        Program.Type("x50");
        Assert.InRange(Player.transform.position.y, -0.01f, 0.01f);

        ground.GetComponent<floor>().SetJumpThrough(true);
        Program.Type("x30");
        Assert.InRange(Player.transform.position.y, -0.01f, 0.01f);

        // The player jumps up through a jump-through platform and lands on it
        var platform = new GameObject("Platform");
        platform.transform.position = new Vector3(0, 2, 0);
        platform.transform.localScale = new Vector3(4, 0.5f, 1);
        platform.AddComponent<floor>().canBeJumpedThrough = true;
        // Step stops a falling body only if its bottom was at or above the collider's top, less
        // 0.01, on the frame before, so the rising player passes up through the platform and lands
        // on it.
        Program.Type("space x100");
        Assert.InRange(Player.transform.position.y, 2.74f, 2.76f);
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        Program.Type("game");
        Program.Type("a x100");
        Transform camera = Camera.main.transform;
        Assert.True(camera.position.x < -5f);
        Program.Type("x150");
        Assert.InRange(camera.position.x - Player.transform.position.x, -0.05f, 0.05f);
        Assert.Equal(-10f, camera.position.z);
    }

    [Fact]
    public void SpawnsTheSavedCharacterOrTheFirst()
    {
        PlayerPrefs.SetInt("SelectedCharacter", 2);
        // The stub formats a Vector2 with two invariant decimals, so a spawn at the origin reads
        // "(0.00, 0.00)".
        Assert.Contains("Character2(Clone) at (0.00, 0.00)", Program.Type("game"));
        PlayerPrefs.SetInt("SelectedCharacter", 3);
        Program.Type("game");
        // Index 3 names no character here, and the test expects the first one, Character0,
        // instead.
        Assert.Equal("Character0(Clone)", Player.name);
        // Set back to 0 because PlayerPrefs keeps the choice for the tests that follow.
        PlayerPrefs.SetInt("SelectedCharacter", 0);
    }

    [Fact]
    public void EnemyPatrolsChasesAndAttacks()
    {
        Program.Type("game");
        Program.Type("x70");
        Assert.Equal(EnemyAI.AIState.Waiting, State);
        Assert.InRange(Enemy.transform.position.x, 7f, 7.5f);
        Program.Type("x100");
        Assert.Equal(EnemyAI.AIState.Patrolling, State);
        Program.Type("x20");
        Assert.True(Enemy.transform.position.x > 7.6f);

        // Within detection range it chases, within attack range it attacks once per cooldown
        Program.Type("d x60");
        Assert.Equal(EnemyAI.AIState.Chasing, State);
        Program.Type("x60");
        Assert.Equal(EnemyAI.AIState.Attacking, State);
        var health = Player.GetComponent<PlayerHealth>();
        Assert.Equal(75, health.currentHealth);
        // The first hit leaves 75. There is no second hit within 90 more frames, but there is one
        // within 20 after that, so the cooldown ends between those counts.
        Program.Type("x90");
        Assert.Equal(75, health.currentHealth);
        Program.Type("x20");
        Assert.Equal(50, health.currentHealth);

        // Far beyond detection range it loses the player
        Program.Type("a x200");
        Assert.Equal(EnemyAI.AIState.Patrolling, State);
    }

    [Fact]
    public void TKeyForcesTheAttackState()
    {
        Program.Type("game");
        Assert.Contains("Patrolling", Program.Type("x5"));
        Assert.Contains("Attacking", Program.Type("t"));
    }

    [Fact]
    public void TouchingTheEnemyHurtsThenThePlayerIsInvulnerableForAWhile()
    {
        StillEnemy();
        var health = Player.GetComponent<PlayerHealth>();
        Program.Type("d x100");
        Assert.Equal(75, health.currentHealth);
        Assert.True(health.IsInvulnerable());
        // While the player is invulnerable, TakeDamage leaves health at 75; after 50 more frames
        // the same call takes it to 50.
        health.TakeDamage(25);
        Assert.Equal(75, health.currentHealth);
        Program.Type("x50");
        Assert.False(health.IsInvulnerable());
        health.TakeDamage(25);
        Assert.Equal(50, health.currentHealth);
    }

    [Fact]
    public void DeadPlayerCannotMoveOrSwingAndHealingStopsAtMax()
    {
        Program.Type("game");
        var health = Player.GetComponent<PlayerHealth>();
        int deaths = 0;
        health.OnPlayerDeath = new UnityEvent();
        health.OnPlayerDeath.AddListener(() => deaths++);
        health.TakeDamage(150);
        Assert.Equal(0, health.currentHealth);
        Assert.False(Player.GetComponent<WASDMovement>().enabled);
        Assert.False(Player.GetComponent<PlayerWeapon>().enabled);
        Program.Type("d x60");
        Assert.Equal(0f, Player.transform.position.x);
        // Damage to a player already at 0 must not raise the death event again, so deaths stays 1.
        health.TakeDamage(25);
        Assert.Equal(1, deaths);

        health.Heal(30);
        Assert.Equal(30, health.currentHealth);
        health.Heal(500);
        Assert.Equal(100, health.currentHealth);
        health.ResetHealth();
        Assert.Equal(100, health.currentHealth);
        Assert.False(health.IsInvulnerable());
    }

    [Fact]
    public void WeaponSwingsAndHitsOncePerCooldown()
    {
        StillEnemy();
        Player.GetComponent<PlayerWeapon>().weaponDamage = 10;
        Program.Type("d x80");
        Transform weapon = GameObject.Find("PlayerWeapon").transform;
        Program.Type("space");
        Program.Type("x5");
        Assert.True(weapon.localEulerAngles.z > 10f);
        Assert.Equal(40f, HealthBar);

        // A swing while the last one is still turning does no damage, so the bar stays at 40; once
        // the weapon is back at 0 degrees, a new swing takes it to 30.
        Program.Type("mouse0");
        Assert.Equal(40f, HealthBar);
        Program.Type("x100");
        Assert.Equal(0f, weapon.localEulerAngles.z);
        Program.Type("mouse0");
        Assert.Equal(30f, HealthBar);
    }

    [Fact]
    public void EnemyHealthBarShowsHealthAndDeathGoesToTheMenu()
    {
        StillEnemy();
        Player.GetComponent<PlayerWeapon>().weaponDamage = 30;
        Assert.Contains("health bar 50", Program.Type("d x80"));
        Program.Type("mouse0");
        Assert.Equal(20f, HealthBar);
        // Fetched before the killing blow, because that blow loads MainMenu, which clears the
        // scene's objects; the held reference still shows the colour set on death.
        SpriteRenderer sprite = Enemy.GetComponent<SpriteRenderer>();
        Program.Type("x30");
        Assert.StartsWith("> MainMenu", Program.Type("mouse0"));
        Assert.Equal(Color.gray, sprite.color);
    }
}
