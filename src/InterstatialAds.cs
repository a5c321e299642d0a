/*
 * Decides whether an interstitial plays between levels and hands control back through the caller's
 * callback. The callback runs at once when no ad is due or the ad cannot be shown, or from
 * onInterstitialClosed after a shown ad. The ads-removed flag is read from SaveGame in Awake and
 * written on every set. A countdown drops on each call, and from scene ID 8 on an ad is due when
 * it reaches zero. A failed attempt leaves a debt that makes the next call try again.
 */
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using BayatGames.SaveGameFree;
using System;
using UnityEngine;

public class InterstatialAds : MonoBehaviour, IInterstitialAdListener
{
    [SerializeField]
    private int interstitialLevelInterval = 2;
    private AdsManager adsManager;
    private bool isAdsRemoved;
    private Action callbackAfterInterstitial;
    private bool isShowDebt;
    private int curlevelInterval;

    public bool IsAdsRemoved
    {
        get
        {
            return isAdsRemoved;
        }
        set
        {
            
            isAdsRemoved = value;
            SaveGame.Save<bool>(GlobalParams.SAVE_PARAMS_ADS, value);
        }
    }

    void Awake()
    {
        LoadState();
    }

    private void LoadState()
    {
        isAdsRemoved = SaveGame.Load<bool>(GlobalParams.SAVE_PARAMS_ADS, false);
    }

    private void Start()
    {
        // Starting at 1 makes the first counted call due. The countdown also drops below scene 8,
        // so it is at zero or less on reaching scene 8 and the first call there shows an ad; with
        // the default 2, later ads fall on every second call.
        curlevelInterval = 1;
        adsManager = AdsManager.singleton;
        Appodeal.setInterstitialCallbacks(this);
        if (adsManager == null)
            enabled = false;
    }

    public void ShowInterstitialIfNeeded(Action callback)
    {
        callbackAfterInterstitial = callback;
        if (IsInterstitialShouldBeShown() == true)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable || adsManager.TryShowInterstitial() == false)
            {
                isShowDebt = true;
                callbackAfterInterstitial?.Invoke();
                return;
            }
            else
            {
                isShowDebt = false;
            }
        }
        else
        {
            callbackAfterInterstitial?.Invoke();
            return;
        }
    }

    bool IsInterstitialShouldBeShown()
    {
        if (IsAdsRemoved)
            return false;
        curlevelInterval--;
        // A debt wins over both the scene check and the countdown, and the countdown is not reset
        // on this path.
        if (isShowDebt == true)
            return true;

        if(LullAbySceneManager.CurrentSceneID >=8)
        {
            if (curlevelInterval <= 0)
            {
                curlevelInterval = interstitialLevelInterval;
                return true;
            }
            else
                return false;
        }

        return false;
    }

    #region InterstisialAdsCallbacks
    public void onInterstitialClosed()
    {
        callbackAfterInterstitial?.Invoke();
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
        LullDebug.Debug("Interstitial loaded");
    }

    public void onInterstitialFailedToLoad()
    {
        LullDebug.Debug("Interstitial failed");
    }

    /// <summary>
    /// Called when Interstitial is opening
    /// </summary>
    public void onInterstitialShown()
    {
        LullDebug.Debug("Interstitial opened");
    }
    public void onInterstitialClicked()
    {
        LullDebug.Debug("Interstitial clicked");
    }

    public void onInterstitialExpired()
    {
        LullDebug.Debug("Interstitial Expired");
    }
    #endregion
}
