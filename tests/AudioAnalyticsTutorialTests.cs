using System;
using System.Collections.Generic;
using System.Linq;
using BayatGames.SaveGameFree;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static ExampleScenes;

public class AudioAnalyticsTutorialTests : GameTest
{
    private static float Volume(string name)
    {
        Assert.True(Field<AudioMixer>(Find<AudioMixerController>(), "audioMixer").GetFloat(name, out float value));
        return value;
    }

    [Fact]
    public void TheMusicAndEffectsSwitchesSetTheMixerAndAreRememberedAcrossARestart()
    {
        Load("Main Menu");
        var events = new List<string>();
        var audio = Find<AudioMixerController>();
        audio.OnMusicStateChanged += on => events.Add("music " + on);
        audio.OnSFXStateChanged += on => events.Add("sfx " + on);
        Engine.Frame();
        Assert.Equal((-18f, 0f), (Volume("musicVol"), Volume("sfxVol"))); // a missing key counts as on

        audio.OnMuteMusicPressed();
        Assert.Equal((-80f, 0f), (Volume("musicVol"), Volume("sfxVol")));
        audio.OnMuteSFXPressed();
        audio.OnMuteSFXPressed();
        audio.OnMuteSFXPressed();
        // The first frame raises both events with the starting state; after that, each press
        // raises its event with the new state.
        Assert.Equal(new[] { "music True", "sfx True", "music False", "sfx False", "sfx True", "sfx False" }, events);

        Launch();
        Load("Main Menu");
        Engine.Frame();
        // Both muted states survive a restart; sfx is muted after its odd number of presses.
        Assert.Equal((-80f, -80f), (Volume("musicVol"), Volume("sfxVol")));
        Find<AudioMixerController>().OnMuteMusicPressed();
        Assert.Equal(-18f, Volume("musicVol"));
    }

    [Fact]
    public void TheLevelPlaysItsAmbientLoopAndAnEffectOnEachGameEvent()
    {
        Load("FirstScene");
        LullAbySceneManager.LoadLevelByID(4);
        Engine.Advance(1.5f);
        var sounds = Find<AudioMatchController>();
        var ambient = Field<AudioSource>(sounds, "ambientSource");
        var effects = Field<AudioSource>(sounds, "shortEffectsAudioSource");
        var selection = Field<AudioSource>(sounds, "shortEffectsAudioSource2");
        var aby = LevelManager.singleton.PlayerGO.GetComponent<UnityStandardAssets._2D.PlatformerCharacter2D>();
        Assert.True(ambient.isPlaying && ambient.loop && ambient.clip.name == "wind loop");
        Assert.Equal(new[] { "checkpoint" }, effects.PlayedOneShots.Select(c => c.name)); // the start point

        TapSlot(1);
        Assert.True(selection.isPlaying && selection.clip.name == "select" && !selection.loop);
        Assert.InRange(selection.pitch, 0.7f, 1.5f);
        TapSlot(1);
        CrossPlatformInputManager.SetButtonDown("Jump");
        Engine.Frame();
        CrossPlatformInputManager.SetButtonUp("Jump");
        Engine.Frame();
        Until(() => aby.m_Grounded);
        // Collect sounds are dropped from the list, since snowflakes along the way may be picked
        // up.
        Assert.Equal(new[] { "checkpoint", "jump", "step" }, effects.PlayedOneShots.Select(c => c.name).Where(name => name != "collect"));

        // Each piece scrolls toward Aby and makes its own effect play when reached.
        Piece("Follower", 1f).AddComponent<FollowerEffectMover>();
        Set(Find<FollowerEffectMover>(), ("anim", Make("Zafira").AddComponent<Animation>()));
        Piece("Ice", -1f).AddComponent<IcePlatfroms>();
        // Each death waits for a respawn; InterruptDelayedRespawn skips that wait so the run goes
        // on.
        Until(() => LevelManager.singleton.LevelState == LevelManager.LevelStates.WaitingAfterRespawn);
        LevelManager.singleton.InterruptDelayedRespawn();
        Piece("Spikes", 2f).AddComponent<KillZone>();
        Until(() => LevelManager.singleton.LevelState == LevelManager.LevelStates.WaitingAfterRespawn);
        LevelManager.singleton.InterruptDelayedRespawn();
        // Moving the finish next to Aby ends the level.
        GameObject.Find("Finish").transform.position = new Vector3(2f, 1f);
        Until(() => GameObject.Find("Win Panel") != null);
        var rating = Field<Animator>(Find<RatingUI>(), "animatorUI");
        foreach (string step in new[] { "Fill First slot", "Fill Second Slot", "Fill Third Slot" })
        {
            rating.Play(step); // as the rating animation moves on
            Engine.Frame();
        }
        Assert.Subset(effects.PlayedOneShots.Select(c => c.name).ToHashSet(),
            new HashSet<string> { "tornado", "whee", "slide", "collect", "die wind", "die obstacle", "finish", "star" });
        // One star for each rating slot filled.
        Assert.Equal(3, effects.PlayedOneShots.Count(c => c.name == "star"));
        Assert.True(effects.PlayedOneShots.Count(c => c.name == "step") >= 2);
    }

