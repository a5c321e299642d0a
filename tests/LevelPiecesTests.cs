using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityStandardAssets._2D;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;
using static ExampleScenes;
using Object = UnityEngine.Object;

public class LevelPiecesTests : GameTest
{
    private static PlatformerCharacter2D Aby => LevelManager.singleton.PlayerGO.GetComponent<PlatformerCharacter2D>();
    private static Rigidbody2D Body => Aby.GetComponent<Rigidbody2D>();

    // A small level: Aby on a long ground, the level manager and the test's pieces; the run starts.
    private static void Level(Action build)
    {
        Engine.RegisterScene("Pieces", () =>
        {
            var aby = Make(GlobalParams.NAME_PLAYER);
            aby.tag = GlobalParams.TAG_PLAYER;
            Box(aby, 0.8f, 1f, false);
            // The ground check is half a unit below Aby's centre, at the bottom of its 1-high box.
            Add<PlatformerCharacter2D>(aby, ("m_GroundCheck", Make("GroundCheck", aby.transform, new Vector3(0, -0.5f)).transform),
                ("m_WhatIsGround", (LayerMask)(1 << GroundLayer)), ("m_Anim", Make("Armature", aby.transform).AddComponent<BoneAnimation>()));
            Add<LevelManager>(Make("Level Manager"), ("playerGO", aby));
            // The ground's top is at -0.75 + 0.25 = -0.5, where Aby's ground check sits.
            var ground = Make("Ground", null, new Vector3(0, -0.75f));
            ground.layer = GroundLayer;
            Box(ground, 100f, 0.5f, false);
            build();
        });
        Load("Pieces");
        Engine.Advance(0.5f);
    }

    // A trigger; without a parent it scrolls with the world.
    private static GameObject Piece(string name, float x, float y, float width, float height, Transform parent = null)
    {
        var piece = Make(name, parent, new Vector3(x, y));
        Box(piece, width, height, true);
        if (parent == null)
        {
            piece.AddComponent<MovableObject>();
        }
        return piece;
    }

    // A thin trigger on the ground's surface: a platform's top that Aby stands in.
    private static GameObject Surface(string name, float x, float width = 4f) => Piece(name, x, -0.45f, width, 0.1f);

    private static void Jump()
    {
        CrossPlatformInputManager.SetButtonDown("Jump");
        Engine.Frame();
        // Released after one frame, so it counts as a single press.
        CrossPlatformInputManager.SetButtonUp("Jump");
    }

    // Jumps as the piece comes near, so that Aby lands on it from above.
    private static void JumpOnto(GameObject piece)
    {
        // Waits until the left edge of a 4-wide piece is within 1 of Aby; for a piece centred at
        // 6, the jump starts once Aby's x reaches 3.
        Until(() => piece.transform.position.x - 2f <= Aby.transform.position.x + 1f, 20f);
        Jump();
        Until(() => Aby.m_Grounded);
        // A short wait after landing so the piece's trigger has run.
        Engine.Advance(0.05f);
    }

    private static bool AnimBool(string name) => Field<bool>(Find<BoneAnimation>(), name);

