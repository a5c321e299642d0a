using UnityEngine;
public class LevelDataSaver : MonoBehaviour
{
	private LevelManager levelManager;

	private ProgressManager progressManager;

	private CollectableController collectables;

	private LifeController lifeController;

	private void Start()
	{
		// Falls back to a scene search when the singleton is not yet assigned, since Start order
		// between objects is not fixed.
		levelManager = LevelManager.singleton;
		if (levelManager == null)
		{
			levelManager = FindObjectOfType<LevelManager>();
		}
		if (progressManager == null)
		{
			progressManager = FindObjectOfType<ProgressManager>();
		}
		collectables = CollectableController.singleton;
		if (collectables == null)
		{
			collectables = FindObjectOfType<CollectableController>();
		}
		if (lifeController == null)
		{
			lifeController = FindObjectOfType<LifeController>();
		}
		// Subscribed in Start but removed in OnDisable, so disabling and re-enabling the object
		// leaves it unsubscribed.
		levelManager.OnLevelFinish += OnLevelFinishHandler;
	}

	private void OnDisable()
	{
		levelManager.OnLevelFinish -= OnLevelFinishHandler;
	}

	private void OnLevelFinishHandler()
	{
		// Unlocks the next scene index; UnlockLevel ignores ids past the end of the scene list.
		progressManager.UnlockLevel(LullAbySceneManager.CurrentSceneID + 1);
		int attempts = progressManager.GetAttempts(LullAbySceneManager.CurrentSceneID) + 1;
		// Rating is 0 to 3: one for full lives, one for at least half the currency, one for all of
		// it. With 6 of 10 collected and full lives it is 2. Compared without dividing, so a level
		// with no currency gives both currency stars.
		int rating = (lifeController.IsFullLifes() ? 1 : 0) + ((collectables.CurrencyAmount >= 0.5f * collectables.TotalCurrencyAmount) ? 1 : 0) + ((collectables.CurrencyAmount >= collectables.TotalCurrencyAmount) ? 1 : 0);
		// Keeps the best currency count across runs rather than the latest one.
		int bestCurrencyAmount = ((progressManager.GetCurrencyAmount(LullAbySceneManager.CurrentSceneID) >= collectables.CurrencyAmount) ? progressManager.GetCurrencyAmount(LullAbySceneManager.CurrentSceneID) : collectables.CurrencyAmount);
		progressManager.UpdateLevelBest(LullAbySceneManager.CurrentSceneID, isOpen: true, isCompleted: true, bestCurrencyAmount, collectables.TotalCurrencyAmount, attempts, rating);
	}
}
