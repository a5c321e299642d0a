/*
 * Sends gameplay events to Unity Analytics from one instance that persists across scenes. Each
 * scene load stores the scene name and removes handlers from the objects found before. It then
 * looks up the tutorial controller, level manager, collectable controller and respawn manager
 * where no live reference is cached, and subscribes to their events; each unload removes those
 * handlers again. Each handler sends a custom event named for what happened, carrying the scene
 * name, the tutorial step or the respawn point's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalitycsManager : MonoBehaviour
{
    public static AnalitycsManager manager;

    private TutorialLevelController tutorialController;
    private LevelManager levelManager;
    private CollectableController collectableController;
    private RespawnManager respawnManager;
    /// <summary>
    /// Set on every scene load and shared by all level and respawn events.
    /// </summary>
    private string sceneName = "";
    private void Awake() {
        if (manager == null)
        {
            manager = this;
        }
        // Destroy(this) removes only the component; the return keeps the duplicate from running
        // DontDestroyOnLoad and subscribing to scene events.
        if (manager != this)
        {
            Debug.LogWarning("Only one Analytics manager allowed per scene!");
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this);
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += SubscribeToEvents;
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded += UnSubscribeFromEvents;
    }

    /// <summary>
    /// Only the scene hooks are removed here, and Awake is the only place that adds them, so after
    /// a disable this instance no longer follows scene loads.
    /// </summary>
    private void OnDisable()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= SubscribeToEvents;
        UnityEngine.SceneManagement.SceneManager.sceneUnloaded -= UnSubscribeFromEvents;
    }

    /// <summary>
    /// The scene argument is not read; each reference is checked because any of these objects may
    /// be absent from a scene.
    /// </summary>
    private void UnSubscribeFromEvents(UnityEngine.SceneManagement.Scene scene)
    {
        if (tutorialController != null)
        {
            tutorialController.OnStepEnabled -= TutorialOnStepEnabledHandler;
        }
        if (levelManager != null)
        {
            levelManager.OnLevelStart -= OnLevelStartHandler;
            levelManager.OnLevelLost -= OnLevelLostHandler;
            levelManager.OnLevelFinish -= OnLevelFinishHandler;
        }
        if (respawnManager != null)
        {
            respawnManager.OnRespawnPointReached -= OnRespawnPointReached;
        }
    }

    private void SubscribeToEvents(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        sceneName = scene.name;
        // Handlers from an earlier load are released first, so a load that is not paired with an
        // unload, such as an additive one, does not add them twice.
        UnSubscribeFromEvents(scene);

        // Unity reports a destroyed object as null, so references from an unloaded scene are
        // looked up again, while ones still alive are reused.
        if (collectableController == null)
        {
            collectableController = GameObject.FindObjectOfType<CollectableController>();
        }
        if (tutorialController == null)
        {
            tutorialController = GameObject.FindObjectOfType<TutorialLevelController>();
        }

        if (tutorialController != null)
        {
            tutorialController.OnStepEnabled += TutorialOnStepEnabledHandler;
        }

        if (levelManager == null)
        {
            levelManager = GameObject.FindObjectOfType<LevelManager>();
        }

        if (levelManager != null)
        {
            levelManager.OnLevelStart += OnLevelStartHandler;
            levelManager.OnLevelLost += OnLevelLostHandler;
            levelManager.OnLevelFinish += OnLevelFinishHandler;
        }

        if (respawnManager == null)
        {
            respawnManager = GameObject.FindObjectOfType<RespawnManager>();
        }
        if (respawnManager != null)
        {
            respawnManager.OnRespawnPointReached += OnRespawnPointReached;
        }
    }

    private void TutorialOnStepEnabledHandler(int step)
    {
        // Each enabled tutorial step becomes one Tutorial event, with the step number sent as
        // text.
        Analytics.CustomEvent("Tutorial", new Dictionary<string, object>{
            {"step", step.ToString() }});
    }
    private void OnLevelStartHandler()
    {
        Analytics.CustomEvent("LevelStart", new Dictionary<string, object>{
            {"Name", sceneName.ToString() }});
    }

    private void OnLevelLostHandler()
    {
        if (collectableController != null)
        {
            int currencyAmount = collectableController.CurrencyAmount;
        }
        Analytics.CustomEvent("LevelLost", new Dictionary<string, object>{
            {"Name", sceneName.ToString() }});
    }

    private void OnLevelFinishHandler()
    {
        if (collectableController != null)
        {
            int currencyAmount = collectableController.CurrencyAmount;
        }
        Analytics.CustomEvent("LevelFinished", new Dictionary<string, object>{
            {"Name", sceneName.ToString() }});
    }

    /// <summary>
    /// rPoint.name is the name of the respawn point's GameObject, so points are told apart in the
    /// data by their names in the scene.
    /// </summary>
    private void OnRespawnPointReached(RespawnPoint rPoint)
    {
        Analytics.CustomEvent("Respawn Reached", new Dictionary<string, object>
        {
            {"Scene Name", sceneName.ToString() },
            { "Respawn Name", rPoint.name }
        });
    }
}
