// Scene 2 "MainMenu": the controller, view and model of the menu; the currency bar; the 3D map with a pin per level
// of LevelManager's episodes and one per endless level (layer "MapPins"), its stars, locks and unlock animation; the
// map's buttons and badges; the level details of a pin with its goals, the hero carousel, the hero unlock (currency,
// free run through a rewarded ad, not-enough panel); the hero ability upgrades; the map tutorial; the back key. The
// shop, chests, album, settings and popups are built by the MainMenu*.cs files beside this one.
using System.Collections.Generic;
using privozo;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Characters = MissionHandler.Characters;
using PlayerAbility = PlayerAbilitiesManager.PlayerAbility;

public static partial class Start
{
    /// <summary>The parts of the menu that the builders of its panels share.</summary>
    class MenuParts
    {
        public MainMenuController controller;
        public MainMenuView view;
        public MainMenuModel model;
        public Transform ui;
        public MenuActivator map, levelDetails, shop, settings, chests, album;
        public MapPanel mapPanel;
        public ChestRewardMenu chestMenu;
        public CharacterSelector heroes;
        public Button buttonShop, buttonChests, buttonStickers, buttonCloseDetails, buttonTabButterflies, buttonTabLadybugs;
        public GameObject upgradeTag;
        public SoundReference tapSound;
        /// <summary>While one of these is active, the back key does not offer to leave the game.</summary>
        public List<GameObject> exitBlockers = new List<GameObject>();
    }

    // The map: a pin every MenuPinSpacing units up a column, the camera MenuCameraDistance units in front of the
    // pins. The pin that the map centres on (the last played level) is in the middle of the screen.
    const float MenuPinSpacing = 3f;
    const float MenuCameraDistance = 10f;
    /// <summary>What the screen shows of the map's plane (about 11 by 20 units with the field of view that MainMenuCameraScaling sets).</summary>
    static readonly Vector2 MenuViewSize = new Vector2(12f, 20f);

    /// <summary>The heroes of the carousel in CharacterManager's order (each civilian beside its hero).</summary>
    static readonly Characters[] MenuHeroes =
    {
        Characters.Marinette, Characters.Ladybug, Characters.Adrien, Characters.CatNoir, Characters.Alya,
        Characters.RenaRouge, Characters.Chloe, Characters.QueenBee, Characters.Nino, Characters.Carapace
    };

    static void BuildMainMenuScene()
    {
        MenuParts m = new MenuParts();
        GameObject menu = B.Go("MainMenu");
        m.view = menu.AddComponent<MainMenuView>();
        m.model = menu.AddComponent<MainMenuModel>();
        m.controller = menu.AddComponent<MainMenuController>();
        ExitGame exit = menu.AddComponent<ExitGame>();
        menu.AddComponent<NotificationGenerator>();
        B.Set(m.controller, "model", m.model, "view", m.view);
        SoundRefSingleClipResource music = B.New<SoundRefSingleClipResource>("MenuMusic", menu.transform);
        B.Set(music, "clipPath", "MainMenuMusic");
        B.Set(m.model, "clipMusic", music);
        m.tapSound = MenuSound("TapSound", menu.transform);

        Camera camera = MenuMapCamera();
        CharacterManager characters = B.New<CharacterManager>("CharacterManager");
        characters.characterPrefabs = new GameObject[MenuHeroes.Length];
        for (int i = 0; i < MenuHeroes.Length; i++) characters.characterPrefabs[i] = MenuHeroPrefab(MenuHeroes[i], i % 2 == 1);

        m.ui = B.Go("Canvas").transform;
        MenuCurrencies(m.ui);
        m.map = B.New<MenuActivator>("PanelMap", m.ui);
        m.mapPanel = m.map.gameObject.AddComponent<MapPanel>();
        m.levelDetails = B.Inactive(B.New<MenuActivator>("LevelDetails", m.ui));
        m.shop = B.Inactive(B.New<MenuActivator>("Shop", m.ui));
        m.chests = B.Inactive(B.New<MenuActivator>("Chests", m.ui));
        m.album = B.Inactive(B.New<MenuActivator>("Album", m.ui));
        m.settings = B.Inactive(B.New<MenuActivator>("Settings", m.ui));

        MenuMap(m, camera);
        MenuMapButtons(m);
        MenuLevelDetails(m, characters);
        MenuHeroUpgrades(m);
        MenuTutorial(m);
        MenuShop(m);
        MenuChests(m);
        MenuStickers(m);
        MenuSettings(m, exit);
        MenuPopups(m, exit);
        MenuSubscriptionDiscount(m);
        B.Set(exit, "blockPollingIfAnyObjectsAreActive", m.exitBlockers.ToArray());
    }

    // ---- the parts that nothing else builds