    [Fact]
    public void TheTornadoShowsItsBouncersPushesToAlternateSidesAndReleasesTheCharacter()
    {
        Bouncer b1 = null, b2 = null, spare = null;
        SpeedBoosts slow = null;
        Level(() =>
        {
            // A far-off bouncer, destroyed once the tornado shows its own.
            spare = Piece("Spare Bouncer", 60f, 0, 0.2f, 1f).AddComponent<Bouncer>();
            var tornado = Piece("Tornado", 3f, 0.5f, 2.4f, 3f);
            b1 = Piece("Bouncer 1", 0.3f, 0, 0.2f, 1f, tornado.transform).AddComponent<Bouncer>();
            b2 = Piece("Bouncer 2", 0.9f, 0, 0.2f, 1f, tornado.transform).AddComponent<Bouncer>();
            // Both bouncers start hidden; the tornado shows them after Aby enters.
            b1.gameObject.SetActive(false);
            b2.gameObject.SetActive(false);
            var slowDown = Piece("Slow Down", -1f, 0, 0.2f, 3f, tornado.transform);
            AddSprite(slowDown, 0.2f, 3f);
            slow = Add<SpeedBoosts>(slowDown, ("speedfactor", 0.5f));
            Add<BouncerPlatform>(tornado, ("tornadoAnimation", tornado.AddComponent<Animator>()), ("bouncer1", b1), ("bouncer2", b2), ("slowDown", slow));
            Add<KillZone>(Piece("Pit", 9f, 0, 1f, 3f));
        });
        var pushes = new List<double>();
        float entered = 0, shown = 0, free = 0;
        Vector2 before = default, after = default;
        // At most 300 frames; the loop ends once the bouncers hide, recording the velocity on each
        // side of that frame.
        for (int i = 0; i < 300 && after == default; i++)
        {
            float x = Aby.transform.position.x;
            Vector2 v = Body.velocity;
            bool wasShown = b1.gameObject.activeSelf;
            // 0.8 s after the tornado lets go, a jump carries Aby out.
            if (free > 0 && Time.time > free + 0.8f && Aby.m_Grounded)
            {
                Jump();
            }
            Engine.Frame();
            // Entry is the first frame on which Aby can no longer jump.
            entered = entered == 0 && !Aby.m_CanJump ? Time.time : entered;
            shown = shown == 0 && b1.gameObject.activeSelf && b2.gameObject.activeSelf ? Time.time : shown;
            if (shown > 0 && spare != null)
            {
                Object.Destroy(spare.gameObject); // the tornado's bouncers keep the character
            }
            free = entered > 0 && free == 0 && Aby.m_CanJump ? Time.time : free;
            if (Aby.transform.position.x != x)
            {
                // Sideways moves, rounded to 2 places; the tornado pushes -0.75 and 0.67 by turns.
                pushes.Add(Math.Round(Aby.transform.position.x - x, 2));
            }
            if (wasShown && !b1.gameObject.activeSelf)
            {
                (before, after) = (v, Body.velocity);
                Assert.False(b2.gameObject.activeSelf);
            }
        }
        // The bouncers appear 0.3 s after entry, and the tornado lets go 1.3 s after entry.
        Assert.Equal(0.3f, shown - entered, 1);
        Assert.Equal(1.3f, free - entered, 1);
        Assert.Equal(new[] { -0.75, 0.67, -0.75, 0.67 }, pushes.Take(4));
        // On release, the vertical velocity is the last frame's plus one step of gravity, times
        // 1.1.
        Assert.Equal((before.y + Physics2D.gravity.y * Time.fixedDeltaTime) * 1.1f, after.y, 3);
        Assert.Equal(2.5f, LevelManager.singleton.LevelSpeed);
        Assert.False(slow.GetComponent<SpriteRenderer>().enabled);
        var animator = Find<BouncerPlatform>().GetComponent<Animator>();
        Assert.True(animator.GetBool("isDisabled"));

        Until(() => LevelManager.singleton.IsPaused); // the pit
        Engine.Advance(0.3f);
        Assert.True(slow.GetComponent<SpriteRenderer>().enabled);
        Assert.False(animator.GetBool("isDisabled") || animator.GetBool("isEnabled"));
        // After the death, the bouncer facing is right again.
        Assert.True(Bouncer.isRightOriented);
    }

