// Scene 2, the popups over the map: the daily reward streak, the starter pack, rate us, the hero bundle (and its
// button on the map), the subscription promo (and the map's subscribe button), the purchase feedback, the "coming
// soon" popup of the last level.
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    static void MenuPopups(MenuParts m, ExitGame exit)
    {
        MainMenuView view = m.view;
        MainMenuController controller = m.controller;

        // MenuPopup returns the popup inactive and already on the exit-blocker list, so while the
        // popup is open the back key does not offer to leave the game.
        GameObject daily = MenuPopup(m, "DailyReward");
        view.parentForDailyRewardMenu = daily;
        MenuLocalized("LabelDailyReward", daily.transform, "DAILY_REWARD");
        // There are seven day slots, named Day1 to Day7. Each slot gets gray when collected, white
        // for future days and yellow for today, on both its background and its text.
        for (int i = 0; i < 7; i++)
        {
            DailyRewardSlut day = B.New<DailyRewardSlut>("Day" + (i + 1), daily.transform);
            day.background = day.gameObject.AddComponent<Image>();
            day.icon = B.Image("Icon", day.transform);
            day.labelNumber = B.Tmp("LabelDay", day.transform);
            day.amountBanner = B.Go("AmountBanner", day.gameObject);
            day.labelAmount = B.Tmp("LabelAmount", day.amountBanner.transform);
            day.collectedColor = Color.gray;
            day.uncollectedColor = day.textColorFutureDays = Color.white;
            day.todayColor = day.textColorToday = Color.yellow;
        }
        MenuButton("ButtonCollectDailyReward", daily.transform, null, controller.OnCollectReward);
        // This looks the collect button up by name under the popup, so the name here must match
        // the one passed to MenuButton just above.
        MenuLocalized("Label", daily.transform.Find("ButtonCollectDailyReward"), "COLLECT");
        // The double-reward button and the "RVLoading" object both start hidden. The impression
        // component tags any rewarded ad shown from here with the origin "DoubleDailyReward".
        view.RVLoadedButton = B.Inactive(MenuButton("ButtonDoubleDailyReward", daily.transform, null, controller.OnCollectDoubleReward)).gameObject;
        MenuLocalized("Label", view.RVLoadedButton.transform, "DOUBLE_IT");
        view.RVLoadedButton.AddComponent<RVAdImpression>().rvOrigin = "DoubleDailyReward";
        view.RVLoadingButton = B.Inactive(B.Go("RVLoading", daily));

        StarterPackPanel pack = MenuPopup(m, "StarterPack").AddComponent<StarterPackPanel>();
        view.panelStarterPack = pack;
        pack.controller = controller;
        pack.butterflyAmount = B.Tmp("LabelButterflies", pack.transform);
        pack.ladybugAmount = B.Tmp("LabelLadybugs", pack.transform);
        pack.chestsAmount = B.Tmp("LabelChests", pack.transform);
        // The price label is a child of the buy button, so the button is built inline as its
        // parent.
        pack.packCost = B.Tmp("LabelPrice", MenuButton("ButtonBuyStarterPack", pack.transform, null, pack.PurchasePack).transform);
        MenuButton("ButtonCloseStarterPack", pack.transform, "No, thanks", pack.ClosePanel);
        // The starter pack's opener sits on the map, not in the popup, and opens it through the
        // view.
        MenuLocalizedButton("ButtonStarterPack", m.map.transform, "STARTER_PACK", view.ShowStarterPack);

        RatePopUp rate = MenuPopup(m, "RatePopup").AddComponent<RatePopUp>();
        view.ratePopUp = rate;
        B.Tmp("Label", rate.transform, "Do you like the game?");
        rate.neverShowToggle = B.Toggle("ToggleNeverShowRate", rate.transform, null, false);
        MenuButton("ButtonRate", rate.transform, "Rate us", rate.Rate);
        MenuButton("ButtonRateLater", rate.transform, "Later", rate.ClosePanel);
        MenuButton("ButtonNeverRate", rate.transform, "Never", rate.SetNeverShow);

        HeroBundle bundle = MenuPopup(m, "HeroBundle").AddComponent<HeroBundle>();
        bundle.timerLabel = B.Tmp("LabelTimeLeft", bundle.transform);
        bundle.priceLabel = B.Tmp("LabelPrice", MenuButton("ButtonBuyHeroBundle", bundle.transform, null, bundle.PurchaseBundle).transform);
        // Close only deactivates the bundle object, and the map button below reactivates the same
        // object.
        bundle.mainMenuButton = MenuLocalizedButton("ButtonCloseHeroBundle", bundle.transform, "BACK", () => bundle.gameObject.SetActive(false));
        Button bundleButton = MenuButton("ButtonHeroBundle", m.map.transform, "Hero bundle", () => bundle.gameObject.SetActive(true));
        // The promo tag is a hidden child of the map's bundle button, and it holds the timer label
        // passed in the same call.
        GameObject bundleTag = B.Inactive(B.Go("BundlePromoTag", bundleButton.gameObject));
        // B.Set takes alternating field names and values, here filled on the map panel.
        B.Set(m.mapPanel, "heroBundleButton", bundleButton.gameObject, "bundleElements", new[] { bundleTag }, "discountText", "-50%",
            "heroBundleTimerLabel", B.Tmp("LabelTimeLeft", bundleTag.transform), "bundlePriceText", B.Tmp("LabelPrice", bundleButton.transform));

        GameObject promo = MenuPopup(m, "SubscriptionPromo");
        B.Set(view, "subscriptionPopUp", promo, "removeAdsText", B.Tmp("LabelRemoveAds", promo.transform), "dailyLb", B.Tmp("LabelDailyLadybugs", promo.transform),
            "dailyBf", B.Tmp("LabelDailyButterflies", promo.transform), "dailyMagnet", B.Tmp("LabelDailyMagnets", promo.transform));
        Button subscribe = MenuSubscribeButton(m, "ButtonSubscribePromo", promo.transform);
        // MenuSubscribeButton returns the button inactive. Here it is shown at once, because the
        // promo popup's own visibility already decides when it can be seen.
        subscribe.gameObject.SetActive(true);
        // A completed purchase closes the promo. This listener is persistent, so it stays with the
        // built scene.
        subscribe.GetComponent<SubscriptionButton>().HandleMenusAfterPurchase.AddPersistentListener(new UnityEngine.Events.UnityAction(() => promo.SetActive(false)));
        // MenuBackKey adds the button's parent to the exit blockers only if it is not there yet.
        // The promo is already on the list from MenuPopup, so it is not added twice.
        MenuBackKey(m, MenuButton("ButtonCloseSubscriptionPromo", promo.transform, "Not now", () => promo.SetActive(false)));
        Button mapSubscribe = MenuSubscribeButton(m, "ButtonSubscribe", m.map.transform);
        // MenuSubscriptionDiscount reads this field back later to hang its discount tag on the
        // button, so this assignment must come before that call.
        B.Set(m.mapPanel, "subscribeButton", mapSubscribe.gameObject);

        // The message panel is built directly rather than through MenuPopup. It starts active and
        // is not an exit blocker, and its loading, error and thank-you children also all start
        // active.
        PanelMessage message = B.New<PanelMessage>("PanelMessage", m.ui);
        message.gameObject.AddComponent<Animator>();
        message.panelMap = m.map.gameObject;
        message.holderPanel = B.Go("MessageHolder", message.gameObject);
        message.loading = B.Go("Loading", message.holderPanel);
        B.Tmp("Label", message.loading.transform, "Please wait...");
        message.error = B.Go("Error", message.holderPanel);
        B.Tmp("Label", message.error.transform, "The purchase didn't go through.");
        message.okSign = B.Go("Ok", message.holderPanel);
        B.Tmp("Label", message.okSign.transform, "Thank you!");
        MenuLocalizedButton("ButtonPanelMessage", message.holderPanel.transform, "OK", message.PressPanel);

        // The coming-soon holder lives on the map and stays active. Only its popup, which carries
        // the Animator handed over as "anima", starts hidden.
        PanelComingSoon comingSoon = B.New<PanelComingSoon>("ComingSoon", m.map.transform);
        GameObject comingSoonPopup = B.Inactive(B.Go("ComingSoonPopup", comingSoon.gameObject, typeof(Animator)));
        B.Tmp("Label", comingSoonPopup.transform, "New levels are coming soon! Meanwhile, play the endless level.");
        MenuButton("ButtonGoToEndless", comingSoonPopup.transform, "Play endless", comingSoon.SendToInfiniteLevel);
        MenuButton("ButtonCloseComingSoon", comingSoonPopup.transform, "Later", () => comingSoonPopup.SetActive(false));
        B.Set(comingSoon, "comingSoonPopUp", comingSoonPopup, "anima", comingSoonPopup.GetComponent<Animator>(), "controller", controller);
    }

    /// <summary>
    /// The blockers collected here reach ExitGame only in the final B.Set of BuildMainMenuScene. A
    /// popup made after that call would not block the exit prompt.
    /// </summary>
    static GameObject MenuPopup(MenuParts m, string name)
    {
        GameObject popup = B.Inactive(B.Go(name, m.ui));
        m.exitBlockers.Add(popup);
        return popup;
    }
}
