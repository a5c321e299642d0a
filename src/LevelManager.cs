/*
 * Scene-wide singleton that owns the level's run state: the shared PlatformSet, level speed, pause
 * and world-idle flags, and the death, respawn and finish sequence. Awake leaves the world idle in
 * LevelStart, and Start marks the level ready after half a second of real time, which starts the
 * run. A death plays an animation, then after 0.25 s respawns the player and raises OnPlayerDie.
 * PlayerDeathHandler, given whether lives remain, either reports the level lost or idles the world
 * and restarts the run after respawnDelay. InterruptDelayedRespawn can cut that wait short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets._2D;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// LevelState decides how SetPauseState treats unpausing; every state except Normal keeps the
    /// world idle after unpausing.
    /// </summary>
    public enum LevelStates {
        WaitingAfterRespawn,
        LevelStart,
        Tutorial,
        Normal
    } 

    public static LevelManager singleton;
    [SerializeField] private float levelSpeed = 2.5f;
    public float LevelSpeed {
        get {
            return levelSpeed;
        }
        set {
            // Setting LevelSpeed raises OnLevelSpeedChanged even if the value is unchanged.
            levelSpeed = value;
            if (OnLevelSpeedChanged != null) {
                OnLevelSpeedChanged(levelSpeed);
            }
        }
    }
    private bool isLevelStart = false;
    public bool IsLevelStart {
        get {
            return isLevelStart;
        }
    }

    [SerializeField] private GameObject playerGO;
    public GameObject PlayerGO {
        get {
            return playerGO;
        }
    }

    public PlatformSet platformSet;

    public int platformSetSize = 15;
    public Action<float> OnAddOffsetToAllObjects;
    public Action<Vector3, int> OnNewStartSet;
    public Action OnLevelStart;
    public Action OnLevelFinish;
    public Action OnLevelLost;
    public Action<float> OnLevelSpeedChanged;
    public Action<bool> OnPlayerDie;
    public Action OnPlayerRespawn;
    public Action<bool> OnPauseStateChanged;
    public Action<bool> OnWorldMovingStateChanged;
    private bool isPaused = false;
    private bool isWorldIdle = false;
    public bool IsPaused {
        get
        {
            return isPaused;
        }
    }
    public bool IsWorldIdle
    {
        get
        {
            return isWorldIdle;
        }
    }
    public Vector3 startPosition = Vector3.zero;
    private float respawnDelay = 3f;
    private Coroutine delayedRespawnRoutine;
    private ProgressManager progressManager;
    public LevelStates LevelState { get; set ; }

    void Awake() {
        // The first manager claims singleton. A later duplicate removes only this component and
        // skips the rest of setup.
        if (singleton == null) {
            singleton = this;
        } else if (singleton != this) {
            Destroy(this);
            return;
        }
        SetWorldIdleState(true);
        playerGO.GetComponent<PlatformerCharacter2D>().InvokeIdle(true);
        LevelState = LevelStates.LevelStart;
        platformSet = new PlatformSet();
        progressManager = FindObjectOfType<ProgressManager>();
    }

    private void Start()
    {
        // The automatic ready step is skipped when a _TestTextures1 object is in the scene.
        if (FindObjectOfType<_TestTextures1>() == null)
        {
            StartCoroutine(SetReadyDeleayed(0.5f));
        }
    }

    private void OnApplicationPause(bool pause) {
    }

    public void SetOffset(float offset) {
        if (OnAddOffsetToAllObjects != null) {
            OnAddOffsetToAllObjects(offset);
        }
    }

    public void SetNewStart(Vector3 newStart, int height) {
        if (OnNewStartSet != null) {
            OnNewStartSet(newStart, height);
        }
    }

    public void SetReady() {
        isLevelStart = true;
        StartRun();
        LevelState = LevelStates.Normal;
        if (OnLevelStart != null) {
            OnLevelStart();
        }
    }

    public IEnumerator SetReadyDeleayed(float delay) {
        // The wait uses real time, so the delay still elapses when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(delay);
        SetReady();
    }

    public void FinishLevel(bool isBasicAnimationOn = true) {
        EndLevel(isBasicAnimationOn);
    }

    public void SetPauseState(bool pauseState) {
        bool previousPauseState = isPaused;
        bool previousWorldState = isWorldIdle;
        isPaused = pauseState;
        isWorldIdle = pauseState;
        // Default mapping: pausing freezes time and idles the world, and unpausing resumes both.
        // The switch below overrides unpausing per state.
        Time.timeScale = pauseState ? 0 : 1;
        switch (LevelState) {
            // After a respawn or at level start, unpausing restores time but keeps the world idle
            // until StartRun moves it.
            case LevelStates.WaitingAfterRespawn:
                if (pauseState == false) {
                    isPaused = false;
                    isWorldIdle = true;
                    Time.timeScale = 1;
                }
                break;
            case LevelStates.LevelStart:
                if (pauseState == false) {
                    isPaused = false;
                    isWorldIdle = true;
                    Time.timeScale = 1;
                }
                break;
            // In Tutorial, unpausing clears isPaused yet leaves timeScale at 0 and the world idle.
            case LevelStates.Tutorial:
                if (pauseState == false) {
                    isWorldIdle = true;
                    Time.timeScale = 0;
                    LullDebug.Debug("[LevelManager.SetpauseState] Tutorial mode isPasued: " + isPaused + " isIdle: " + isWorldIdle);
                }
                break;
            case LevelStates.Normal:
                break;
        }
        // Listeners receive the final values after the per-state override, not the requested
        // pauseState.
        OnPauseStateChanged?.Invoke(isPaused);
        OnWorldMovingStateChanged?.Invoke(isWorldIdle);
    }

    public void SetWorldIdleState(bool pauseState) {
        isWorldIdle = pauseState;
        OnWorldMovingStateChanged?.Invoke(pauseState);
    }

    public void PlayerDie(bool isObstacle) {
        // isPaused is set directly without raising OnPauseStateChanged, and it is cleared once the
        // 0.25 s delay ends.
        isPaused = true;
        playerGO.GetComponent<PlatformerCharacter2D>().InvokeDeath();
        StartCoroutine(DelayedInvoke(() => { //play death animation, then respawn after delay
            isPaused = false;
            playerGO.GetComponent<PlatformerCharacter2D>().Respawn();
            if (OnPlayerDie != null) {
                OnPlayerDie(isObstacle);
            }
        }, 0.25f));
    }

    public void EndLevel(bool isBasicAnimationOn = true) {
        if (isBasicAnimationOn)
            playerGO.GetComponent<PlatformerCharacter2D>().InvokeDeath();
        StartCoroutine(DelayedInvoke(() => { 
            if (isBasicAnimationOn)
                playerGO.GetComponent<PlatformerCharacter2D>().Respawn();
            if (OnLevelFinish != null) {
                OnLevelFinish();
            }
        }, 0.25f));
    }

    /// <summary>
    /// Clears delayedRespawnRoutine before the callback, so CheckForRespawnWait returns false once
    /// any delayed call fires. Only PlayerDeathHandler stores the routine handle.
    /// </summary>
    private IEnumerator DelayedInvoke(Action callback, float duration) {
        yield return new WaitForSeconds(duration);
        delayedRespawnRoutine = null;
        callback();
    }

    public bool CheckForRespawnWait() {
        if(delayedRespawnRoutine != null)
        {
            return true;
        }
        return false;
    }

    private IEnumerator DelayedInvokeScaled(Action callback, float duration) {
        yield return new WaitForSeconds(duration);
        // If time is frozen after the first wait, waits another half duration; a scaled
        // WaitForSeconds does not advance while timeScale is 0.
        if (Time.timeScale == 0) {
            yield return new WaitForSeconds(duration / 2);
        }
        delayedRespawnRoutine = null;
        callback();
    }

    public void PlayerDeathHandler(bool isLifesLeft) { 
        // With no lives left, only OnLevelLost is raised. Otherwise the world idles and StartRun
        // is scheduled after respawnDelay (3 s).
        if (isLifesLeft == false) {
            if (OnLevelLost != null) {
                OnLevelLost();
            }
        } else {
            if (OnPlayerRespawn != null) {
                OnPlayerRespawn();
            }
            SetWorldIdleState(true);
            playerGO.GetComponent<PlatformerCharacter2D>().InvokeIdle(true);
            delayedRespawnRoutine = StartCoroutine(DelayedInvoke(StartRun, respawnDelay));
            LevelState = LevelStates.WaitingAfterRespawn;
        }
    }

    /// <summary>
    /// Returns false when no respawn wait is pending; otherwise cancels the wait and starts the run
    /// at once.
    /// </summary>
    public bool InterruptDelayedRespawn() {
        if (delayedRespawnRoutine == null) {
            return false;
        }
        StopCoroutine(delayedRespawnRoutine);
        delayedRespawnRoutine = null;
        StartRun();
        LevelState = LevelStates.Normal;
        return true;
    }

    private void StartRun() {
        SetWorldIdleState(false);
        playerGO.GetComponent<PlatformerCharacter2D>().InvokeIdle(false);
        LevelState = LevelStates.Normal;
    }

    private void OnDestroy()
    {
        // Stops pending callbacks from touching a destroyed manager; clearing singleton lets the
        // next scene's manager take its place, unless this is a duplicate that removed itself.
        StopAllCoroutines();
        LevelState = LevelStates.Normal;
        if (singleton == this)
            singleton = null;
    }

}