    [Fact]
    public void CrackedPlatformsShakeAfterALandingFromAboveAndShakingOnesWhileOverlapped()
    {
        Animator above = null, below = null, shaking = null;
        Level(() =>
        {
            Animator Cracked(float x, float y)
            {
                var piece = Piece("Cracked", x, y, 3f, 0.6f);
                var animator = piece.AddComponent<Animator>();
                Add<CrackedPlatfrom>(piece, ("animator", animator), ("animatedTransform", Make("Crack", piece.transform).transform), ("shakeDelay", 0.2f));
                return animator;
            }
            // One cracked platform is landed on from above; the other hangs at 0.7 and meets only
            // Aby's head.
            above = Cracked(2f, -0.45f);
            below = Cracked(2f, 0.7f);
            var basic = Piece("Shaking", 8f, -0.45f, 2f, 0.6f);
            shaking = Add<BasicPlatform>(basic, ("animator", basic.AddComponent<Animator>())).GetComponent<Animator>();
        });
        Until(() => above.transform.position.x < 1.9f); // its edge meets Aby's
        // With shakeDelay 0.2, there is no shaking yet at 0.15 s, but there is by 0.25 s.
        Engine.Advance(0.15f);
        Assert.False(above.GetBool("isShaking"));
        Engine.Advance(0.1f);
        Assert.True(above.GetBool("isShaking"));
        Assert.False(below.GetBool("isShaking"));
        // Resetting the offset stops the shaking.
        LevelManager.singleton.SetOffset(0f);
        Assert.False(above.GetBool("isShaking"));

        Until(() => shaking.GetBool("isShaking"));
        Until(() => !shaking.GetBool("isShaking"));
        // The basic platform stops shaking only once it has scrolled past Aby.
        Assert.True(Find<BasicPlatform>().transform.position.x < -1.3f);
    }

    [Fact]
    public void IceSpeedsUpAndSlipsUntilLeftPastItsMiddleOncePerRespawnAndGlueGlues()
    {
        IcePlatfroms ice = null;
        Level(() =>
        {
            // The ice sets the speed to 4 and slips; the glue sets -1 and does not.
            ice = Add<IcePlatfroms>(Surface("Ice", 6f), ("speed", 4f), ("isSlippery", true));
            Surface("Spare Ice", 60f).AddComponent<IcePlatfroms>();
            Add<IcePlatfroms>(Surface("Glue", 30f), ("speed", -1f), ("isSlippery", false));
        });
        Object.Destroy(GameObject.Find("Spare Ice")); // the other ice keeps the character
        JumpOnto(ice.gameObject);
        Engine.Advance(0.1f);
        Assert.Equal(4f, Aby.Velocity);
        Assert.True(AnimBool("slip"));
        Assert.Equal("Slip", Find<DragonBones.UnityArmatureComponent>().armature.animation.lastAnimationName);
        LevelManager.singleton.PlayerDeathHandler(true); // during the respawn wait Aby stands on the ice
        float x = Aby.transform.position.x;
        Engine.Advance(1f);
        // While waiting to respawn, Aby has no speed and does not move.
        Assert.Equal((0f, x), (Aby.Velocity, Aby.transform.position.x));
        LevelManager.singleton.InterruptDelayedRespawn();
        Engine.Advance(0.1f);
        Assert.Equal(4f, Aby.Velocity);
        Until(() => Aby.Velocity == 0f);
        // The slip lasts until Aby is half a unit past the ice's centre.
        Assert.True(Aby.transform.position.x >= ice.transform.position.x + 0.5f);
        Assert.True(AnimBool("slip"));
        Engine.Advance(0.1f);
        Assert.False(AnimBool("slip"));

        LevelManager.singleton.SetOffset(10f); // the ice comes round again, but no respawn came between
        JumpOnto(ice.gameObject);
        Engine.Advance(0.1f);
        // Landing on the ice again without a respawn in between gives no speed: once per respawn.
        Assert.Equal(0f, Aby.Velocity);
        // A respawn arms the ice again.
        LevelManager.singleton.OnPlayerRespawn();
        LevelManager.singleton.SetOffset(10f);
        Until(() => Aby.Velocity == 4f, 20f); // walked in past its pivot
        Jump(); // and off before its middle: the slip and the speed end there too
        Assert.True(Aby.transform.position.x < ice.transform.position.x + 0.5f);
        Engine.Advance(0.15f);
        Assert.Equal((0f, false), (Aby.Velocity, AnimBool("slip")));

        JumpOnto(GameObject.Find("Glue"));
        Engine.Advance(0.1f);
        Assert.Equal(-1f, Aby.Velocity);
        Assert.True(AnimBool("glue"));
    }

