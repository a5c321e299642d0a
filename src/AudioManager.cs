/*
 * Stores the sound effect and music on/off flags in PlayerPrefs as the GlobalParams yes and no
 * values, writing to disk after each change.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour {
    public const string sfxEnabled = "SFX_enabled";
    public const string musicEnabled = "Music_enabled";

    [SerializeField]
    private AudioMixer audioMixer;

    void SaveSFXState (bool isEnabled)
    {
        PlayerPrefs.SetInt (sfxEnabled, isEnabled ? GlobalParams.YES_VALUE : GlobalParams.NO_VALUE);
        PlayerPrefs.Save ();
    }

    void SaveMusicState (bool isEnabled)
    {
        PlayerPrefs.SetInt (musicEnabled, isEnabled ? GlobalParams.YES_VALUE : GlobalParams.NO_VALUE);
        PlayerPrefs.Save ();
    }

    bool LoadSFXState ()
    {
        // A missing key reads as enabled; any stored value other than YES_VALUE reads as disabled.
        if (PlayerPrefs.GetInt (sfxEnabled, GlobalParams.YES_VALUE) == GlobalParams.YES_VALUE)
            return true;
        else return false;
    }

    bool LoadMusicState ()
    {
        if (PlayerPrefs.GetInt (musicEnabled, GlobalParams.YES_VALUE) == GlobalParams.YES_VALUE)
            return true;
        else return false;
    }
}
