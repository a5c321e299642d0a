/*
 * Shakes the camera through PerlinShake when the player dies (magnitude 0.33) and when currency is
 * added (magnitude 0.1), both for 0.33 s. Subscriptions to LevelManager and CollectableController
 * are made in Start and dropped in OnDisable. The isStarted flag lets later enables renew them
 * without doubling them on the first enable.
 */
using UnityEngine;

public class CameraEffects : MonoBehaviour
{
    [SerializeField]
    private PerlinShake shaker;

    [SerializeField]
    private CollectableController collectableController;

    private bool isStarted;

    void Start()
    {
        // Missing inspector references fall back to a PerlinShake on this object and the
        // CollectableController singleton; both must exist before Subscribe runs.
        if (shaker == null)
        {
            shaker = GetComponent<PerlinShake>();
        }
        if (collectableController == null)
        {
            collectableController = CollectableController.singleton;
        }

        Subscribe();
        isStarted = true;
    }

    private void OnEnable()
    {
        // Start subscribes the first time; a later enable renews what OnDisable released.
        if (isStarted)
        {
            Subscribe();
        }
    }

    private void OnDisable()
    {
        Unsubscribe();
    }

    private void Subscribe()
    {
        LevelManager.singleton.OnPlayerDie += OnPLayerDieHandler;
        collectableController.OnCurrencyAdded += OnCurrencyAddedHandler;
    }

    private void Unsubscribe()
    {
        LevelManager.singleton.OnPlayerDie -= OnPLayerDieHandler;
        collectableController.OnCurrencyAdded -= OnCurrencyAddedHandler;
    }

    private void OnPLayerDieHandler(bool isObstacle)
    {
        // Duration and magnitude are set before testPosition so the shake picks up these values.
        shaker.duration = 0.33f;
        shaker.magnitude = 0.33f;

        shaker.testPosition = true;
        shaker.testPosition = true;
    }

    private void OnCurrencyAddedHandler()
    {
        shaker.duration = 0.33f;
        shaker.magnitude = 0.1f;

        shaker.testPosition = true;
        shaker.testPosition = true;
    }
}
