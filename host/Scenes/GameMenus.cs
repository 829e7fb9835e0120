// Scene 3's menus: pause (and the fail screen it turns into), confirm quit, the revive popup with its timer, the mini
// shop and the bigger in-game shop, the win screen, the subscribe page, the chest reward, the tutorial's messages and
// skip, the new-level banner, the fader and the resume countdown. Each button calls the handler that the scene would.
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// GamePauseMenu runs first because the Characters3D block at the end reads the view's
    /// "parentMenuPause". GameShops through GameTutorial use view.parentMenuHud, which GameHud has
    /// to set beforehand.
    /// </summary>
    static void GameMenus(Transform canvas, GameController game, GameModel model, GameView view, Controller runner)
    {
        GamePauseMenu(canvas, game, view);

        GameObject confirm = B.Inactive(B.Go("ConfirmQuitMenu", canvas));
        B.Text("LabelConfirmQuit", confirm.transform, "Quit the level? The run is lost.");
        GameLocalizedButton("ButtonConfirmQuit", confirm.transform, "QUIT", game.OnButtonConfirmQuit);
        GameButton("ButtonNoQuit", confirm.transform, "Keep playing", game.OnButtonNoQuit);
        B.Set(view, "parentConfirmQuitMenu", confirm);

        GameObject revive = B.Inactive(B.Go("ReviveMenu", canvas));
        // The screen around the popup (behind it): a hold there runs the revive timer fast until the finger lifts.
        EventTrigger outside = B.Image("OutsideRevive", revive.transform).gameObject.AddComponent<EventTrigger>();
        // The handlers are looked up by index: triggers[0] is PointerDown and triggers[1] is
        // PointerUp only because of the order of these two Add calls.
        outside.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
        outside.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
        // Program's "hold OutsideRevive 2" sends pointer-down to this trigger, calling
        // OnPressHoldOutsideRevive, then runs 2 seconds of frames and sends pointer-up, calling
        // OnReleaseOutsideRevive. GameObject.Find only finds active objects, so this works only
        // while the revive menu is showing.
        outside.triggers[0].callback.AddPersistentListener(new UnityAction<BaseEventData>(e => game.OnPressHoldOutsideRevive()));
        outside.triggers[1].callback.AddPersistentListener(new UnityAction<BaseEventData>(e => game.OnReleaseOutsideRevive()));
        // The revive Timer starts disabled and its onTimerExpired event goes to
        // view.OnReviveTimerExpired. ButtonNoThanksRevive calls that same handler, so declining
        // and running out of time end the same way.
        Timer timer = revive.AddComponent<Timer>();
        timer.enabled = false;
        GameEvent(timer, "onTimerExpired").AddPersistentListener(new UnityAction(view.OnReviveTimerExpired));
        view.timerRevive = timer;
        view.parentReviveMenu = revive;
        B.Text("LabelRevive", revive.transform, "Revive?");
        // sliderReviveTime is an Image, not a Slider. Revive and watch-ad are the view's two
        // buttons, and each calls its own game handler.
        B.Set(view, "labelsReviveCost", B.Tmp("LabelReviveCost", revive.transform), "sliderReviveTime", B.Image("ReviveTime", revive.transform),
            "buttonRevive", GameLocalizedButton("ButtonRevive", revive.transform, "REVIVE", game.OnButtonRevive),
            "buttonWatchAd", GameLocalizedButton("ButtonWatchAd", revive.transform, "GAME_WATCH_AD", game.OnButtonWatchAd));
        GameButton("ButtonNoThanksRevive", revive.transform, "No, thanks", view.OnReviveTimerExpired);

        GameShops(canvas, game, view);
        GameWinScreen(canvas, game, view);
        GameChestReward(canvas, game, view);
        GameTutorial(canvas, game, view);

        // yWhenShown 100 is the banner's height while it is shown; the model is passed in so the
        // panel can read it.
        PanelNewLevelUnlocked unlocked = B.Inactive(B.New<PanelNewLevelUnlocked>("PanelNewLevelUnlocked", canvas));
        unlocked.model = model;
        unlocked.banner = (RectTransform)B.Go("Banner", unlocked.gameObject).transform;
        unlocked.text = B.Tmp("LabelNewLevel", unlocked.banner);
        unlocked.yWhenShown = 100f;
        B.Set(view, "parentPanelLvlUnlocked", unlocked.gameObject);

        // The Fader's Image is added to its own object and disabled. The runner is handed to it as
        // "controller".
        Fader fader = B.New<Fader>("Fader", canvas);
        fader.image = fader.gameObject.AddComponent<Image>();
        fader.image.enabled = false;
        B.Set(fader, "controller", runner);
        view.fader = fader;
        // The resume countdown label sits directly under the canvas, outside every menu, so it
        // stays visible whichever menu is hidden.
        B.Set(view, "labelTimeToResume", B.Tmp("LabelTimeToResume", canvas));

        GameObject heroes = B.Inactive(B.Go("Characters3D", canvas));
        Custom3DCharSize size = B.New<Custom3DCharSize>("CharacterHolder", heroes); // the heroes shrink as the pause menu's top edge moves down for a banner
        // This reads back the pause menu set at 324, and the cast needs that object to carry a
        // RectTransform.
        size.rect = (RectTransform)((GameObject)B.Get(view, "parentMenuPause")).transform;
        B.Set(view, "parentFor3DCharacters", heroes, "characters3DHolder", size.transform,
            "characterBackground", B.Image("CharacterBackground", heroes.transform));
    }

    /// <summary>Pause menu; on a failed run the same menu shows the fail title, replay and quit.</summary>
    static void GamePauseMenu(Transform canvas, GameController game, GameView view)
    {
        // The CustomScreenScaler with applyBannerAdMargin is what the CharacterHolder's size
        // follows through size.rect.
        GameObject pause = B.Inactive(B.Go("PauseMenu", canvas));
        pause.AddComponent<CustomScreenScaler>().applyBannerAdMargin = true;
        B.Set(view, "parentMenuPause", pause);
        view.labelPauseMenuTitle = B.Tmp("LabelPauseTitle", pause.transform);
        view.labelPauseDescription = B.Tmp("LabelPauseDescription", pause.transform);
        view.labelPauseScore = B.Tmp("LabelPauseScore", pause.transform);
        view.labelPauseLadybug = B.Tmp("LabelPauseLadybugs", pause.transform);
        // The pause menu's progress copy finds the HUD's IconManager. Passing true reaches it
        // while the HUD is inactive.
        B.Set(view, "pauseProgress", GameProgress("ProgressPause", pause.transform, view.parentMenuHud.GetComponentInChildren<IconManager>(true)),
            "normalLevelMsg", B.Go("NormalLevelMessage", pause), "infiniteLevelMsg", B.Inactive(B.Go("InfiniteLevelMessage", pause)));
        view.buttonResume = GameLocalizedButton("ButtonResume", pause.transform, "RESUME", game.OnButtonResume).gameObject;
        view.buttonQuit = GameLocalizedButton("ButtonQuit", pause.transform, "QUIT", game.OnButtonQuit).gameObject;
        Button replay = GameButton("ButtonReplay", pause.transform, "Replay", game.OnButtonReplay);
        view.buttonReplay = replay.gameObject;
        B.Set(view, "replayButton", replay, "defaultCharacterReplayText", GameWithCharacterLabel(replay.transform));
        // Continue calls OnButtonConfirmQuit, the same handler as the confirm-quit button, the win
        // screen's Map button and its Continue button.
        view.buttonContinue = B.Inactive(GameLocalizedButton("ButtonContinue", pause.transform, "CONTINUE", game.OnButtonConfirmQuit).gameObject);
    }

    /// <summary>"With <hero>" under a replay button, shown after a free run.</summary>
    static TextMeshProUGUI GameWithCharacterLabel(Transform button)
    {
        // The label is a child of WithCharacter, which is a child of the replay button, so the
        // text appears under the button itself.
        return B.Tmp("LabelWithCharacter", B.Inactive(B.Go("WithCharacter", button)).transform);
    }

    /// <summary>The revive popup's mini shop (two packs, then the bigger shop of butterfly packs).</summary>
    static void GameShops(Transform canvas, GameController game, GameView view)
    {
        IngameShopPanel mini = B.Inactive(B.New<IngameShopPanel>("MiniShop", canvas));
        mini.panels = new System.Collections.Generic.List<MiniPanelItem>();
        // Concatenating an enum writes its member name, so the pack field gives the objects
        // Pack_field and ButtonBuy_field. Each Buy button calls Purchase on its own item.
        foreach (MiniPanelItem.PackShortID pack in new[] { MiniPanelItem.PackShortID.field, MiniPanelItem.PackShortID.pack })
        {
            MiniPanelItem item = B.New<MiniPanelItem>("Pack_" + pack, mini.transform);
            item.packType = pack;
            item.itemDisplayName = B.Tmp("LabelName", item.transform);
            item.itemDisplayDesc = B.Tmp("LabelDescription", item.transform);
            item.itemPrice = B.Tmp("LabelPrice", item.transform);
            GameLocalizedButton("ButtonBuy_" + pack, item.transform, "BUY", item.Purchase);
            mini.panels.Add(item);
        }
        // More calls mini.EnterBiggerShop and is stored in the field named buttonHackFix.
        mini.buttonHackFix = GameButton("ButtonMoreOffers", mini.transform, "More", mini.EnterBiggerShop);
        // Closing first calls ExitShop on the mini shop, then tells the game through OnCloseShop.
        GameLocalizedButton("ButtonCloseShop", mini.transform, "CLOSE", () => { mini.ExitShop(); game.OnCloseShop(); });

        ShopController shop = B.Inactive(B.New<ShopController>("BigShop", canvas));
        // skipInitializationForGameplayScene is set before the shop is ever enabled. The shop's
        // rows come from the prefab that GameShopItem builds.
        shop.skipInitializationForGameplayScene = true;
        shop.prefabPanelShopItem = Engine.BuildAsset(GameShopItem);
        shop.panelScrollViewButterflies = (RectTransform)B.Go("Butterflies", shop.gameObject).transform;
        // These five IDs are the butterfly packs this shop lists, with one row per ID.
        B.Set(shop, "shopItems", new[] { "ButterfliesForMoney1", "ButterfliesForMoney2", "ButterfliesForMoney3", "ButterfliesForMoney4", "ButterfliesForMoney5" });
        // The big shop's Close only deactivates the big shop, leaving the mini shop as it is, then
        // calls OnCloseShop.
        GameLocalizedButton("ButtonCloseBigShop", shop.transform, "CLOSE", () => { shop.gameObject.SetActive(false); game.OnCloseShop(); });
        mini.bigInGameShop = shop;
        // view.shopController is the mini shop, not the ShopController. The view reaches the big
        // shop only through bigOlShop.
        view.shopController = mini;
        view.bigOlShop = shop.transform;
    }

    /// <summary>A row of the bigger shop; its TransactionHandler comes from Resources "IAPHandlers/<itemID>".</summary>
    static GameObject GameShopItem()
    {
        PanelShopItem item = B.New<PanelShopItem>("PanelShopItem");
        item.buttonBuy = GameLocalizedButton("ButtonBuy", item.transform, "BUY", null);
        item.buttonBuyGolden = B.Inactive(GameLocalizedButton("ButtonBuyGolden", item.transform, "BUY", null));
        item.promotionalBanner = B.Image("PromoBanner", item.transform);
        B.Tmp("LabelPromo", item.promotionalBanner.transform);
        item.checkMark = B.Inactive(B.Go("Bought", item.gameObject));
        item.labelCost = B.Tmp("LabelCost", item.buttonBuy.transform);
        // labelCostGolden hangs under the item, while labelCost hangs under the regular Buy
        // button.
        item.labelCostGolden = B.Tmp("LabelCostGolden", item.transform);
        item.labelDescription = B.Tmp("LabelDescription", item.transform);
        item.labelItemName = B.Tmp("LabelName", item.transform);
        return item.gameObject;
    }

    static void GameWinScreen(Transform canvas, GameController game, GameView view)
    {
        // The win screen holds the title, its own progress copy, the score and ladybug rows and
        // the VIP description panel. Its buttons live elsewhere.
        GameObject win = B.Inactive(B.Go("WinScreen", canvas));
        view.parentWinScreen = win;
        B.Set(view, "winScreenlevelCompletedTitle", B.Tmp("LabelLevelComplete", win.transform),
            "winScreenProgressMenuHud", GameProgress("ProgressWin", win.transform, view.parentMenuHud.GetComponentInChildren<IconManager>(true)));
        view.winScoreGO = B.Go("WinScore", win);
        view.labelWinScore = B.Tmp("LabelWinScore", view.winScoreGO.transform);
        view.winLadybugGO = B.Go("WinLadybugs", win);
        view.labelWinLadybug = B.Tmp("LabelWinLadybugs", view.winLadybugGO.transform);
        // winElements lists the score row and then the ladybug row.
        view.winElements = new[] { view.winScoreGO, view.winLadybugGO };
        GameObject vipPanel = B.Inactive(B.Go("VipButtonDescription", win));
        // Unlock VIP and the hidden ButtonPlayVip both call OnButtonPlayVipLevel.
        Button unlockVip = GameButton("ButtonUnlockVip", vipPanel.transform, "Unlock VIP", game.OnButtonPlayVipLevel);
        B.Set(view, "vipDescriptionLabel", B.Inactive(B.Tmp("LabelVipDescription", win.transform).gameObject), "vipButtonDescriptionPanel", vipPanel,
            "unlockVipButton", unlockVip, "unlockVipDescription", B.Tmp("LabelUnlockVip", vipPanel.transform));

        // WinButtons is a sibling of WinScreen under the canvas, not its child, so hiding the win
        // screen leaves these buttons as they are.
        GameObject buttons = B.Inactive(B.Go("WinButtons", canvas));
        Button vip = B.Inactive(GameButton("ButtonPlayVip", buttons.transform, "", game.OnButtonPlayVipLevel));
        Button replay = GameButton("ButtonReplayBlue", buttons.transform, "Replay", game.OnButtonReplay);
        view.buttonReplayBlue = replay.gameObject;
        // Map and Continue both call OnButtonConfirmQuit. The double-reward button calls
        // OnButtonRVForDoubleLB.
        B.Set(view, "winScreenButtonsHolder", buttons, "buttonPlayVipMission", vip, "vipButtonText", B.Tmp("LabelPlayVip", vip.transform),
            "winScreenMapButton", GameButton("ButtonMap", buttons.transform, "Map", game.OnButtonConfirmQuit).gameObject,
            "winScreenButtonReplay", replay.gameObject, "defaultCharacterReplayBlueText", GameWithCharacterLabel(replay.transform),
            "winScreenContinueButton", GameLocalizedButton("ButtonWinContinue", buttons.transform, "CONTINUE", game.OnButtonConfirmQuit).gameObject,
            "buttonRV2xLadybugs", GameButton("ButtonDoubleReward", buttons.transform, "x2 (watch an ad)", game.OnButtonRVForDoubleLB));

        GameObject subscribe = B.Inactive(B.Go("SubscribePage", canvas));
        B.Text("LabelSubscribe", subscribe.transform, "Become a VIP: every hero, no ads, VIP missions.");
        Button buy = B.Button("ButtonSubscribe", subscribe.transform);
        SubscriptionButton subscription = buy.gameObject.AddComponent<SubscriptionButton>();
        // The subscribe button's click goes to SubscriptionButton.OnClick, and the purchase
        // outcome is reported through HandleMenusAfterPurchase.
        buy.onClick.AddPersistentListener(new UnityAction(subscription.OnClick));
        subscription.priceLabel = B.Tmp("LabelPrice", buy.transform);
        B.Set(subscription, "scrollView", B.Inactive(B.Go("Details", subscribe)), "localizePriceText", true);
        // Two listeners follow a purchase in the order they are added: the page hides first, then
        // the game handles the VIP level.
        subscription.HandleMenusAfterPurchase.AddPersistentListener(new UnityAction(() => subscribe.SetActive(false)));
        subscription.HandleMenusAfterPurchase.AddPersistentListener(new UnityAction(game.OnPurchasedSubscriptionForVipLevel));
        // Closing without buying hides the page and turns the win screen and its elements back on
        // through the view.
        GameLocalizedButton("ButtonCloseSubscribe", subscribe.transform, "CLOSE", () => { subscribe.SetActive(false); view.EnableWinScreenAndElements(true); });
        B.Set(view, "subscriptionPanel", subscribe);
    }

    /// <summary>The chest reward of a VIP mission: the newest chest opened at once, then back to the win screen.</summary>
    static void GameChestReward(Transform canvas, GameController game, GameView view)
    {
        ChestRewardMenu menu = B.Inactive(B.New<ChestRewardMenu>("ChestRewardMenu", canvas));
        // Four chest sprites in the order ChestFirst, ChestNormal, ChestSpecial, ChestVip,
        // alongside the four slot images and four 3D chests built below.
        menu.spritesChest = new[] { B.Sprite("ChestFirst"), B.Sprite("ChestNormal"), B.Sprite("ChestSpecial"), B.Sprite("ChestVip") };
        Image[] slots = new Image[4];
        GameObject[] models = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            slots[i] = B.Image("ChestSlot" + (i + 1), menu.transform);
            // Casting i to ChestType makes each name end in that enum member's name for value i.
            // If no member has that value, the name ends in the number instead.
            models[i] = B.Inactive(B.Go("Chest3D_" + (ChestType)i, menu.gameObject));
        }
        Button get = B.Inactive(GameButton("ButtonGetChestReward", menu.transform, "", menu.OnButtonGetChestReward));
        // The Get button's label is localized through the "FREE" text ID, while the Open Now label
        // gets no text here.
        B.Tmp("LabelFree", get.transform).gameObject.AddComponent<LocalizedLabel>().textID = "FREE";
        Button rush = B.Inactive(GameButton("ButtonOpenChestNow", menu.transform, "", menu.OnButtonOpenNow));
        B.Tmp("LabelOpenNow", rush.transform);
        // The reward display shows Ladybugs and Butterflies with two LootItems, and
        // autoDetectChanges is turned off for it.
        EconomyUpdater loot = B.New<EconomyUpdater>("Reward", menu.transform);
        LootItem[] items = new LootItem[2];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = B.New<LootItem>("Loot" + (i + 1), loot.transform);
            items[i].icon = B.Tmp("LabelIcon", items[i].transform);
            items[i].amount = B.Tmp("LabelAmount", items[i].transform);
        }
        B.Set(loot, "currenciesToDisplay", new[] { Currency.Ladybugs, Currency.Butterflies }, "lootItems", items, "autoDetectChanges", false);
        B.Set(menu, "chestImages", slots, "chests3D", models, "rewardText", loot, "buttonGetChestReward", get, "buttonBuyChestReward", rush,
            "buttonStartOpeningChest", B.Inactive(GameLocalizedButton("ButtonStartOpeningChest", menu.transform, "OPEN", menu.OnButtonStartOpeningChest)),
            "buttonBuyChests", B.Inactive(GameButton("ButtonBuyChests", menu.transform, "Get chests", null)),
            "labelAvailableChests", B.Tmp("LabelAvailableChests", menu.transform), "labelTimeRemaining", B.Tmp("LabelTimeRemaining", menu.transform),
            "parent3DChestOpenning", B.Inactive(B.Go("ChestOpening", menu.gameObject)));
        // Collect hides the chest menu before calling OnButtonCollectChestReward.
        menu.buttonExit = GameLocalizedButton("ButtonCollectChestReward", menu.transform, "COLLECT", () => { menu.gameObject.SetActive(false); game.OnButtonCollectChestReward(); });
        view.chestRewardMenu = menu;
    }

    /// <summary>The tutorial's message box, the four gesture hints (down, up, right, left) and the skip button with its confirmation.</summary>
    static void GameTutorial(Transform canvas, GameController game, GameView view)
    {
        // The message box slides between the Shown marker and the Hidden marker, which sits 400
        // units below Shown. The SlidingMenu on the messager has this box as its only element.
        PopUpMessager messager = B.New<PopUpMessager>("PopUpMessager", canvas);
        SlidingElement box = B.Inactive(B.New<SlidingElement>("MessageBox", messager.transform));
        box.transformToMove = box.transform;
        box.shownLocation = B.Go("Shown", messager.gameObject).transform;
        box.hiddenLocation = B.Go("Hidden", messager.gameObject).transform;
        box.hiddenLocation.localPosition = new Vector3(0f, -400f, 0f);
        SlidingMenu menu = messager.gameObject.AddComponent<SlidingMenu>();
        B.Set(menu, "elements", new[] { box });
        GameObject[] kwamis = new GameObject[5];
        string[] names = { "Kwami_Ladybug_Marinette", "Kwami_CatNoir_Adrien", "Kwami_RenaRouge_Alya", "Kwami_QueenBee_Chloe", "Kwami_Carapace_Nino" };
        // names and kwamis both hold five entries, so kwamis[i] is the image named names[i].
        for (int i = 0; i < kwamis.Length; i++) kwamis[i] = B.Inactive(B.Image(names[i], box.transform).gameObject);
        B.Set(messager, "menu", menu, "text", B.Tmp("LabelMessage", box.transform), "kwamiImages", kwamis,
            "videoTutorialPrefab", Engine.BuildAsset(() => B.New<VideoTutorial>("VideoTutorial")));
        B.Set(view, "popUpMessager", messager);
        // The HUD's magnets button shares this messager. The true lets the lookup reach it inside
        // the inactive HUD.
        view.parentMenuHud.GetComponentInChildren<UseSubMagnetButton>(true).popUpMessager = messager;

        string[] hints = { "Down", "Up", "Right", "Left" };
        GameObject[] instructions = new GameObject[hints.Length];
        for (int i = 0; i < hints.Length; i++)
        {
            instructions[i] = B.Inactive(B.Go("TutorialSwipe" + hints[i], canvas));
            GestureAnimation gesture = B.New<GestureAnimation>("Gesture", instructions[i].transform);
            // The direction is picked by index in the order of hints: i = 2 is "Right", so
            // endPosLocal is Vector3.right * 200 = (200, 0, 0).
            Vector3 toward = i == 0 ? Vector3.down : i == 1 ? Vector3.up : i == 2 ? Vector3.right : Vector3.left;
            B.Set(gesture, "endPosLocal", toward * 200f, "touchSprite", B.Image("Touch", gesture.transform).gameObject,
                "thumbSprite", B.Image("Thumb", gesture.transform).gameObject);
        }
        // The instruction objects keep the order Down, Up, Right, Left, so index 0 is the downward
        // swipe hint.
        B.Set(view, "parentsForTutorialInstructions", instructions);

        GameObject confirm = B.Inactive(B.Go("SkipTutorialPanel", canvas));
        // Skip marks the button as pushed in the view, then shows the confirm panel. The lambdas
        // capture confirm, which is why it is created before the buttons.
        GameObject skip = B.Inactive(GameButton("ButtonSkipTutorial", canvas, "Skip tutorial", () => { view.SkipTutorialButtonPushed(); confirm.SetActive(true); }).gameObject);
        view.skipTutorialButton = skip;
        B.Text("LabelSkipTutorial", confirm.transform, "Skip the tutorial?");
        // Confirming hides the panel and then approves the skip. Cancelling hides it and reverses
        // the push.
        GameButton("ButtonConfirmSkipTutorial", confirm.transform, "Skip", () => { confirm.SetActive(false); view.SkipTutorialApproved(); });
        GameButton("ButtonCancelSkipTutorial", confirm.transform, "Keep playing", () => { confirm.SetActive(false); view.SkipTutorialButtonUnPushed(); });
    }
}
