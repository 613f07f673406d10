/*
 * Rotates the weapon through an arc on demand, with an optional line trail and sounds. StartSwing
 * plays the swing sound, shows the trail and sets isSwinging; Update then advances swingTimer, and
 * UpdateSwingAnimation maps it through swingCurve to an angle added to the rotation cached in
 * Start, ending in CompleteSwing, which snaps back and hides the trail.
 */
using UnityEngine;

public class WeaponSwingAnimation : MonoBehaviour
{
    [Header("Swing Animation")]
    public float swingAngle = 45f;
    public float swingDuration = 0.3f;
    public AnimationCurve swingCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
    
    [Header("Visual Effects")]
    public bool showSwingTrail = true;
    public Color trailColor = Color.white;
    public float trailWidth = 0.1f;
    public int trailSegments = 10;

    [Header("Sound Effects")]
    public AudioClip swingSound;
    public AudioClip hitSound;

    private Transform weaponTransform;
    private SpriteRenderer weaponRenderer;
    private bool isSwinging = false;
    private float swingTimer = 0f;
    private Vector3 originalRotation;
    private AudioSource audioSource;
    private LineRenderer swingTrail;

    void Start()
    {
        weaponTransform = transform;
        weaponRenderer = GetComponent<SpriteRenderer>();
        // Cached once; every swing is measured from and returns to this rotation, so other
        // rotation changes are replaced when a swing runs.
        originalRotation = weaponTransform.localEulerAngles;
        
        // Setup audio
        audioSource = GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        // Setup swing trail
        if (showSwingTrail)
        {
            // The trail is built only here, so turning showSwingTrail on after Start adds none.
            SetupSwingTrail();
        }
    }

    void Update()
    {
        if (isSwinging)
        {
            UpdateSwingAnimation();
        }
    }

    public void StartSwing()
    {
        // A call during a swing is ignored rather than restarting it.
        if (isSwinging) return;

        isSwinging = true;
        swingTimer = 0f;

        // Play swing sound
        if (swingSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(swingSound);
        }

        // Show trail
        if (swingTrail != null)
        {
            swingTrail.enabled = true;
        }

        Debug.Log("WeaponSwingAnimation: Starting swing animation");
    }

    void UpdateSwingAnimation()
    {
        swingTimer += Time.deltaTime;
        float progress = swingTimer / swingDuration;

        if (progress >= 1f)
        {
            // The last frame snaps to the start rotation instead of finishing at the full angle.
            CompleteSwing();
            return;
        }

        // Apply swing curve
        float curveValue = swingCurve.Evaluate(progress);
        // Example: swingDuration 0.3 and swingTimer 0.15 give progress 0.5; the default
        // ease-in-out curve returns 0.5, so the angle is 22.5° of the 45° arc.
        float currentAngle = swingAngle * curveValue;

        // Apply rotation
        Vector3 newRotation = originalRotation;
        newRotation.z += currentAngle;
        weaponTransform.localEulerAngles = newRotation;

        // Update trail
        if (swingTrail != null)
        {
            UpdateSwingTrail(progress);
        }
    }

    void CompleteSwing()
    {
        isSwinging = false;
        swingTimer = 0f;

        // Return to original rotation
        weaponTransform.localEulerAngles = originalRotation;

        // Hide trail
        if (swingTrail != null)
        {
            swingTrail.enabled = false;
        }

        Debug.Log("WeaponSwingAnimation: Swing animation complete");
    }

    void SetupSwingTrail()
    {
        GameObject trailObj = new GameObject("SwingTrail");
        trailObj.transform.SetParent(transform);
        trailObj.transform.localPosition = Vector3.zero;

        swingTrail = trailObj.AddComponent<LineRenderer>();
        // Creates a material for each trail from the built-in sprite shader.
        swingTrail.material = new Material(Shader.Find("Sprites/Default"));
        swingTrail.startColor = trailColor;
        swingTrail.endColor = trailColor;
        swingTrail.startWidth = trailWidth;
        swingTrail.endWidth = trailWidth;
        swingTrail.positionCount = trailSegments;
        swingTrail.enabled = false;
    }

    void UpdateSwingTrail(float progress)
    {
        if (swingTrail == null) return;

        // Calculate trail points
        Vector3 startPoint = weaponTransform.position;
        float currentAngle = swingAngle * swingCurve.Evaluate(progress);
        
        for (int i = 0; i < trailSegments; i++)
        {
            float segmentProgress = (float)i / (trailSegments - 1);
            float segmentAngle = currentAngle * segmentProgress;
            
            Vector3 offset = Quaternion.Euler(0, 0, segmentAngle) * Vector3.right;
            // Example: with 10 segments, point i sits at angle currentAngle·i/9 and 0.5 to 1.0
            // world units from the weapon, fanning out from the rest direction to the current one.
            Vector3 trailPoint = startPoint + offset * (0.5f + segmentProgress * 0.5f);
            
            swingTrail.SetPosition(i, trailPoint);
        }
    }

    public void PlayHitSound()
    {
        if (hitSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(hitSound);
        }
    }

    public bool IsSwinging()
    {
        return isSwinging;
    }

    public float GetSwingProgress()
    {
        // Reads 0 when idle, because CompleteSwing resets the timer.
        return swingTimer / swingDuration;
    }
}
