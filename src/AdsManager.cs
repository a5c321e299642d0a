/*
 * Wraps the Appodeal SDK in one persistent instance. Initialize sets up rewarded video and
 * interstitial ads and makes this object the rewarded-video listener. The show methods request an
 * ad only when the SDK reports one loaded. When a rewarded video finishes, the reward is queued on
 * TaskExecutorScript; it closes the lose menu, has LevelManager handle the death with true, opens
 * the pause menu and raises OnVideoSuccessfulyWatched.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine;

public class AdsManager : MonoBehaviour, IRewardedVideoAdListener
{
    public static AdsManager singleton;

    public System.Action OnVideoSuccessfulyWatched;

    public bool IsRewardedLoaded { get; private set; }

    private void Awake()
    {
        Application.runInBackground = false;
        if (singleton == null)
            singleton = this;
        else
        {
            // A later copy removes its whole GameObject and returns before DontDestroyOnLoad, so
            // only the first instance survives scene loads.
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
    public void Destroy()
    {
        // Only the instance that holds the singleton clears it. Destroy(gameObject) below takes an
        // argument, so it calls Unity's Object.Destroy rather than this method.
        if (this == singleton) { singleton = null; }
        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        if (this == singleton) { singleton = null; }
    }

    public void Initialize()
    {
        string AppKey = "YOUR_APPODEAL_APP_KEY";

        Appodeal.setTesting(false);

        Appodeal.initialize(AppKey, Appodeal.REWARDED_VIDEO, true);

        Appodeal.initialize(AppKey, Appodeal.INTERSTITIAL, true);

        LullDebug.Debug("AdsManager Inisialized");

        Appodeal.muteVideosIfCallsMuted(true);

        // Rewarded callbacks reach this object only after this registration.
        Appodeal.setRewardedVideoCallbacks(this);
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
            Appodeal.onResume();
    }

    public void ShowRewarded()
    {
        LullDebug.Debug("Showrewarded pressed. Loaded?" + Appodeal.isLoaded(Appodeal.REWARDED_VIDEO));
        // When nothing is loaded the call does nothing, so no reward follows.
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
    }
    public bool TryShowInterstitial()
    {
        bool canLoad = Appodeal.isLoaded(Appodeal.INTERSTITIAL);
        LullDebug.Debug("Interstitial show attempt. Loaded?" + canLoad);
        if (canLoad)
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
            return true;
        }
        else
            return false;
    }


    #region RewardedAdsCallbacks

    public void onRewardedVideoLoaded(bool isPrecached)
    {
        LullDebug.Debug("rewarded video loaded");
        IsRewardedLoaded = true;
    }

    public void onRewardedVideoFailedToLoad()
    {
        LullDebug.Debug("rewarded video failed to load!");
    }

    public void onRewardedVideoShown()
    {
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        // The reward runs as a task on TaskExecutorScript instead of inside the SDK callback;
        // amount and name are not used.
        TaskExecutorScript.singleton.ScheduleTask(new Task(() => {
            RewardedRespawn();
            if (OnVideoSuccessfulyWatched != null)
                OnVideoSuccessfulyWatched.Invoke();
        }));
    }

    public void onRewardedVideoClosed(bool finished)
    {
    }


    private void RewardedRespawn()
    {
        FindObjectOfType<GameUI>().CloseLoseMenu();
        LevelManager.singleton.PlayerDeathHandler(true);
        FindObjectOfType<GameUI>().OpenPauseMenu();
    }


    void ResetCharacterState()
    {
        LevelManager.singleton.SetWorldIdleState(false);

        Invoke("ResetCharacterState_Step2", 0.1f);
    }

    void ResetCharacterState_Step2()
    {
        LevelManager.singleton.SetWorldIdleState(true);
    }


    public void onRewardedVideoExpired()
    {
    }



    #endregion
}
