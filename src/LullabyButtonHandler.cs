/*
 * Presses the named virtual button only if the level manager did not use the press to interrupt a
 * delayed respawn; the release is always forwarded.
 */
using UnityEngine;

using UnityStandardAssets.CrossPlatformInput;

public class LullAbyButtonHandler : MonoBehaviour {

    public string Name;

    public void SetDownState()
    {
        if (!LevelManager.singleton.InterruptDelayedRespawn())
        {
            CrossPlatformInputManager.SetButtonDown(Name);
        }
            
    }

    public void SetUpState()
    {
        CrossPlatformInputManager.SetButtonUp(Name);
    }

}
