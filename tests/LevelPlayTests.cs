/*
 * Drives Level 2 (and Level 7 once) frame by frame through the test engine, then checks what a
 * player sees: per-height platform queues and their slots, placement in front of the character,
 * world and background scrolling, jumping and animation, lives and respawn, the win, lose and
 * pause menus, and two helpers called directly. The static properties re-read
 * LevelManager.singleton on every access, so they follow whichever scene is loaded and are only
 * meaningful after a load. Several values come from non-public members looked up by name strings
 * such as "curLifes". Most tests call Load and then step a few frames so initial placement has run
 * before the first assert. Play instead goes through FirstScene and the scene loader, which the
 * tests reading CurrentSceneID or saved progress rely on.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets._2D;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Playing a level of the example ("Level 2": no intro, no tutorial).</summary>
public class LevelPlayTests : GameTest
{
    /// <summary>
    /// Each of these is evaluated on use, never cached, so after RestartLevel or a new level load
    /// they point at the new scene's objects rather than destroyed ones.
    /// </summary>
    private static LevelManager Level => LevelManager.singleton;
    private static PlatformSet Set => Level.platformSet;
    private static GameObject Aby => Level.PlayerGO;
    private static PlatformerCharacter2D Character => Aby.GetComponent<PlatformerCharacter2D>();
    /// <summary>
    /// The head is the front of a height's queue and the platform that height's slot shows; Peek
    /// leaves it queued. GetList gives null for a height that was never filled, so Head throws
    /// there.
    /// </summary>
    private static GameObject Head(int height) => Set.GetList(height).Peek();
    /// <summary>
    /// Holds the last animation name played; the tests compare it with Idle, Run, Jump, Fall, Slip
    /// and Glue.
    /// </summary>
    private static string Animation => Field<DragonBones.Animation>(Find<BoneAnimation>(), "dragonAnimation").lastAnimationName;
    /// <summary>
    /// Level 2 starts with 3, as the restart test shows, and each death without god mode takes one.
    /// </summary>
    private static int Lives => Field<int>(Find<LifeController>(), "curLifes");

    /// <summary>The level as a player reaches it: the first scene, then the level through the loader.</summary>
    private static void Play(string level)
    {
        // Unlike Load, this path ends with the loader's current scene set to the level, so its ID
        // and progress entries can be read afterwards.
        Load("FirstScene");
        LullAbySceneManager.LoadLevelByName(level);
        // One second lets the level finish loading; the level must still be in LevelStart, so the
        // run has not begun.
        Engine.Advance(1f);
        Assert.Equal(level, ActiveScene);
        Assert.True(Level.IsLevelStart);
    }


    private static void Kill()
    {
        // The 0.3 s covers the delay between the kill zone firing and the life being taken,
        // measured at about 0.25 s in the respawn test.
        Aby.transform.position = GameObject.Find("Kill Zone").transform.position;
        Engine.Advance(0.3f);
    }

    private static void PressJumpButton()
    {
        // Down and up each get their own frame, so the button reads as pressed for exactly one
        // frame and is released before the caller's next step.
        var button = Find<LullAbyButtonHandler>();
        button.SetDownState();
        Engine.Frame();
        button.SetUpState();
        Engine.Frame();
    }

    [Fact]
    public void EveryRowFillsItsQueueAndEachSlotShowsItsHead()
    {
        // Three frames let every queue fill and every slot place its head before checking.
        Load("Level 2");
        Engine.Frame(3);

        var slots = Find<ElementSetPlacerUI>();
        Assert.True(slots.isInited);
        Assert.Equal(new Vector3(4.5f, -0.75f, 0f), Level.startPosition);
        // One full queue of platformSetSize for each of the three heights, and no other Platform
        // in the scene.
        Assert.Equal(3 * Level.platformSetSize, Object.FindObjectsOfType<Platform>().Length);
        for (int height = 1; height <= 3; height++)
        {
            Assert.Null(GameObject.Find("Row " + height));
            Assert.Equal(Level.platformSetSize, Set.GetListCount(height));
            Assert.All(Set.GetList(height), p => Assert.Equal(height, p.GetComponent<Platform>().height));
            // Only the head sits at its slot's place position; every platform behind it waits at
            // one shared parking position.
            Assert.Equal(slots.GetPlacePosition(height, Head(height)), Head(height).transform.position);
            Assert.All(Set.GetList(height).Skip(1), p => Assert.Equal(new Vector3(200, 200, -100), p.transform.position));
        }
        // Height 1's head shows at (100, 82, -1), a UI-space position, not a world one.
        Assert.Equal(new Vector3(100f, 82f, -1f), Head(1).transform.position);
    }

    [Fact]
    public void ATappedPlatformGoesInFrontOfTheCharacterAndComesBackToItsQueue()
    {
        // A tap draws the head of height 1 out of its queue and sets it at the current placement
        // point, the level's start position.
        Load("Level 2");
        Engine.Frame(3);
        var checker = Find<PlacementOccupationChecker>().transform;
        var sparks = Field<ParticleSystem>(Find<PlatformSlectionEffect>(), "particle");

        GameObject first = Head(1);
        Engine.Tap(first);
        Assert.Equal(new Vector3(4.5f, -0.75f, 0f), first.transform.position);
        Assert.True(first.GetComponent<Platform>().isMoving);
        Assert.False(first.GetComponent<Platform>().IsSelectable);
        // The checker moves to the next placement point: 4.5 + 3 = 7.5, so each placed platform
        // advances placement by 3 in x.
        Assert.Equal(7.5f, checker.position.x);
        Assert.True(sparks.isPlaying);
        // The new head is parked at first and reaches its slot position within 0.15 s.
        Assert.Equal(new Vector3(200, 200, -100), Head(1).transform.position);
        Engine.Advance(0.15f);
        Assert.Equal(Find<ElementSetPlacerUI>().GetPlacePosition(1, Head(1)), Head(1).transform.position);

        // TapSlot returns the placed platform: second at x 7.5, third at 10.5, the last row-1 tap
        // at 13.5, then height 3 at 16.5, which also sits 3 higher than height 1.
        Assert.Equal(new Vector3(7.5f, -0.75f, 0f), TapSlot(1).transform.position);
        TapSlot(1);
        Transform last = TapSlot(1).transform, top = TapSlot(3).transform;
        Assert.Equal(last.position + new Vector3(3f, 3f, 0f), top.position);
        // Four platforms left row 1 (the first Engine.Tap and three TapSlot(1) calls); the height
        // 3 tap draws on its own queue.
        Assert.Equal(Level.platformSetSize - 4, Set.GetListCount(1));

        // The run scrolls the first platform to the reuser, which queues it again at its height.
        Engine.Advance(5.8f);
        // Re-queued platforms are reset as well: no longer moving and selectable again.
        Assert.Equal(LevelManager.LevelStates.Normal, Level.LevelState);
        Assert.Contains(first, Set.GetList(1));
        Assert.False(first.GetComponent<Platform>().isMoving);
        Assert.True(first.GetComponent<Platform>().IsSelectable);
    }

    [Fact]
    public void TheCheckerBlocksTheSlotForAnObstacleOrThePlayerAndUnblocksOnAPlatform()
    {
        // Any object tagged deadly in the checker's area blocks every slot; the box size is
        // arbitrary.
        Load("Level 2");
        Engine.Frame(3);
        var checker = Find<PlacementOccupationChecker>().transform;
        var spikes = new GameObject("Spikes") { tag = GlobalParams.TAG_DEADLY };
        ExampleScenes.Box(spikes, 1f, 1f, true);
        spikes.transform.position = checker.position;
        // Two frames pass before checking so the checker can react to the overlap.
        Engine.Frame(2);

        Platform blocked = Head(1).GetComponent<Platform>();
        Assert.False(blocked.IsSelectable);
        Assert.Equal(Color.red, Field<SpriteRenderer>(blocked, "backgrSprite").color);
        // While blocked, tapping the head does nothing: the queue keeps its full count.
        Engine.Tap(blocked.gameObject);
        Assert.Equal(Level.platformSetSize, Set.GetListCount(1));

        // A platform met in the slot (e.g. one the level designer left in the world) unblocks
        // the slots and moves the placement on by its width.
        var piece = new GameObject("Piece") { tag = GlobalParams.TAG_PLATFORMS };
        // The collider is 1 wide, but the sliced sprite is 2 wide.
        ExampleScenes.Box(piece, 1f, 0.5f, false);
        ExampleScenes.AddSprite(piece, 2f, 0.5f).drawMode = SpriteDrawMode.Sliced;
        piece.GetComponent<SpriteRenderer>().size = new Vector2(2f, 0.5f);
        piece.transform.position = checker.position;
        Engine.Frame(2);
        Assert.True(blocked.IsSelectable);
        Assert.Equal(Color.green, Field<SpriteRenderer>(blocked, "backgrSprite").color);
        // The placement starts at the start position x of 4.5, and the 2-wide sliced sprite, not
        // the 1-wide collider, sets the step: 4.5 + 2 = 6.5.
        Assert.Equal(6.5f, checker.position.x);

        // A player checker blocks its own height when the player enters it.
        var playerChecker = new GameObject("Player Checker");
        // Kept inactive while the component is added and configured, so Unity delays Awake and
        // OnEnable until the fields are set.
        playerChecker.SetActive(false);
        ExampleScenes.Box(playerChecker, 1f, 1f, true);
        ExampleScenes.Add<PlacementOccupationChecker>(playerChecker, ("height", 2), ("isPlayerChecker", true), ("platformExemplair", Head(1)));
        playerChecker.SetActive(true);
        Engine.Frame(2);
        // Only height 2, the checker's own height, is blocked; height 3 stays selectable.
        Assert.False(Head(2).GetComponent<Platform>().IsSelectable);
        Assert.True(Head(3).GetComponent<Platform>().IsSelectable);
    }

    [Fact]
    public void TheWorldScrollsWhileTheRunGoesAndTheBackgroundTilesEndlessly()
    {
        // The 0.6 s passes the level start so the world is already scrolling.
        Load("Level 2");
        Engine.Advance(0.6f);
        Transform finish = GameObject.Find("Finish").transform;
        Transform background = Find<Parallax>().backgrounds[0];
        Transform twin = background.GetComponent<BackgrReturner>().secondSpriteGO.transform;
        // The gap between the background and its twin stays the same after scrolling; only the
        // pair's position changes.
        float width = 19.2f - 0.175f;
        Assert.Equal(width, twin.position.x - background.position.x, 3);
        Assert.Equal(-0.75f, Find<Parallax>().speed, 3);

        float finishX = finish.position.x, backgroundX = background.position.x;
        Engine.Advance(1f);
        // At the default level speed the finish moves 2.5 per second, while this background layer
        // moves 1.5.
        Assert.Equal(finishX - 2.5f, finish.position.x, 1);
        Assert.Equal(backgroundX - 1.5f, background.position.x, 1);
        Assert.Equal(width, twin.position.x - background.position.x, 3);

        Find<GameUI>().OpenPauseMenu();
        finishX = finish.position.x;
        Engine.Advance(0.5f);
        // While paused the finish does not move at all.
        Assert.Equal(finishX, finish.position.x);
        Find<GameUI>().ResumeGame();

        Level.LevelSpeed = 5f;
        // Parallax speed follows level speed: -0.75 at the default and -1.5 at 5, so the default
        // is half of 5, i.e. 2.5, which matches the finish's 2.5 per second above.
        Assert.Equal(-1.5f, Find<Parallax>().speed, 3);
        finishX = finish.position.x;
        Engine.Advance(0.5f);
        // At speed 5 the finish covers 2.5 in 0.5 s, twice its earlier rate.
        Assert.Equal(finishX - 2.5f, finish.position.x, 1);

        // A narrower layer elsewhere keeps its own wrap point and leaves this one's alone.
        var layer = ExampleScenes.Make("Far Layer", null, new Vector3(5f, 0f, 60f));
        ExampleScenes.AddSprite(layer, 10f, 5f);
        layer.AddComponent<BackgrReturner>();
        // At x -10 this layer stays behind its twin, so the far layer's narrower wrap point is not
        // applied to it.
        background.position = new Vector3(-10f, 0f, 50f);
        Engine.Advance(0.1f);
        Assert.True(background.position.x < twin.position.x);
        // Just past its own sidePositionX, the layer wraps and ends up ahead of its twin.
        background.position = new Vector3(background.GetComponent<BackgrReturner>().sidePositionX + 0.01f, 0f, 50f);
        Engine.Advance(0.1f);
        Assert.True(background.position.x > twin.position.x);
    }

    [Fact]
    public void TheCharacterRunsJumpsOnlyWhenGroundedAndAnimates()
    {
        // The events list records the order of callbacks from the character and from its bone
        // animation, so the sequence checks below also check their relative order.
        Load("Level 2");
        Engine.Frame(3);
        var bones = Find<BoneAnimation>();
        var events = new List<string>();
        Character.OnJumped += () => events.Add("jumped");
        Character.OnGroundedStateChanged += grounded => events.Add(grounded ? "grounded" : "airborne");
        bones.OnJumped += () => events.Add("anim jump");
        bones.OnLanded += () => events.Add("anim landed");
        bones.OnSlipped += () => events.Add("anim slip");
        var puffs = new List<Animator>();
        foreach (bool onJump in new[] { true, false })
        {
            var dust = new GameObject("Dust");
            // Inactive while the component is added, so DustAnimation's Awake and OnEnable see the
            // configured fields.
            dust.SetActive(false);
            // The dust object's own Animator serves as its left leg and is the one whose Puff flag
            // is checked; the right leg is a separate object.
            var legs = new[] { dust.AddComponent<Animator>(), new GameObject("Leg").AddComponent<Animator>() };
            ExampleScenes.Add<DustAnimation>(dust, ("isJump", onJump), ("abyAnimator", bones), ("aby", Character),
                ("leftLegAnimator", legs[0]), ("rightLegAnimator", legs[1]), ("layers", (LayerMask)(1 << ExampleScenes.GroundLayer)));
            dust.SetActive(true);
            puffs.Add(legs[0]);
        }

        Assert.Equal("Idle", Animation);
        // A press before any platform is placed produces no event: the character cannot jump
        // before the run begins.
        Find<MobileInput>().OnJumpButtonPressed();
        Assert.Empty(events);
        for (int i = 0; i < 4; i++)
        {
            TapSlot(1);
        }
        Engine.Advance(0.2f);
        Assert.Equal("Run", Animation);
        // Landing on the first platform raises only the animation's landed event, with no
        // grounded-state event.
        Assert.Equal(new[] { "anim landed" }, events);
        Assert.False(puffs[0].GetBool("Puff"));
        // Clears the landing dust's Puff from this first landing, so the later true comes from the
        // landing after the jump.
        puffs[1].ResetTrigger("Puff");
        events.Clear();

        Find<MobileInput>().OnJumpButtonPressed();
        // Order on a jump: the grounded state turns false, then the animation's jump, then the
        // character's OnJumped.
        Assert.Equal(new[] { "airborne", "anim jump", "jumped" }, events);
        Assert.Equal("Jump", Animation);
        Assert.True(puffs[0].GetBool("Puff"));
        Assert.Equal(new Vector3(0f, -0.5f), puffs[0].transform.position);
        Assert.False(puffs[1].GetBool("Puff"));
        Engine.Advance(0.1f);
        // A press 0.1 s into the air does not jump again; the count of jumped stays 1.
        PressJumpButton();
        Engine.Advance(0.8f);
        Assert.Equal("Fall", Animation);
        Assert.Equal(1, events.Count(e => e == "jumped"));
        Engine.Advance(0.8f);
        Assert.Equal("Run", Animation);
        Assert.True(Character.m_Grounded);
        Assert.Equal(new[] { "airborne", "anim jump", "jumped", "anim landed", "grounded" }, events);
        Assert.True(puffs[1].GetBool("Puff"));
        Assert.Equal(new Vector3(0f, -0.9f), puffs[1].transform.position);

        // With m_CanJump false, even a grounded press is ignored.
        Character.m_CanJump = false;
        PressJumpButton();
        Assert.Equal(1, events.Count(e => e == "jumped"));
        Character.m_CanJump = true;
        PressJumpButton();
        Assert.Equal("Jump", Animation);
        Assert.Equal(2, events.Count(e => e == "jumped"));
        Engine.Advance(1.5f);
        // Slip and glue each switch the animation, and clearing the glue returns it to Run.
        Character.SetSlipState(true);
        Assert.Equal("Slip", Animation);
        Assert.Equal("anim slip", events.Last());
        Character.SetSlipState(false);
        Character.SetGlueState(true);
        Assert.Equal("Glue", Animation);
        Character.SetGlueState(false);
        Assert.Equal("Run", Animation);
    }

    [Fact]
    public void ADeathCostsALifeAndTheCharacterWaitsOnTheRespawnPlatformThenRuns()
    {
        // Five platforms carry the run past the checkpoint before they run out.
        Load("Level 2");
        Engine.Frame(3);
        for (int i = 0; i < 5; i++)
        {
            TapSlot(1);
        }
        var lifePanel = Field<RectTransform>(Find<LifeUI>(), "lifePanel");
        float killedAt = -1f, lostAt = -1f;
        KillZone.OnKilled += obstacle => killedAt = Time.time;
        Find<LifeController>().OnLifeCountChanged += lives => lostAt = Time.time;

        // The run passes the checkpoint, then the platforms run out and Aby falls into the kill zone.
        Engine.Advance(6f);
        Assert.True(GameObject.Find("Checkpoint").GetComponent<Animator>().GetBool("isActivated"));
        Assert.True(Find<RespawnManager>().IsRespawnActivated());
        Assert.False(Find<RespawnManager>().IsStartPoint);
        // Steps one frame at a time so the state is checked the frame it changes; the 12 s cap
        // ends the loop if it never does.
        while (Level.LevelState != LevelManager.LevelStates.WaitingAfterRespawn && Time.time < 12f)
        {
            Engine.Frame();
        }
        Assert.Equal(0.25f, lostAt - killedAt, 1);
        Assert.Equal(2, Lives);
        // The third life icon becomes a spent one and the fourth child is hidden.
        Assert.StartsWith("Spent Life", lifePanel.GetChild(2).name);
        Assert.False(lifePanel.GetChild(3).gameObject.activeSelf);
        Assert.Equal(new Vector3(0f, 1.3f, 0f), Aby.transform.position);

        // The world is back where the checkpoint was met, with a platform under it.
        Engine.Frame(2);
        Transform checkpoint = GameObject.Find("Checkpoint").transform;
        Assert.Equal(checkpoint.GetComponent<RespawnPoint>().metPosition.x, checkpoint.position.x, 3);
        // Single requires exactly one moving platform: the respawn platform set under the
        // checkpoint at the placement height of -0.75.
        Transform respawnPlatform = Object.FindObjectsOfType<Platform>().Single(p => p.isMoving).transform;
        Assert.Equal(new Vector3(checkpoint.position.x, -0.75f, 0f), respawnPlatform.position);

        Engine.Advance(1f);
        // After a second the character has landed on it and idles while the world waits.
        Assert.True(Level.IsWorldIdle);
        Assert.True(Character.m_Grounded);
        Assert.Equal(0f, Aby.transform.position.y, 2);
        Assert.Equal("Idle", Animation);

        // A further 2.1 s ends the wait without input: the run resumes in Normal state.
        Engine.Advance(2.1f);
        Assert.Equal(LevelManager.LevelStates.Normal, Level.LevelState);
        Assert.False(Level.IsWorldIdle);
        Assert.Equal("Run", Animation);
        Engine.Advance(0.5f);
        Assert.True(Character.m_Grounded);
        Assert.Equal(0f, Aby.transform.position.y, 2);
    }

    [Fact]
    public void WithNoLifeLeftTheLoseMenuOpensAndGodModeKeepsTheLives()
    {
        Load("Level 2");
        Engine.Advance(0.6f);
        bool lost = false;
        Level.OnLevelLost += () => lost = true;
        // Each death takes a life (2, 1, 0) and leaves the level waiting; the jump press ends the
        // wait.
        for (int lives = 2; lives >= 0; lives--)
        {
            Kill();
            Assert.Equal(lives, Lives);
            Assert.True(Level.CheckForRespawnWait());
            PressJumpButton();
            Assert.False(Level.IsWorldIdle);
        }
        var controller = Find<LifeController>();
        controller.IsGodMode = true;
        // In god mode a death at zero lives costs nothing and still respawns instead of losing.
        Kill();
        Assert.Equal(0, Lives);
        Assert.Equal(LevelManager.LevelStates.WaitingAfterRespawn, Level.LevelState);
        Assert.False(lost);

        PressJumpButton();
        controller.IsGodMode = false;
        // The level is lost on a death with no life left, not on reaching zero.
        Kill();
        Assert.True(lost);
        Assert.False(controller.TryDecreaseLifeCount());
        Assert.True(Shown("Lose Panel"));
        Assert.True(Level.IsPaused);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void APressOfTheJumpButtonEndsAPendingRespawnWaitAndOnlyThen()
    {
        Load("Level 2");
        // With the start point's collider off, no checkpoint is met, so the respawn has no
        // checkpoint.
        GameObject.Find("Start Point").GetComponent<Collider2D>().enabled = false; // no checkpoint is reached
        Engine.Advance(0.6f);
        // Nothing is pending yet, so there is nothing to interrupt.
        Assert.False(Level.InterruptDelayedRespawn());
        Assert.Equal(LevelManager.LevelStates.Normal, Level.LevelState);

        Kill();
        Assert.True(Level.IsWorldIdle);
        Find<LullAbyButtonHandler>().SetDownState();
        // Holding the button down alone, without a frame, is enough: the check ends the wait and
        // returns false.
        Assert.False(Level.CheckForRespawnWait());
        Assert.False(Level.IsWorldIdle);
        Assert.Equal(LevelManager.LevelStates.Normal, Level.LevelState);
        // The press that ended the wait is not also reported as a jump.
        Assert.False(CrossPlatformInputManager.GetButtonDown("Jump"));
        Assert.False(Level.InterruptDelayedRespawn());
        // Without a checkpoint the character is put back at the origin.
        Assert.Equal(Vector3.zero, Aby.transform.position);
    }

    [Fact]
    public void TheFinishOpensTheWinMenuSavesTheResultAndRatingFollowsItsAnimator()
    {
        Play("Level 2");
        int id = LullAbySceneManager.CurrentSceneID;
        // Moving the finish next to the character makes the run reach it within 0.6 s.
        GameObject.Find("Finish").transform.position = new Vector3(1.5f, 1f);
        Engine.Advance(0.6f);

        Assert.True(Shown("Win Panel"));
        Assert.True(Level.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        var progress = Find<ProgressManager>();
        // Winning opens the next level's ID and records one attempt and a rating of 1 for this
        // one.
        Assert.True(progress.IsOpen(id + 1));
        Assert.Equal(1, progress.GetAttempts(id));
        Assert.Equal(1, progress.GetRating(id));
        Assert.Equal("Level 2", ActiveScene);

        var rating = Find<RatingUI>();
        var animator = Field<Animator>(rating, "animatorUI");
        Text count = Field<Text>(Find<CollectableUI>(), "snowCount");
        Assert.True(animator.GetBool("isStartAnitamtion"));
        Assert.True(animator.GetBool("isLifeGood"));
        // No snowflake has been collected, so the collectable half star is not earned.
        Assert.False(animator.GetBool("isCollectableHalfGood"));
        Assert.Equal(rating.transform, Find<LifeUI>().transform.parent);
        int added = 0;
        rating.OnRatingAdded += () => added++;
        // Each state played by name runs the rating callbacks: the first raises one OnRatingAdded
        // and sets isFirstFilled.
        animator.Play("Fill First slot");
        Engine.Frame(2);
        Assert.Equal(1, added);
        Assert.True(animator.GetBool("isFirstFilled"));
        Assert.NotEqual("50%", count.text);
        animator.Play("Fill Second Slot");
        Engine.Frame();
        Assert.Equal("50%", count.text);
        // Filling the second slot clears the first flag and shows 50%; the third shows 100% and
        // brings the count of rating events to three.
        Assert.True(animator.GetBool("isSecondFilled") && !animator.GetBool("isFirstFilled"));
        animator.Play("Fill Third Slot");
        Engine.Frame();
        Assert.Equal("100%", count.text);
        Assert.Equal(3, added);
        animator.Play("End State");
        Engine.Frame();
        // End State clears the third flag.
        Assert.False(animator.GetBool("isThirdFilled"));

        Find<GameUI>().StartNextLevel();
        Engine.Advance(1f);
        Assert.Equal("Level 3", ActiveScene);
        // Starting the next level restores normal time after the win pause.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AfterTheLastLevelTheFinalSceneLoads()
    {
        // Level 7 is loaded directly after FirstScene, not through Play.
        Load("FirstScene");
        Load("Level 7");
        // A level without snowflakes: the rating shows both of their stars.
        foreach (Snowflake snowflake in Object.FindObjectsOfType<Snowflake>())
        {
            // With every snowflake disabled, both collectable stars count as earned.
            snowflake.gameObject.SetActive(false);
        }
        var animator = Field<Animator>(Find<RatingUI>(), "animatorUI");
        Engine.Advance(0.6f);
        GameObject.Find("Finish").transform.position = new Vector3(1.5f, 1f);
        Engine.Advance(0.6f);
        // After this level, finishing loads the final scene.
        Assert.Equal(GlobalParams.SCENE_FINAL, ActiveScene);
        Assert.True(Find<ProgressManager>().GetAttempts(9) == 1);
        Assert.True(animator.GetBool("isCollectableHalfGood") && animator.GetBool("isCollectableFullGood"));
    }

    [Fact]
    public void TheInGameMenuPausesResumesRestartsAndRates()
    {
        Play("Level 2");
        var ui = Find<GameUI>();
        ui.OpenPauseMenu();
        // Pausing shows the panel, idles the world and stops time; resuming undoes all three.
        Assert.True(Shown("Pause Panel") && Level.IsPaused && Level.IsWorldIdle);
        Assert.Equal(0f, Time.timeScale);
        ui.ResumeGame();
        Assert.False(Shown("Pause Panel") || Level.IsPaused || Level.IsWorldIdle);
        Assert.Equal(1f, Time.timeScale);

        // Going to the background and coming back leaves the game paused with the panel open; a
        // second trip keeps it open.
        Engine.SendToBackground(true);
        Engine.SendToBackground(false);
        Assert.True(Shown("Pause Panel") && Level.IsPaused);
        Engine.SendToBackground(true);
        Assert.True(Shown("Pause Panel"));

        ui.OnRateButtonPressed();
        // The rate button only logs the opened address here, so the printed line is checked.
        Assert.True(Printed("Open URL: " + GlobalParams.URL_MARKET_ANDROID));

        ui.RestartLevel();
        Engine.Advance(0.6f);
        // A restart reloads the scene, so "Scene loaded: Level 2" has now been printed twice, and
        // the level starts over with full lives.
        Assert.Equal(2, Engine.Printed.Count(line => line == "Scene loaded: Level 2"));
        Assert.False(Shown("Pause Panel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Level.IsLevelStart && !Level.IsWorldIdle);
        Assert.Equal(3, Lives);

        Find<GameUI>().LoadMenu();
        Engine.Advance(1f);
        Assert.Equal(GlobalParams.SCENE_MAIN_MENU, ActiveScene);
    }

    [Fact]
    public void TheBackKeyClosesTheTopmostPanel()
    {
        Play("Level 2");
        // Escape toggles the pause panel: the first press opens it and the second closes it.
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.True(Shown("Pause Panel") && Level.IsPaused);
        Engine.PressKey(KeyCode.Escape);
        Engine.Frame();
        Assert.False(Shown("Pause Panel") || Level.IsPaused);

        foreach (string panel in new[] { "Win Panel", "Lose Panel" })
        {
            if (panel == "Win Panel")
            {
                Find<GameUI>().OpenWinMenu();
            }
            else
            {
                Find<GameUI>().OpenLoseMenu();
            }
            // On the win or lose panel, Escape leaves for the main menu and restores normal time;
            // Level 2 is reloaded before the next panel.
            Engine.PressKey(KeyCode.Escape);
            Engine.Advance(1f);
            Assert.Equal(GlobalParams.SCENE_MAIN_MENU, ActiveScene);
            Assert.Equal(1f, Time.timeScale);
            LullAbySceneManager.LoadLevelByName("Level 2");
            Engine.Advance(1f);
        }
    }

    [Fact]
    public void PauseKeepsItsRulesPerLevelState()
    {
        Load("Level 2");
        Engine.Frame();
        // Each row holds a state, whether the world should still be idle after resuming, and the
        // time scale expected after resuming.
        var cases = new[]
        {
            (LevelManager.LevelStates.LevelStart, true, 1f),
            (LevelManager.LevelStates.WaitingAfterRespawn, true, 1f),
            (LevelManager.LevelStates.Tutorial, true, 0f),
            (LevelManager.LevelStates.Normal, false, 1f),
        };
        foreach (var (state, idleAfterResume, timeScaleAfterResume) in cases)
        {
            Level.LevelState = state;
            Level.SetPauseState(true);
            // Pausing acts the same in every state; only resuming differs.
            Assert.True(Level.IsPaused && Level.IsWorldIdle);
            Assert.Equal(0f, Time.timeScale);
            Level.SetPauseState(false);
            Assert.False(Level.IsPaused);
            Assert.Equal(idleAfterResume, Level.IsWorldIdle);
            // Tutorial resumes with time still stopped; LevelStart and WaitingAfterRespawn stay
            // idle; only Normal lets the world run again.
            Assert.Equal(timeScaleAfterResume, Time.timeScale);
        }
    }

    [Fact]
    public void PlatformSetKeepsOneQueuePerHeight()
    {
        // PlatformSet is used here without loading a scene.
        var set = new PlatformSet();
        var changed = new List<int>();
        var removed = new List<int>();
        set.OnPlatformListChanged += changed.Add;
        set.OnPlatformRemoved += removed.Add;
        GameObject NewPlatform(string name)
        {
            var go = new GameObject(name);
            // Inactive, so the Platform component's Awake and Start do not run.
            go.SetActive(false);
            go.AddComponent<Platform>();
            return go;
        }
        GameObject a = NewPlatform("a"), b = NewPlatform("b"), c = NewPlatform("c");

        set.AddElementList(new[] { a, b }, 2);
        set.AddOneElementToList(c, 2);
        // Adding a list of two raises two change events and adding one raises one, each carrying
        // the height.
        Assert.Equal(new[] { 2, 2, 2 }, changed);
        Assert.Equal(2, c.GetComponent<Platform>().height);
        Assert.Equal(3, set.GetListCount(2));
        Assert.Equal(0, set.GetListCount(1));
        // An unfilled height has a count of 0, a null list and nothing to pull.
        Assert.Null(set.GetList(1));
        Assert.Null(set.PullPlatform(1));
        Assert.Same(a, set.GetList(2).Peek());
        // Queues are first in, first out: a comes out before b, and each pull raises
        // OnPlatformRemoved with the height.
        Assert.Same(a, set.PullPlatform(2));
        Assert.Same(b, set.PullPlatform(2));
        Assert.Equal(new[] { 2, 2 }, removed);

        // Adding a to height 3 changes its stored height from 2 to 3.
        set.AddOneElementToList(a, 3);
        Assert.Equal(3, a.GetComponent<Platform>().height);
        set.ClearElementList(2);
        Assert.Equal(0, set.GetListCount(2));
        // Clearing height 2 raises one change event for it.
        Assert.Equal(new[] { 2, 2, 2, 3, 2 }, changed);
        set.AddOneElementToList(b, 2);
        Assert.Same(b, set.GetList(2).Peek());
    }

    [Fact]
    public void APlatformsWidthIsItsSizeOrItsNarrowestSprite()
    {
        var piece = new GameObject("Piece");
        // With no sprite at all the width is positive infinity.
        Assert.Equal(float.PositiveInfinity, PlatformPlacerUI.GetPlatformOffset(piece));
        ExampleScenes.AddSprite(ExampleScenes.Make("Simple", piece.transform), 2.5f, 1f);
        var sliced = ExampleScenes.AddSprite(ExampleScenes.Make("Sliced", piece.transform), 4f, 1f);
        sliced.drawMode = SpriteDrawMode.Sliced;
        sliced.size = new Vector2(1.5f, 1f);
        var ignored = ExampleScenes.Make("Shadow", piece.transform);
        ignored.tag = GlobalParams.TAG_IGNORED_SPRITE;
        ExampleScenes.AddSprite(ignored, 0.5f, 1f);
        // The narrowest sprite wins: the sliced sprite's 1.5 size, not its 4-wide sprite, beats
        // the simple 2.5; the 0.5 sprite tagged as ignored does not count.
        Assert.Equal(1.5f, PlatformPlacerUI.GetPlatformOffset(piece));
        sliced.size = new Vector2(3f, 1f);
        // At a sliced size of 3, the simple sprite's 2.5 is now the narrowest.
        Assert.Equal(2.5f, PlatformPlacerUI.GetPlatformOffset(piece));

        Load("Level 2");
        Engine.Frame(3);
        Platform platform = Head(1).GetComponent<Platform>();
        Field<SpriteRenderer>(platform, "backgrSprite").size = new Vector2(1f, 0.5f);
        Field<SpriteRenderer>(platform, "mainSprite").size = new Vector2(1f, 0.5f);
        // A queued Platform keeps the placement step of 3 even with both of its named sprites
        // shrunk to 1, so its width does not come from these two sprites.
        Assert.Equal(3f, PlatformPlacerUI.GetPlatformOffset(platform.gameObject));
    }
}
