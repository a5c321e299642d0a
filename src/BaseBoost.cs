/*
 * Keeps the on/off state for a pickup that subclasses give their effect. A player-tagged collider
 * entering the trigger turns the boost on, hides the sprite and calls EnableBoostLogic.
 * DisableBoostLogic runs once for each activation. The two flags are separate: a boost that has
 * ended but is still hidden cannot fire again until EnableVisibility shows it.
 */
using UnityEngine;

/// <summary>
/// A pickup that the player's touch turns on once while it is shown; DisableSpeedChange ends it
/// and EnableVisibility shows it again for the next pass. A respawn does both.
/// </summary>
[RequireComponent(typeof(Collider2D))]
public abstract class BaseBoost : MonoBehaviour
{
    [SerializeField] private SpriteRenderer boostSprite;

    private bool isBoostEnabled = false;
    private bool isVisible = true;

    protected abstract void EnableBoostLogic();
    protected abstract void DisableBoostLogic();

    protected virtual void Start()
    {
        // With no sprite set in the inspector, the boost falls back to a SpriteRenderer on the
        // same object; if that is missing too, SetVisible only changes the flag.
        if (boostSprite == null) {
            boostSprite = GetComponent<SpriteRenderer>();
        }
        // Start reads LevelManager.singleton without a null check, so the level manager has to
        // exist before any boost starts.
        LevelManager.singleton.OnPlayerRespawn += OnPlayerRespawnHandler;
    }

    protected void OnDestroy()
    {
        // The manager may already be gone while the scene is torn down, so the handler is only
        // removed from one that still exists.
        if (LevelManager.singleton != null) {
            LevelManager.singleton.OnPlayerRespawn -= OnPlayerRespawnHandler;
        }
    }

    private void OnPlayerRespawnHandler()
    {
        DisableSpeedChange();
        EnableVisibility();
    }

    protected void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == GlobalParams.TAG_PLAYER && isVisible && !isBoostEnabled) {
            isBoostEnabled = true;
            SetVisible(false);
            EnableBoostLogic();
        }
    }

    public void DisableSpeedChange()
    {
        if (isBoostEnabled) {
            isBoostEnabled = false;
            DisableBoostLogic();
        }
    }

    public void EnableVisibility()
    {
        SetVisible(true);
    }

    private void SetVisible(bool value)
    {
        isVisible = value;
        if (boostSprite != null) {
            boostSprite.enabled = value;
        }
    }
}
