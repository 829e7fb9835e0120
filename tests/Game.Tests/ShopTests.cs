// Jobs 34-41: the shop's lists and tabs, butterflies for real money, ladybugs for butterflies, chests, sticker packs,
// remove ads and restore purchases, the rewarded ad for butterflies, the powerup upgrades.
using System.Linq;
using System.Text.RegularExpressions;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ShopTests
{
    /// <summary>The map, then the shop; `priced`: the store (still unpaid) gives its products a price first.</summary>
    static ShopController ToShop(bool priced = false)
    {
        Play.ToMap();
        // The price is set before the shop opens, so the rows show it; payment still fails until
        // SetPaidForTests is called.
        if (priced) PsdkBilling.SetPriceForTests(0.99m, "$");
        Play.Do("click ButtonShop", "wait 1");
        return Object.FindObjectOfType<ShopController>();
    }

    /// <summary>
    /// First throws when no row carries that item ID, so a missing item fails the test at this
    /// point.
    /// </summary>
    static PanelShopItem Row(string itemID) { return Object.FindObjectsOfType<PanelShopItem>().First(p => p.configInfo.itemID == itemID); }

    /// <summary>A tap on that very button, as the host's click does for a button found by name, then a frame.</summary>
    static string Press(Button b)
    {
        // A hidden or non-interactable button fails here with its name, rather than the click
        // being silently ignored.
        Assert.True(b.IsActive() && b.IsInteractable(), b.name + " cannot be pressed");
        // Console output of the click and its frame is captured and returned; the old writer is
        // restored in finally so a throwing click does not leave the console redirected.
        System.IO.TextWriter old = System.Console.Out;
        System.IO.StringWriter w = new System.IO.StringWriter();
        System.Console.SetOut(w);
        try { b.OnPointerClick(new PointerEventData(null)); UnityEngine.StandIn.Engine.Frame(); }
        finally { System.Console.SetOut(old); }
        return w.ToString();
    }

    /// <summary>The distinct stickers bought so far (marked new).</summary>
    static int Stickers() { return SaveManager.Data.stickerData.GetNewStickers().Where(s => s.sender == "IAP").Select(s => s.stickerID).Distinct().Count(); }

    static int Get(Currency c) { return SaveManager.Data.economy.Get(c); }
    /// <summary>
    /// The index of the tab the shop currently shows.
    /// </summary>
    static int Tab(ShopController shop) { return ((TabController)B.Get(shop, "tabController")).currentTab; }

    // Job 34
    [Fact]
    public void TheShopListsTheConfigsItemsAndItsTabsSwitch()
    {
        ShopController shop = ToShop();
        Assert.Equal(0, Tab(shop));
        // Opening the shop logs a shopEntered event.
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "shopEntered");
        // The butterflies tab: a fat first row, then lines of three (the starter pack has no handler and is left out).
        Assert.Equal(8, shop.panelScrollViewButterflies.GetComponentsInChildren<PanelShopItem>().Length);
        Assert.Equal(4, shop.panelScrollViewButterflies.childCount);
        Assert.Equal(3, shop.panelScrollViewLadybugs.GetComponentsInChildren<PanelShopItem>().Length);
        Assert.Equal(3, shop.panelScrollViewGifts.GetComponentsInChildren<PanelShopItem>().Length);
        Assert.Equal(4, shop.panelScrollViewPowerUps.GetComponentsInChildren<PanelShopUpgrade>().Length);
        // The second real-money butterfly pack carries a +40% banner.
        Assert.Equal("+40%", Row("ButterfliesForMoney2").promotionalBanner.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        // The store gives no price: the real-money rows say so, their button off (the remove-ads row shows its own again).
        string rows = Play.Do("show HolderButterflies");
        Assert.Equal(7, Regex.Matches(rows, "LabelCostGolden: \"Unavailable\"").Count);
        Assert.Equal(6, Regex.Matches(rows, "ButtonBuy \\[button\\] \\(disabled\\)").Count);

        TabController tabs = (TabController)B.Get(shop, "tabController");
        Play.Do("click ButtonTabGifts", "wait 1");
        Assert.Equal(3, tabs.currentTab);
        // Tab 3 moves the scroll holder three scroll widths to the left, compared to one decimal.
        Assert.Equal(-3 * tabs.distanceBetweenScrolls, tabs.topScrollsHolder.anchoredPosition.x, 1);
        // A swipe from x 900 to x 300 moves one tab onward, from 3 to 4.
        Play.Do("swipe 900 1000 300 1000", "wait 1");
        Assert.Equal(4, tabs.currentTab);

        // Closed right after a tab click, the shop throws nothing.
        Assert.DoesNotContain("Exception", Play.Do("click ButtonTabLadybugs", "click ButtonCloseShop", "wait 1"));
        // The day's ladybugs pay for the four upgrades: with the map's tag showing, the shop opens on the powerups.
        Assert.Contains("LabelUpgrades: \"4\"", Play.Do("show UpgradeTag"));
        Play.Do("click ButtonShop", "wait 1");
        // The map's upgrade tag read 4, so the reopened shop starts on tab 4.
        Assert.Equal(4, tabs.currentTab);
    }

    // Jobs 35, 38, 39: without payment the store refuses and the shop says so.
    [Fact]
    public void RealMoneyItemsAreRefusedUnpaid()
    {
        ShopController shop = ToShop(priced: true);
        // The price 0.99 and symbol "$" appear as "$0.99" on the pack's label.
        Assert.Equal("$0.99", Row("ButterfliesForMoney1").labelCostGolden.text);
        int butterflies = Get(Currency.Butterflies), stickers = Stickers();
        foreach (string id in new[] { "ButterfliesForMoney1", "StickersForMoney", "RemoveAds" })
        {
            Press(Row(id).buttonBuyGolden);
            Play.Do("frames 2");
            // Each refused purchase shows an Error object, and the message is dismissed so the
            // next press starts clean.
            Assert.True(GameObject.Find("Error") != null, id + " gave no error message");
            Play.Do("click ButtonPanelMessage");
        }
        // The store received one request per item, in press order, under the IDs GetIAPId gives
        // for "field", "stickerbundle" and "removeads".
        Assert.Equal(new[] { "field", "stickerbundle", "removeads" }.Select(BuyStuffForRealMoney.GetIAPId), PSDKMgr.Instance.billing.requested);
        Assert.Equal(butterflies, Get(Currency.Butterflies));
        Assert.Equal(stickers, Stickers());
        // A refused payment grants nothing: butterflies, stickers and the ads flag are unchanged.
        Assert.False(SaveManager.Data.AdsDisabledForever);

        // Restore purchases also fails unpaid and leaves ads on.
        Play.Do("click ButtonCloseShop", "click ButtonSettings", "click ButtonRestorePurchases", "frames 2");
        Assert.NotNull(GameObject.Find("Error"));
        Assert.False(SaveManager.Data.AdsDisabledForever);
    }

    // Jobs 35, 38, 39 once paid
    [Fact]
    public void PaidItemsGiveButterfliesStickersAndRemoveTheAdsWhichARestoreBringsBack()
    {
        ToShop(priced: true);
        // From here the store accepts payment, so each purchase below grants its content.
        PsdkBilling.SetPaidForTests(true);
        int butterflies = Get(Currency.Butterflies), stickers = Stickers();
        Press(Row("ButterfliesForMoney3").buttonBuyGolden);
        Play.Do("frames 2");
        // The third butterfly pack adds 300 butterflies, and the new balance is in the save.
        Assert.Equal(butterflies + 300, Get(Currency.Butterflies));
        Assert.Contains("\"Butterflies\": " + (butterflies + 300), SettingsTests.Saved());
        Press(Row("StickersForMoney").buttonBuyGolden);
        Play.Do("frames 2");
        Assert.Equal(stickers + 5, Stickers());
        PanelShopItem removeAds = Row("RemoveAds");
        Press(removeAds.buttonBuyGolden);
        Play.Do("frames 2");
        Assert.True(SaveManager.Data.AdsDisabledForever);
        Assert.True(removeAds.checkMark.activeSelf);
        // After remove ads the row shows its check mark and hides its buy button.
        Assert.False(removeAds.buttonBuyGolden.gameObject.activeSelf);

        // The flag is cleared by hand so that the restore below has to set it again.
        SaveManager.Data.AdsDisabledForever = false;
        Play.Do("click ButtonCloseShop", "click ButtonSettings", "click ButtonRestorePurchases", "frames 2");
        Assert.True(SaveManager.Data.AdsDisabledForever);
    }

    // Job 36; an in-game price above the balance sends the player to the currency's tab (jobs 36-38).
    [Fact]
    public void LadybugsChestsAndStickerPacksCostButterfliesOrSendToTheirTab()
    {
        ShopController shop = ToShop();
        int ladybugs = Get(Currency.Ladybugs), chests = SaveManager.Data.chestData.availableChests.Count;
        int stickers = Stickers();
        foreach (string id in new[] { "LadybugsForButterflies1", "ChestNormal", "StickersForButterflies" })
        {
            // The tab is set to heroes before each press, so the switch to tab 2 comes from the
            // press; with too few butterflies nothing is bought.
            Play.Do("click ButtonTabHeroes", "wait 1");
            Press(Row(id).buttonBuy);
            Assert.Equal(2, Tab(shop));
        }
        Assert.Equal(ladybugs, Get(Currency.Ladybugs));
        Assert.Equal(chests, SaveManager.Data.chestData.availableChests.Count);

        SaveManager.Data.economy.Set(Currency.Butterflies, 40);
        Press(Row("LadybugsForButterflies1").buttonBuy);
        // Starting from 40 butterflies, the first ladybug pack costs 10 and adds 1000 ladybugs,
        // which are saved.
        Assert.Equal(30, Get(Currency.Butterflies));
        Assert.Equal(ladybugs + 1000, Get(Currency.Ladybugs));
        Assert.Contains("\"Ladybugs\": " + (ladybugs + 1000), SettingsTests.Saved());
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "transaction");

        Press(Row("StickersForButterflies").buttonBuy);
        // The sticker pack takes the remaining 30 butterflies, leaving 0, and adds three distinct
        // stickers.
        Assert.Equal(0, Get(Currency.Butterflies));
        Assert.Equal(stickers + 3, Stickers());
    }

    // Job 37
    [Fact]
    public void ChestsAreBoughtUpToFour()
    {
        ToShop();
        PanelShopItem chest = Row("ChestNormal");
        int chests = SaveManager.Data.chestData.availableChests.Count;
        SaveManager.Data.economy.Set(Currency.Butterflies, 100);
        while (SaveManager.Data.chestData.availableChests.Count < 4) Press(chest.buttonBuy);
        Assert.Equal(100 - 20 * (4 - chests), Get(Currency.Butterflies));
        Assert.Equal("Normal", SaveManager.Data.chestData.availableChests.Last().chestType);
        Assert.False(chest.buttonBuy.interactable);
        // At four chests the buy button is not interactable and its label shows text 30.
        Assert.Equal(Loc.Get(30), chest.labelCost.text);
        // Invoking onClick skips the interactable check that Press makes, so this shows that the
        // handler itself adds no fifth chest and takes no butterflies.
        chest.buttonBuy.onClick.Invoke();
        Assert.Equal(4, SaveManager.Data.chestData.availableChests.Count);
        Assert.Equal(100 - 20 * (4 - chests), Get(Currency.Butterflies));
    }

    // Job 40
    [Fact]
    public void AWatchedAdGivesButterfliesInTheShopAndOnTheMap()
    {
        ToShop();
        int butterflies = Get(Currency.Butterflies);
        Press(Row("FreeButterflies").buttonBuy);
        Play.Do("wait 3");
        // Each watched ad gives one butterfly, in the shop and from the map button, and both are
        // logged as rvWatched.
        Assert.Equal(butterflies + 1, Get(Currency.Butterflies));
        Play.Do("click ButtonCloseShop", "click ButtonFreeButterfly", "wait 3");
        Assert.Equal(butterflies + 2, Get(Currency.Butterflies));
        Assert.Contains("\"Butterflies\": " + (butterflies + 2), SettingsTests.Saved());
        Assert.Equal(2, PSDKMgr.Instance.analytics.events.Count(e => e.name == "rvWatched"));
    }

    // Job 41
    [Fact]
    public void PowerupsUpgradeForLadybugsAfterAFreeFirstOneUpToTheMaximum()
    {
        ShopController shop = ToShop();
        PanelShopUpgrade[] rows = shop.panelScrollViewPowerUps.GetComponentsInChildren<PanelShopUpgrade>();
        PanelShopUpgrade magnet = rows[0];
        // The first magnet upgrade is labelled with text 126 and costs nothing.
        Assert.Equal(Loc.Get(126), magnet.labelCost.text);
        Play.Do("click ButtonTabPowerups", "wait 1");
        SaveManager.Data.economy.Set(Currency.Ladybugs, 400);
        Press(magnet.buttonUpgrade);
        Assert.Equal(2, SaveManager.Data.GetPowerupLevel("MAGNET"));
        // The free upgrade raises the magnet to level 2 and leaves the 400 ladybugs untouched; the
        // next row's price then starts with 500.
        Assert.Equal(400, Get(Currency.Ladybugs));
        Assert.StartsWith("500", rows[1].labelCost.text);
        Press(magnet.buttonUpgrade);
        // The next upgrade costs more than 400, so the shop moves to tab 1 and the level stays at
        // 2.
        Assert.Equal(1, Tab(shop));
        Assert.Equal(2, SaveManager.Data.GetPowerupLevel("MAGNET"));

        SaveManager.Data.economy.Set(Currency.Ladybugs, 8000);
        // Three presses take the magnet from level 2 to 5 at 1000, 2000 and 4000 ladybugs, so 8000
        // leaves 1000.
        for (int level = 2; level < 5; level++) Press(magnet.buttonUpgrade);
        Assert.Equal(5, SaveManager.Data.GetPowerupLevel("MAGNET"));
        Assert.Equal(8000 - 1000 - 2000 - 4000, Get(Currency.Ladybugs));
        Assert.False(magnet.buttonUpgrade.interactable);
        // At level 5 the button is off and the label shows text 43; the magnet then lasts 13
        // seconds, and the upgrade is logged as skillUpgraded.
        Assert.Equal(Loc.Get(43), magnet.labelCost.text);
        Assert.Equal(13f, Constants.Config.shopData.GetPowerupDuration("MAGNET"));
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "skillUpgraded");
    }
}
