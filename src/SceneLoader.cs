using UnityEngine;

/// <summary>
/// The Loader scene's script: once every preloaded scene is ready, it starts the first of them.
/// </summary>
public class SceneLoader : MonoBehaviour
{
    private bool isStarted = false;

    private void Update()
    {
        // The progress is 0 until a load has begun.
        if (!isStarted && LullAbySceneManager.GetAsyncLoadProgress() >= 1f) {
            isStarted = true;
            LullAbySceneManager.StartPreloadedScene();
        }
    }
}
