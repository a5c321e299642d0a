/*
 * Leaves the start screen for a level. Initialize starts a 3.5-second real-time wait. Either the
 * end of that wait, a key held while initialized, or a screen tap loads the last opened level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScene : MonoBehaviour
{
    private ProgressManager progressManager;
    private Coroutine curRoutine;
    private bool isInited = false;

    // Use this for initialization
    void Start()
    {
        progressManager = FindObjectOfType<ProgressManager>();
    }

    public void Initialize()
    {
        curRoutine = StartCoroutine(WaitToRead());
        isInited = true;
    }

    IEnumerator WaitToRead()
    {
        // A real-time wait, so it is unaffected by Time.timeScale.
        yield return new WaitForSecondsRealtime(3.5f);

        StartLastLvl();
    }

    public void OnScreenTap()
    {
        // Stopping the wait keeps it from loading a level a second time after a tap.
        if(curRoutine != null)
            StopCoroutine(curRoutine);

        StartLastLvl();
    }

    private void StartLastLvl()
    {
        // A key still held after the level load has started starts nothing more.
        isInited = false;
        // The last opened level id is used only when it is at least 3 and below the scene count;
        // otherwise, or with no ProgressManager, level id 3 loads. For example, id 1 loads 3.
        if (progressManager != null && progressManager.GetLastOpenedLevel().id >= 3 && progressManager.GetLastOpenedLevel().id < LullAbySceneManager.SceneCount)
        {
            LullAbySceneManager.LoadLevelByID(progressManager.GetLastOpenedLevel().id);
        }
        else
            LullAbySceneManager.LoadLevelByID(3);
    }

    private void Update()
    {
       if(isInited && Input.anyKey) 
            OnScreenTap();
    }
}