    [Fact]
    public void APropellerStopsTheCharacterLiftsItAndEndsTheFallZoneOnLeaving()
    {
        GameObject propeller = null;
        Level(() =>
        {
            propeller = Add<PropellerPlatform>(Piece("Propeller", 4f, 2f, 2f, 4f), ("deacceleration", 20f)).gameObject;
            Piece("Spare Propeller", 60f, 2f, 2f, 4f).AddComponent<PropellerPlatform>();
        });
        Object.Destroy(GameObject.Find("Spare Propeller")); // the other propeller keeps the character
        // Jumps as the propeller's left edge nears Aby, so the jump carries Aby into it.
        Until(() => propeller.transform.position.x <= 2.2f);
        Jump();
        // The propeller stops the vertical motion within 1 s.
        Until(() => Body.velocity.y == 0f, 1f);
        float y = Aby.transform.position.y;
        Engine.Advance(0.2f);
        Assert.True(Body.velocity.y > 0f && Aby.transform.position.y > y);
        Assert.True(AnimBool("isForceFall"));
        // The fall zone ends once the propeller has fallen more than 1.5 behind Aby.
        Until(() => propeller.transform.position.x < Aby.transform.position.x - 1.5f);
        Assert.False(AnimBool("isForceFall"));
    }

    [Fact]
    public void ATeleportHidesTheCharacterAndBringsItToItsDestinationWithItsEffects()
    {
        TeleportFX fx = null;
        Level(() =>
        {
            var teleport = Surface("Teleport", 6f, 2f);
            // The exit is 3 units above the teleport, with an upward push of 2 on arrival.
            var platform = Add<TeleportPlatform>(teleport, ("destination", Make("Exit", teleport.transform, new Vector3(0, 3f)).transform), ("afterTeleportForce", 2f));
            fx = Add<TeleportFX>(Make("Teleport FX"), ("teleportPlatform", platform),
                ("source", Make("In", teleport.transform).AddComponent<ParticleSystem>()), ("destination", Make("Out", teleport.transform).AddComponent<ParticleSystem>()));
            Surface("Lost Teleport", 20f).AddComponent<TeleportPlatform>();
            Add<TeleportPlatform>(Surface("Spare Teleport", 60f), ("destination", teleport.transform));
        });
        Object.Destroy(GameObject.Find("Spare Teleport")); // the other teleport keeps the character
        // A teleport with no destination is gone once the level has started.
        Assert.Null(GameObject.Find("Lost Teleport"));
        var source = Field<ParticleSystem>(fx, "source");
        var destination = Field<ParticleSystem>(fx, "destination");
        // Size over lifetime stays off until the teleport is used.
        Assert.False(source.sizeOverLifetime.enabled);
        JumpOnto(GameObject.Find("Teleport"));
        Until(() => !Aby.gameObject.activeSelf);
        Assert.True(source.isPlaying && source.sizeOverLifetime.enabled);
        float hidden = Time.time;
        Until(() => Aby.gameObject.activeSelf);
        // Aby stays hidden for about 0.5 s.
        Assert.Equal(0.5f, Time.time - hidden, 1);
        Assert.True(destination.isPlaying && destination.sizeOverLifetime.enabled);
        Vector3 exit = GameObject.Find("Exit").transform.position;
        Until(() => Aby.transform.position.y > 2f, 0.1f);
        Assert.Equal(exit.x, Aby.transform.position.x, 1);
        Assert.InRange(Body.velocity.y, 1.5f, 2f); // the upward push, less one step of gravity

        LevelManager.singleton.OnPlayerRespawn();
        // A respawn turns both effects off again.
        Assert.False(source.sizeOverLifetime.enabled || destination.sizeOverLifetime.enabled);
    }

