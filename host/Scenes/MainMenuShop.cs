// Scene 2, the shop: five tabs side by side that TabController swipes between (0 heroes, 1 ladybugs, 2 butterflies,
// 3 gifts, 4 powerups, the order of TabController's analytics names), the rows that ShopController.PopulateShop fills
// from the config's shopData, and the hero pairs for sale.
using UnityEngine;
using UnityEngine.UI;

public static partial class Start
{
    /// <summary>
    /// The array position is the tab index used by every parallel array below. Each entry also
    /// names the objects and, uppercased, gives the localized key, so "Ladybugs" becomes
    /// "LADYBUGS". Two entries are matched by exact string in the loop.
    /// </summary>
    static readonly string[] MenuShopTabs = { "Heroes", "Ladybugs", "Butterflies", "Gifts", "Powerups" };

    static void MenuShop(MenuParts m)
    {
        Transform panel = m.shop.transform;
        ((RectTransform)panel).sizeDelta = new Vector2(1080f, 1920f);
        ShopController shop = panel.gameObject.AddComponent<ShopController>();
        B.Set(m.view, "shopController", shop, "panelShop", shop);
        // Closing the shop deactivates it and then activates the map.
        MenuBackKey(m, MenuLocalizedButton("ButtonCloseShop", panel, "BACK", m.shop.Deactivate, m.map.Activate));

        TabController tabs = B.New<TabController>("TabSwipe", panel);
        // Both thresholds are percentages of the screen: 2 to begin a drag, 20 to switch tabs.
        tabs.minimumScreenPercentageDistanceToStartDrag = 2f;
        tabs.minimumScreenPercentageDistanceToChangeTab = 20f;
        tabs.tabCursor = (RectTransform)B.Go("TabCursor", panel).transform;
        tabs.topScrollsHolder = (RectTransform)B.Go("Scrolls", panel).transform;
        // Tabs, scrollHolders, scrollRects and contents are parallel arrays of this length, all
        // indexed by the same i.
        int count = MenuShopTabs.Length;
        tabs.Tabs = new TabInfo[count];
        tabs.scrollHolders = new GameObject[count];
        tabs.scrollRects = new ScrollRect[count];
        RectTransform[] contents = new RectTransform[count];
        for (int i = 0; i < count; i++)
        {
            // This copy gives each closure its own index. Capturing i directly would leave every
            // button calling ShowTab(5), the value of i after the loop.
            int tab = i;
            Button button = MenuLocalizedButton("ButtonTab" + MenuShopTabs[i], panel, MenuShopTabs[i].ToUpperInvariant(), () => shop.ShowTab(tab));
            tabs.Tabs[i] = button.gameObject.AddComponent<TabInfo>();
            tabs.Tabs[i].activeIcon = B.Inactive(B.Go("Active", button.gameObject));
            tabs.scrollHolders[i] = B.Go("Holder" + MenuShopTabs[i], tabs.topScrollsHolder);
            tabs.scrollRects[i] = B.New<ScrollRect>("Scroll" + MenuShopTabs[i], tabs.scrollHolders[i]);
            // The layout nests Holder, then Scroll, then Viewport, then Content, and the Content
            // is both the scroll content and the tab's scroll view.
            contents[i] = (RectTransform)B.Go("Content", B.Go("Viewport", tabs.scrollRects[i].gameObject)).transform;
            tabs.scrollRects[i].content = contents[i];
            tabs.Tabs[i].tabScrollView = contents[i].gameObject;
            // These two tab buttons are kept for the button sequences at the end of the method.
            if (MenuShopTabs[i] == "Ladybugs") m.buttonTabLadybugs = button;
            if (MenuShopTabs[i] == "Butterflies") m.buttonTabButterflies = button;
        }
        // Index 2 is the Butterflies tab, so that is the scroll given to the shop as scrollView.
        B.Set(shop, "tabController", tabs, "scrollView", tabs.scrollRects[2], "upgradeReadyTag", m.upgradeTag);
        shop.panelScrollViewHeros = contents[0];
        shop.panelScrollViewLadybugs = contents[1];
        shop.panelScrollViewButterflies = contents[2];
        shop.panelScrollViewGifts = contents[3];
        shop.panelScrollViewPowerUps = contents[4];
        // The shop item prefab and the thin item prefab are the same object.
        shop.prefabPanelShopItem = shop.prefabThinItem = B.Prefab("Shop/PanelShopItem");
        shop.prefabThinItemParent = B.Prefab("Shop/ShopItemLine");
        shop.prefabPanelUpgradeItem = B.Prefab("Shop/PanelShopUpgrade");

        MenuShopHero(m, contents[0], "Adrien", "CatNoir");
        MenuShopHero(m, contents[0], "Alya", "RenaRouge");
        MenuShopHero(m, contents[0], "Chloe", "QueenBee");
        // The promoted pair: subscribers see it unlocked, the others are offered the subscription in its place.
        GameObject promo = B.Go("ShopHeroPromo", contents[0]);
        ShopHeroSubscribeUIHandler subscribe = promo.AddComponent<ShopHeroSubscribeUIHandler>();
        B.Set(subscribe, "heroItem", MenuShopHero(m, promo.transform, "Nino", "Carapace"), "subscribePanel", MenuSubscribeButton(m, "ButtonSubscribeShop", promo.transform).gameObject);

        // These sequences read buttons filled in by the tab loop above, so they must stay after
        // it. m.buttonCloseDetails and m.buttonShop must already be set.
        m.heroes.buttonSequenceToButterflies = new[] { m.buttonCloseDetails, m.buttonShop, m.buttonTabButterflies };
        m.heroes.buttonSequenceToLadybugs = new[] { m.buttonCloseDetails, m.buttonShop, m.buttonTabLadybugs };
    }

    /// <summary>
    /// Builds one hero-pair row with a buy button and an inactive promo tag, and returns the row's
    /// object. The buy button gets null text because its price label is created inside it.
    /// </summary>
    static GameObject MenuShopHero(MenuParts m, Transform parent, string civilian, string hero)
    {
        PanelShopHero row = B.New<PanelShopHero>("ShopHero" + civilian + hero, parent);
        Button buy = MenuButton("ButtonBuyHero" + civilian + hero, row.transform, null, row.OnClickBuy);
        GameObject promo = B.Inactive(B.Go("PromoTag", row.gameObject));
        B.Set(row, "heroConfigPairNames", new[] { civilian, hero }, "analyticsCharUnlockName", civilian + hero, "priceText", B.Tmp("LabelPrice", buy.transform),
            "buyButtonImage", buy.GetComponent<Image>(), "unlockedButtonSprite", B.Sprite("Unlocked"), "bundleElements", new[] { promo },
            "timeLeftInBundle", B.Tmp("LabelPromoTimeLeft", promo.transform));
        // The visible name joins the pair with " / ", giving "Alya / RenaRouge" for example.
        B.Tmp("LabelName", row.transform, civilian + " / " + hero);
        return row.gameObject;
    }
}
