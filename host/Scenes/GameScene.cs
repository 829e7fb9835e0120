// Scene 3 "Game": GameController, GameModel and GameView, the runner (Controller on the player), the camera rig and its
// intro path, the pools and managers of a run; the HUD and the menus are in GameHud.cs and GameMenus.cs. The level
// scene that the current level names is added on top (LevelScene.cs).
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// Builds the run's objects so that each one exists before it is handed on. The touch input and
    /// character manager go to the runner; the runner goes to the camera rig, the blur and the
    /// sideways manager; all of them then go to the model. Moving a step above the object it uses
    /// would hand on a reference that does not exist yet.
    /// </summary>
    static void BuildGameScene()
    {
        GameController game = B.New<GameController>("GameController");
        GameModel model = B.New<GameModel>("GameModel");
        GameView view = B.New<GameView>("GameView");
        B.Set(game, "model", model, "view", view);

        TouchController touch = B.New<TouchController>("TouchController");
        CharacterManager characters = B.New<CharacterManager>("CharacterManager");
        characters.characterPrefabs = TrackCharacterPrefabs();
        CoinManager coins = B.New<CoinManager>("CoinManager");
        B.New<DissolverManager>("DissolverManager").dissolverTemplate = B.Prefab("Effects/Dissolver");
        // Called only for what it builds; it returns nothing for this scene to keep.
        GameRecycler();

        // The runner: tag "Player", PlayerScript, PowerupController, Controller and the trigger collider on one object.
        GameObject playerGo = B.Go("Player", (Transform)null, typeof(Animator));
        playerGo.tag = "Player";
        PlayerScript player = playerGo.AddComponent<PlayerScript>();
        // The runner's body is a trigger, so it reports overlaps rather than being stopped by
        // colliders.
        CharacterController body = playerGo.AddComponent<CharacterController>();
        body.isTrigger = true;
        body.radius = 2f;
        body.height = 8f;
        // The centre height is half of the 8-unit height, so the capsule runs from y = 4 - 4 = 0
        // to y = 8 and its bottom sits on the object's origin.
        body.center = new Vector3(0f, 4f, 0f);
        PowerupController powerups = playerGo.AddComponent<PowerupController>();
        Controller runner = playerGo.AddComponent<Controller>();
        // These two references must be the touch controller and character manager created above;
        // the model and view share the same instances.
        runner.touchController = touch;
        runner.characterManager = characters;
        runner.characterHolder = B.Go("CharacterHolder", playerGo).transform;
        GamePowerupHolders(powerups);
        // The transformation particles start inactive and hang under the runner, so they follow it
        // once shown.
        player.characterTransformationParticles = B.Inactive(B.Go("TransformationParticles", playerGo));

        CameraController rig = B.New<CameraController>("CameraRig");
        // The camera is a child of the rig, so anything that moves the rig carries the camera with
        // it.
        Camera camera = B.New<Camera>("MainCamera", rig.transform);
        camera.tag = "MainCamera";
        OscilateRotation sway = camera.gameObject.AddComponent<OscilateRotation>();
        // The camera, not the rig, sways, so the sway adds to whatever the rig does.
        sway.Amplitude = 1f;
        rig.mainCamera = camera;
        B.Set(camera.gameObject.AddComponent<SpeedBlurMaterials>(), "controller", runner, "mats", new[] { new Material((Shader)null) { name = "SpeedBlur" } });
        B.Set(rig, "controller", runner, "oscilateRotation", sway);
        iTweenPath intro = B.New<iTweenPath>("IntroPath");
        intro.pathName = "IntroPath";
        // The nodes descend and pull back: y goes 60, 35, 25 and z goes 60, -10, -65, ending low
        // behind the origin.
        intro.nodes.AddRange(new[] { new Vector3(40f, 60f, 60f), new Vector3(15f, 35f, -10f), new Vector3(0f, 25f, -65f) });
        CameraIntro cameraIntro = B.New<CameraIntro>("CameraIntro");
        // The intro gets the rig's object, not the camera's, so the intro moves the whole rig and
        // the camera inside it.
        cameraIntro.CameraHolder = rig.gameObject;

        SidewaysGameplayManager sideways = B.New<SidewaysGameplayManager>("SidewaysGameplayManager");
        B.Set(sideways, "camController", rig, "playerController", runner);

        GameObject music = B.Go("Music");
        model.musicGame = GameMusic(music, "GameMusic");
        model.musicMainMenu = GameMusic(music, "MainMenuMusic");
        // The chained assignment stores one and the same music component in both the pause and the
        // death slot.
        model.musicPauseMenu = model.musicDeathMenu = GameMusic(music, "BossMusic");

        Ticker seconds = B.New<Ticker>("TickerSeconds", model.transform);
        // The second ticker is created disabled, so it only ticks once something enables it.
        seconds.enabled = false;
        GameEvent(seconds, "onTick").AddPersistentListener(new UnityAction(model.OnSecondTick));
        // Left enabled: nothing in the game starts it, so it runs out on its first frame and lets a boss level show the boss's demise.
        Timer bossTimer = B.New<Timer>("StopBossTimer", model.transform);
        GameEvent(bossTimer, "onTimerExpired").AddPersistentListener(new UnityAction(model.OnStopBossTimerExpired));

        model.gameController = game;
        model.controller = runner;
        model.player = player;
        model.playerController = playerGo;
        model.cameraController = rig;
        model.theSamePieceOfShitCameraAnimator = playerGo.GetComponent<Animator>();
        B.Set(model, "cameraIntro", cameraIntro, "coinManager", coins, "mainCamera", camera,
            "playerPosition", playerGo.transform, "stopBossTimer", bossTimer, "tickerSeconds", seconds, "touchController", touch);
        // These persistent listeners turn the model's progress, goal and start-sequence events
        // into calls on the GameController.
        model.onProgressChanged.AddPersistentListener(new UnityAction(game.OnProgressChanged));
        model.onCurrentGoalCompleted.AddPersistentListener(new UnityAction(game.OnFinishedCurrentGoal));
        GameEvent(model, "onPlayerFinishedStartSequence").AddPersistentListener(new UnityAction(game.OnPlayerFinishedEscapeSequence));

        GameObject canvas = B.Go("Canvas");
        view.characterManager = characters;
        B.Set(view, "model", model);
        // The HUD is built before the menus, and both go under the same canvas object.
        GameHud(canvas.transform, game, model, view, runner, player, powerups);
        GameMenus(canvas.transform, game, model, view, runner);
    }

    /// <summary>The magnet's pull area, the yoyo that the Yoyo powerup shows, and where pulled coins go.</summary>
    static void GamePowerupHolders(PowerupController powerups)
    {
        // The magnet's pull area starts inactive, so it only takes effect while something has
        // switched it on.
        GameObject vacuum = B.Inactive(B.Go("vacuumCollider", powerups.gameObject));
        SphereCollider pull = vacuum.AddComponent<SphereCollider>();
        pull.isTrigger = true;
        // The sphere is a trigger of radius 40, the enlarger's reference to the pull area.
        pull.radius = 40f;
        vacuum.AddComponent<ColliderTrigger>();
        B.Set(vacuum.AddComponent<MagnetCoinSphereEnlarger>(), "sphereBox", pull);
        powerups.PowerupVacuumCollider = vacuum;
        powerups.magnetPos = B.Go("MagnetPos", powerups.gameObject).transform;
        // The coin target sits 4 units up, at the height of the runner's body centre.
        powerups.magnetPos.localPosition = new Vector3(0f, 4f, 0f);

        YoyoBehaviour yoyo = B.Inactive(B.New<YoyoBehaviour>("Yoyo", powerups.transform));
        // Both heroes' projectile slots hold the same prefab.
        yoyo.ladybugProjectile = yoyo.catNoirProjectile = B.Prefab("Effects/YoyoProjectile");
        yoyo.impactFX = B.Prefab("Effects/YoyoImpact");
        yoyo.shootCooldown = 1f;
        yoyo.spawnPoint = B.Go("YoyoSpawnPoint", yoyo.gameObject).transform;
        // Projectiles start 4 units up and 15 ahead of the yoyo's object.
        yoyo.spawnPoint.localPosition = new Vector3(0f, 4f, 15f);
        powerups.YoyoObject = yoyo.gameObject;
    }

    /// <summary>The pools (ObjectRecycler) and the pickups that the track's spawners hand out.</summary>
    static void GameRecycler()
    {
        MainObjRecycler recycler = B.New<MainObjRecycler>("MainObjRecycler");
        recycler.objectRecycler = recycler.gameObject.AddComponent<ObjectRecycler>();
        recycler.empty = B.Prefab("Pickups/Empty");
        recycler.magnet = B.Prefab("Pickups/Magnet");
        recycler.multiplier = B.Prefab("Pickups/Multiplier");
        recycler.shield = B.Prefab("Pickups/Shield");
        recycler.yoyo = B.Prefab("Pickups/Yoyo");
        recycler.butterfly = B.Prefab("Pickups/Butterfly");
        recycler.giftBox = B.Prefab("Pickups/MasterFuChest");
        // There is one token per entry of TrackCivilians, kept in that order.
        recycler.narrativeTokens = System.Array.ConvertAll(TrackCivilians, c => B.Prefab("Pickups/NarrativeToken" + c));
        // Index 0 means TrackCivilians must have at least one entry; an empty array throws
        // IndexOutOfRangeException here.
        recycler.narrativeToken = recycler.narrativeTokens[0];
    }

    /// <summary>
    /// The component's object is named after the clip and placed under the holder, and the same
    /// string serves as its clipPath.
    /// </summary>
    static SoundReference GameMusic(GameObject holder, string clip)
    {
        SoundRefSingleClipResource music = B.New<SoundRefSingleClipResource>(clip, holder);
        B.Set(music, "clipPath", clip);
        return music;
    }

    static UnityEvent GameEvent(object target, string field)
    {
        // Whatever is found under that field name must be a UnityEvent, or this cast throws
        // InvalidCastException.
        return (UnityEvent)B.Get(target, field);
    }

    /// <summary>
    /// Adds a child named "Label" with fixed text, unlike the localized buttons.
    /// </summary>
    static Button GameButton(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = B.Button(name, parent, onClick);
        B.Text("Label", button.transform, label);
        return button;
    }

    /// <summary>A button whose label follows the language: its key's text in the language table.</summary>
    static Button GameLocalizedButton(string name, Transform parent, string key, UnityAction onClick)
    {
        Button button = B.Button(name, parent, onClick);
        // No fixed text is given; the label's content comes from the key.
        GameLocalized(button.transform, key);
        return button;
    }

    static Text GameLocalized(Transform parent, string key)
    {
        Text label = B.Text("Label", parent);
        // The legacy Text made here is given to the LocalizedLabel as labelOld, with the key as
        // textID.
        B.Set(label.gameObject.AddComponent<LocalizedLabel>(), "textID", key, "label", MenuNone<TMPro.TextMeshProUGUI>(), "labelOld", label);
        return label;
    }
}