    [Fact]
    public void AChaosPlatformShowsOneVariantAndUsesItsSprites()
    {
        var variants = new List<GameObject>();
        Level(() =>
        {
            var chaos = Make("Chaos");
            List<SpriteRenderer> Sprites(string name) => variants.Select(v => AddSprite(Make(name, v.transform), 3f, 0.5f)).ToList();
            variants.AddRange(Enumerable.Range(0, 3).Select(i => Make("Variant " + i, chaos.transform)));
            Add<ChaosPlatformSwitcher>(chaos, ("platformTypeGOs", variants), ("platformTypeGOsSprites", Sprites("Main")), ("platformTypeGOsBackgrounds", Sprites("Back")));
        });
        var shown = variants.Single(v => v.activeSelf);
        SpriteRenderer Sprite(GameObject variant, string name) => variant.transform.Find(name).GetComponent<SpriteRenderer>();
        Assert.Same(Sprite(shown, "Main"), Field<SpriteRenderer>(Find<ChaosPlatformSwitcher>(), "mainSprite"));
        // The variant on show gets a green background and a disabled main sprite; the others keep
        // white.
        Assert.Equal((Color.green, false), (Sprite(shown, "Back").color, Sprite(shown, "Main").enabled));
        Assert.All(variants.Where(v => v != shown), v => Assert.Equal(Color.white, Sprite(v, "Back").color));
    }

    [Fact]
    public void BoostsMultiplyTheSpeedOrBlockASlotUntilARespawnEndsThemAndShowsThemAgain()
    {
        Load("Level 2");
        Engine.Advance(0.6f);
        var indicator = Make("Block Indicator");
        indicator.SetActive(false);
        Add<BlockerBoost>(Piece("Blocker", 1.5f, 0f, 0.5f, 1f), ("blockIndicator", indicator));
        var speed = Piece("Speed Up", 3f, 0f, 0.5f, 1f);
        AddSprite(speed, 0.5f, 0.5f);
        var boost = Add<SpeedBoosts>(speed, ("speedfactor", 2f));
        Until(() => indicator.activeSelf);
        var blocked = indicator.transform.parent.GetComponent<Platform>();
        Assert.False(blocked.IsSelectable);
        // The indicator sits at the centre of the platform it blocks.
        Assert.Equal(blocked.GetPlatformCenter(), indicator.transform.position);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Platform>().Count(p => p.IsSelectable && p.transform.position.x == SlotPosition.x));
        // A blocked platform does not move when tapped.
        Engine.Tap(blocked.gameObject);
        Assert.Equal(SlotPosition.x, blocked.transform.position.x);
        // Factor 2 on the base 2.5 gives 5.
        Until(() => LevelManager.singleton.LevelSpeed == 5f);
        Assert.False(speed.GetComponent<SpriteRenderer>().enabled);

        Aby.transform.position = GameObject.Find("Kill Zone").transform.position; // a death before any checkpoint
        // A respawn gives back the speed of 2.5, frees the slot and shows the boost's sprite
        // again; the pieces then act again.
        Until(() => LevelManager.singleton.CheckForRespawnWait());
        Assert.Equal(2.5f, LevelManager.singleton.LevelSpeed);
        Assert.True(blocked.IsSelectable);
        Assert.False(indicator.activeSelf);
        Assert.True(speed.GetComponent<SpriteRenderer>().enabled);
        Until(() => indicator.activeSelf && LevelManager.singleton.LevelSpeed == 5f, 10f);

