/*
 * Plays a level's ambience and sound effects in answer to gameplay events. Start finds the rating
 * UI, respawn manager, finish trigger and bone animation in the scene, takes the collectable and
 * level singletons, starts the looping ambient clip and subscribes a handler to each event;
 * OnDisable removes the same handlers. Most effects are fired as one-shots on one shared source,
 * while platform selection uses a second source. Update measures how long the character has been
 * airborne, and landing plays a step sound only after enough time in the air.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets._2D;

[RequireComponent(typeof(AudioSource))]
public class AudioMatchController : MonoBehaviour
{
    [Header("Music theme")]
    [SerializeField]
    public AudioClip musicTheme;

    [Header("Background FX")]
    [SerializeField]
    private AudioSource ambientSource = null;

    [SerializeField]
    private AudioClip ambientClip = null;

    [Header("Audio FX")]
    [SerializeField]
    private AudioSource shortEffectsAudioSource = null;

    [SerializeField]
    private AudioSource shortEffectsAudioSource2 = null;

    [SerializeField]
    private AudioClip collectClip = null;

    [SerializeField]
    private AudioClip dieWindClip = null;

    [SerializeField]
    private AudioClip dieWindClip2 = null;

    [SerializeField]
    private AudioClip dieObstacleClip = null;

    [SerializeField]
    private AudioClip dieObstacleClip2 = null;

    [SerializeField]
    private AudioClip platformSelectClip = null;

    [SerializeField]
    private AudioClip tornadoShowClip = null;

    [SerializeField]
    private AudioClip respawnClip = null;

    [SerializeField]
    private AudioClip FinishClip = null;
    [SerializeField]
    private AudioClip ratingClip = null;

    /// <summary>
    /// For each list, one clip is picked at random per event; an empty list plays nothing.
    /// </summary>
    [SerializeField]
    private List<AudioClip> walkClip = new List<AudioClip>();
    [SerializeField]
    private List<AudioClip> jumpClip = new List<AudioClip>();
    [SerializeField]
    private List<AudioClip> slideFX = new List<AudioClip>();
    [SerializeField]
    private List<AudioClip> slideVoice = new List<AudioClip>();

    [SerializeField]
    private PlatformerCharacter2D character;
    private CollectableController collectableController;

    /// <summary>
    /// Seconds in the air needed before a landing makes a sound. At 60 frames per second, one
    /// airborne frame adds about 0.017, below 0.02, so no step plays; a second frame brings it to
    /// about 0.033 and the landing plays.
    /// </summary>
    [SerializeField]
    private float groundTreshhold = 0.02f;
    private LevelManager levelManager;
    private RespawnManager respawn;
    private FinishTrigger finish;
    private RatingUI rating;
    private BoneAnimation boneAnimation;
    private float notGroundedTime;

    void Start()
    {
        rating = GameObject.FindObjectOfType<RatingUI>();
     respawn = GameObject.FindObjectOfType<RespawnManager>();
        finish = GameObject.FindObjectOfType<FinishTrigger>();
        boneAnimation = GameObject.FindObjectOfType<BoneAnimation>();
        // These singletons must already be set when Start runs, since SubscribeToAudioEvents uses
        // collectableController without a null check.
        collectableController = CollectableController.singleton;
        levelManager = LevelManager.singleton;
        PlayAmbient();
        SubscribeToAudioEvents();
    }

    void PlayAmbient()
    {
        if (ambientSource == null)
            return;
        ambientSource.clip = ambientClip;
        ambientSource.loop = true;
        ambientSource.Play();
    }

    private void OnDisable()
    {
        UnsubscribeFromAudioEvents();
    }

    private void SubscribeToAudioEvents()
    {
        character.OnGroundedStateChanged += OnGroundedStateChangedHandler;
        character.OnJumped += OnJumpedHandler;
        collectableController.OnCurrencyAdded += OnCurrencyAddedHandler;
        // The KillZone, Platform and FollowerEffectMover events are static and outlive this
        // object, so the removal in OnDisable is what stops them calling into a destroyed
        // component.
        KillZone.OnKilled += OnPlayerDieHandler;
        respawn.OnRespawnPointReached += OnRespawnPointReachedHandler;
        Platform.OnPlatformSelected += OnPlatformSelectedHandler;
        FollowerEffectMover.OnFollwerShow += OnFollwerShowHandler;
        finish.OnFinishReached += OnFinishReachedHandler;
        boneAnimation.OnSlipped += OnSlipHandler;
        // The rating UI is the only optional object; every other reference here must be found, or
        // subscribing throws.
        if (rating != null)
        {
            rating.OnRatingAdded += OnRatingAddedHandler;
        }
    }

    private void UnsubscribeFromAudioEvents()
    {
        character.OnGroundedStateChanged -= OnGroundedStateChangedHandler;
        character.OnJumped -= OnJumpedHandler;
        collectableController.OnCurrencyAdded -= OnCurrencyAddedHandler;
        KillZone.OnKilled -= OnPlayerDieHandler;
        respawn.OnRespawnPointReached -= OnRespawnPointReachedHandler;
        Platform.OnPlatformSelected -= OnPlatformSelectedHandler;
        FollowerEffectMover.OnFollwerShow -= OnFollwerShowHandler;
        finish.OnFinishReached -= OnFinishReachedHandler;
        boneAnimation.OnSlipped -= OnSlipHandler;
        if (rating != null)
        {
            rating.OnRatingAdded -= OnRatingAddedHandler;
        }
    }

    private void OnRatingAddedHandler()
    {
        shortEffectsAudioSource.PlayOneShot(ratingClip);
    }

    private void OnJumpedHandler()
    {
        if (jumpClip.Count > 0)
        {
            shortEffectsAudioSource.PlayOneShot(jumpClip[Random.Range(0, jumpClip.Count)]);
        }
    }

    /// <summary>
    /// Voice and effect clips both go to the same source as one-shots, so they play over each
    /// other.
    /// </summary>
    private void OnSlipHandler()
    {
        if (slideVoice.Count > 0)
        {
            shortEffectsAudioSource.PlayOneShot(slideVoice[Random.Range(0, slideVoice.Count)]);
        }
        if (slideFX.Count > 0)
        {
            shortEffectsAudioSource.PlayOneShot(slideFX[Random.Range(0, slideFX.Count)]);
        }
    }

    private void OnFinishReachedHandler(bool isBasicAnimationOn)
    {
        shortEffectsAudioSource.PlayOneShot(FinishClip);
    }

    private void OnFollwerShowHandler()
    {
        shortEffectsAudioSource.PlayOneShot(tornadoShowClip);
    }

    private void OnPlatformSelectedHandler(int height)
    {
        if (shortEffectsAudioSource2 != null)
        {
            // Play restarts the single clip on this source, so a quick second selection cuts off
            // the first, each time with a new random pitch between 0.7 and 1.5. The height
            // argument is not used.
            shortEffectsAudioSource2.pitch = Random.Range(.7f, 1.5f);
            shortEffectsAudioSource2.loop = false;
            shortEffectsAudioSource2.clip = platformSelectClip;
            shortEffectsAudioSource2.Play();
        }
    }

    private void OnRespawnPointReachedHandler(RespawnPoint respawnPoint)
    {
        shortEffectsAudioSource.PlayOneShot(respawnClip);
    }

    private void OnPlayerDieHandler(bool isObstacle)
    {
        AudioClip windClip = dieWindClip;
        AudioClip windClip2 = dieWindClip2;
        // Obstacle deaths swap both clips. The first clip plays in either case, the second only if
        // assigned.
        if (isObstacle)
        {
            windClip = dieObstacleClip;
            windClip2 = dieObstacleClip2;
        }
        shortEffectsAudioSource.PlayOneShot(windClip);
        if (windClip2 != null)
        {

            shortEffectsAudioSource.PlayOneShot(windClip2);
        }
    }

    private void OnCurrencyAddedHandler()
    {
        shortEffectsAudioSource.PlayOneShot(collectClip);
    }

    private void OnGroundedStateChangedHandler(bool isGrounded)
    {
        // Only landings matter here; leaving the ground is tracked by Update through m_Grounded.
        if (isGrounded)
        {
            if (notGroundedTime >= groundTreshhold && walkClip.Count > 0)
            {
                // The int upper bound is exclusive, so any clip in the list can be picked.
                shortEffectsAudioSource.PlayOneShot(walkClip[Random.Range(0, walkClip.Count)]);
            }
            // The air time restarts on every landing, even when no step sound played.
            notGroundedTime = 0;
        }
    }

    void Update()
    {
        if (character.m_Grounded == false)
        {
            notGroundedTime += Time.deltaTime;
        }
    }
}
