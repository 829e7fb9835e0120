// Jobs 42-45, chests and stickers on the main menu (scene 2): the chest menu (start opening, countdown, open now for
// butterflies, rush with an ad, collect), the first chest after the first won level, the sticker album, gifting
// duplicates (which ends in the game's own switched-off social manager).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ChestTests
{
    /// <summary>The clock the game reads through TimeKeeper (UnbiasedTime), moved on by the test.</summary>
    internal class Clock : UnbiasedTime
    {
        public DateTime at = DateTime.Now;
        public override DateTime Now() { return at; }
    }

    /// <summary>The save as written (the JSON under its PlayerPrefs key).</summary>
    static JObject Saved() { return JObject.Parse(PlayerPrefs.GetString("GameSave")); }

    static int Money(Currency c) { return SaveManager.Data.economy.Get(c); }

    static int StickersOwned()
    {
        return LevelManager.Instance.episodes.Select((e, i) => Enumerable.Range(0, 3).Sum(s => SaveManager.Data.stickerData.GetStickerCount("EP_" + i + "_PIC_0_" + s))).Sum();
    }

    static string Label(string name) { return Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == name).text; }

    static void AfterFirstChest()
    {
        SaveManager.Data.hasReceivedFirstChest = true;
        SaveManager.Data.firstChestAutoRewarded = true;
        SaveManager.Data.firstChestAutoRewardCompleted = true;
    }

    // Job 42
    [Fact]
    public void AChestIsBoughtThenOpenedOnItsClockForButterfliesWithAnAdOrWhenReady()
    {
        Play.ToMap(AfterFirstChest);
        Clock clock = new Clock();
        UnbiasedTime.Instance = clock;
        Play.Do("click ButtonChests", "frames 2");
        Assert.Equal("0", Label("LabelAvailableChests"));

        // No chest: "Get chests" goes to the shop's chest tab, where three are bought.
        Play.Do("click ButtonBuyChests", "wait 1");
        SaveManager.Data.economy.Set(Currency.Butterflies, 65);
        PanelShopItem normal = Object.FindObjectsOfType<PanelShopItem>().First(i => i.configInfo.itemID == "ChestNormal");
        for (int i = 0; i < 3; i++) normal.buttonBuy.onClick.Invoke();
        Assert.Equal(5, Money(Currency.Butterflies));
        Play.Do("click ButtonCloseShop", "click ButtonChests", "wait 1");
        Assert.Equal("3", Label("LabelAvailableChests"));

        Play.Do("wait 1", "click ButtonStartOpeningChest");
        Assert.Equal(clock.at.ToString(), (string)Saved()["chestData"]["timeChestStartedOpening"]);
        // A normal chest takes the normal chest's time, whatever the stickers given so far.
        Assert.Equal("10:00", Label("LabelTimeRemaining"));
        clock.at = clock.at.AddSeconds(200);
        string menu = Play.Do("wait 1", "show Chests");
        Assert.Contains("LabelTimeRemaining: \"06:40\"", menu);
        Assert.Contains("for 7<sprite name=\"Butterflies\">", menu);

        // Five butterflies are not enough for 7: the shop opens again and nothing is spent.
        Assert.Contains("ButtonCloseShop", Play.Do("click ButtonOpenNow", "wait 1", "show Shop"));
        Assert.Equal(5, Money(Currency.Butterflies));
        Assert.Equal(3, SaveManager.Data.chestData.availableChests.Count);
        Play.Do("click ButtonCloseShop", "click ButtonChests", "frames 2");

        SaveManager.Data.economy.Set(Currency.Butterflies, 30);
        int ladybugs = Money(Currency.Ladybugs);
        Play.Do("click ButtonOpenNow", "frames 2");
        Assert.Contains(Money(Currency.Butterflies), new[] { 23, 25 }); // 7 spent; a normal chest holds 0 or 2
        Assert.True(Money(Currency.Ladybugs) > ladybugs);
        Assert.Equal(1, StickersOwned());
        Assert.Equal("Chest Normal", SaveManager.Data.stickerData.GetNewStickers()[0].sender);
        Assert.Equal(2, ((JArray)Saved()["chestData"]["availableChests"]).Count);
        Assert.Equal(JTokenType.Null, Saved()["chestData"]["timeChestStartedOpening"].Type);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "rewardCollected");
        Assert.Contains("Chest3DNormal", Play.Do("show ChestOpening"));
        Play.Do("click ButtonCollect");

        // The next one is rushed with a rewarded ad, the last one waits until its time is over.
        Play.Do("click ButtonStartOpeningChest", "click ButtonRushWithAd", "wait 2");
        Assert.Single(SaveManager.Data.chestData.availableChests);
        Assert.Equal(2, StickersOwned());
        Play.Do("click ButtonCollect", "click ButtonStartOpeningChest");
        clock.at = clock.at.AddSeconds(600);
        Assert.Contains("LabelTimeRemaining: \"Chest ready!\"", Play.Do("wait 1", "show Chests"));
        Play.Do("click ButtonGetChestReward", "click ButtonCollect", "frames 2");
        Assert.Empty(SaveManager.Data.chestData.availableChests);
        Assert.Equal(3, StickersOwned());
        Assert.Contains("ButtonBuyChests", Play.Do("show Chests"));
    }

    // Job 43
    [Fact]
    public void AfterTheFirstWonLevelTheMapGivesAndOpensTheFirstChestOnce()
    {
        Play.ToMap(closePopups: false);
        Assert.True(SaveManager.Data.hasReceivedFirstChest && SaveManager.Data.firstChestAutoRewarded);
        Assert.False(SaveManager.Data.firstChestAutoRewardCompleted);
        string opened = Play.Do("show Chests");
        Assert.Contains("Chest3DFirst", opened);
        Assert.Contains("Amount: \"100\"", opened);
        Assert.Empty(SaveManager.Data.chestData.availableChests);
        Assert.Equal(1, StickersOwned());
        Assert.Equal("Chest First", SaveManager.Data.stickerData.GetNewStickers()[0].sender);
        int ladybugs = Money(Currency.Ladybugs);
        Assert.True((bool)Saved()["hasReceivedFirstChest"]);

        // Collect closes the chest menu once and marks the first chest done; the next start gives none.
        Play.Do("click ButtonCollect", "frames 2");
        Assert.True(SaveManager.Data.firstChestAutoRewardCompleted);
        Assert.DoesNotContain("ChestTicker", Play.Do("show Chests"));
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 3");
        Assert.Empty(SaveManager.Data.chestData.availableChests);
        Assert.Equal(ladybugs, Money(Currency.Ladybugs));
        Assert.DoesNotContain("ChestTicker", Play.Do("show Chests"));
    }

    [Fact]
    public void AFirstChestLeftUncollectedIsMarkedDoneOnTheNextVisit()
    {
        Play.ToMap();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 3");
        Assert.True(SaveManager.Data.firstChestAutoRewardCompleted);
        Assert.True((bool)Saved()["firstChestAutoRewardCompleted"]);
        Assert.Equal(1, StickersOwned());
        Assert.DoesNotContain("ChestTicker", Play.Do("show Chests"));
    }

    /// <summary>Buys the shop's three-sticker pack (30 butterflies) the given number of times, with the shop open.</summary>
    static void BuyStickerPacks(int packs)
    {
        Play.Do("click ButtonShop", "wait 1");
        PanelShopItem pack = Object.FindObjectsOfType<PanelShopItem>().First(i => i.configInfo.itemID == "StickersForButterflies");
        SaveManager.Data.economy.Set(Currency.Butterflies, 30 * packs);
        for (int i = 0; i < packs; i++) pack.buttonBuy.onClick.Invoke();
        Play.Do("click ButtonCloseShop");
    }

    /// <summary>Checks the shown page of episode e against the saved counts (every sticker owned, as 13 were given:
    /// "3/3"; a spare copy shows its count, its own sticker and the send button); the number of stickers with spares.</summary>
    static int ShownPage(int e)
    {
        StickerHolder[] holders = Object.FindObjectsOfType<StickerHolder>().Where(h => h.stickerID != null).ToArray();
        Assert.Equal(3, holders.Length);
        Assert.Equal("3/3", holders[0].GetComponentInParent<PicturesHolder>().labelAvailable.text);
        int duplicates = 0;
        foreach (StickerHolder h in holders)
        {
            Assert.StartsWith("EP_" + e + "_PIC_0_", h.stickerID);
            int n = SaveManager.Data.stickerData.GetStickerCount(h.stickerID);
            Assert.False(h.mask.activeSelf);
            Assert.Equal(n > 1, h.buttonSendSticker.gameObject.activeSelf);
            Assert.Equal((n - 1).ToString(), h.labelCount.text);
            if (n > 1) { duplicates++; Assert.Equal(h.stickerID + "(Clone)", h.duplicateHolder.GetChild(0).name); }
        }
        return duplicates;
    }

    // Job 44
    [Fact]
    public void TheAlbumShowsAPagePerEpisodeWithOwnedStickersDuplicatesAndTheNewOnesWithTheirSource()
    {
        Play.ToMap();
        Play.Do("click ButtonCollect");
        BuyStickerPacks(4);
        // The first chest's sticker and twelve from the shop (the sticker list holds every sticker of both episodes).
        string shown = Play.Do("click ButtonStickers", "wait 1", "show Album");
        Assert.Contains("LabelNewStickers: \"13\"", shown);
        Assert.Equal(13, shown.Split("NewStickerFrame(Clone)").Length - 1);
        Assert.Equal(1, shown.Split("ImageFrom <ChestFirst>").Length - 1);
        Assert.Equal(12, shown.Split("ImageFrom <FromShop>").Length - 1);
        Assert.DoesNotContain("Book", shown);
        Assert.Contains("setting trigger", Play.Do("click ButtonOpenSticker"));

        Play.Do("click ButtonOkNewStickers", "wait 1");
        Assert.Empty(SaveManager.Data.stickerData.GetNewStickers());
        Assert.Empty((JArray)Saved()["stickerData"]["newAvailableStickers"]);
        string page1 = Play.Do("show Pages");
        Assert.Contains("LabelTitle: \"Stormy Weather\"", page1);
        Assert.Contains("LabelMultiplier: \"x2\"", page1);
        Assert.DoesNotContain("ButtonPreviousPage", page1);
        int duplicates = ShownPage(0);
        string page2 = Play.Do("click ButtonNextPage", "show Pages");
        Assert.Contains("LabelTitle: \"Dark Cupid\"", page2);
        Assert.Contains("LabelMultiplier: \"x3\"", page2);
        Assert.DoesNotContain("ButtonNextPage", page2);
        duplicates += ShownPage(1);
        Assert.True(duplicates > 0);

        // Opened again with nothing new, the album goes straight to the book.
        string again = Play.Do("click ButtonCloseStickers", "click ButtonStickers", "wait 1", "show Album");
        Assert.Contains("Book", again);
        Assert.DoesNotContain("NewStickers\n", again.Replace("\r", ""));
    }

    [Fact]
    public void WithTheFlippingEffectADragToNoPageOrOneLiftedOverTheBottomButtonsSpringsBack()
    {
        Play.ToMap();
        Play.Do("click ButtonCollect", "click ButtonStickers", "wait 1");
        PageFlipper book = (PageFlipper)B.Get(Object.FindObjectOfType<EpisodeStickerMenu>(), "pageFlipper");
        book.useFlippingEffect = true;
        Play.Do("click ButtonOkNewStickers", "wait 1");
        // A drag towards a page before the first, then a press lifted in the bottom tenth: the first page stays, and
        // the book still flips.
        Play.Do("swipe 100 1000 900 1000", "wait 1", "swipe 900 1000 500 100", "wait 1");
        Assert.Contains("LabelTitle: \"Stormy Weather\"", Play.Do("show Pages"));
        Play.Do("click ButtonNextPage", "wait 1");
        Assert.Equal(1, book.pageIndex);
    }

    // Job 45
    [Fact]
    public void ADuplicateStickerOffersASendWhichTheSwitchedOffSocialManagerEnds()
    {
        Play.ToMap();
        Play.Do("click ButtonCollect");
        BuyStickerPacks(4);
        Play.Do("click ButtonStickers", "wait 1", "click ButtonOkNewStickers", "wait 1");
        StickerHolder spare = Object.FindObjectsOfType<StickerHolder>().First(h => h.buttonSendSticker.gameObject.activeInHierarchy);
        int count = SaveManager.Data.stickerData.GetStickerCount(spare.stickerID);
        string save = PlayerPrefs.GetString("GameSave");

        spare.buttonSendSticker.onClick.Invoke();
        Play.Do("wait 1");
        Assert.False(FacebookManager.Instance.IsLoggedIn());
        Assert.Equal(count, SaveManager.Data.stickerData.GetStickerCount(spare.stickerID));
        Assert.Equal((count - 1).ToString(), spare.labelCount.text);
        Assert.Equal(save, PlayerPrefs.GetString("GameSave"));
    }
}