        LevelManager.singleton.LevelSpeed += 1f;
        // 5 + 1 = 6, and undoing the factor 2 gives 3; the second call changes nothing.
        boost.DisableSpeedChange();
        boost.DisableSpeedChange();
        Assert.Equal(3f, LevelManager.singleton.LevelSpeed);
    }

    [Fact]
    public void TheBuilderPlacesPlatformsStepsAboveItsCursorAndMovesItByWholeWidths()
    {
        var prefab = Engine.MakeAsset(Make("Platform Prefab"));
        AddSprite(prefab, 3f, 0.5f);
        var cursor = Make("Cursor", null, new Vector3(1f, 2f));
        var parent = Make("Built");
        var builder = Add<ObjectBuilderScript>(Make("Builder"), ("platform", prefab), ("currentPosition", cursor.transform), ("objParent", parent.transform), ("platformHeight", 1.5f));
        // Step 2 puts the platform 2 × 1.5 above the cursor, at (1, 5); each platform moves the
        // cursor one width of 3 to the right.
        builder.AddPlatform(2);
        builder.AddPlatform(0);
        Assert.Equal(new[] { new Vector3(1f, 5f), new Vector3(4f, 2f) }, parent.transform.Cast<Transform>().Select(t => t.position));
        Assert.Equal(new Vector3(7f, 2f), cursor.transform.position);
        // -2 widths: 7 - 6 = 1.
        builder.ChangeCurPosition(-2);
        Assert.Equal(new Vector3(1f, 2f), cursor.transform.position);
        var collector = Add<CollectablesCollectorScript>(Make("Collector"), ("platform", prefab), ("currentPosition", cursor.transform));
        collector.ChangeCurPosition(1);
        Assert.Equal(new Vector3(4f, 2f), cursor.transform.position);
    }

    [Fact]
    public void SnowflakesAreCountedAtTheStartAddedOnTouchShownAndShakeTheCamera()
    {
        Load("Level 2");
        Engine.Advance(0.6f);
        var snow = CollectableController.singleton;
        // No snowflakes collected yet, out of 4 in the level.
        Assert.Equal((0, 4), (snow.CurrencyAmount, snow.TotalCurrencyAmount));
        var ui = Find<CollectableUI>();
        var shaker = Find<PerlinShake>();
        for (int i = 0; i < 2; i++)
        {
            Engine.Tap(UnityEngine.Object.FindObjectsOfType<Platform>().First(p => p.IsSelectable && p.height == 1 && p.transform.position.x == SlotPosition.x).gameObject);
            Engine.Advance(0.5f);
        }
        Until(() => snow.CurrencyAmount == 1);
        Assert.Equal("1", Field<UnityEngine.UI.Text>(ui, "snowCount").text);
        Assert.True(Field<Animator>(ui, "snowAnimator").GetBool("OnAdd"));
        Engine.Frame();
        Assert.True(shaker.IsShaking);
        // A pickup shakes the camera at 0.1, and waiting to respawn shakes it at 0.33.
        Assert.Equal(0.1f, shaker.magnitude);
        // The collected snowflake is gone: 4 - 1 = 3.
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Snowflake>().Length);

        Until(() => LevelManager.singleton.LevelState == LevelManager.LevelStates.WaitingAfterRespawn, 8f);
        Assert.Equal(0.33f, shaker.magnitude);
        int shown = snow.CurrencyAmount;
        snow.DecreaseAmount(1);
        // Decreasing the count updates the shown text too.
        Assert.Equal((shown - 1).ToString(), Field<UnityEngine.UI.Text>(ui, "snowCount").text);
        Assert.Equal(shown - 1, snow.CurrencyAmount);
    }

    [Fact]
    public void TheWorldEffectsRunAsTheirCodeSays()
    {
        Transform eye = null, pupil = null, scaled = null, rotated = null;
        SpriteRenderer flyer = null, stone = null;
        Animation follower = null;
        ParticleSystem fire = null;
        LineRenderer trail = null;
        Animator ghost = null, balloon = null, tree = null;
        Level(() =>
        {
            Make(GlobalParams.CAMERA_MAIN_NAME, null, new Vector3(0, 0, -10f), typeof(Camera));
            eye = Make("Eyeball", null, new Vector3(4f, 3f)).transform;
            pupil = Make("Pupil", eye).transform;
            Add<FlaskEyeAnimation>(eye.gameObject, ("Pupil", pupil), ("Eyeball", eye), ("EyeRadius", 0.5f));
            var spareEye = Make("Spare Eye");
            Add<FlaskEyeAnimation>(spareEye, ("Pupil", Make("Spare Pupil", spareEye.transform).transform), ("Eyeball", spareEye.transform));
            flyer = AddSprite(Make("Flyer"), 1f, 1f);
            // minTime equal to maxTime gives a fixed interval of 1 s.
            Add<FirstPlannRandomFlyer>(flyer.gameObject, ("picture", flyer), ("minTime", 1f), ("maxTime", 1f));
            scaled = Add<LoopScale>(Make("Pulse"), ("loopTime", 2f)).transform;
            rotated = Add<ImageRotator>(Make("Wheel"), ("deltaAngle", 2f)).transform;
            var zone = Piece("Follower Zone", 2f, 0f, 1f, 2f);
            follower = Make("Follower", zone.transform).AddComponent<Animation>();
            Add<FollowerEffectMover>(zone, ("anim", follower));
            zone = Piece("Fire", 6f, 0f, 1f, 2f);
            fire = Add<FireEatingFX>(zone, ("particle", Make("Flame", zone.transform).AddComponent<ParticleSystem>())).GetComponentInChildren<ParticleSystem>();
            trail = Make("Trail", null, new Vector3(0, 5f), typeof(LineRenderer)).GetComponent<LineRenderer>();
            Set(trail.gameObject.AddComponent<TrailEffect>(), ("trailResolution", 3), ("offset", 0.5f), ("lagTime", 0.1f));
            ghost = Make("Ghost", null, default, typeof(Animator)).GetComponent<Animator>();
            Add<Ghost>(ghost.gameObject, ("ghostAnimator", ghost), ("minTime", 1f), ("maxTime", 1f));
            balloon = Add<BallonAnimationStarter>(Make("Balloon", null, default, typeof(Animator)), ("startDelay", 2f)).GetComponent<Animator>();
            tree = Make("Tree", null, default, typeof(Animator)).GetComponent<Animator>();
            Add<SetTreeBendRate>(tree.gameObject, ("treeAnimator", tree), ("isInverse", true));
            stone = AddSprite(Make("Stone", null, default, typeof(SpriteMask)), 1f, 1f);
            Add<RandomSpriteSelector>(stone.gameObject, ("sprites", new List<Sprite> { Blank(), Blank() }), ("sprite", stone));
        });
        float angle = rotated.localRotation.eulerAngles.z;
        Object.Destroy(GameObject.Find("Spare Eye")); // the other eye keeps following the player
        Engine.Frame();
        // The wheel turns by deltaAngle, 2 degrees, each frame.
        Assert.Equal(angle + 2f, rotated.localRotation.eulerAngles.z, 3);
        Vector3 look = LevelManager.singleton.PlayerGO.transform.position - eye.position;
        // The pupil sits EyeRadius (0.5) from the eye's centre, toward Aby.
        Assert.Equal(eye.position + look.normalized * 0.5f, pupil.position);
        // Resolution 3 and offset 0.5 put the trail's points at x 0, -0.5 and -1.
        Assert.Equal(new[] { 0f, -0.5f, -1f }, Enumerable.Range(0, 3).Select(i => (float)Math.Round(trail.GetPosition(i).x, 2)));
        Assert.Same(stone.sprite, stone.GetComponent<SpriteMask>().sprite);
        Assert.True(tree.GetBool("isInverse") && !tree.GetBool("isNotInverse"));
        Assert.False(flyer.enabled || ghost.GetBool("StartFluctuation"));

        Until(() => follower.isPlaying, 1f);
        // The follower animation starts forward from time 0, then plays back at speed -1 from time
        // 1.
        Assert.Equal((0f, 1f), (follower["FoillowerMove"].normalizedTime, follower["FoillowerMove"].speed));
        Until(() => flyer.enabled, 1f); // after its interval it flies past Aby, shrinking
        Assert.Equal(1.3f, scaled.localScale.x, 1);
        Assert.True(flyer.transform.localScale.x > 2f);
        Until(() => !flyer.enabled, 1f);
        Assert.True(flyer.transform.position.x > 8f);
        Assert.True(ghost.GetBool("StartFluctuation"));
        Until(() => follower["FoillowerMove"].speed == -1f, 1f);
        Assert.Equal(1f, follower["FoillowerMove"].normalizedTime);
        Assert.False(balloon.GetBool("Start"));
        // startDelay 2 passes before the balloon starts.
        Until(() => balloon.GetBool("Start"), 0.5f);
        Until(() => scaled.localScale.x < 1.02f, 1f);

        // The flame grows past 1.5 and then settles back at 1 within 0.5 s.
        Until(() => fire.sizeOverLifetime.xMultiplier > 1.5f);
        Until(() => fire.sizeOverLifetime.xMultiplier == 1f, 0.5f);
    }

    [Fact]
    public void TheScreenEffectsFitTheCamerasTheQualityAndTheNumbers()
    {
        Load("FirstScene");
        Engine.Frame();
        // FirstScene sets 1280 by 720, vSync 2 and 60 fps.
        Assert.Equal((1280, 720, 2, 60), (Screen.width, Screen.height, QualitySettings.vSyncCount, Application.targetFrameRate));
        Load("Level 2");
        Engine.Advance(1.2f);
        var fps = Add<FpsText>(MakeUI("Fps"), ("fpsText", MakeUI("Fps Text").AddComponent<UnityEngine.UI.Text>()));
        var duration = Add<LevelDuration>(MakeUI("Duration"), ("timeText", MakeUI("Duration Text").AddComponent<UnityEngine.UI.Text>()));
        var fade = MakeUI("Hint").AddComponent<InGameUIAnimation>();
        Engine.Frame();
        Assert.InRange(int.Parse(Field<UnityEngine.UI.Text>(fps, "fpsText").text), 59, 60);
        // Whole seconds are shown: about 1.2 s after load gives "1".
        Assert.Equal("1", Field<UnityEngine.UI.Text>(duration, "timeText").text);
        Engine.Advance(2f);
        Assert.InRange(fade.GetComponent<CanvasGroup>().alpha, 0.55f, 0.7f); // eases in toward 1
        Camera platformCamera = GameObject.Find(GlobalParams.CAMERA_PLATFORM_NAME).GetComponent<Camera>();
        // The platform camera sits 3 above the slot, and 3 to the right of the slot is the
        // screen's right edge.
        Assert.Equal(SlotPosition.y + 3f, platformCamera.transform.position.y);
        Assert.Equal(Screen.width, platformCamera.WorldToScreenPoint(SlotPosition + new Vector3(3f, 0)).x, 0);
        Assert.Equal(1f, platformCamera.rect.height);
        Assert.Null(GameObject.Find("Screen Blocker"));

        Launch();
        (Screen.width, Screen.height) = (960, 720);
        Load("Level 2");
        Assert.Equal(0.8f, GameObject.Find(GlobalParams.CAMERA_MAIN_NAME).GetComponent<Camera>().rect.height);
        Assert.Equal(0.8f, GameObject.Find(GlobalParams.CAMERA_PLATFORM_NAME).GetComponent<Camera>().rect.height);
        Assert.NotNull(GameObject.Find("Screen Blocker"));
        Load("FirstScene");
        Engine.Frame();
        // FirstScene leaves this resolution as it is.
        Assert.Equal((960, 720), (Screen.width, Screen.height));
    }

}
