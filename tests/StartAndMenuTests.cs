/*
 * Drives the game's start flow through the test engine: the consent prompt and its saved answer,
 * the start screen's tap and timer, scene loading through the Loader scene, the level menu grid,
 * saved progress, and the comic intro with its overlay. Each test loads scenes by name, advances
 * simulated time or frames, and then checks the active scene, found objects, saved values and the
 * engine's printed log. Load counts come from "Scene loaded" log lines, so the tests rely on one
 * printed line per scene load. Scene ids follow one mapping throughout: Level 1 is id 3, Level 2
 * is 4, Level 3 is 5, Level 7 is 9, and menus and the intro report -1.
 */
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using BayatGames.SaveGameFree;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Consent, start screen, scene loading, level menu, progress, comic intro and its overlay.</summary>
public class StartAndMenuTests : GameTest
{
    /// <summary>
    /// Counts exact log lines rather than checking for one, so tests can assert that a scene loaded
    /// once, twice or never; each reload of a scene adds another line.
    /// </summary>
    private static int Loads(string scene) => Engine.Printed.Count(line => line == "Scene loaded: " + scene);

    /// <summary>
    /// Looked up again on every access instead of cached, so after a relaunch it returns whichever
    /// ProgressManager exists at that point.
    /// </summary>
    private static ProgressManager Progress => Find<ProgressManager>();

    /// <summary>
    /// Polls until the named scene is active, with a ten-second limit; loads through the Loader
    /// take several frames, so a single check right after the request would race them.
    /// </summary>
    private static void WaitFor(string scene) => Until(() => ActiveScene == scene, 10f);

    /// <summary>A fresh launch that plays Level 2 to its finish with that many snowflakes picked up.</summary>
    private static void FinishLevel2(int snowflakes)
    {
        Launch();
        Load("FirstScene");
        Load("Level 2");
        // Advances 0.6 s, past the 0.55 s point where LevelStartTests shows a level has started,
        // before pickups and the finish are applied.
        Engine.Advance(0.6f);
        CollectableController.singleton.AddCurrency(snowflakes);
        LevelManager.singleton.FinishLevel(false);
        // The extra 0.3 s gives the finish time to be recorded before callers read progress.
        Engine.Advance(0.3f);
    }

