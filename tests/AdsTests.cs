using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Xunit;

public class AdsTests : GameTest
{
    private const string Interstitial = "showing interstitial", Rewarded = "showing rewarded";

    private static void StartGame(bool consent = true)
    {
        Load("FirstScene");
        if (consent)
        {
            Find<AdsConsentUI>().OnOKPressed();
        }
        Engine.Frame();
    }

    private static void LoadLevel(int id)
    {
        LullAbySceneManager.LoadLevelByID(id);
        Engine.Advance(1.5f);
    }

    /// <summary>
    /// Counts over the whole printed log of the test, so later checks compare running totals: one
    /// interstitial, then still one, then two.
    /// </summary>
    private static int Count(string text) => Engine.Printed.Count(line => line.Contains(text));


    /// <summary>Dies until the lives run out; a press on the jump button skips each respawn wait.</summary>
    private static void LoseLevel()
    {
        // At most 60 rounds of 0.25 s, 15 s in all, before the assertion fails.
        for (int i = 0; i < 60 && !Shown("Lose Panel"); i++)
        {
            Engine.Advance(0.25f);
            Find<LullAbyButtonHandler>().SetDownState();
            Find<LullAbyButtonHandler>().SetUpState();
        }
        Assert.True(Shown("Lose Panel"));
    }

    [Fact]
    public void ARewardedVideoAfterALossRespawnsTheCharacterIntoThePauseMenu()
    {
        StartGame();
        LoadLevel(4);
        LoseLevel();
        int watched = 0;
        AdsManager.singleton.OnVideoSuccessfulyWatched += () => watched++;

        Find<GameUI>().WatchVideoAd();
        Assert.Equal(1, Count(Rewarded));
        Assert.True(Shown("Lose Panel")); // the finish waits for the main thread's next Update
        Engine.Frame();

        Assert.False(Shown("Lose Panel"));
        Assert.True(Shown("Pause Panel"));
        Assert.Equal(1, watched);
        Assert.Equal(LevelManager.LevelStates.WaitingAfterRespawn, LevelManager.singleton.LevelState);
        Assert.Equal(new Vector3(0, 1.3f, 0), LevelManager.singleton.PlayerGO.transform.position);
        Find<GameUI>().ResumeGame();
        // 3.1 s of play after resuming lets the respawn wait end, so the state is back to Normal.
        Engine.Advance(3.1f);
        Assert.Equal(LevelManager.LevelStates.Normal, LevelManager.singleton.LevelState);
        Assert.False(LevelManager.singleton.IsWorldIdle);
    }

    [Fact]
    public void NoRewardedVideoWithoutAnAdsManagerOrBeforeTheConsent()
    {
        // Level 2 is loaded directly, skipping FirstScene, so no ads manager exists: the rewarded
        // button is dimmed to alpha 0.2, is not interactable, and pressing it shows nothing.
        Load("Level 2");
        Engine.Frame();
        var group = Field<RectTransform>(Find<GameUI>(), "watchRewardedButton").GetComponent<CanvasGroup>();
        Assert.Equal(0.2f, group.alpha);
        Assert.False(group.interactable);
        Find<GameUI>().WatchVideoAd();

        StartGame(consent: false);
        LoadLevel(4);
        // With consent declined the button has no CanvasGroup, and neither press below may show
        // any ad.
        Assert.Null(Field<RectTransform>(Find<GameUI>(), "watchRewardedButton").GetComponent<CanvasGroup>());
        Find<GameUI>().WatchVideoAd();
        Find<GameUI>().StartNextLevel();
        Engine.Advance(1.5f);
        Assert.Equal(0, Count(Rewarded) + Count(Interstitial));
        // After LoadLevel(n) the next level is scene Level n-1: 4 gives Level 3 here, as 7 gives
        // Level 6 and 8 gives Level 7 in the other tests.
        Assert.Equal("Level 3", ActiveScene);
    }

    [Fact]
    public void AnInterstitialShowsFromSceneEightEverySecondLevelThenTheNextLevelLoads()
    {
        StartGame();
        LoadLevel(7);
        Find<GameUI>().StartNextLevel();
        Engine.Advance(1.5f);
        Assert.Equal(0, Count(Interstitial));
        Assert.Equal("Level 6", ActiveScene);

        Find<GameUI>().StartNextLevel();
        // The interstitial is printed at the press itself, before any advance; the Level 7 load
        // that follows still happens exactly once.
        Assert.Equal(1, Count(Interstitial));
        Engine.Advance(1.5f);
        Assert.Equal("Level 7", ActiveScene);
        Assert.Equal(1, Count("Scene loaded: Level 7"));

        Find<GameUI>().StartNextLevel();
        // A third press right after a shown ad adds none; a fresh jump to level 8 and one press
        // bring the total to two.
        Assert.Equal(1, Count(Interstitial));
        LoadLevel(8);
        Find<GameUI>().StartNextLevel();
        Assert.Equal(2, Count(Interstitial));
    }

    [Fact]
    public void AnInterstitialThatCannotShowIsOwedToTheNextLevel()
    {
        StartGame();
        LoadLevel(8);
        // Offline, the press shows no interstitial, yet the level still changes; back online, the
        // very next press shows the owed one.
        Application.internetReachability = NetworkReachability.NotReachable;
        Find<GameUI>().StartNextLevel();
        Engine.Advance(1.5f);
        Assert.Equal(0, Count(Interstitial));
        Assert.Equal("Level 7", ActiveScene);
        Assert.Equal(2, Count("Scene loaded: Loader"));

        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Find<GameUI>().StartNextLevel();
        Assert.Equal(1, Count(Interstitial));
    }

    [Fact]
    public void AnUnpaidReceiptUnlocksNothing()
    {
        Load("Main Menu");
        Assert.Null(Find<AdsPurchasehandler>());

        StartGame();
        Load("Main Menu");
        var purchase = Find<AdsPurchasehandler>();
        // This receipt validates only for a product other than the interstitial one, so completing
        // it must leave ads on; the unvalidated receipt is still reported Complete.
        CrossPlatformValidator.AcceptForTest("other-receipt", "lullaby.other");
        Assert.Equal(PurchaseProcessingResult.Complete, purchase.ProcessPurchase(new Product("some-receipt")));
        purchase.OnPurchaseComplete(new Product("other-receipt"));
        Assert.False(Find<InterstatialAds>().IsAdsRemoved);
        LoadLevel(8);
        Find<GameUI>().StartNextLevel();
        Assert.Equal(1, Count(Interstitial));
    }

    [Fact]
    public void ThePaidRemoveAdsProductEndsTheAdsAcrossARestart()
    {
        StartGame();
        Load("Main Menu");
        CrossPlatformValidator.AcceptForTest("paid-receipt", "lullaby.other", GlobalParams.ID_INTERSTITIAL);
        Find<AdsPurchasehandler>().OnPurchaseComplete(new Product("paid-receipt"));
        Assert.True(Find<InterstatialAds>().IsAdsRemoved);

        // After Launch the removal still holds: no purchase handler, no Remove Ads object and no
        // interstitial.
        Launch();
        StartGame(consent: false); // the saved consent is acted on
        Assert.True(Find<InterstatialAds>().IsAdsRemoved);
        Load("Main Menu");
        Assert.Null(Find<AdsPurchasehandler>());
        Assert.Null(GameObject.Find("Remove Ads"));
        LoadLevel(8);
        Find<GameUI>().StartNextLevel();
        Engine.Advance(1.5f);
        Assert.Equal(0, Count(Interstitial));
        Assert.Equal("Level 7", ActiveScene);
    }
}
