/*
 * Plays particle bursts at a teleport's entry and exit. Entering the TeleportPlatform restarts the
 * source system, and the teleport itself restarts the destination system, each with
 * size-over-lifetime switched on. Start and every player respawn switch size-over-lifetime off
 * again on both systems.
 */
using UnityEngine;

public class TeleportFX : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem source;
    [SerializeField]
    private ParticleSystem destination;
    [SerializeField]
    private TeleportPlatform teleportPlatform;

    private bool isStarted;

    private void Awake()
    {
        // Hooked in Awake and released in OnDisable; OnEnable hooks them again after a disable,
        // so the platform events are tracked for the object's whole active life.
        teleportPlatform.OnTeleportEntered += OnTeleportEnteredHandler;
        teleportPlatform.OnTeleported += OnTeleportedHandler;
    }

    private void Start()
    {
        LevelManager.singleton.OnPlayerRespawn += OnRespawn;

        ParticleSystem.SizeOverLifetimeModule sol = source.sizeOverLifetime;
        sol.enabled = false;
        sol = destination.sizeOverLifetime;
        sol.enabled = false;
        isStarted = true;
    }

    private void OnEnable()
    {
        // The first enable runs before Start, while Awake's hooks are still in place, so the guard
        // keeps them from being added twice. Start subscribes the respawn handler that first time.
        if (isStarted)
        {
            Awake();
            LevelManager.singleton.OnPlayerRespawn += OnRespawn;
        }
    }

    private void OnDisable()
    {
        teleportPlatform.OnTeleportEntered -= OnTeleportEnteredHandler;
        teleportPlatform.OnTeleported -= OnTeleportedHandler;

        // The respawn unsubscribe is skipped when no LevelManager singleton exists.
        if (LevelManager.singleton != null)
        {
            LevelManager.singleton.OnPlayerRespawn -= OnRespawn;
        }
    }

    private void OnTeleportedHandler()
    {
        ParticleSystem.SizeOverLifetimeModule sol = destination.sizeOverLifetime;
        // Clearing live particles before enabling size-over-lifetime and playing makes each burst
        // start fresh.
        destination.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        sol.enabled = true;
        destination.Play();
    }

    private void OnTeleportEnteredHandler()
    {
        ParticleSystem.SizeOverLifetimeModule sol = source.sizeOverLifetime;
        source.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        sol.enabled = true;
        source.Play();
    }

    private void OnRespawn()
    {
        ParticleSystem.SizeOverLifetimeModule sol = source.sizeOverLifetime;
        sol.enabled = false;
        sol = destination.sizeOverLifetime;
        sol.enabled = false;
    }
}
