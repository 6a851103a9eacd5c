/*
 * Builds the run's world and its managers in code, then five spaces far from the run, each with a
 * manager, a layer and cameras that film it into textures. BuildWorld sets the order: prefabs and
 * assets, the game manager with two yardlines, the floor, shoe and obstacle managers, both feet,
 * the camera rig and hazard, the death-photo camera, the service managers, sound, and last the
 * spaces. MakeCamera picks what a camera sees from the layer of its parent's root, so MakeSpace
 * sets each space's layer before any of its cameras are made. The static fields keep the cameras
 * and GIF recorders once the build is done.
 */
using System.Collections.Generic;
using Belvevik;
using Belvevik.Gdpr;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;

/// <summary>
/// The world of a run (feet, camera rig, hazard, floor, footprints, obstacles, yardlines), the managers,
/// and the spaces that their own cameras film for the screens: gift, shop, shoe preview, action replay
/// and the mascot. Each space lies far from the run, on its own layer.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// Only mainCamera, actionReplayCamera and mascotCamera start enabled; the other six are made
    /// disabled.
    /// </summary>
    internal static Camera mainCamera, giftCamera, shopSpaceCamera, previewPngCamera, previewGifCamera,
        actionReplayCamera, actionReplayGifCamera, actionReplayPngCamera, mascotCamera;
    /// <summary>
    /// Each recorder is added to a GIF camera that draws into its own 320 by 320 texture.
    /// </summary>
    internal static Moments.Recorder actionReplayGifRecorder, previewGifRecorder;

    // What the run's cameras leave out: the spaces' layers (12 to 15) and the UI.
    const int SPACE_LAYERS = 0xF000 | 1 << 5;

    static void BuildWorld()
    {
        // Prefabs and assets come first, because the setups below read flairPrefabs,
        // hazardPrefabs, coinPrefab, obstaclePrefabs and the AudioSources under prefabs.
        BuildPrefabs();
        LoadAssets();
        var avatars = LoadAvatars();
        // The world root, tagged "world", holds the yardlines and the floor, shoe and obstacle
        // managers with their folders; the game manager, feet, rig and hazard are scene roots of
        // their own.
        var world = Make("World", null);
        world.tag = "world";
        var w = world.transform;
        Make<GameManager>("Game Manager", null, gm =>
        {
            gm.settings = LoadSettings();
            gm.avatarList = avatars;
            gm.yardlineMain = MakeYardline("Yardline", w, Color.white);
            gm.yardlineTop = MakeYardline("Yardline Top", w, Color.yellow);
        });
        Make<FloorManager>("Floor Manager", w, f => f.gridsize = 20);
        Make<ShoeManager>("Shoe Manager", w, s =>
        {
            s.footprintMax = 20;
            s.flairPrefabs = flairPrefabs;
            s.footprintFolder = Make("Footprints", w).transform;
            s.flairFolder = Make("Flairs", w).transform;
        });
        Make<ObstacleManager>("Obstacle Manager", w, o => o.container = Make("Obstacles", w).transform);
        Make<ObstacleMaterialManager>("Obstacle Material Manager", w, o =>
        {
            o.overlayMaterial = Mat("Obstacle Overlay", Color.white);
            o.speed = .2f;
            o.rotateSpeed = 10f;
        });
        // The feet stand 1.4 units apart, at x = -0.7 and 0.7 on the z = 0 line.
        MakeFoot("Left Foot", "LeftFoot", -.7f);
        MakeFoot("Right Foot", "RightFoot", .7f);
        // The view is 12 units high and centred 2 units ahead of the feet; the hazard starts behind them.
        var rig = Make("Camera Rig", null, typeof(CameraManager), typeof(Resettable)).transform;
        rig.position = new Vector3(0f, 0f, 2f);
        // The camera sits 20 units above the rig at z = 2 and is pitched 90 degrees to look
        // straight down; orthographic size 6 makes the view span z = -4 to 8.
        mainCamera = MakeCamera("Main Camera", rig, Vector3.up * 20f, new Vector3(90f, 0f, 0f), true);
        mainCamera.tag = "MainCamera";
        mainCamera.orthographic = true;
        mainCamera.orthographicSize = 6f;
        mainCamera.gameObject.AddComponent<AutoApplyPostProcessing>();
        rig.GetComponent<CameraManager>().cam = mainCamera;
        // The four hazard variants are read from hazardPrefabs by index, so that array needs at
        // least four entries.
        var fire = Make<FireManager>("Hazard", null, f =>
        {
            f.fireFirePrefab = hazardPrefabs[0];
            f.fireSnowPrefab = hazardPrefabs[1];
            f.firePoolPrefab = hazardPrefabs[2];
            f.fireSpacePrefab = hazardPrefabs[3];
            // At z = -3.5 the hazard is 3.5 units behind the feet and half a unit inside the
            // view's bottom edge at z = -4.
            f.transform.position = new Vector3(0f, 0f, -3.5f);
        });
        fire.gameObject.AddComponent<Resettable>();
        // The death photo's camera looks straight down on the foot that died.
        actionReplayPngCamera = MakeCamera("Action Replay PNG Camera", null, Vector3.up * 10f, new Vector3(90f, 0f, 0f), false, new RenderTexture(1024, 576, 24));
        // The 1024 by 576 texture is 16:9, so orthographic size 4 gives a shot 8 units high and
        // about 14.2 wide. With no parent, the camera films the run's layers.
        actionReplayPngCamera.orthographic = true;
        actionReplayPngCamera.orthographicSize = 4f;
        actionReplayPngCamera.gameObject.AddComponent<ActionReplayPngCamera>();
        BuildManagers();
        // BuildSound runs after BuildPrefabs because it reroutes the AudioSources found under
        // prefabs.
        BuildSound();
        // actionReplayPngCamera is built before this loop because BuildPreviewSpace points its PNG
        // camera at the same texture.
        foreach (var space in new[] { BuildGiftSpace(), BuildShopSpace(), BuildPreviewSpace(), BuildReplaySpace(), BuildMascot() })
        {
            // New GameObjects start on layer 0, so the objects under each root are passed the
            // root's layer once the space is complete. The cameras already chose their masks from
            // the root's layer alone.
            space.SetLayer(space.layer);
        }
    }

    static void BuildManagers()
    {
        var managers = Make("Managers", null, typeof(AdManager), typeof(AnalyticsManager), typeof(IAPManager), typeof(IAPPurchaser),
            typeof(LeaderboardManager), typeof(AchievementsManager), typeof(NotificationsManager), typeof(SmoofGyroManager),
            typeof(WipeMenuManager), typeof(PackageIdVerification), typeof(ShowGdprPrompt), typeof(BelvevikRoundedCorners));
        managers.GetComponent<BelvevikRoundedCorners>().roundedPhoneList = roundedPhones;
        managers.GetComponent<BelvevikRoundedCorners>().notchPhoneList = notchPhones;
        var analytics = managers.GetComponent<AnalyticsManager>();
        analytics.AndroidApiKey = analytics.iOSApiKey = "analytics-key";
        Make<MissionManager>("Mission Manager", null, m => m.missionList = LoadMissions());
        Make<TutorialManager>("Tutorial Manager", null);
    }

    // Every clip field gets a blank half-second clip and every bank three clips; the mixer exposes the
    // two volumes that the settings mute.
    static void BuildSound()
    {
        var sound = Make<SoundManager>("Sound Manager", null);
        var mixer = sound.mixer = new AudioMixer { name = "Mixer" };
        // Both exposed volumes start at 0 dB, which leaves the music and effects unattenuated.
        mixer.SetFloat("MusicVolume", 0f);
        mixer.SetFloat("SFXVolume", 0f);
        sound.musicChannel = new AudioMixerGroup { name = "Music", audioMixer = mixer };
        sound.sfxChannel = new AudioMixerGroup { name = "SFX", audioMixer = mixer };
        // GetFields with no flags returns only public fields, so private clip fields and fields of
        // any other type stay untouched.
        foreach (var f in typeof(SoundManager).GetFields())
        {
            if (f.FieldType == typeof(AudioClip))
            {
                f.SetValue(sound, Clip(f.Name, .5f));
            }
            else if (f.FieldType == typeof(AudioClip[]))
            {
                // A bank field x gets the clips "x 1", "x 2" and "x 3", lasting 0.3, 0.5 and 0.7
                // seconds.
                f.SetValue(sound, new[] { Clip(f.Name + " 1", .3f), Clip(f.Name + " 2", .5f), Clip(f.Name + " 3", .7f) });
            }
        }
        // Both music sources join the Music group, so MakeSource makes them loop. Only the menu
        // source gets a clip here, one minute long.
        sound.gameMusicSource = MakeSource(Make("Game Music", sound.transform), sound.musicChannel);
        sound.menuMusicSource = MakeSource(Make("Menu Music", sound.transform), sound.musicChannel);
        sound.menuMusicSource.clip = Clip("Menu Music", 60f);
        sound.generatedSources = new List<AudioSource>();
        // The four effect sources sit on the Sound Manager object itself. Being in the SFX group,
        // they do not loop.
        for (int i = 0; i < 4; i++)
        {
            sound.generatedSources.Add(MakeSource(sound.gameObject, sound.sfxChannel));
        }
        // The roombas' motor and beeper, built with the prefabs, are effects too.
        foreach (var source in prefabs.GetComponentsInChildren<AudioSource>(true))
        {
            source.outputAudioMixerGroup = sound.sfxChannel;
        }
        // The first run starts the current shoe's soundtrack from its beginning.
        sound.ResetOnNextPlay();
    }

    static AudioSource MakeSource(GameObject go, AudioMixerGroup group)
    {
        var source = go.AddComponent<AudioSource>();
        source.outputAudioMixerGroup = group;
        // Looping depends only on the group's name: a group named exactly "Music" loops and any
        // other does not.
        source.loop = group.name == "Music";
        return source;
    }

    static void MakeFoot(string name, string tag, float x)
    {
        // The tag tells the two feet apart. Each foot's collider is a 0.3-radius sphere on the
        // Feet layer.
        var go = Make(name, null, typeof(FootController), typeof(Resettable), typeof(SphereCollider));
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Feet");
        go.transform.position = new Vector3(x, 0f, 0f);
        go.GetComponent<SphereCollider>().radius = .3f;
        var foot = go.GetComponent<FootController>();
        foot.shoeFolder = Make("Shoe", go.transform).transform;
        // The indicator is a flat yellow plate, 0.9 by 0.9 and 0.01 high, centred on the foot.
        foot.indicator = Model("Indicator", go.transform, Color.yellow, new Vector3(.9f, .01f, .9f));
    }

    static Yardline MakeYardline(string name, Transform parent, Color color)
    {
        return Make<Yardline>(name, parent, y =>
        {
            // The line is a flat strip 60 units across x and 0.1 deep in z.
            y.line = Model("Line", y.transform, color, new Vector3(60f, .01f, .1f)).GetComponent<Renderer>();
            y.label = Make<TextMeshPro>("Label", y.transform, t =>
            {
                // Turned 90 degrees about x, the label lies flat facing up, toward the overhead
                // camera. It sits 2 units right and 0.4 ahead of the line, and 0.02 up so it
                // clears the 0.01-thick strip.
                t.transform.localPosition = new Vector3(2f, .02f, .4f);
                t.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
            });
        });
    }

    // A camera films the layer of its space (the run's layers when it has none).
    static Camera MakeCamera(string name, Transform parent, Vector3 pos, Vector3 euler, bool on, RenderTexture texture = null)
    {
        var cam = Make<Camera>(name, parent, c =>
        {
            c.enabled = on;
            c.targetTexture = texture;
            // The 40-degree field of view matters only for the perspective cameras; the
            // orthographic ones reset below use orthographicSize instead.
            c.fieldOfView = 40f;
            c.transform.localPosition = pos;
            c.transform.localEulerAngles = euler;
        });
        // The mask follows the root's layer at creation time. No parent or a layer-0 root gives
        // every layer except 5 and 12 to 15 (~0xF020); a space on layer 13 gives only 0x2000.
        int layer = parent == null ? 0 : parent.root.gameObject.layer;
        cam.cullingMask = layer == 0 ? ~SPACE_LAYERS : 1 << layer;
        return cam;
    }

    // A space's root, with its manager T.
    static T MakeSpace<T>(string name, int index, string layer) where T : Component
    {
        var space = Make(name, null, typeof(T));
        // NameToLayer returns -1 for an unknown name, so each layer name passed in must exist in
        // the project's layers.
        space.layer = LayerMask.NameToLayer(layer);
        // Index n puts the root at x = 1000 n, 1000 units below the run: the gift space at (1000,
        // -1000, 0), the mascot at (5000, -1000, 0).
        space.transform.position = new Vector3(1000f * index, -1000f, 0f);
        return space.GetComponent<T>();
    }

    // An animator whose controller is named after its object (no clips are played here).
    static Animator AddAnimator(GameObject go)
    {
        var animator = go.AddComponent<Animator>();
        // The controller is looked up by the object's name, so renaming Gift Space, Turntable,
        // Action Replay Space or Mascot Model changes which controller each one gets.
        animator.runtimeAnimatorController = Controller(go.name);
        return animator;
    }

    static GameObject BuildGiftSpace()
    {
        var gift = MakeSpace<GiftSpaceManager>("Gift Space", 1, "GiftSpace");
        var space = gift.transform;
        gift.animator = AddAnimator(gift.gameObject);
        // Each kick's clip sends its events to GiftSpaceManager; the last kick frees the shoe and bursts the coins.
        gift.animator.runtimeAnimatorController.animationClips = new[] {
            KickClip(1, "ShowKickParticles"), KickClip(2, "ShowKickParticles"), KickClip(3, "ShowKickParticles"),
            KickClip(4, "ShowKickParticles", "ExplodeCoins", "DisableKinematicRigidbodyOnShoe") };
        // The spinner sits 1 unit above the space's root.
        gift.spin = Make<spin3D>("Spinner", space, s => s.transform.localPosition = Vector3.up);
        var turn = gift.spin.gameObject.AddComponent<RotateAroundHack>();
        turn.rotationAxis = Vector3.up;
        turn.angle = 90f;
        gift.shoeFolder = Make("Shoe", gift.spin.transform, typeof(Rigidbody)).transform;
        // The shoe folder starts kinematic, so physics leaves it alone and it turns with the
        // spinner it hangs under.
        gift.shoeFolder.GetComponent<Rigidbody>().isKinematic = true;
        gift.coinFolder = Make("Coins", space).transform;
        gift.coinPrefab = coinPrefab;
        gift.coinForce = Vector3.up * 6f;
        gift.coinSpawnOfset = new Vector3(.5f, .2f, .5f);
        gift.coinSpray = 2f;
        gift.coinSpin = 5f;
        gift.coinText = Make<TextMeshPro>("Coin Text", space, t => t.transform.localPosition = Vector3.up * 2.5f);
        gift.particle = Make<ParticleSystem>("Kick Particles", space);
        // Made after MakeSpace set the layer, this camera films only GiftSpace. It sits 4 units
        // back and 1.5 up, pitched down 10 degrees.
        giftCamera = MakeCamera("Gift Camera", space, new Vector3(0f, 1.5f, -4f), new Vector3(10f, 0f, 0f), false);
        return space.gameObject;
    }

    // Swipes scroll the carousel one pair (4 units) for about 500 pixels; the selected pair comes forward.
    static GameObject BuildShopSpace()
    {
        var shop = MakeSpace<ShopSpaceManager>("Shop Space", 2, "ShopSpace");
        var space = shop.transform;
        shop.shoeFolder = Make("Shoes", space).transform;
        shop.cameraAnchor = Make("Camera Anchor", space).transform;
        // The camera's mask comes from the anchor's root, so it films ShopSpace, and it moves with
        // the anchor.
        shop.cam = shopSpaceCamera = MakeCamera("Shop Camera", shop.cameraAnchor, new Vector3(0f, 1f, -6f), new Vector3(8f, 0f, 0f), false);
        shop.lockMaterial = Mat("Locked", Color.gray);
        shop.secretMaterial = Mat("Secret", Color.black);
        shop.animationController = Controller("Shop Shoe");
        shop.spacing = 4f;
        shop.shoeSpacing = new Vector2(.6f, .3f);
        shop.rotation = new Vector3(0f, -30f, 0f);
        // Delta and velocity share one scale: 500 pixels times 0.008 gives 4 units, which is one
        // spacing.
        shop.cameraDeltaScale = shop.cameraVelocityScale = .008f;
        shop.cameraVelocityMin = 30f;
        shop.cameraDrag = 6f;
        shop.cameraNearnessScaleMax = 1.3f;
        shop.cameraNearnessScaleInspectMax = 1.8f;
        shop.cameraNearnessForwardMax = -1.5f;
        shop.cameraBounceX = 1f;
        shop.inspectRotateSpeed = .3f;
        return space.gameObject;
    }

    // The pair turns on a turntable; the names are written on a small canvas of the space, which the
    // cameras film (it is no raycast target).
    static GameObject BuildPreviewSpace()
    {
        var preview = MakeSpace<ShoePreviewSpaceManager>("Shoe Preview Space", 3, "ShoePreviewSpace");
        var space = preview.transform;
        preview.animator = AddAnimator(Make("Turntable", space));
        // Both shoe folders are children of the animated turntable, 0.3 units either side of its
        // centre, so the pair turns as one.
        preview.shoeLeftFolder = Make("Left Shoe", preview.animator.transform).transform;
        preview.shoeLeftFolder.localPosition = Vector3.left * .3f;
        preview.shoeRightfolder = Make("Right Shoe", preview.animator.transform).transform;
        preview.shoeRightfolder.localPosition = Vector3.right * .3f;
        preview.floorFolder = Make("Floor", space).transform;
        preview.roombaPrefab = obstaclePrefabs["roomba"].gameObject;
        // The share screen's photo is one texture: both PNG cameras draw into it.
        previewPngCamera = MakeCamera("Preview PNG Camera", space, new Vector3(0f, 1f, -3f), new Vector3(15f, 0f, 0f), false, actionReplayPngCamera.targetTexture);
        // Both preview cameras share one pose, 1 unit up and 3 back, pitched 15 degrees. The GIF
        // camera draws into its own 320 by 320 texture and carries previewGifRecorder.
        previewGifCamera = MakeCamera("Preview GIF Camera", space, new Vector3(0f, 1f, -3f), new Vector3(15f, 0f, 0f), false, new RenderTexture(320, 320, 24));
        previewGifRecorder = previewGifCamera.gameObject.AddComponent<Moments.Recorder>();
        var canvas = Make("Name Canvas", space, typeof(RectTransform), typeof(Canvas));
        canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        canvas.GetComponent<Canvas>().worldCamera = previewPngCamera;
        canvas.transform.localPosition = Vector3.up * 1.5f;
        // At scale 0.002 each 1600 by 160 text box spans 3.2 by 0.32 units, and the canvas floats
        // 1.5 units above the space's root.
        canvas.transform.localScale = Vector3.one * .002f;
        TextMeshProUGUI Text(string name, float y) => Make<TextMeshProUGUI>(name, canvas.transform, t =>
        {
            t.raycastTarget = false;
            t.rectTransform.sizeDelta = new Vector2(1600f, 160f);
            t.rectTransform.anchoredPosition = Vector2.up * y;
        });
        // Each shadow is made before its text and sits 4 pixels lower. Later siblings draw on top,
        // so the name covers its shadow.
        preview.shoeNameText2 = Text("Shoe Name Shadow", 296f);
        preview.shoeNameText1 = Text("Shoe Name", 300f);
        preview.skinNameText2 = Text("Skin Name Shadow", 146f);
        preview.skinNameText1 = Text("Skin Name", 150f);
        return space.gameObject;
    }

    // The replay's parts keep their rest pose (Resettable); the shoes are loose bodies that get pushed.
    static GameObject BuildReplaySpace()
    {
        var replay = MakeSpace<ActionReplayManager>("Action Replay Space", 4, "ActionReplaySpace");
        var space = replay.transform;
        replay.animator = AddAnimator(replay.gameObject);
        Transform Part(string name, float x, bool body)
        {
            var part = Make(name, space, typeof(Resettable));
            part.transform.localPosition = Vector3.right * x;
            if (body)
            {
                part.AddComponent<Rigidbody>();
            }
            return part.transform;
        }
        // The foot stands 1.5 units left of the space's centre and the obstacle 1 unit right. The
        // two fire feet sit 0.8 apart about the centre, and the fire effect is 20 units to the
        // side.
        replay.footParent = Part("Foot", -1.5f, true);
        replay.obstacleParent = Part("Obstacle", 1f, false);
        replay.footFire1Parent = Part("Fire Foot 1", -.4f, true);
        replay.footFire2Parent = Part("Fire Foot 2", .4f, true);
        replay.fireEffect = Part("Fire Effect", 20f, false);
        replay.footScale = replay.obstacleScale = 1f;
        // The replay camera starts enabled, renders into a 512 by 512 texture and gets
        // post-processing.
        replay.cam = actionReplayCamera = MakeCamera("Action Replay Camera", space, new Vector3(0f, 2f, -6f), new Vector3(15f, 0f, 0f), true, new RenderTexture(512, 512, 24));
        replay.cam.gameObject.AddComponent<PostProcessingBehaviour>();
        // As a child at zero offset and rotation, the GIF camera shares the replay camera's view
        // but draws at 320 by 320 for actionReplayGifRecorder.
        actionReplayGifCamera = MakeCamera("Action Replay GIF Camera", replay.cam.transform, Vector3.zero, Vector3.zero, false, new RenderTexture(320, 320, 24));
        actionReplayGifRecorder = actionReplayGifCamera.gameObject.AddComponent<Moments.Recorder>();
        return space.gameObject;
    }

    // The talking mascot faces its camera, which renders it into a texture for the screens.
    static GameObject BuildMascot()
    {
        // Default is layer 0, so the mascot root counts as a run layer and its camera's mask
        // becomes ~SPACE_LAYERS. Only the 5000-unit offset separates this space from the run.
        var space = MakeSpace<Transform>("Mascot Space", 5, "Default");
        // Turned 180 degrees about y, the mascot faces -z, toward its camera 3 units back, which
        // looks along +z with no rotation.
        var mascot = Make<MascotteManager>("Mascot", space, m => m.transform.localEulerAngles = Vector3.up * 180f);
        var model = Make("Mascot Model", mascot.transform, typeof(SkinnedMeshRenderer));
        AddAnimator(model);
        mascot.skin = model.GetComponent<SkinnedMeshRenderer>();
        mascot.skin.sharedMaterial = Mat("Mascot", Color.yellow);
        mascotCamera = MakeCamera("Mascot Camera", space, new Vector3(0f, .5f, -3f), Vector3.zero, true, new RenderTexture(512, 512, 24));
        return space.gameObject;
    }
}
