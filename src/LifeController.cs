/*
 * Tracks the player's lives. The count starts at maxLifes in Awake. Each LevelManager.OnPlayerDie
 * tries to take one life and passes whether that worked to LevelManager.PlayerDeathHandler.
 * OnLifeCountChanged reports the new count after each decrease.
 */
using System;
using UnityEngine;
/// <summary>
/// Contains life info and logic.
/// </summary>
public class LifeController : MonoBehaviour
{
    [SerializeField]
    private int maxLifes = 3;
    private int curLifes;

    private LevelManager levelManager;

    /// <summary>
    /// Parameter is current lifes amount.
    /// It is invoked when lifes count is changed: decreased or increased.
    /// </summary>
    public Action<int> OnLifeCountChanged;

    public int MaxLifes { get { return this.maxLifes; } }
    public bool IsGodMode { get; set; }


    private void Awake()
    {
        curLifes = maxLifes;
    }

    private void Start()
    {
        // LevelManager.singleton must exist by Start, since Subscribe uses it without a check.
        levelManager = LevelManager.singleton;
        Subscribe();
    }

    private void OnDestroy()
    {
        Unsubscribe();
    }

    private void Subscribe()
    {
        levelManager.OnPlayerDie += PlayerDieHandler;
    }

    private void Unsubscribe()
    {
        // levelManager stays null if the object is destroyed before Start, so nothing is
        // unsubscribed then.
        if (levelManager != null)
        {
            levelManager.OnPlayerDie -= PlayerDieHandler;
        }
    }


    private void PlayerDieHandler(bool isObstacle)
    {
        levelManager.PlayerDeathHandler(TryDecreaseLifeCount(1));
    }

    /// <summary>
    /// A decrease succeeds while the result stays at or above zero. With 3 lives, three deaths
    /// leave 0 and return true; a fourth returns false and keeps 0. God mode returns true without
    /// changing the count or raising the event.
    /// </summary>
    public bool TryDecreaseLifeCount(int amount = 1)
    {
        if (IsGodMode)
        {
            return true;
        }

        var lifes = curLifes - amount;
        if (lifes >= 0)
        {
            curLifes = lifes;

            //invoke event
            OnLifeCountChanged?.Invoke(curLifes);

            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsFullLifes()
    {
        return (curLifes == maxLifes);
    }

}