    [Fact]
    public void EachLandingClipCanPlay()
    {
        Load("Level 2");
        Engine.Advance(0.6f);
        var sounds = Find<AudioMatchController>();
        // Two landing clips; both must turn up among the one-shots over the eight landings below.
        Set(sounds, ("walkClip", new List<AudioClip> { new AudioClip("step"), new AudioClip("hop") }));
        var aby = LevelManager.singleton.PlayerGO.GetComponent<UnityStandardAssets._2D.PlatformerCharacter2D>();
        for (int i = 0; i < 8; i++)
        {
            TapSlot(1);
            Until(() => aby.m_Grounded);
            aby.CrispJump();
            Engine.Advance(0.3f);
        }
        var landings = Field<AudioSource>(sounds, "shortEffectsAudioSource").PlayedOneShots.Select(c => c.name);
        Assert.Contains("step", landings);
        Assert.Contains("hop", landings);
    }

    [Fact]
    public void AnalyticsFollowEachLoadedLevelAndSendItsEventsWithTheSceneName()
    {
        Load("FirstScene");
        Load("Level 1");
        Engine.Advance(0.6f);
        Assert.True(Printed("Respawn Reached {Scene Name=Level 1, Respawn Name=Start Point}"));
        Assert.True(Printed("LevelStart {Name=Level 1}"));
        Assert.True(Printed("Tutorial {step=0}"));
        TapSlot(1);
        // Dies again after each respawn until the level is lost.
        for (int i = 0; i < 4; i++)
        {
            Until(() => LevelManager.singleton.IsPaused);
            Engine.Advance(0.3f);
            LevelManager.singleton.InterruptDelayedRespawn();
        }
        Assert.True(Printed("LevelLost {Name=Level 1}"));

        Find<GameUI>().LoadMenu();
        Engine.Advance(1.5f);
        LullAbySceneManager.LoadLevelByID(4);
        Engine.Advance(1.5f);
        GameObject.Find("Finish").transform.position = new Vector3(2f, 1f);
        Until(() => GameObject.Find("Win Panel") != null);
        Assert.True(Printed("LevelStart {Name=Level 2}") && Printed("LevelFinished {Name=Level 2}"));
        Assert.Equal(2, Engine.Printed.Count(line => line.Contains("LevelStart"))); // one a level
        Assert.Equal(1, Engine.Printed.Count(line => line.Contains("event Tutorial")));
    }

    [Fact]
    public void TutorialStepsShowOneAtATimeInTheTutorialStateUntilPlatformsAreTapped()
    {
        Load("Level 1");
        var tutorial = Find<TutorialLevelController>();
        var steps = Field<List<GameObject>>(tutorial, "steps");
        // A second step, so that moving from one step to the next can be seen.
        steps.Add(MakeUI("Tap Another", tutorial.transform));
        var shown = new List<int>();
        tutorial.OnStepEnabled += shown.Add;
        Engine.Advance(1f);
        Assert.Equal(new[] { true, false }, steps.Select(step => step.activeSelf));
        Assert.Equal(new[] { 0 }, shown);
        var level = LevelManager.singleton;
        // The tutorial holds the game: world idle and time scale 0.
        Assert.Equal((LevelManager.LevelStates.Tutorial, true, 0f), (level.LevelState, level.IsWorldIdle, Time.timeScale));
        Engine.Advance(1f);
        Assert.True(steps[0].activeSelf);

        TapSlot(1);
        Assert.Equal(new[] { false, true }, steps.Select(step => step.activeSelf));
        Assert.Equal(new[] { 0, 1 }, shown);
        Assert.Equal(LevelManager.LevelStates.Tutorial, level.LevelState);
        TapSlot(2);
        Assert.False(steps[1].activeSelf);
        // Tapping on the last step ends the tutorial and gives back time scale 1.
        Assert.Equal((LevelManager.LevelStates.Normal, false, 1f), (level.LevelState, level.IsWorldIdle, Time.timeScale));
    }

    [Fact]
    public void TheLosePanelHintShowsOnItsFirstThreeOpeningsAcrossRestarts()
    {
        // Opens and closes the lose menu; returns the hint if it showed while open.
        GameObject Open()
        {
            Find<GameUI>().OpenLoseMenu();
            var hint = GameObject.Find("Lose Hint");
            Find<GameUI>().CloseLoseMenu();
            return hint;
        }
        Load("Level 2");
        Engine.Frame();
        Assert.NotNull(Open());
        Assert.NotNull(Open());
        // The count of openings is saved, which is what carries it across a restart.
        Assert.Equal(2, SaveGame.Load<int>(GlobalParams.SAVE_PARAMS_LOSEPANELUITUTORIAL_COUNT, 0));

        Launch();
        Load("Level 3");
        Engine.Frame();
        Assert.NotNull(Open());
        Assert.NotNull(Open()); // hidden only from the next load on
        Load("Level 3");
        Engine.Frame();
        // From the load after the count passes three, the hint stays hidden, restart or not.
        Assert.Null(Open());
        Launch();
        Load("Level 2");
        Engine.Frame();
        Assert.Null(Open());
    }

    /// <summary>
    /// Ice is a thin 4 by 0.1 surface at the ground's top (y -0.45); any other piece is a 0.5 by 1
    /// box standing on the ground (y 0.05).
    /// </summary>
    private static GameObject Piece(string name, float x)
    {
        var piece = Make(name, null, new Vector3(x, -0.45f + (name == "Ice" ? 0 : 0.5f)));
        Box(piece, name == "Ice" ? 4f : 0.5f, name == "Ice" ? 0.1f : 1f, true);
        piece.AddComponent<MovableObject>();
        return piece;
    }
}
