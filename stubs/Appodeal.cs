// Stand-in for the Appodeal Unity plugin (AppodealAds.Unity.Api / .Common).
// The ad network is not rebuilt: initialize caches an ad of that type, show runs the listener's
// callbacks and caches the ad again.
using System;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool isPrecached);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }

    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
        void onInterstitialExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        // Ad types are bit flags, so several can be passed at once.
        public const int INTERSTITIAL = 1;
        public const int REWARDED_VIDEO = 2;

        // What a finished rewarded video pays out.
        public const double RewardAmount = 1;
        public const string RewardName = "Reward";

        private static readonly object sync = new object();
        private static bool interstitialLoaded;
        private static bool rewardedLoaded;
        private static IInterstitialAdListener interstitialListener;
        private static IRewardedVideoAdListener rewardedListener;
        private static bool testing;
        private static bool muteVideos;

        /// <summary>
        /// Here appKey and hasConsent are ignored, the ad is cached at once, and the loaded
        /// callback runs before initialize returns. The real SDK downloads ads in the background
        /// and reports each load later.
        /// </summary>
        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            bool newInterstitial = false;
            bool newRewarded = false;
            lock (sync)
            {
                if ((adTypes & INTERSTITIAL) != 0 && !interstitialLoaded)
                {
                    interstitialLoaded = true;
                    newInterstitial = true;
                }
                if ((adTypes & REWARDED_VIDEO) != 0 && !rewardedLoaded)
                {
                    rewardedLoaded = true;
                    newRewarded = true;
                }
            }
            if (newInterstitial)
                NotifyInterstitialLoaded();
            if (newRewarded)
                NotifyRewardedLoaded();
        }

        public static void setTesting(bool test)
        {
            // The flag is only stored here and nothing reads it. The real SDK switches to test
            // ads.
            lock (sync) { testing = test; }
        }

        public static void muteVideosIfCallsMuted(bool value)
        {
            lock (sync) { muteVideos = value; }
        }

        /// <summary>
        /// A listener registered after its ad type was cached is told about the cached ad at once,
        /// as the real SDK reports the load later, once its download finishes.
        /// </summary>
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            bool loaded;
            lock (sync)
            {
                rewardedListener = listener;
                loaded = rewardedLoaded;
            }
            if (loaded)
                NotifyRewardedLoaded();
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            bool loaded;
            lock (sync)
            {
                interstitialListener = listener;
                loaded = interstitialLoaded;
            }
            if (loaded)
                NotifyInterstitialLoaded();
        }

        public static bool isLoaded(int adTypes)
        {
            lock (sync)
            {
                return ((adTypes & INTERSTITIAL) != 0 && interstitialLoaded)
                    || ((adTypes & REWARDED_VIDEO) != 0 && rewardedLoaded);
            }
        }

        /// <summary>
        /// Shows one cached ad of the given type(s), interstitial first. Returns false and does
        /// nothing when none is cached.
        /// </summary>
        public static bool show(int adTypes)
        {
            bool showInterstitial = false;
            bool showRewarded = false;
            IInterstitialAdListener iListener;
            IRewardedVideoAdListener rListener;
            lock (sync)
            {
                if ((adTypes & INTERSTITIAL) != 0 && interstitialLoaded)
                {
                    showInterstitial = true;
                    interstitialLoaded = false;
                }
                else if ((adTypes & REWARDED_VIDEO) != 0 && rewardedLoaded)
                {
                    showRewarded = true;
                    rewardedLoaded = false;
                }
                iListener = interstitialListener;
                rListener = rewardedListener;
            }

            // The listener callbacks run one after another on the caller's thread before show
            // returns, and a rewarded video always counts as finished, paying the fixed
            // RewardAmount and RewardName. With the real SDK these callbacks come later, as the
            // user watches and closes the ad.
            if (showInterstitial)
            {
                UnityEngine.Debug.Log("Appodeal (stand-in): showing interstitial");
                if (iListener != null)
                {
                    iListener.onInterstitialShown();
                    iListener.onInterstitialClosed();
                }
                lock (sync) { interstitialLoaded = true; }
                NotifyInterstitialLoaded();
                return true;
            }
            if (showRewarded)
            {
                UnityEngine.Debug.Log("Appodeal (stand-in): showing rewarded video");
                if (rListener != null)
                {
                    rListener.onRewardedVideoShown();
                    rListener.onRewardedVideoFinished(RewardAmount, RewardName);
                    rListener.onRewardedVideoClosed(true);
                }
                lock (sync) { rewardedLoaded = true; }
                NotifyRewardedLoaded();
                return true;
            }
            return false;
        }

        /// <summary>Nothing pauses while the app is away, so there is nothing to resume.</summary>
        public static void onResume()
        {
        }

        /// <summary>Clears all state: nothing initialized, cached or registered.</summary>
        public static void Reset()
        {
            lock (sync)
            {
                interstitialLoaded = false;
                rewardedLoaded = false;
                interstitialListener = null;
                rewardedListener = null;
                testing = false;
                muteVideos = false;
            }
        }

        private static void NotifyInterstitialLoaded()
        {
            IInterstitialAdListener listener;
            lock (sync) { listener = interstitialListener; }
            if (listener != null)
                listener.onInterstitialLoaded(false);
        }

        private static void NotifyRewardedLoaded()
        {
            IRewardedVideoAdListener listener;
            lock (sync) { listener = rewardedListener; }
            if (listener != null)
                listener.onRewardedVideoLoaded(false);
        }
    }
}
