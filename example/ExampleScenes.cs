// The host's part: the game's scenes, built as code the way the editor would have saved them.
// Each builder creates only the objects whose scripts that scene holds, with blank placeholder
// sprites, and sets their serialized fields as the inspector would. No game logic lives here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using UnityStandardAssets._2D;

/// <summary>
/// Maps scene names to builder methods; Program.Main calls Register before it loads the first scene
/// by name.
/// </summary>
public static class ExampleScenes
{
    /// <summary>
    /// Used for ground and platform objects and for the character's m_WhatIsGround mask (1 &lt;&lt;
    /// 8 = 256), so changing it here keeps both in step.
    /// </summary>
    public const int GroundLayer = 8;
    public static readonly Vector3 SlotPosition = new Vector3(100, 80, -1);

    /// <summary>
    /// Pairs each scene name with the delegate that builds that scene's objects.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("FirstScene", BuildFirstScene);
        Engine.RegisterScene("Loader", () => Make("Loader").AddComponent<SceneLoader>());
        Engine.RegisterScene("Main Menu", BuildMainMenu);
        Engine.RegisterScene("Level Load Menu", BuildLevelMenu);
        Engine.RegisterScene("Intro 1", () => BuildComic(true));
        Engine.RegisterScene("Intro7.1", () => BuildComic(false));
        for (int i = 1; i <= 7; i++)
        {
            // A for-loop variable is shared by every closure, so capturing i would make each
            // "Level n" build level 8. The copy gives each lambda its own number.
            int number = i;
            Engine.RegisterScene("Level " + i, () => BuildLevel(number));
        }
    }

    // ---- helpers ----

    public static GameObject Make(string name, Transform parent = null, Vector3 position = default, params Type[] types)
    {
        // The type list goes straight to the GameObject constructor, so components such as Camera
        // or RectTransform exist as soon as the object does.
        var go = new GameObject(name, types);
        if (parent != null)
        {
            // With worldPositionStays false, the position set next is local to the parent; without
            // a parent it is a world position.
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Giving RectTransform to the constructor replaces the plain Transform, which is what the
    /// (RectTransform) casts elsewhere rely on.
    /// </summary>
    public static GameObject MakeUI(string name, Transform parent = null) => Make(name, parent, default, typeof(RectTransform));

    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        // An existing T on the object is configured instead of a second one being added.
        T component = go.GetComponent<T>() ?? go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    public static void Set(object target, params (string field, object value)[] fields)
    {
        // Pairs go to Engine.SetField one at a time in the order given, by field name. The target
        // may be a plain object, as with the comic's Frame and ScreenProps instances.
        foreach (var (field, value) in fields)
        {
            Engine.SetField(target, field, value);
        }
    }

    /// <summary>
    /// The texture is width*100 by height*100 pixels at 100 pixels per unit with a centred pivot,
    /// so the sprite measures width by height units. For example, Blank(3f, 0.5f) is a 300x50
    /// texture that is 3 by 0.5 units.
    /// </summary>
    public static UnityEngine.Sprite Blank(float width = 1f, float height = 1f) =>
        Sprite.Create(new Texture2D((int)(width * 100), (int)(height * 100)), new Rect(0, 0, width * 100, height * 100), new Vector2(0.5f, 0.5f), 100f);

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    public static SpriteRenderer AddSprite(GameObject go, float width, float height)
    {
        var sprite = go.AddComponent<SpriteRenderer>();
        sprite.sprite = Blank(width, height);
        return sprite;
    }

    private static Text MakeText(string name, Transform parent) => MakeUI(name, parent).AddComponent<Text>();

    /// <summary>
    /// ProgressManager and LevelGridUI both take the SceneManagerData asset loaded from Resources
    /// under "Scenes".
    /// </summary>
    private static SceneManagerData SceneList() => Resources.Load<SceneManagerData>("Scenes");

    // ---- scenes ----

    private static void BuildFirstScene()
    {
        var consent = MakeUI("Consent Prompt");
        var consentUI = consent.AddComponent<AdsConsentUI>();
        var start = Make("Start Screen").AddComponent<StartScene>();
        // The consent prompt is wired to the StartScene component created just above, as an
        // inspector reference would be.
        Set(consentUI, ("startScene", start));
        Make("Scene Manager").AddComponent<LullAbySceneManager>();
        Add<ProgressManager>(Make("Progress"), ("scenes", SceneList()));
        var ads = Make("Ads");
        ads.AddComponent<AdsManager>();
        ads.AddComponent<InterstatialAds>();
        Make("Analytics").AddComponent<AnalitycsManager>();
        Make("Task Executor").AddComponent<TaskExecutorScript>();
        Make("Quality").AddComponent<QualityTweaker>();
    }

    private static void BuildMainMenu()
    {
        Add<AudioMixerController>(Make("Audio Settings"), ("audioMixer", new AudioMixer { name = "Master" }));
        var purchase = MakeUI("Remove Ads");
        // The IAP button is a child of "Remove Ads", and its transform becomes the handler's
        // iapButton.
        Add<AdsPurchasehandler>(purchase, ("iapButton", MakeUI("IAP Button", purchase.transform).transform));
    }

    private static void BuildLevelMenu()
    {
        MakeUI("Level Menu").AddComponent<LevelMenuUI>();
        var element = MakeUI("Level Element");
        // The Button is added first so that GetComponent<Button> can hand the same component to
        // levelButton below.
        element.AddComponent<Button>();
        var stars = new List<RectTransform>();
        for (int i = 1; i <= 3; i++)
        {
            var star = MakeUI("Star " + i, element.transform);
            MakeUI("Fill", star.transform).AddComponent<Image>();
            // Stars are listed in order 1 to 3, each with a "Fill" Image child. The cast holds
            // because MakeUI objects carry a RectTransform.
            stars.Add((RectTransform)star.transform);
        }
        Add<LevelGridElementUI>(element,
            ("levelText", MakeText("Number", element.transform)),
            ("levelButton", element.GetComponent<Button>()),
            ("lockImage", MakeUI("Lock", element.transform).transform),
            ("stars", stars));
        var row = MakeUI("Level Row");
        var grid = MakeUI("Level Grid");
        // The element and the row are passed through Engine.MakeAsset before they go in as
        // gridElement and gridRow; gridWidth is 5.
        Add<LevelGridUI>(grid, ("sceneDataList", SceneList()), ("gridElement", Engine.MakeAsset(element)),
            ("grid", MakeUI("Grid", grid.transform)), ("gridRow", Engine.MakeAsset(row)), ("gridWidth", 5));
    }

    /// <summary>The comic intro; the first one also holds the transition overlay that outlives it.</summary>
    private static void BuildComic(bool withTransition)
    {
        Transform canvas = MakeUI("Comic Canvas").transform;
        if (withTransition)
        {
            var transition = Make("Transition");
            var camera = Make("Comic Camera", transition.transform, default, typeof(Camera), typeof(RippleEffect), typeof(AudioListener));
            // Only the first intro reparents the canvas under "Transition", next to the camera
            // that holds Camera, RippleEffect and AudioListener.
            canvas.SetParent(transition.transform, false);
            Add<_TestTextures1>(transition, ("camera", camera.GetComponent<Camera>()), ("comicCanvas", new List<RectTransform> { (RectTransform)canvas }));
        }
        // Frame and ScreenProps are non-public nested types of CartoonImagesSwitcher, so they are
        // found by reflection. The lists are built as List<Frame> and List<ScreenProps> through
        // MakeGenericType.
        Type frameType = typeof(CartoonImagesSwitcher).GetNestedType("Frame", BindingFlags.NonPublic);
        Type propsType = typeof(CartoonImagesSwitcher).GetNestedType("ScreenProps", BindingFlags.NonPublic);
        var frames = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(frameType));
        var props = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(propsType));
        for (int i = 1; i <= 2; i++)
        {
            var image = MakeUI("Frame " + i, canvas).AddComponent<Image>();
            // A CanvasGroup with alpha 0 keeps every frame invisible when the scene is built.
            image.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
            // Each frame's text is its own object on the canvas, not a child of the frame's image.
            var texts = new List<GameObject> { MakeText("Frame " + i + " Text", canvas).gameObject };
            object frame = Activator.CreateInstance(frameType);
            Set(frame, ("image", image), ("texts", texts));
            frames.Add(frame);
            object prop = Activator.CreateInstance(propsType);
            // Frame 1 gets 50 particles at rate 10 with noise off; frame 2 gets 100 at rate 20
            // with noise on.
            Set(prop, ("maxParticles", 50 * i), ("particleEmissionRate", 10 * i), ("isNoiseEnabled", i == 2));
            props.Add(prop);
        }
        var comic = Make("Comic");
        Add<CartoonImagesSwitcher>(comic,
            ("particle", Make("Comic Snow", comic.transform).AddComponent<ParticleSystem>()),
            ("frames", frames), ("props", props), ("frameDuration", 1.5f),
            ("FaderPanel", MakeUI("Fader", canvas).AddComponent<Image>()));
    }

    /// <summary>A platform as the level designer places it: a solid top with a main and a background sprite.</summary>
    private static GameObject MakePlatform(string name, Vector3 position)
    {
        var platform = Make(name, null, position);
        platform.tag = GlobalParams.TAG_PLATFORMS;
        // The ground layer lets the character's ground check count the platform's solid 3 by 0.5
        // box.
        platform.layer = GroundLayer;
        Box(platform, 3f, 0.5f, false);
        var main = AddSprite(Make("Main", platform.transform), 3f, 0.5f);
        var background = AddSprite(Make("Background", platform.transform), 3f, 0.5f);
        // The chained assignments set both sliced sprites to 3 by 0.5, the same as the collider
        // and placementSizeX.
        main.drawMode = background.drawMode = SpriteDrawMode.Sliced;
        main.size = background.size = new Vector2(3f, 0.5f);
        Add<Platform>(platform, ("mainSprite", main), ("backgrSprite", background), ("placementSizeX", 3f));
        return platform;
    }

    /// <summary>A level piece that scrolls with the world: a trigger of the given size.</summary>
    private static GameObject MakePiece(string name, Vector3 position, float width, float height, string tag = "Untagged")
    {
        var piece = Make(name, null, position);
        piece.tag = tag;
        // A trigger plus MovableObject makes the piece scroll with the world without blocking the
        // player.
        Box(piece, width, height, true);
        piece.AddComponent<MovableObject>();
        return piece;
    }

    private static void BuildLevel(int number)
    {
        var manager = Make("Level Manager").AddComponent<LevelManager>();
        var collectables = Make("Collectables").AddComponent<CollectableController>();
        var lives = Make("Lives").AddComponent<LifeController>();

        // The player: Aby on the start ground, with its armature and ground check.
        var aby = Make(GlobalParams.NAME_PLAYER);
        aby.tag = GlobalParams.TAG_PLAYER;
        // PlatformerCharacter2D requires a Rigidbody2D, so adding it below also adds the body.
        Box(aby, 0.8f, 1f, false);
        var armature = Make("Armature", aby.transform);
        var bones = armature.AddComponent<BoneAnimation>();
        var character = Add<PlatformerCharacter2D>(aby,
            ("m_GroundCheck", Make("GroundCheck", aby.transform, new Vector3(0, -0.5f)).transform),
            ("m_WhatIsGround", (LayerMask)(1 << GroundLayer)),
            ("m_Anim", bones));
        Set(manager, ("playerGO", aby));

        // The start ground spans x -6 to 3 and the finish ground spans 20 to 34. Both have their
        // top at y -0.5, where the ground check of a player at the origin rests.
        foreach (var (name, x, width) in new[] { ("Start Ground", -1.5f, 9f), ("Finish Ground", 27f, 14f) })
        {
            var ground = Make(name, null, new Vector3(x, -0.75f));
            ground.layer = GroundLayer;
            Box(ground, width, 0.5f, false);
            ground.AddComponent<MovableObject>();
        }
        var startPoint = Add<RespawnPoint>(MakePiece("Start Point", Vector3.zero, 1f, 1f), ("height", 1));
        var checkpoint = MakePiece("Checkpoint", new Vector3(15f, 1f), 1f, 8f);
        Add<RespawnPoint>(checkpoint, ("height", 1));
        Add<RespawnPointVFX>(checkpoint, ("animatior", checkpoint.AddComponent<Animator>()));
        MakePiece("Finish", new Vector3(27f, 1f), 1f, 8f, GlobalParams.TAG_FINISH).AddComponent<FinishTrigger>();
        var killZone = Make("Kill Zone", null, new Vector3(0, -6f));
        killZone.tag = GlobalParams.TAG_DEADLY;
        // The kill zone gets no MovableObject, so it stays put 6 units below for the whole run; it
        // is 2000 wide.
        Box(killZone, 2000f, 1f, true);
        Add<KillZone>(killZone, ("isObstacle", false));
        // Three snowflakes sit low near the start, and the fourth is at (20, 2.5), just above the
        // height-3 platforms at y 2.25.
        foreach (Vector3 place in new[] { new Vector3(6f, 0.3f), new Vector3(10f, 0.3f), new Vector3(13f, 0.3f), new Vector3(20f, 2.5f) })
        {
            MakePiece("Snowflake", place, 0.5f, 0.5f).AddComponent<Snowflake>();
        }
        Make("Tornado!", null, new Vector3(-6f, 0f));

        // The designer's platform rows at heights 1, 2 and 3; each row collects the platforms it touches.
        GameObject exemplar = MakePlatform("Platform 1", new Vector3(4.5f, -0.75f));
        MakePlatform("Platform 1", new Vector3(7.5f, -0.75f));
        MakePlatform("Platform 2", new Vector3(12f, 0.75f));
        MakePlatform("Platform 2", new Vector3(15f, 0.75f));
        MakePlatform("Platform 3", new Vector3(20f, 2.25f));
        MakePlatform("Platform 3", new Vector3(23f, 2.25f));
        var elements = Add<ElementSetPlacerUI>(Make("Platform Slots"), ("placementPosition", SlotPosition), ("elementSpaces", new Vector3(0, 1.5f, 0)));
        float[] rowCenters = { 6f, 13.5f, 21.5f };
        for (int height = 1; height <= 3; height++)
        {
            // Row centres 6, 13.5 and 21.5 are the midpoints of each platform pair, and y = -0.75
            // + 1.5*(height-1) gives -0.75, 0.75 and 2.25. Each 6-wide trigger, for example 3 to
            // 9, covers both 3-wide platforms.
            var row = Make("Row " + height, null, new Vector3(rowCenters[height - 1], -0.75f + 1.5f * (height - 1)));
            Box(row, 6f, 0.4f, true);
            Add<PlatformReplacer>(row, ("height", height), ("hiddenPosition", new Vector3(200, 200, -100)));
        }
        var platformCamera = Make(GlobalParams.CAMERA_PLATFORM_NAME, null, default, typeof(Camera));
        // Depth 1 puts this camera first in Program.FindVisible, which tries cameras from the
        // highest depth down.
        platformCamera.GetComponent<Camera>().depth = 1;
        Add<PlatformSelectorCamera>(platformCamera, ("platfCam", platformCamera.GetComponent<Camera>()));
        var levelCamera = Make(GlobalParams.CAMERA_MAIN_NAME, null, new Vector3(2f, 1.5f, -10f), typeof(Camera), typeof(PerlinShake));
        Add<CameraEffects>(levelCamera, ("collectableController", collectables));
        Add<AspectRatioController>(levelCamera, ("levelCamera", levelCamera.GetComponent<Camera>()),
            ("platformCamera", platformCamera.GetComponent<Camera>()), ("blocker", MakeUI("Screen Blocker")));

        // The checker shares the exemplar platform's spot and is a 3 by 1 trigger at height 1.
        var checker = Make("Placement Checker", null, new Vector3(4.5f, -0.75f));
        Box(checker, 3f, 1f, true);
        Add<PlacementOccupationChecker>(checker, ("height", 1), ("isPlatformsChecker", true), ("platformExemplair", exemplar));
        // platformLevelHeight 1.5 matches the 1.5 spacing between platform rows and the
        // elementSpaces step.
        Add<PlatformPlacerUI>(Make("Platform Placer"), ("placementChecker", checker), ("elementPlacerUI", elements), ("platformLevelHeight", 1.5f));
        // Sits left of the start ground's edge at -6, as a trigger 10 units tall.
        var reuser = Make("Platform Reuser", null, new Vector3(-8f, 0.75f));
        Box(reuser, 1f, 10f, true);
        reuser.AddComponent<PlatformReuser>();
        var effect = Make("Selection Effect");
        Add<PlatformSlectionEffect>(effect, ("particle", Make("Sparks", effect.transform).AddComponent<ParticleSystem>()));

        Add<RespawnManager>(Make("Respawn Manager"), ("startPoint", startPoint));
        Make("Level Data").AddComponent<LevelDataSaver>();
        Make("Input").AddComponent<MobileInput>();
        // "Jump" is the button name PlatformerCharacter2D polls through
        // CrossPlatformInputManager.GetButtonDown.
        Add<LullAbyButtonHandler>(MakeUI("Jump Button"), ("Name", "Jump"));

        var audio = Make("Game Audio", null, default, typeof(AudioSource));
        var effects = Make("Effects Source", audio.transform, default, typeof(AudioSource)).GetComponent<AudioSource>();
        var selection = Make("Selection Source", audio.transform, default, typeof(AudioSource)).GetComponent<AudioSource>();
        // The root's AudioSource plays the ambient clip, and the two child sources are the
        // short-effects sources. The list fields each hold one clip.
        Add<AudioMatchController>(audio, ("ambientSource", audio.GetComponent<AudioSource>()), ("ambientClip", new AudioClip("wind loop")),
            ("shortEffectsAudioSource", effects), ("shortEffectsAudioSource2", selection),
            ("collectClip", new AudioClip("collect")), ("dieWindClip", new AudioClip("die wind")), ("dieObstacleClip", new AudioClip("die obstacle")),
            ("platformSelectClip", new AudioClip("select")), ("tornadoShowClip", new AudioClip("tornado")), ("respawnClip", new AudioClip("checkpoint")),
            ("FinishClip", new AudioClip("finish")), ("ratingClip", new AudioClip("star")),
            ("walkClip", new List<AudioClip> { new AudioClip("step") }), ("jumpClip", new List<AudioClip> { new AudioClip("jump") }),
            ("slideFX", new List<AudioClip> { new AudioClip("slide") }), ("slideVoice", new List<AudioClip> { new AudioClip("whee") }),
            ("character", character));

        var background = Make("Background", null, new Vector3(0, 0, 50f));
        AddSprite(background, 19.2f, 10.8f);
        background.AddComponent<BackgrReturner>();
        var parallax = Add<Parallax>(Make("Parallax"), ("backgrounds", new[] { background.transform }));
        Add<ParallaxSpeedSetter>(Make("Parallax Speed"), ("parallax", parallax));

        BuildLevelUI(collectables, lives);
        // Only level 1 gets a tutorial. Its single step, "Tap A Platform", is one of the names
        // Program reports as shown.
        if (number == 1)
        {
            var tutorial = Make("Tutorial");
            Add<TutorialLevelController>(tutorial, ("steps", new List<GameObject> { MakeUI("Tap A Platform", tutorial.transform) }));
        }
    }

    private static void BuildLevelUI(CollectableController collectables, LifeController lives)
    {
        var canvas = MakeUI("Canvas").transform;
        var pause = MakeUI("Pause Panel", canvas);
        var win = MakeUI("Win Panel", canvas);
        var lose = MakeUI("Lose Panel", canvas);
        // Only the lose panel starts inactive here; the pause and win panels are left active.
        lose.SetActive(false);
        Add<LoseMenuTextTutorialUI>(lose, ("objectsToDisable", new List<RectTransform> { (RectTransform)MakeUI("Lose Hint", lose.transform).transform }));
        Add<GameUI>(MakeUI("Game UI", canvas), ("losePanel", lose.transform), ("winPanel", win.transform), ("pausePanel", pause.transform),
            ("nextLevelButton", MakeUI("Next Level Button", win.transform).transform),
            ("watchRewardedButton", MakeUI("Watch Video Button", lose.transform).transform));

        var lifeIcon = Engine.MakeAsset(MakeUI("Life"));
        // The Image is added to the object that MakeAsset returns.
        lifeIcon.AddComponent<Image>();
        var spentIcon = Engine.MakeAsset(MakeUI("Spent Life"));
        spentIcon.AddComponent<Image>();
        var lifeUI = MakeUI("Life UI", canvas);
        Add<LifeUI>(lifeUI, ("lifeController", lives), ("lifePanel", MakeUI("Life Panel", lifeUI.transform).transform),
            ("availibleLifePrefab", lifeIcon), ("spentLifePrefab", spentIcon));
        var snow = MakeUI("Snowflake UI", canvas);
        Add<CollectableUI>(snow, ("collectables", collectables), ("snowCount", MakeText("Count", snow.transform)),
            ("x", MakeText("X", snow.transform)), ("snowAnimator", snow.AddComponent<Animator>()));
        var rating = MakeUI("Rating", canvas);
        // RatingUI gets the same LifeUI and CollectableUI components created just above.
        Add<RatingUI>(rating, ("lifeUI", lifeUI.GetComponent<LifeUI>()), ("collectableUI", snow.GetComponent<CollectableUI>()),
            ("lifeController", lives), ("collectables", collectables), ("animatorUI", rating.AddComponent<Animator>()));
    }
}
