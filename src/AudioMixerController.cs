/*
 * Keeps the music and sound effect on/off states, applies each to an exposed AudioMixer volume,
 * stores it in PlayerPrefs and tells listeners. Every change goes through the private setters,
 * which do all three steps. Start loads both states through them, so listeners subscribed before
 * Start also get the starting values. The two button methods toggle the states.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioMixerController : MonoBehaviour
{
    private const string audioMusicStateKey = "AUDIO_STATE_MUSIC";
    private const string audioSFXStateKey = "AUDIO_STATE_SFX";
    private const string audioMusicVariableKey = "musicVol";
    private const string audioSFXVariableKey = "sfxVol";
    [SerializeField]
    private AudioMixer audioMixer;
    private bool isMusicEnabled = true;
    private bool isSFXEnabled = true;

    public System.Action<bool> OnMusicStateChanged;

    public System.Action<bool> OnSFXStateChanged;

    private bool IsMusicEnabled
    {
        set
        {
            isMusicEnabled = value;
            // Enabled music sits at -18 dB and enabled effects at 0 dB; -80 dB is the lowest
            // AudioMixer volume and silences the group.
            float musicVol = isMusicEnabled ? -18 : -80;
            audioMixer.SetFloat(audioMusicVariableKey, musicVol);
            SaveMusicState();
            if (OnMusicStateChanged != null)
                OnMusicStateChanged.Invoke(isMusicEnabled);
        }
    }

    private bool IsSFXEnabled
    {
        set
        {
            isSFXEnabled = value;
            float sfxVol = isSFXEnabled ? 0 : -80;
            audioMixer.SetFloat(audioSFXVariableKey, sfxVol);
            SaveSFXState();
            if (OnSFXStateChanged != null)
                OnSFXStateChanged.Invoke(isSFXEnabled);
        }
    }

    void Start()
    {
        LoadMusicState();
        LoadSFXState();
    }

    public void OnMuteMusicPressed()
    {
        IsMusicEnabled = !isMusicEnabled;
    }

    public void OnMuteSFXPressed()
    {
        IsSFXEnabled = !isSFXEnabled;
    }

    private void LoadMusicState()
    {
        // A missing key loads as enabled, and any stored value other than NO_VALUE also counts as
        // enabled.
        IsMusicEnabled = PlayerPrefs.GetInt(audioMusicStateKey, GlobalParams.YES_VALUE) != GlobalParams.NO_VALUE;
    }

    private void LoadSFXState()
    {
        IsSFXEnabled = PlayerPrefs.GetInt(audioSFXStateKey, GlobalParams.YES_VALUE) != GlobalParams.NO_VALUE;
    }

    private void SaveMusicState()
    {
        PlayerPrefs.SetInt(audioMusicStateKey, isMusicEnabled ? GlobalParams.YES_VALUE : GlobalParams.NO_VALUE);
    }

    private void SaveSFXState()
    {
        PlayerPrefs.SetInt(audioSFXStateKey, isSFXEnabled ? GlobalParams.YES_VALUE : GlobalParams.NO_VALUE);
    }
}