    static Camera MenuMapCamera()
    {
        Camera camera = B.New<Camera>("MapCamera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -MenuCameraDistance);
        MainMenuCameraScaling scaling = camera.gameObject.AddComponent<MainMenuCameraScaling>();
        scaling.cam = camera;
        scaling.top3dBlocker = B.Go("Top3DBlocker", camera.transform).transform;
        scaling.bottom3dBlocker = B.Go("Bottom3DBlocker", camera.transform).transform;
        return camera;
    }

    /// <summary>The currencies, always on top of the menu.</summary>
    static void MenuCurrencies(Transform ui)
    {
        GameObject bar = B.Go("Currencies", ui);
        foreach (Currency currency in new[] { Currency.Butterflies, Currency.Ladybugs })
        {
            EconomyUpdater updater = B.New<EconomyUpdater>("Label" + currency, bar.transform);
            updater.label = updater.gameObject.AddComponent<TextMeshProUGUI>();
            B.Set(updater, "currenciesToDisplay", new[] { currency });
        }
    }

    /// <summary>The 3D map: the scroll that holds the pins and the map, the points where the pins go (one per level
    /// index, a column per episode area), the locks of the episodes not reached yet.</summary>
    static void MenuMap(MenuParts m, Camera camera)
    {
        MainMenuView view = m.view;
        LevelManager levels = SingletonMonoPrefab<LevelManager>.Instance;
        ScrollRect scroll = B.New<ScrollRect>("MapScroll", m.map.transform);
        scroll.viewport = (RectTransform)B.Go("Viewport", scroll.gameObject).transform;
        scroll.content = (RectTransform)B.Go("Pins", scroll.viewport).transform;
        view.panelScrollView = scroll.content;
        // The map scrolls with the pins: SetupInfiniteLevels places the endless pins at their points after
        // PopulateLadyblog has moved the content.
        GameObject map3D = B.Go("Map3D", scroll.content);
        view.parentForBulletPointsOn3DMap = B.Go("MapPoints", map3D).transform;
        view.parentForBulletPointsOn3DMapInfinite = B.Go("MapPointsEndless", map3D).transform;
        MapUnlocker unlocker = B.New<MapUnlocker>("MapUnlocker", map3D);
        unlocker.mapAreaLength = MenuPinSpacing * levels.episodes[0].levels.Length;
        unlocker.forceField = B.Go("ForceField", unlocker.gameObject);
        unlocker.mapAreas = new Transform[levels.episodes.Length];
        int index = 0;
        for (int e = 0; e < levels.episodes.Length; e++)
        {
            unlocker.mapAreas[e] = B.Go("MapArea" + (e + 1), unlocker.gameObject).transform;
            B.New<MeshRenderer>("Ground", unlocker.mapAreas[e]);
            for (int i = 0; i < levels.episodes[e].levels.Length; i++, index++)
                B.Go("Point" + index, view.parentForBulletPointsOn3DMap).transform.position = new Vector3(0f, index * MenuPinSpacing, 0f);
            // The episode's endless level, to the right of its last level.
            B.Go("PointEndless" + e, view.parentForBulletPointsOn3DMapInfinite).transform.position = new Vector3(MenuPinSpacing, (index - 1) * MenuPinSpacing, 0f);
        }
        view.mapUnlocker = unlocker;
        B.Set(view, "mainCamera3D", camera);
        // The content reaches half a screen beyond the first and the last point, so that a drag stops with either in the
        // middle of the screen; as wide as the viewport, it is not dragged sideways.
        scroll.viewport.sizeDelta = MenuViewSize;
        scroll.content.sizeDelta = new Vector2(MenuViewSize.x, (index - 1) * MenuPinSpacing + MenuViewSize.y);
        scroll.content.pivot = new Vector2(0.5f, MenuViewSize.y / 2f / scroll.content.sizeDelta.y);
        view.prefabPanelLevel = MenuPinPrefab("PanelLevel", false);
        view.prefabPanelLevelInfinite = MenuPinPrefab("PanelLevelEndless", true);
        GameObject effect = Engine.BuildAsset(() => B.Go("LevelCompleteEffect", (Transform)null, typeof(ParticleSystem)));
        B.Set(view, "prefabLevelCompleteEffetc", effect, "unlockNewLevelSound", MenuSound("UnlockNewLevelSound", m.view.transform),
            "pinPositionToCameraOffsetLastPlayed", 0f, "pinPositionToCameraOffsetLastUnlocked", 0f);
        view.mapMenu = m.map;
    }

    /// <summary>A map pin (PanelLevel): its 3D button on the "MapPins" layer, the level number, three stars done
    /// and three to do, the lock, the tutorial arrow; the endless pin also has its locked and enabled looks.</summary>
    static GameObject MenuPinPrefab(string name, bool endless)
    {
        return Engine.BuildAsset(() =>
        {
            PanelLevel pin = B.New<PanelLevel>(name);
            pin.animationComponent = pin.gameObject.AddComponent<Animator>();
            pin.pinAnimation = pin.gameObject.AddComponent<PinSelectionAnimation>();
            pin.pinAnimation.enabled = false;
            pin.pinAnimation.scaleTarget = 1.2f;
            pin.pinAnimation.scaleDuration = 0.5f;
            pin.gameObject.AddComponent<PinSize>();

            Button3DWithLayer button = B.New<Button3DWithLayer>("PinButton", pin.transform);
            button.gameObject.layer = 13;
            button.layerToCollideWith = "MapPins";
            BoxCollider collider = button.gameObject.AddComponent<BoxCollider>();
            collider.size = new Vector3(2f, 2f, 2f);
            button.targetCollider = collider;
            button.onButtonRelease.AddPersistentListener(new UnityAction(pin.OnPushed));
            button.m_camera = MenuNone<Camera>();
            pin.buttonLevelPanel = button;

            pin.pinWithStars = B.Go("PinWithStars", pin.gameObject);
            // Three materials: the pin's colour is the first, the endless look goes on the first and the third.
            pin.pinWithStars.AddComponent<MeshRenderer>().materials = new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) };
            pin.pinWithoutStars = B.Go("PinWithoutStars", pin.gameObject);
            pin.pinHead = B.Go("PinHead", pin.pinWithStars);
            pin.starsCompleted = new GameObject[3];
            pin.starsUncompleted = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                pin.starsCompleted[i] = B.Inactive(B.Go("StarDone" + (i + 1), pin.pinWithStars));
                pin.starsUncompleted[i] = B.Go("StarToDo" + (i + 1), pin.pinWithStars);
            }
            pin.levelText = B.New<TextMesh>("LevelNumber", pin.pinHead);
            pin.arrow = B.Inactive(B.Go("Arrow", pin.gameObject));
            pin.lockIcon = B.Inactive(B.Go("Lock", pin.gameObject));
            GameObject starsNeeded = B.Go("StarsNeeded", pin.gameObject);
            GameObject effect = B.Go("StarEffect", (Transform)null, typeof(ParticleSystem));
            B.Set(pin, "effetcForStarCompletion", effect, "indicator", B.Inactive(B.Go("NewStarIndicator", pin.gameObject)),
                "labelRequiredStars", B.Inactive(B.New<TextMesh>("LabelRequiredStars", starsNeeded)), "starsNeededBar", B.Go("StarsNeededBar", starsNeeded).transform,
                "starPopSound", MenuSound("StarPopSound", pin.transform));
            if (endless)
            {
                pin.infinitelevelLockedTexture = new Texture2D(64, 64) { name = "EndlessLocked" };
                pin.infinitelevelEnabledTexture = new Texture2D(64, 64) { name = "EndlessEnabled" };
            }
            return pin.gameObject;
        });
    }

    /// <summary>A hero as CharacterManager holds it: its information, animator and a body with its material, and
    /// the lighter model that the menu shows in its place.</summary>
    static GameObject MenuHeroPrefab(Characters character, bool isHero)
    {
        return Engine.BuildAsset(() =>
        {
            CharacterInformation ui = MenuHeroModel(character + "UI", character, isHero);
            ui.customCharacterForUI = MenuNoneObject();
            CharacterInformation info = MenuHeroModel(character.ToString(), character, isHero);
            info.customCharacterForUI = ui.gameObject;
            return info.gameObject;
        });
    }

    static CharacterInformation MenuHeroModel(string name, Characters character, bool isHero)
    {
        CharacterInformation info = B.New<CharacterInformation>(name);
        info.character = character;
        info.isHero = isHero;
        info.characterMaterial = new Material((Shader)null) { name = character + "Material" };
        info.characterMaterialUI = new Material((Shader)null) { name = character + "MaterialUI" };
        info.animationControllerUI = new RuntimeAnimatorController();
        info.gameObject.AddComponent<Animator>();
        MeshRenderer body = B.New<MeshRenderer>("Body", info.transform);
        body.sharedMaterial = info.characterMaterial;
        info.șiraSpinării = B.Go("Spine", body.gameObject).transform;
        info.pelvis = B.Go("Pelvis", info.șiraSpinării).transform;
        info.magnetTarget = B.Go("MagnetTarget", info.șiraSpinării).transform;
        info.DustFootParticles = info.DustHandParticles = info.WallRunLeftParticles = info.WallRunRightParticles = MenuNoneObject();
        info.DeathAnimations = new[] { "Death" };
        return info;
    }

    /// <summary>The map's buttons and badges: shop (with the count of upgrades the player can afford), chests
    /// (with "ready to open"), stickers, settings, hero upgrades, butterflies for a rewarded ad.</summary>
    static void MenuMapButtons(MenuParts m)
    {
        Transform map = m.map.transform;
        m.buttonShop = MenuButton("ButtonShop", map, null, m.shop.Activate, m.map.Deactivate, m.controller.OnButtonShop);
        MenuLocalized("Label", m.buttonShop.transform, "SHOP");
        m.upgradeTag = B.Inactive(B.Go("UpgradeTag", m.buttonShop.gameObject));
        m.buttonChests = MenuButton("ButtonChests", map, null, m.chests.Activate);
        MenuLocalized("Label", m.buttonChests.transform, "CHESTS");
        GameObject readyToOpen = B.Inactive(B.Go("ReadyToOpenTag", m.buttonChests.gameObject));
        MenuLocalized("Label", readyToOpen.transform, "CHEST_READY");
        m.buttonStickers = MenuButton("ButtonStickers", map, null, m.album.Activate);
        MenuLocalized("Label", m.buttonStickers.transform, "STICKERS");
        MenuLocalized("Label", MenuButton("ButtonSettings", map, null, m.settings.Activate).transform, "SETTINGS");

        Button rewarded = B.Inactive(MenuButton("ButtonFreeButterfly", map, null));
        MenuLocalized("Label", rewarded.transform, "GAME_WATCH_AD");
        MenuOnClick(rewarded, rewarded.gameObject.AddComponent<RVButton>().ShowAdForButterFlies);
        rewarded.gameObject.AddComponent<RVAdImpression>().rvOrigin = "ButtonRVMainMenu";

        GameObject heroPopup = MenuPopup(m, "HeroPopup");
        B.Tmp("Label", heroPopup.transform, "New heroes are waiting for you in the shop!");
        MenuLocalizedButton("ButtonCloseHeroPopup", heroPopup.transform, "OK", () => heroPopup.SetActive(false));

        m.mapPanel.mainMenuView = m.view;
        m.mapPanel.renaRougePopup = heroPopup;
        B.Set(m.mapPanel, "levelDetailsScreen", m.levelDetails.gameObject, "readyToOpenTag", readyToOpen, "upgradeTag", m.upgradeTag,
            "rewardedVideoButton", rewarded.gameObject, "upgradesAvailable", B.Tmp("LabelUpgrades", m.upgradeTag.transform));
        B.Set(m.view, "input2DBlocker", B.Inactive(B.Go("Input2DBlocker", m.ui)), "input3DDisabler", B.Inactive(B.Go("Input3DDisabler", m.ui)));
    }

    /// <summary>The details of a pin: title, level, description, goals and stars, the hero carousel with the unlock
    /// of a locked hero, Play and Close; the not-enough-currency panel; the endless level's countdown and score.</summary>
    static void MenuLevelDetails(MenuParts m, CharacterManager characters)
    {
        MainMenuView view = m.view;
        Transform panel = m.levelDetails.transform;
        view.menuLevelDetails = m.levelDetails;
        panel.gameObject.AddComponent<PanelLevelDetails>();
        MiniSwipe swipe = panel.gameObject.AddComponent<MiniSwipe>();
        swipe.controller = m.controller;
        view.characterManager = characters;

        view.buttonPlay = MenuButton("ButtonPlay", panel, null, m.controller.OnButtonPlay);
        MenuLocalized("Label", view.buttonPlay.transform, "play");
        m.buttonCloseDetails = MenuBackKey(m, MenuButton("ButtonCloseDetails", panel, null, m.levelDetails.Deactivate, m.map.Activate));
        MenuLocalized("Label", m.buttonCloseDetails.transform, "BACK");
        view.highscore = B.Go("Highscore", panel.gameObject);
        MenuLocalized("Label", view.highscore.transform, "BEST");
        // The endless level's countdown: the view starts and stops it.
        Ticker ticker = MenuTicker("EndlessLevelTicker", panel, 1f, view.OnTickSecond);
        ticker.enabled = false;
        GameObject progress = B.Go("Progress", panel.gameObject);
        GameObject notAvailable = B.Inactive(B.Go("HeroNotAvailable", panel.gameObject));
        B.Tmp("Label", notAvailable.transform, "This hero can't play this level");
        B.Set(view, "buttonClosePanelLevel", m.buttonCloseDetails, "buttonOpenShop", m.buttonShop, "labelMissionTitle", B.Tmp("LabelMissionTitle", panel),
            "labelMissionLevel", B.Tmp("LabelMissionLevel", panel), "labelMissionDescription", B.Tmp("LabelMissionDescription", panel),
            "labelLevelScore", B.Tmp("LabelLevelScore", view.highscore.transform), "characterBackground", B.Image("CharacterBackground", panel),
            "imageMissionBackground", B.New<RawImage>("MissionBackground", panel), "model", m.model, "infiniteLevelsTicker", ticker,
            "sliderProgress", progress, "characterNotAvailable", notAvailable, "progressMenu", MenuProgress(progress.transform));

        MenuHeroCarousel(m, panel);
    }

    /// <summary>The goals of a level: a star and a goal label each, the goal's icon and the progress bar.</summary>
    static ProgressMenu MenuProgress(Transform parent)
    {
        ProgressMenu progress = B.New<ProgressMenu>("Goals", parent);
        ProgressMenu.GoalStar[] stars = new ProgressMenu.GoalStar[3];
        for (int i = 0; i < stars.Length; i++)
        {
            Image star = B.Image("Goal" + (i + 1), progress.transform, "StarDisabled");
            stars[i] = new ProgressMenu.GoalStar
            {
                defaultStarImage = star, starComplete = B.Inactive(B.Image("StarDone", star.transform, "StarEnabled").gameObject),
                labelGoal = B.Tmp("LabelGoal", star.transform), effetc = B.Inactive(B.Go("Effect", star.gameObject)), starToPunch = star.transform,
                chestReward = B.Inactive(B.Go("ChestReward", star.gameObject)), crownIcon = B.Inactive(B.Go("Crown", star.gameObject))
            };
        }
        Slider slider = B.New<Slider>("SliderProgress", progress.transform);
        progress.iconManager = progress.gameObject.AddComponent<IconManager>();
        B.Set(progress, "starsNShit", stars, "imageProgressGoal", B.Image("GoalIcon", B.Go("Goal", progress.gameObject).transform), "sliderProgress", slider,
            "fillBar", B.Go("Fill", slider.gameObject), "backgroundFillBar", B.Go("Background", slider.gameObject), "labelCurrentProgress", MenuNone<TextMeshProUGUI>());
        return progress;
    }

    /// <summary>The heroes that the level allows, one in front at a time, the arrows between them, and in place
    /// of Play the unlock of a locked hero (with currency, or a free run through a rewarded ad) or the
    /// subscription.</summary>
    static void MenuHeroCarousel(MenuParts m, Transform panel)
    {
        MainMenuView view = m.view;
        CharacterSelector heroes = B.New<CharacterSelector>("HeroSelector", panel);
        m.heroes = heroes;
        view.charSelector = heroes;
        heroes.view = view;
        heroes.controller = m.controller;
        heroes.characterUI = B.Go("Heroes3D", heroes.gameObject);
        heroes.charHolder = B.Go("HeroHolder", heroes.characterUI).transform;
        heroes.camSystem = B.New<CameraSystem>("HeroCameras", heroes.characterUI);
        heroes.cameraHolder = heroes.camSystem.transform;
        for (int i = 0; i < 5; i++) B.New<Camera>("HeroCamera" + (i + 1), heroes.cameraHolder);
        heroes.interactionHolder = B.Go("Interaction", heroes.gameObject);
        heroes.selectButtonsUI = B.Inactive(B.Go("HeroArrows", heroes.interactionHolder));
        MenuButton("ButtonPreviousHero", heroes.selectButtonsUI.transform, "<", () => m.controller.OnNextCharacter(-1));
        MenuButton("ButtonNextHero", heroes.selectButtonsUI.transform, ">", () => m.controller.OnNextCharacter(1));

        // The unlock button: its listener is set by the selector, buying or a free run.
        Button unlock = B.Inactive(MenuButton("ButtonUnlockHero", heroes.interactionHolder.transform, null));
        heroes.parentUnlockCharacters = unlock.gameObject;
        heroes.imageUnlock1 = B.Image("Hero1", unlock.transform);
        heroes.image1text = B.Tmp("LabelHero1", heroes.imageUnlock1.transform);
        heroes.imageUnlock2 = B.Image("Hero2", unlock.transform);
        heroes.image2text = B.Tmp("LabelHero2", heroes.imageUnlock2.transform);
        GameObject buy = B.Go("Buy", unlock.gameObject);
        MenuLocalized("Label", buy.transform, "UNLOCK");
        heroes.labelUnlockPrice = B.Tmp("LabelPrice", buy.transform);
        GameObject freeRun = B.Inactive(B.Go("FreeRun", unlock.gameObject));
        MenuLocalized("Label", freeRun.transform, "FREE");
        GameObject promo = B.Inactive(B.Go("PromoTag", unlock.gameObject));
        heroes.bundleElements = new[] { promo };
        heroes.timeLeftInBundle = B.Tmp("LabelPromoTimeLeft", promo.transform);
        GameObject freeRunTimer = B.Inactive(B.Go("FreeRunTimer", heroes.interactionHolder));
        B.Set(heroes, "buyCharactersButtonHolder", buy, "freeRunButtonHolder", freeRun, "freeRunTimer", B.Tmp("Label", freeRunTimer.transform),
            "buttonSubscribe", MenuSubscribeButton(m, "ButtonSubscribeHero", heroes.interactionHolder.transform).gameObject,
            "buttonBigSubscribe", MenuSubscribeButton(m, "ButtonSubscribeAllHeroes", heroes.interactionHolder.transform).gameObject);

        List<CharacterSelector.UnlockableCharacter> unlockable = new List<CharacterSelector.UnlockableCharacter>();
        // A pair is unlocked under one name (the name the old saves' flags use for the first two); its two heroes
        // sit side by side in CharacterManager's order.
        string[] pairNames = { null, "CatNoir", "Alya", "Chloe", "Nino" };
        for (int pair = 1; pair < MenuHeroes.Length / 2; pair++)
        {
            Characters civilian = MenuHeroes[pair * 2], hero = MenuHeroes[pair * 2 + 1];
            unlockable.Add(new CharacterSelector.UnlockableCharacter
            {
                bigCharSprite = B.Sprite(hero.ToString()), sprite1 = B.Sprite(civilian.ToString()), sprite2 = B.Sprite(hero.ToString()),
                sprite1Name = civilian.ToString(), sprite2Name = hero.ToString(), charName = pairNames[pair],
                analyticsUnlockName = civilian.ToString() + hero, analyticsShopSource = "levelDetails", indices = new List<int> { pair * 2, pair * 2 + 1 }
            });
        }
        heroes.unlockableCharacters = unlockable.ToArray();
        heroes.notEnoughButterfliesPanel = MenuNotEnough(m, heroes);
        B.Set(m.buttonCloseDetails.GetComponent<ButtonListenToKey>(), "blockPollingIfAnyObjectsAreActive", new[] { heroes.notEnoughButterfliesPanel.gameObject });
    }

    /// <summary>The panel offered when a hero costs more than the player has: the best pack, and the shop.</summary>
    static NotEnoughButterfliesPanel MenuNotEnough(MenuParts m, CharacterSelector heroes)
    {
        MenuActivator panel = B.Inactive(B.New<MenuActivator>("NotEnoughCurrency", m.ui));
        NotEnoughButterfliesPanel notEnough = panel.gameObject.AddComponent<NotEnoughButterfliesPanel>();
        Button buy = MenuButton("ButtonBuyPack", panel.transform, null);
        Button exit = MenuBackKey(m, MenuButton("ButtonCloseNotEnough", panel.transform, null, panel.Deactivate,
            () => heroes.characterUI.SetActive(true), () => heroes.selectButtonsUI.SetActive(true)));
        MenuLocalized("Label", exit.transform, "BACK");
        Button more = MenuButton("ButtonMorePackages", panel.transform, null);
        MenuLocalized("Label", more.transform, "SHOP");
        B.Set(notEnough, "labelButterfliesNeeded", B.Tmp("LabelNeeded", panel.transform), "labelBuyButton", B.Tmp("LabelPrice", buy.transform),
            "labelButterflyPackageName", B.Tmp("LabelPack", panel.transform), "labelButterflyRewardAmount", B.Tmp("LabelAmount", panel.transform),
            "buttonBuy", buy, "buttonExit", exit, "buttonShowMorePackages", more, "imageButterflyPack", B.Image("PackImage", panel.transform),
            "imageCharacterToUnlock", B.Image("HeroImage", panel.transform));
        return notEnough;
    }

    /// <summary>The hero ability upgrades: a hero at a time, its abilities with their level and prices.</summary>
    static void MenuHeroUpgrades(MenuParts m)
    {
        MenuActivator panel = B.Inactive(B.New<MenuActivator>("HeroUpgrades", m.ui));
        MenuLocalized("Label", MenuButton("ButtonHeroUpgrades", m.map.transform, null, panel.Activate).transform, "HEROES");
        UpgradePanelCharSelectionController upgrades = panel.gameObject.AddComponent<UpgradePanelCharSelectionController>();
        m.view.upgradePanelSelectionController = upgrades;
        panel.gameObject.AddComponent<MiniSwipe>().upgradePanelSelector = upgrades;

        CharacterSelectorUpgradePanel heroes = B.New<CharacterSelectorUpgradePanel>("HeroSelector", panel.transform);
        upgrades.charSelector = heroes;
        heroes.characterUI = B.Go("Heroes3D", heroes.gameObject);
        heroes.charsHolder = B.Go("HeroHolder", heroes.characterUI).transform;
        heroes.charNameText = B.Tmp("LabelHeroName", heroes.transform);
        heroes.selectButtonsUI = B.Go("HeroArrows", heroes.gameObject);
        MenuButton("ButtonPreviousUpgradeHero", heroes.selectButtonsUI.transform, "<", () => upgrades.OnNextCharacter(-1));
        MenuButton("ButtonNextUpgradeHero", heroes.selectButtonsUI.transform, ">", () => upgrades.OnNextCharacter(1));

        AbilityPanel abilities = B.New<AbilityPanel>("Abilities", panel.transform);
        upgrades.abilityPanel = abilities;
        abilities.descriptions = new TextMeshProUGUI[3];
        abilities.prices = new TextMeshProUGUI[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject ability = B.Go("Ability" + (i + 1), abilities.gameObject);
            abilities.descriptions[i] = B.Tmp("LabelDescription", ability.transform);
            abilities.prices[i] = B.Tmp("LabelPrice", ability.transform);
        }
        abilities.levelIndicators = new GameObject[4];
        for (int i = 0; i < abilities.levelIndicators.Length; i++) abilities.levelIndicators[i] = B.Inactive(B.Go("Level" + i, abilities.gameObject));
        abilities.abilityTranslationIDs = abilities.gameObject.AddComponent<AbilitiesTranslationIDs>();
        List<AbilityStringKeyValuePair> texts = new List<AbilityStringKeyValuePair>();
        foreach (PlayerAbility ability in System.Enum.GetValues(typeof(PlayerAbility)))
            if (ability != PlayerAbility.None)
                texts.Add(new AbilityStringKeyValuePair { Key = ability, Value = "ABILITY_" + MenuUpperSnake(ability.ToString().Replace("Ability", "")) });
        abilities.abilityTranslationIDs.abilityList = texts.ToArray();

        upgrades.upgradeButton = MenuButton("ButtonUpgradeAbility", panel.transform, null, upgrades.Upgrade);
        B.Tmp("Label", upgrades.upgradeButton.transform, "Upgrade");
        MenuLocalized("Label", MenuBackKey(m, MenuButton("ButtonCloseHeroUpgrades", panel.transform, null, panel.Deactivate)).transform, "BACK");
    }

    /// <summary>"MagnetTimeAdd" to "MAGNET_TIME_ADD", the form of the language table's ability keys.</summary>
    static string MenuUpperSnake(string name)
    {
        System.Text.StringBuilder b = new System.Text.StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            if (i > 0 && char.IsUpper(name[i])) b.Append('_');
            b.Append(char.ToUpperInvariant(name[i]));
        }
        return b.ToString();
    }

    /// <summary>The map tutorial after the first level: the next level's pin, then Play. The messenger of the tips needs
    /// the runner, which only the game scene has, so each step shows its text on its arrow.</summary>
    static void MenuTutorial(MenuParts m)
    {
        MainMenuTutorialManager tutorial = B.New<MainMenuTutorialManager>("MenuTutorial", m.ui);
        m.view.mainMenuTut = tutorial;
        B.Set(m.mapPanel, "uiTutorial", tutorial);
        GameObject blockInput = B.Inactive(B.Go("TutorialBlockInput", tutorial.gameObject));
        GameObject blockView = B.Inactive(B.Go("TutorialBlockView", tutorial.gameObject));
        GameObject blockDetails = B.Inactive(B.Go("TutorialBlockDetails", tutorial.gameObject));
        PopUpMessager messager = B.Inactive(B.New<PopUpMessager>("TutorialMessage", tutorial.transform));
        B.Set(messager, "menu", messager.gameObject.AddComponent<SlidingMenu>(), "text", B.Tmp("Label", messager.transform));

        // The level details start the Play step, once (TutorialArrowActivator); it is saved when Play is pressed.
        MainMenuTutorialInstruction play = MenuTutorialStep("TutorialPlay", tutorial.transform, 1, "TUT_MAP_PLAY", null, messager, blockInput, blockDetails);
        B.Set(play, "recordPostPress", true);
        play.buttonThatMustBePressed = m.view.buttonPlay;
        MenuOnClick(m.view.buttonPlay, play.OnButtonPressed);
        MainMenuTutorialInstruction pin = MenuTutorialStep("TutorialPin", tutorial.transform, 0, "TUT_MAP_LEVEL", null, messager, blockInput, blockView);
        // The pin is a 3D button: nothing to copy over the blocked map.
        pin.buttonThatMustBePressed = MenuNone<Button>();
        B.Set(tutorial, "playInstruction", play, "pinInstruction", pin, "panelBlockInput", blockInput, "view", m.view);
        TutorialArrowActivator forcePlay = m.levelDetails.gameObject.AddComponent<TutorialArrowActivator>();
        forcePlay.tutInstruction = play;
        forcePlay.customViewBlocker = blockDetails;
    }

    static MainMenuTutorialInstruction MenuTutorialStep(string name, Transform parent, int index, string text, MainMenuTutorialInstruction next,
        PopUpMessager messager, GameObject blockInput, GameObject blockView)
    {
        MainMenuTutorialInstruction step = B.New<MainMenuTutorialInstruction>(name, parent);
        step.instructionIndex = index;
        GameObject arrow = B.Inactive(B.Go("Arrow", step.gameObject));
        MenuLocalized("Label", arrow.transform, text);
        B.Set(step, "delay", 0.5f, "instruction", text, "messager", messager, "nextInstruction", next, "panelBlockView", blockView, "arrowToUse", arrow,
            "panelBlockInput", blockInput, "showMessager", false);
        return step;
    }

    /// <summary>The time left of the subscription's discount, on the map's subscribe button.</summary>
    static void MenuSubscriptionDiscount(MenuParts m)
    {
        GameObject discount = B.Inactive(B.Go("DiscountTag", (GameObject)B.Get(m.mapPanel, "subscribeButton")));
        m.view.subDiscountObjects = new[] { discount };
        m.view.subDiscountTimerLabels = new[] { B.Tmp("LabelTimeLeft", discount.transform) };
        B.Set(m.view, "CheckForDiscount", true);
    }

    // ---- helpers of the menu's builders

    static SoundRefSingleClip MenuSound(string name, Transform parent)
    {
        SoundRefSingleClip sound = B.New<SoundRefSingleClip>(name, parent);
        sound.theClip = new AudioClip { name = name, length = 0.5f };
        return sound;
    }

    /// <summary>A button whose onClick calls the handlers in turn (its taps logged); with a label unless it is null.</summary>
    static Button MenuButton(string name, Transform parent, string label, params UnityAction[] onClick)
    {
        Button button = B.Button(name, parent);
        button.gameObject.AddComponent<AnalButtonUI>();
        foreach (UnityAction action in onClick) MenuOnClick(button, action);
        if (label != null) B.Tmp("Label", button.transform, label);
        return button;
    }

    /// <summary>A button whose label follows the language: its key's text in the language table.</summary>
    static Button MenuLocalizedButton(string name, Transform parent, string key, params UnityAction[] onClick)
    {
        Button button = MenuButton(name, parent, null, onClick);
        MenuLocalized("Label", button.transform, key);
        return button;
    }

    static void MenuOnClick(Button button, UnityAction action)
    {
        button.onClick.AddPersistentListener(action);
    }

    /// <summary>The back key presses this button (with its tap sound); while its panel is open the back key does not
    /// offer to leave the game.</summary>
    static Button MenuBackKey(MenuParts m, Button button)
    {
        button.gameObject.AddComponent<UIInteractablePointerUpTapSound>().sound = m.tapSound;
        button.gameObject.AddComponent<ButtonListenToKey>();
        GameObject panel = button.transform.parent.gameObject;
        if (!m.exitBlockers.Contains(panel)) m.exitBlockers.Add(panel);
        return button;
    }

    static TextMeshProUGUI MenuLocalized(string name, Transform parent, string key)
    {
        TextMeshProUGUI label = B.Tmp(name, parent);
        LocalizedLabel localized = label.gameObject.AddComponent<LocalizedLabel>();
        localized.textID = key;
        B.Set(localized, "label", label, "labelOld", MenuNone<Text>());
        return label;
    }

    /// <summary>A reference left empty on purpose. In the editor an empty field holds Unity's "missing" object, which
    /// equals null; a destroyed component stands for it here, where a null reference would get a blank placeholder.</summary>
    static T MenuNone<T>() where T : Component
    {
        GameObject none = new GameObject("None");
        T component = none.AddComponent<T>();
        Object.DestroyImmediate(none);
        return component;
    }

    static GameObject MenuNoneObject()
    {
        GameObject none = new GameObject("None");
        Object.DestroyImmediate(none);
        return none;
    }

    /// <summary>The subscription button (hidden until its screen shows it) with its price.</summary>
    static Button MenuSubscribeButton(MenuParts m, string name, Transform parent)
    {
        Button button = B.Inactive(MenuButton(name, parent, null));
        SubscriptionButton subscribe = button.gameObject.AddComponent<SubscriptionButton>();
        MenuOnClick(button, subscribe.OnClick);
        subscribe.priceLabel = B.Tmp("LabelPrice", button.transform);
        subscribe.priceLabelScrollView = subscribe.priceLabelLevelDetailsScreen = MenuNone<TextMeshProUGUI>();
        B.Set(subscribe, "localizePriceText", true, "menuController", m.controller, "scrollView", B.Inactive(B.Go("Benefits", button.gameObject)));
        return button;
    }

    static Ticker MenuTicker(string name, Transform parent, float seconds, UnityAction onTick)
    {
        Ticker ticker = B.New<Ticker>(name, parent);
        B.Set(ticker, "tickInterval", seconds);
        ((UnityEvent)B.Get(ticker, "onTick")).AddPersistentListener(onTick);
        return ticker;
    }

    static Toggle MenuToggle(string name, Transform parent, UnityAction<Toggle> onChanged)
    {
        Toggle toggle = B.Toggle(name, parent);
        toggle.onValueChanged.AddPersistentListener(new UnityAction<bool>(isOn => onChanged(toggle)));
        return toggle;
    }
}
