using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the tutorial steps one at a time from the level start. While a step shows, the level is
/// in the Tutorial state (world idle, time frozen); tapping a platform into place completes it.
/// </summary>
public class TutorialLevelController : MonoBehaviour
{
    [SerializeField] private List<GameObject> steps = new List<GameObject>();

    public Action<int> OnStepEnabled;

    private int currentStep = -1;

    private void Start()
    {
        foreach (GameObject step in steps) {
            step.SetActive(false);
        }
        LevelManager.singleton.OnLevelStart += OnLevelStartHandler;
        Platform.OnPlatformSelected += OnPlatformSelectedHandler;
    }

    private void OnDestroy()
    {
        if (LevelManager.singleton != null) {
            LevelManager.singleton.OnLevelStart -= OnLevelStartHandler;
        }
        Platform.OnPlatformSelected -= OnPlatformSelectedHandler;
    }

    private void OnLevelStartHandler()
    {
        if (steps.Count > 0) {
            ShowStep(0);
        }
    }

    private void OnPlatformSelectedHandler(int height)
    {
        if (currentStep < 0) {
            return;
        }
        steps[currentStep].SetActive(false);
        if (currentStep + 1 < steps.Count) {
            ShowStep(currentStep + 1);
        } else {
            // The last step is done: the run goes on.
            currentStep = -1;
            LevelManager.singleton.LevelState = LevelManager.LevelStates.Normal;
            LevelManager.singleton.SetPauseState(false);
        }
    }

    private void ShowStep(int index)
    {
        currentStep = index;
        steps[index].SetActive(true);
        // Unpausing in the Tutorial state keeps the world idle and the time scale at 0.
        LevelManager.singleton.LevelState = LevelManager.LevelStates.Tutorial;
        LevelManager.singleton.SetPauseState(false);
        if (OnStepEnabled != null) {
            OnStepEnabled(index);
        }
    }
}
