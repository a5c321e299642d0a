/*
 * Plays the end-of-level rating animation. When LevelManager reports the level finished, it moves
 * the life and collectable displays under this object and sets animator flags from full lives and
 * the share of collectables gathered. Each frame, Update reads the current state on animator layer
 * 0. For the three fill states it sets which slot bool is on, updates the collectable text, and
 * raises OnRatingAdded once per slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RatingUI : MonoBehaviour
{
    [SerializeField] LifeUI lifeUI;
    [SerializeField] CollectableUI collectableUI;
    [SerializeField] LifeController lifeController;
    [SerializeField] CollectableController collectables;
    [SerializeField] Animator animatorUI;
    [SerializeField] float secondstepDurration = 10;

    private LevelManager levelManager;

    private string curStep = "curStep";
    /// <summary>
    /// Names of the animator parameters set when the level finishes.
    /// </summary>
    private string isStartAnitamtion = "isStartAnitamtion";
    private string isLifeGood = "isLifeGood";
    private string isCollectableHalfGood = "isCollectableHalfGood";
    private string isCollectableFullGood = "isCollectableFullGood";

    /// <summary>
    /// Raised at most once for each of the three fill states, so a listener gets one call per
    /// filled slot.
    /// </summary>
    public Action OnRatingAdded = null;

    /// <summary>
    /// ratingevent1 to ratingevent3 record which fill states have already raised OnRatingAdded.
    /// </summary>
    bool ratingevent1 = false;
    bool ratingevent2 = false;
    bool ratingevent3 = false;
    bool ratingevent4 = false;


    private void Awake()
    {
        if (collectables == null)
            collectables = FindObjectOfType<CollectableController>();

        if (lifeController == null)
        {
            lifeController = FindObjectOfType<LifeController>();
        }

        if (lifeUI == null)
        {
            lifeUI = FindObjectOfType<LifeUI>();
        }

        // The singleton is used when set, otherwise the scene is searched; the result is kept for
        // unsubscribing in OnDestroy.
        if (LevelManager.singleton == null)
            levelManager = FindObjectOfType<LevelManager>();
        else
            levelManager = LevelManager.singleton;

        levelManager.OnLevelFinish += OnLevelFinishHandler;
    }

    void Start()
    {
    }

    private void OnLevelFinishHandler()
    {
        // Moved under this object and to the last sibling, so the life and collectable displays
        // draw on top of its other children during the rating animation.
        lifeUI.transform.SetParent(this.transform);
        lifeUI.transform.SetAsLastSibling();
        collectableUI.transform.SetParent(this.transform);
        collectableUI.transform.SetAsLastSibling();
        animatorUI.SetTrigger(isStartAnitamtion);
        // isLifeGood is true only when all lives remain.
        animatorUI.SetBool(isLifeGood, lifeController.IsFullLifes());
        // A level with 3 of 5 collected counts as half good. Compared without dividing, so a level
        // with no collectables counts as fully collected.
        var isCollectableHalfGoodVal = collectables.CurrencyAmount >= 0.5f * collectables.TotalCurrencyAmount;
        animatorUI.SetBool(isCollectableHalfGood, isCollectableHalfGoodVal);
        // True when everything was collected.
        animatorUI.SetBool(isCollectableFullGood, collectables.CurrencyAmount >= collectables.TotalCurrencyAmount);
    }

    private void OnDestroy()
    {
        if (levelManager != null)
        {
            levelManager.OnLevelFinish -= OnLevelFinishHandler;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The states are checked in order and each branch returns, so only one state's bools are
        // set per frame.
        if (animatorUI.GetCurrentAnimatorStateInfo(0).IsName("Fill First slot"))
        {
            if (!ratingevent1 && OnRatingAdded != null)
            {
                ratingevent1 = true;
                OnRatingAdded();
            }
           
            animatorUI.SetBool("isFirstFilled", true);
            animatorUI.SetBool("isSecondFilled", false);
            animatorUI.SetBool("isThirdFilled", false);
            // Without full lives, the first slot shows 50% and the second 100%; with full lives,
            // each label comes one slot later, and the third slot always shows 100%.
            if (animatorUI.GetBool(isLifeGood) == false)
            {
                collectableUI.SetText("50%");
            }
            return;
        }
        if (animatorUI.GetCurrentAnimatorStateInfo(0).IsName("Fill Second Slot"))
        {
            if (!ratingevent2 && OnRatingAdded != null)
            {
                ratingevent2 = true;
                OnRatingAdded();
            }
            animatorUI.SetBool("isFirstFilled", false);
            animatorUI.SetBool("isSecondFilled", true);
            animatorUI.SetBool("isThirdFilled", false);
            if (animatorUI.GetBool(isLifeGood) == false)
            {
                collectableUI.SetText("100%");
            }
            else
            {
                collectableUI.SetText("50%");
            }
            return;
        }
        if (animatorUI.GetCurrentAnimatorStateInfo(0).IsName("Fill Third Slot"))
        {
            if (!ratingevent3 && OnRatingAdded != null)
            {
                ratingevent3 = true;
                OnRatingAdded();
            }
            animatorUI.SetBool("isFirstFilled", false);
            animatorUI.SetBool("isSecondFilled", false);
            animatorUI.SetBool("isThirdFilled", true);
            collectableUI.SetText("100%");
            return;
        }
        if (animatorUI.GetCurrentAnimatorStateInfo(0).IsName("End State"))
        {
            // In the end state, all three slot bools are cleared.
            animatorUI.SetBool("isFirstFilled", false);
            animatorUI.SetBool("isSecondFilled", false);
            animatorUI.SetBool("isThirdFilled", false);
            return;
        }

    }

    IEnumerator DecreaseCurrencyAmount(float duration)
    {
        // Decreases by half the total divided by duration, truncated to an int; for example, total
        // 10 and duration 2 give 2.5, so 2 is taken.
        collectables.DecreaseAmount((int)(collectables.TotalCurrencyAmount * 0.5f / duration));
        yield return new WaitForSecondsRealtime(1);
    }
}