    [Fact]
    public void ConsentStartsTheGameAndASavedConsentIsActedOnAtTheNextLaunch()
    {
        Load("FirstScene");
        Engine.TapScreen();
        // Before consent, neither a tap nor four seconds of waiting leaves FirstScene, and the
        // prompt stays up.
        Engine.Advance(4f);
        Assert.Equal("FirstScene", ActiveScene);
        Assert.NotNull(GameObject.Find("Consent Prompt"));

        // Accepting stores true under the consent key, starts loading both ad types, and closes
        // the prompt by the next frame.
        Find<AdsConsentUI>().OnOKPressed();
        Engine.Frame();
        Assert.Null(GameObject.Find("Consent Prompt"));
        Assert.True(SaveGame.Load(GlobalParams.SAVE_PARAMS_CONSENT, false));
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL) && Appodeal.isLoaded(Appodeal.REWARDED_VIDEO));
        // The start screen's timer counts from the consent, not from the scene load, because four
        // seconds had already passed before it: the Loader appears between 3.4 and 3.5 s after
        // consent.
        Engine.Advance(3.4f);
        Assert.Equal("FirstScene", ActiveScene);
        Engine.Advance(0.1f);
        Assert.Equal("Loader", ActiveScene);

        // Every later SaveGame load in FirstScene reports to the consent handler: the start screen
        // must be initialised once, and the level load started once.
        Launch();
        Load("FirstScene");
        Engine.Frame();
        Assert.Null(GameObject.Find("Consent Prompt"));
        Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        // With consent already saved, the start screen proceeds without a prompt; exactly one
        // Loader load and one Intro 1 load show the start did not run twice.
        WaitFor("Intro 1");
        Assert.Equal(1, Loads("Loader"));
        Assert.Equal(1, Loads("Intro 1"));

        // With no other save loaded after it, the consent's own load starts the game.
        Launch();
        Engine.RegisterScene("Consent Only", () =>
        {
            new GameObject("Start").AddComponent<StartScene>();
            new GameObject("Ads").AddComponent<AdsManager>();
            new GameObject("Consent").AddComponent<AdsConsentUI>();
        });
        Load("Consent Only");
        Engine.Frame();
        // GameObject.Find returns only active objects, so this passes whether the consent object
        // was destroyed or only deactivated once the saved answer was handled.
        Assert.Null(GameObject.Find("Consent"));
    }

    [Fact]
    public void CancelSavesTheRefusalAndTermsOpensThePrivacyPage()
    {
        Load("FirstScene");
        var consent = Find<AdsConsentUI>();
        // Terms only opens the privacy page, and the prompt stays open, so Cancel can still be
        // pressed afterwards.
        consent.OnTermsPressed();
        Assert.True(Printed("Open URL: https://www.game-studio.example/privacy"));
        consent.OnCancelPressed();
        Engine.Frame();
        Assert.Null(GameObject.Find("Consent Prompt"));
        Assert.True(SaveGame.Exists(GlobalParams.SAVE_PARAMS_CONSENT));
        // Exists together with a default of true proves that the stored value is false rather than
        // missing.
        Assert.False(SaveGame.Load(GlobalParams.SAVE_PARAMS_CONSENT, true));
        // Neither the start screen's timer, its any-key tap nor the ads start without consent;
        // the start screen's own button still does.
        Engine.TapScreen();
        Engine.Advance(4f);
        Assert.Equal("FirstScene", ActiveScene);
        Assert.False(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
        // Called directly, unlike Engine.TapScreen above; this button path switches to the Loader
        // within one frame even after a refusal.
        Find<StartScene>().OnScreenTap();
        Engine.Frame();
        Assert.Equal("Loader", ActiveScene);

        Launch();
        Load("FirstScene");
        Engine.Advance(4f);
        // A saved refusal is not treated as a final answer: the next launch shows the prompt again
        // and the timer stays off.
        Assert.NotNull(GameObject.Find("Consent Prompt"));
        Assert.Equal("FirstScene", ActiveScene);
    }

    [Fact]
    public void ATapOnTheStartScreenOpensTheLastOpenedLevel()
    {
        Load("FirstScene");
        // Unlocking id 5 (Level 3) makes it the last opened level, so the tap goes there instead
        // of Level 1.
        Progress.UnlockLevel(5);
        Find<AdsConsentUI>().OnOKPressed();
        Engine.Frame();
        // The any-key tap works here only because consent was given one frame earlier.
        Engine.TapScreen();
        Engine.Frame();
        Assert.Equal("Loader", ActiveScene);
        WaitFor("Level 3");
        Assert.Equal(5, LullAbySceneManager.CurrentSceneID);
    }

    [Fact]
    public void TheStartScreenFallsBackToTheFirstLevelWhenTheLastOpenedIsNoLevel()
    {
        Load("FirstScene");
        // An entry below the levels' ids, opened last, does not qualify.
        Progress.UnlockLevel(2);
        // Id 2 still becomes the last opened entry, even though it lies below Level 1's id 3.
        Assert.Equal(2, Progress.GetLastOpenedLevel().id);
        Find<StartScene>().OnScreenTap();
        // The fallback is Level 1 (id 3), which plays Intro 1 first, so both scenes are awaited in
        // that order.
        WaitFor("Intro 1");
        WaitFor("Level 1");
    }

    [Fact]
    public void ScenesLoadThroughTheLoaderByNameNextMenuAndReload()
    {
        var loaded = new List<string>();
        var played = new List<string>();
        Load("FirstScene");
        LullAbySceneManager.LoadLevelByName("Level 9"); // not in the scene list: nothing is queued
        Engine.Frame();
        // Handlers are attached only after the rejected request, so the lists record just the
        // loads that follow.
        LullAbySceneManager.OnSceneLoaded += scene => loaded.Add(scene.name);
        LullAbySceneManager.OnPlaySceneLoaded += name => played.Add(name);

        LullAbySceneManager.LoadLevelByName("Level 2");
        Engine.Frame();
        // A load by name first switches to the Loader scene and then loads the target
        // asynchronously.
        Assert.Equal("Loader", ActiveScene);
        Engine.Frame(2);
        float progress = LullAbySceneManager.GetAsyncLoadProgress();
        // Two frames in, the load is under way but not finished, with progress between 0.1 and
        // 0.9.
        Assert.InRange(progress, 0.1f, 0.9f);
        WaitFor("Level 2");
        Assert.Equal(4, LullAbySceneManager.CurrentSceneID);
        // OnSceneLoaded fires for every scene including the Loader, while OnPlaySceneLoaded fires
        // only for the level and passes its name.
        Assert.Equal(new[] { "Loader", "Level 2" }, loaded);
        Assert.Equal(new[] { "Level 2" }, played);

        Engine.Advance(1f);
        LullAbySceneManager.LoadNextLevel();
        WaitFor("Level 3");
        Engine.Advance(1f);
        Assert.Equal(5, LullAbySceneManager.CurrentSceneID);
        // Level 3 (id 5) still has a next level, unlike Level 7 (id 9) in a later test.
        Assert.True(LullAbySceneManager.IsNextAvailible());

        LullAbySceneManager.ReloadCurrentLevel();
        Engine.Frame();
        // A reload skips the Loader and completes in one frame; the count of 2 includes the
        // earlier load.
        Assert.Equal(2, Loads("Level 3"));
        Assert.Equal("Level 3", ActiveScene);
        Engine.Advance(1f);

        LullAbySceneManager.LoadMainMenu();
        Engine.Frame();
        Assert.Equal("Loader", ActiveScene);
        WaitFor("Main Menu");
        // The main menu also goes through the Loader and sets the id to -1; it is not a play
        // scene, so the played list does not grow.
        Assert.Equal(-1, LullAbySceneManager.CurrentSceneID);
        Assert.Equal(new[] { "Level 2", "Level 3" }, played);
    }

    [Fact]
    public void MenusFinalAndFirstSceneLoadAtTheEndOfTheFrame()
    {
        Load("FirstScene");
        var direct = new (System.Action load, string scene)[]
        {
            (LullAbySceneManager.LoadLevelMenu, "Level Load Menu"),
            (LullAbySceneManager.LoadMainMenuSync, "Main Menu"),
            (LullAbySceneManager.LoadFinalScene, "Intro7.1"),
            (LullAbySceneManager.LoadFirstScene, "FirstScene"),
        };
        foreach (var (load, scene) in direct)
        {
            load();
            Engine.Frame();
            Assert.Equal(scene, ActiveScene);
        }
        // No Loader load confirms that none of the four went through the asynchronous path.
        Assert.Equal(0, Loads("Loader"));
        // FirstScene again keeps the first scene manager and progress, not a second copy, and
        // the manager still follows the loads.
        Assert.Single(Object.FindObjectsOfType<LullAbySceneManager>());
        Assert.Single(Object.FindObjectsOfType<ProgressManager>());
        Load("Level 2");
        // Loading Level 2 after the second FirstScene still updates the surviving manager's id to
        // 4.
        Assert.Equal(4, LullAbySceneManager.CurrentSceneID);
    }

    [Fact]
    public void TheLastLevelHasNoNextAndNothingPastTheListIsUnlocked()
    {
        Load("FirstScene");
        Load("Level 7");
        Assert.Equal(9, LullAbySceneManager.CurrentSceneID);
        // Id 9 is the last entry in the scene list, so LoadNextLevel does nothing: there is no
        // Loader load, and the same scene is active three frames later.
        Assert.False(LullAbySceneManager.IsNextAvailible());
        LullAbySceneManager.LoadNextLevel();
        Engine.Frame(3);
        Assert.Equal("Level 7", ActiveScene);
        Assert.Equal(0, Loads("Loader"));

        // What the last level's finish asks for: the id after it, past the scene list.
        Progress.UnlockLevel(10);
        Assert.False(Progress.IsOpen(10));
        // Id 10 stays closed and the last opened level stays Level 1 (id 3), so an unlock past the
        // list neither opens anything nor counts as the last opened.
        Assert.Equal(3, Progress.GetLastOpenedLevel().id);
    }

    [Fact]
    public void ANewLoadReleasesAPreloadThatIsStillHeld()
    {
        Load("FirstScene");
        LullAbySceneManager.LoadMainMenu();
        // The Main Menu preload reaches its hold point; before the loader starts it, a level is asked for.
        for (int i = 0; i < 20 && !(LullAbySceneManager.GetAsyncLoadProgress() >= 1f); i++)
        {
            Engine.Frame();
        }
        Assert.Equal("Loader", ActiveScene);
        LullAbySceneManager.LoadLevelByID(4);
        WaitFor("Level 2");
        // The second request passes through the Loader again, which gives two Loader loads.
        Assert.Equal(2, Loads("Loader"));
        // Sixty more frames show that the held Main Menu never activates: only one scene stays
        // loaded, and progress resets to 0.
        Engine.Frame(60);
        Assert.Equal("Level 2", ActiveScene);
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.sceneCount);
        Assert.Equal(0f, LullAbySceneManager.GetAsyncLoadProgress());
    }

    [Fact]
    public void TheLevelMenuShowsProgressOpensALevelAndGoesBack()
    {
        Load("FirstScene");
        Progress.UnlockLevel(4);
        // Records a best for id 3 that the star check below reads as a rating of 2.
        Progress.UpdateLevelBest(3, true, true, 3, 4, 1, 2);
        Load("Level Load Menu");
        Engine.Frame();

        Transform grid = GameObject.Find("Grid").transform;
        // Seven levels in rows of at most five: one full row of 5 and a row of 2.
        Assert.Equal(new[] { 5, 2 }, grid.Cast<Transform>().Select(row => row.childCount));
        var elements = grid.Cast<Transform>().SelectMany(row => row.Cast<Transform>()).ToList();
        // Only open levels show their number; locked ones are blank, have a disabled button, and
        // show the lock.
        Assert.Equal(new[] { "1", "2", "", "", "", "", "" }, elements.Select(e => e.Find("Number").GetComponent<Text>().text));
        Assert.Equal(new[] { true, true, false, false, false, false, false }, elements.Select(e => e.GetComponent<Button>().enabled));
        Assert.Equal(new[] { false, false, true, true, true, true, true }, elements.Select(e => e.Find("Lock").gameObject.activeSelf));
        // Level 1 rated 2: two filled stars; Level 2 unrated: empty stars; locked: none.
        bool[] Filled(Transform e) => Enumerable.Range(1, 3).Select(i => e.Find("Star " + i).gameObject.activeSelf && e.Find("Star " + i).Find("Fill").gameObject.activeSelf).ToArray();
        Assert.Equal(new[] { true, true, false }, Filled(elements[0]));
        Assert.Equal(new[] { false, false, false }, Filled(elements[1]));
        Assert.True(elements[1].Find("Star 1").gameObject.activeSelf);
        Assert.False(elements[2].Find("Star 1").gameObject.activeSelf);

        // Pressing the second element opens Level 2, matching its position in the grid.
        elements[1].GetComponent<LevelGridElementUI>().OnElementPressed();
        WaitFor("Level 2");
    }

    [Fact]
    public void TheBackKeyLeavesTheLevelMenuForTheMainMenu()
    {
        Load("FirstScene");
        Load("Level Load Menu");
        // Escape is the key Unity reports for the Android back button; the menu goes straight to
        // Main Menu on the next frame, with no Loader.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.Equal("Main Menu", ActiveScene);
        Assert.Equal(0, Loads("Loader"));
    }

    [Fact]
    public void TheLayoutGridListsEveryLevelInOneGroup()
    {
        Load("FirstScene");
        Progress.UnlockLevel(5);
        Load("Level Load Menu");
        // Borrows the element prefab from the level menu's grid, so the layout builds the same
        // kind of elements.
        var prefab = Field<GameObject>(Find<LevelGridUI>(), "gridElement");
        var grid = new GameObject("Layout");
        var layout = grid.AddComponent<LevelGridLayoutUI>();
        // Fields are set before the next frame runs, so the component sees them when it builds;
        // the grid object is also the parent it fills.
        Engine.SetField(layout, "sceneDataList", Resources.Load<SceneManagerData>("Scenes"));
        Engine.SetField(layout, "gridElement", prefab);
        Engine.SetField(layout, "grid", grid);
        Engine.Frame();
        var numbers = grid.transform.Cast<Transform>().Select(e => e.Find("Number").GetComponent<Text>().text);
        // All seven elements sit directly under one parent, and ids up to 5 (Level 3) are
        // numbered, unlike the two-row grid above.
        Assert.Equal(new[] { "1", "2", "3", "", "", "", "" }, numbers);
    }

    [Fact]
    public void ProgressOpensTheFirstLevelThenKeepsFinishesAcrossLaunches()
    {
        Load("FirstScene");
        // A fresh save opens only id 3 (Level 1) among ids 0 to 10.
        Assert.Equal(new[] { 3 }, Enumerable.Range(0, 11).Where(Progress.IsOpen));

        FinishLevel2(3);
        // Finishing Level 2 opens Level 3 (id 5).
        Assert.True(Progress.IsOpen(5));
        Assert.Equal(1, Progress.GetAttempts(4));
        Assert.Equal(3, Progress.GetCurrencyAmount(4));
        // Full lives and three of the four snowflakes.
        Assert.Equal(2, Progress.GetRating(4));

        FinishLevel2(1);
        // A second finish with fewer snowflakes adds an attempt but keeps the best currency of 3.
        Assert.Equal(2, Progress.GetAttempts(4));
        Assert.Equal(3, Progress.GetCurrencyAmount(4));

        Launch();
        Load("FirstScene");
        // Everything survives a relaunch: ids 3 to 5 stay open, and Level 3 remains the last
        // opened.
        Assert.Equal(new[] { 3, 4, 5 }, Enumerable.Range(0, 11).Where(Progress.IsOpen));
        Assert.Equal(2, Progress.GetAttempts(4));
        Assert.Equal(3, Progress.GetCurrencyAmount(4));
        Assert.Equal(5, Progress.GetLastOpenedLevel().id);
    }

    [Fact]
    public void TheIntroShowsItsFramesInTurnATapSkipsAndTheOverlayStartsTheLevel()
    {
        Load("FirstScene");
        // Id 3 is Level 1, whose load plays Intro 1 first while the current id reads -1.
        LullAbySceneManager.LoadLevelByID(3);
        WaitFor("Intro 1");
        var comic = Find<CartoonImagesSwitcher>();
        GameObject frame1 = GameObject.Find("Frame 1"), text1 = GameObject.Find("Frame 1 Text");
        Engine.Frame();
        Assert.Null(GameObject.Find("Frame 2"));
        // Frames appear one at a time, and the first frame's text fades in over about half a
        // second.
        Assert.InRange(text1.GetComponent<CanvasGroup>().alpha, 0f, 0.5f);
        Engine.Advance(0.5f);
        Assert.Equal(1f, frame1.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, text1.GetComponent<CanvasGroup>().alpha);
        // The particle cap grows with each frame shown: 50 on the first frame and 100 on the
        // second.
        Assert.Equal(50, Find<ParticleSystem>().main.maxParticles);

        // A tap hides the current frame and its text and brings the next one to full visibility
        // within half a second.
        comic.OnScreenTap();
        Engine.Advance(0.5f);
        Assert.False(frame1.activeSelf);
        Assert.False(text1.activeSelf);
        Assert.Equal(1f, GameObject.Find("Frame 2").GetComponent<CanvasGroup>().alpha);
        Assert.True(GameObject.Find("Frame 2 Text").activeSelf);
        Assert.Equal(100, Find<ParticleSystem>().main.maxParticles);
        Assert.Equal("Intro 1", ActiveScene);
        Assert.Equal(-1, LullAbySceneManager.CurrentSceneID);

        // The last frame's time runs out; the preloaded level starts under the overlay.
        Engine.Advance(1.4f);
        Assert.Equal("Intro 1", ActiveScene);
        WaitFor("Level 1");
        // Held before the level starts so it can be checked as destroyed later; Unity's overloaded
        // == reports a destroyed object as equal to null, which Assert.Null's reference check
        // would not.
        var overlay = _TestTextures1.singleton;
        var camera = GameObject.Find("Comic Camera");
        // Under the overlay, the comic camera runs its ripple with its audio listener off, and the
        // level has not yet begun.
        Assert.True(camera.GetComponent<RippleEffect>().enabled);
        Assert.False(camera.GetComponent<AudioListener>().enabled);
        Assert.False(LevelManager.singleton.IsLevelStart);
        Engine.Advance(0.5f);
        // The comic canvas fades out, and the level starts only after the fade, between 0.5 and
        // 1.1 s after Level 1 becomes active.
        Assert.InRange(GameObject.Find("Comic Canvas").GetComponent<CanvasGroup>().alpha, 0.3f, 0.7f);
        Assert.False(LevelManager.singleton.IsLevelStart);
        Engine.Advance(0.6f);
        Assert.True(LevelManager.singleton.IsLevelStart);
        Assert.True(overlay == null);
        Assert.Null(GameObject.Find("Comic Canvas"));
    }

    [Fact]
    public void LeavingTheIntroForAMenuRemovesTheOverlay()
    {
        Load("FirstScene");
        LullAbySceneManager.LoadLevelByID(3);
        WaitFor("Intro 1");
        Assert.NotNull(_TestTextures1.singleton);
        // Leaving directly for a menu removes the overlay and its comic camera in the same frame.
        LullAbySceneManager.LoadLevelMenu();
        Engine.Frame();
        Assert.Equal("Level Load Menu", ActiveScene);
        Assert.Null(_TestTextures1.singleton);
        Assert.Null(GameObject.Find("Comic Camera"));
    }

    [Fact]
    public void ThePlaySceneIsLoadedAdditivelyOnlyOnce()
    {
        Engine.RegisterScene("Host", () => new GameObject("Additive").AddComponent<_TestAdditive>());
        // The play scene registered under the shared name holds a single root object.
        Engine.RegisterScene(GlobalParams.LEVELS_PLAY, () => new GameObject("Play Root"));
        Load("Host");
        Engine.Frame();
        // One frame is enough for the additive load: two scenes are loaded, and the play scene is
        // one of them.
        Assert.Equal(2, UnityEngine.SceneManagement.SceneManager.sceneCount);
        Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName(GlobalParams.LEVELS_PLAY).isLoaded);
        new GameObject("Second").AddComponent<_TestAdditive>();
        Engine.Frame();
        // The second component finds the play scene already loaded and does not load it again, and
        // Host stays the active scene.
        Assert.Equal(1, Engine.Printed.Count(line => line == "Scene loaded: Play (additive)"));
        Assert.Equal("Host", ActiveScene);
    }
}
