// Jobs 20-27: the map's popups and panels: the hero bundle, the hero ability upgrades, the map tutorial, the map's
// badges, the daily reward streak, the starter pack, rate us, the Facebook panel.
using System;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class MenuPopupTests
{
    /// <summary>
    /// The save is written first so that changes a test made straight to SaveManager.Data survive
    /// the reboot with keepData; the wait lets the map come back up.
    /// </summary>
    internal static void Restart() { SaveManager.Instance.SaveLocally(); Play.Do("quit"); Play.Boot(keepData: true); Play.Do("wait 3"); }

    /// <summary>Presses a button that must be there.</summary>
    internal static string Click(string name) { string output = Play.Do("click " + name); Assert.DoesNotContain("no active", output); return output; }

    /// <summary>
    /// GameObject.Find only finds active objects, so null means the panel is hidden or gone.
    /// </summary>
    static GameObject Active(string name) { return GameObject.Find(name); }

    static int Bf => SaveManager.Data.economy.Get(Currency.Butterflies);
    static int Lb => SaveManager.Data.economy.Get(Currency.Ladybugs);
    static int Chests => SaveManager.Data.chestData.availableChests.Count;

    [Fact]
    public void TheHeroBundleIsRefusedUnpaidAndWhenPaidGivesItsHeroesCurrenciesAndChests()
    {
        Play.ToMap();
        Click("ButtonHeroBundle");
        Assert.Contains("LabelTimeLeft: \"Ends in ", Play.Do("show HeroBundle"));
        int bf = Bf, lb = Lb, chests = Chests;
        Click("ButtonBuyHeroBundle");
        // The billing is not yet set as paid, so the purchase fails; three frames let the message
        // panel appear.
        Assert.Contains("The purchase didn't go through.", Play.Do("frames 3", "show PanelMessage"));
        Assert.NotNull(Active("HeroBundle"));
        Assert.Equal(bf, Bf);
        Assert.False(SaveManager.Data.bundleInfo.isBought);

        // From here purchases succeed.
        PsdkBilling.SetPaidForTests(true);
        Click("ButtonBuyHeroBundle");
        Play.Do("frames 3");
        Assert.Null(Active("HeroBundle"));
        // Subset because other heroes may already be unlocked; every bundled hero must now be.
        Assert.Subset(SaveManager.Data.unlockedCharacters.ToHashSet(), Constants.Instance.bundledHeroes.ToHashSet());
        GameConfig.HeroBundleInfo info = Constants.Config.heroBundleInfo;
        // The chest count is capped at the four slots: 3 chests plus 2 from the bundle leaves 4.
        Assert.Equal((bf + info.bfAmount, lb + info.lbAmount, Math.Min(4, chests + info.chestsAmount)), (Bf, Lb, Chests));
        Assert.True(SaveManager.Data.bundleInfo.isBought);
    }

    [Fact]
    public void AnAbilityUpgradeRaisesTheHerosLevelUpToThreeWithoutCharging()
    {
        Play.ToMap();
        int bf = Bf, lb = Lb;
        Click("ButtonHeroUpgrades");
        string panel = Play.Do("show HeroUpgrades");
        Assert.Contains("LabelHeroName: \"Marinette\"", panel);
        Assert.Contains("Level1", panel);
        Click("ButtonUpgradeAbility");
        // Each hero's level is kept in PlayerPrefs under its name followed by AbilityLevel.
        Assert.Equal(1, PlayerPrefs.GetInt("MarinetteAbilityLevel"));
        Assert.Contains("Level2", Play.Do("show Abilities"));
        Click("ButtonUpgradeAbility");
        Click("ButtonUpgradeAbility");
        Assert.Equal(3, PlayerPrefs.GetInt("MarinetteAbilityLevel"));
        // Play.Do rather than Click: at level 3 the button is gone, which Click would fail on.
        Assert.Contains("no active", Play.Do("click ButtonUpgradeAbility"));
        // No upgrade took butterflies or ladybugs.
        Assert.Equal((bf, lb), (Bf, Lb));

        // The hero after the next has a level of its own.
        Click("ButtonNextUpgradeHero");
        Click("ButtonNextUpgradeHero");
        panel = Play.Do("wait 1", "show HeroUpgrades");
        Assert.Contains("LabelHeroName: \"Adrien\"", panel);
        Assert.Contains("Level1", panel);
        Click("ButtonUpgradeAbility");
        Assert.Equal(1, PlayerPrefs.GetInt("AdrienAbilityLevel"));
    }

    [Fact]
    public void TheMapTutorialLeadsToTheNextPinThenToPlayAndEndsOnTheNextVisit()
    {
        Play.ToMap(mapTutorialDone: false);
        Assert.Contains("Tap the next level!", Play.Do("show MenuTutorial"));
        Assert.NotNull(Active("TutorialBlockInput"));
        // The daily reward is held back while the map tutorial runs.
        Assert.Null(Active("DailyReward"));
        // The next level's pin, tapped where the screen shows it.
        PanelLevel pin = Object.FindObjectsOfType<PanelLevel>().First(p => p.levelInfo == LevelManager.Instance.episodes[0].levels[1]);
        // The tap command takes screen coordinates, so the pin's world position is projected
        // through the main camera.
        Vector3 at = Camera.main.WorldToScreenPoint(pin.buttonLevelPanel.transform.position);
        // The subscription promo is closed first so the tap reaches the map. Invariant formatting
        // keeps a dot as the decimal separator whatever the culture.
        Play.Do("click ButtonCloseSubscriptionPromo", FormattableString.Invariant($"tap {at.x} {at.y}"), "wait 1");
        Assert.NotNull(Active("LevelDetails"));
        Assert.Contains("Tap Play!", Play.Do("show MenuTutorial"));
        Assert.Null(Active("TutorialBlockInput"));
        Assert.True(SaveManager.Data.hasForceShowedPlay);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "tutorialStepStarted" && e.parameters.Values.Contains(101));

        Click("ButtonPlay_Tutorial");
        Play.Do("wait 5");
        Assert.Contains("\"lastTutorialInstruction\": 1", SettingsTests.Saved());
        Assert.Contains("\"hasForceShowedPlay\": true", SettingsTests.Saved());
        // Build index 3 is the run's scene.
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(LevelManager.Instance.episodes[0].levels[1], PersistentData.CurrentLevel);
        // Starting the run is not enough; the map tutorial ends only when the map is visited
        // again.
        Assert.False(SaveManager.Data.isMainMenuTutorialDone);
        Restart();
        // The next visit marks the tutorial done and moves the saved instruction from 1 to 5.
        Assert.Equal((true, 5), (SaveManager.Data.isMainMenuTutorialDone, SaveManager.Data.lastTutorialInstruction));
    }

    [Fact]
    public void APinTappedBeforeItsArrowShowsLeavesOnlyThePlayStep()
    {
        Play.RestartPastTheTutorial();
        // Waits at most 600 frames for the blocker, then taps at once, before the arrow to the pin
        // is shown.
        for (int i = 0; i < 600 && Active("TutorialBlockInput") == null; i++) Play.Do("frames 1");
        PanelLevel pin = Object.FindObjectsOfType<PanelLevel>().First(p => p.levelInfo == LevelManager.Instance.episodes[0].levels[1]);
        Vector3 at = Camera.main.WorldToScreenPoint(pin.buttonLevelPanel.transform.position);
        string tutorial = Play.Do(FormattableString.Invariant($"tap {at.x} {at.y}"), "wait 1", "show MenuTutorial");
        Assert.Contains("Tap Play!", tutorial);
        Assert.DoesNotContain("Tap the next level!", tutorial);
    }

    [Fact]
    public void TheMapShowsItsBadgesAndTheChestTagTurnsOnWhenTheChestIsReady()
    {
        Play.ToMap(() =>
        {
            SaveManager.Data.economy.Set(Currency.Ladybugs, 600);
            SaveManager.Data.hasReceivedFirstChest = SaveManager.Data.firstChestAutoRewarded = true;
            SaveManager.Data.chestData.AddChest(ChestType.Normal);
            SaveManager.Data.lastGivenSticker = 3;
            // Backdates the opening start so 5 seconds remain: with 3600 seconds to open, it
            // started 3595 seconds ago. The wait of 6 below passes that point.
            SaveManager.Data.chestData.timeChestStartedOpening = DateTime.Now.AddSeconds(5 - Constants.Config.chestData.normalChestSecondsToOpen).ToString();
        });
        string map = Play.Do("show PanelMap");
        Assert.Contains("ButtonFreeButterfly", map);
        Assert.Contains("ButtonSubscribe ", map);
        Assert.Contains("LabelUpgrades: \"4\"", map);
        Assert.DoesNotContain("ReadyToOpenTag", map);
        Assert.Null(Active("HeroPopup"));
        Assert.Contains("ReadyToOpenTag", Play.Do("wait 6", "show PanelMap"));
    }

    [Fact]
    public void TheDailyRewardIsGivenOncePerDayItsAdDoublesItAndItsStreakGoesOnResetsAndWraps()
    {
        Play.ToMap(closePopups: false);
        string popup = Play.Do("show DailyReward");
        // Carriage returns are stripped so the expected dump, with its indentation, matches on any
        // line ending.
        Assert.Contains("LabelDay: \"Today\"\n    AmountBanner\n      LabelAmount: \"500x\"", popup.Replace("\r", ""));
        int lb = Lb;
        // The ad doubles the day's 500 to 1000, and it can be used only once.
        Click("ButtonDoubleDailyReward");
        Assert.Contains("LabelAmount: \"1000x\"", Play.Do("wait 2", "show Day1"));
        Assert.DoesNotContain("ButtonDoubleDailyReward", Play.Do("show DailyReward"));
        Click("ButtonCollectDailyReward");
        Assert.Equal(lb + 1000, Lb);
        Assert.Equal(1, SaveManager.Data.dailyReward.streak);
        Assert.Equal(DateTime.Now.Date, Convert.ToDateTime(SaveManager.Data.dailyReward.lastCheckin).Date);
        // Day 1 again in the same session (a day skipped) gives its own amount, not the doubled one.
        SaveManager.Data.dailyReward.lastCheckin = DateTime.Now.AddDays(-2).ToString();
        Object.FindObjectOfType<MainMenuController>().CheckAndShowDailyRewardOrPromo();
        Assert.Contains("LabelAmount: \"500x\"", Play.Do("show Day1"));
        Click("ButtonCollectDailyReward");
        // 1000 from the doubled reward plus 500 from the base one.
        Assert.Equal(lb + 1500, Lb);
        Restart();
        // A second check on the same day shows no popup.
        Assert.Null(Active("DailyReward"));

        // The streak goes on after a day, is reset after a gap, wraps at the end, gives chests and subscriber rewards.
        MainMenuController controller = Object.FindObjectOfType<MainMenuController>();
        string yesterday = DateTime.Now.AddDays(-1).ToString();

        // Yesterday's check-in: day 4 (a normal chest) is today's.
        SaveManager.Data.dailyReward.streak = 3;
        SaveManager.Data.dailyReward.lastCheckin = yesterday;
        int chests = Chests;
        controller.CheckAndShowDailyRewardOrPromo();
        Assert.Contains("LabelDay: \"Today\"", Play.Do("show Day4"));
        Click("ButtonCollectDailyReward");
        Assert.Equal((chests + 1, "Normal", 4), (Chests, SaveManager.Data.chestData.availableChests.Last().chestType, SaveManager.Data.dailyReward.streak));

        // A day skipped: back to day 1, whose slot, collected before, shows its amount again.
        SaveManager.Data.dailyReward.lastCheckin = DateTime.Now.AddDays(-2).ToString();
        controller.CheckAndShowDailyRewardOrPromo();
        // The reset happens on the check itself, before anything is collected.
        Assert.Equal(0, SaveManager.Data.dailyReward.streak);
        Assert.Contains("LabelDay: \"Today\"\n  AmountBanner", Play.Do("show Day1").Replace("\r", ""));

        // The last day, then day 1 again; a subscriber also gets the subscription's daily rewards and a day more.
        SaveManager.Data.SubscriptionExpirationDate = DateTime.UtcNow.AddDays(3);
        // The last index of the streak table; collecting it wraps the streak to 0 and gives a
        // Special chest.
        SaveManager.Data.dailyReward.streak = Constants.Config.dailyRewardStreak.Length - 1;
        SaveManager.Data.dailyReward.lastCheckin = yesterday;
        lb = Lb; int days = SaveManager.Data.SubscriptionDays;
        controller.CheckAndShowDailyRewardOrPromo();
        // The subscriber's ladybugs and extra day are credited on the check, before the collect.
        Assert.Equal((lb + 2000, days + 1), (Lb, SaveManager.Data.SubscriptionDays));
        Click("ButtonCollectDailyReward");
        Assert.Equal((0, "Special"), (SaveManager.Data.dailyReward.streak, SaveManager.Data.chestData.availableChests.Last().chestType));
    }

    [Fact]
    public void ASubscribersDaysCountTheCalendarDaysSinceTheLastCheckInAcrossTheNewYearAndNoneForTheFirst()
    {
        Play.ToMap();
        int year = DateTime.Now.Year + 1;
        // Noon on 1 January against noon on 31 December: one calendar day across the year change.
        ChestTests.Clock clock = new ChestTests.Clock { at = new DateTime(year, 1, 1, 12, 0, 0) };
        UnbiasedTime.Instance = clock;
        SaveManager.Data.SubscriptionExpirationDate = clock.at.AddDays(5).ToUniversalTime();
        SaveManager.Data.dailyReward.lastCheckin = new DateTime(year - 1, 12, 31, 12, 0, 0).ToString();
        int days = SaveManager.Data.SubscriptionDays;
        MainMenuController controller = Object.FindObjectOfType<MainMenuController>();
        controller.CheckAndShowDailyRewardOrPromo();
        Assert.Equal(days + 1, SaveManager.Data.SubscriptionDays);
        Click("ButtonCollectDailyReward");

        clock.at = clock.at.AddDays(1);
        // With no earlier check-in, no subscription day is added.
        SaveManager.Data.dailyReward.lastCheckin = null;
        controller.CheckAndShowDailyRewardOrPromo();
        Assert.Equal(days + 1, SaveManager.Data.SubscriptionDays);
    }

    [Fact]
    public void TheStarterPackIsRefusedUnpaidAndWhenPaidGivesItsRewardsStopsAdsAndClosesToTheDailyReward()
    {
        Play.ToMap();
        Click("ButtonStarterPack");
        string pack = Play.Do("show StarterPack");
        Assert.Contains("LabelButterflies: \"100\"\n  LabelLadybugs: \"10000\"\n  LabelChests: \"3\"", pack.Replace("\r", ""));
        Assert.Contains("LabelPrice: \"Unavailable\"", pack);
        // Two more chests make the three from the pack overflow the four slots, and all of them
        // are kept, unlike the bundle's cap.
        SaveManager.Data.chestData.AddChest(ChestType.Normal);
        SaveManager.Data.chestData.AddChest(ChestType.Normal);
        int bf = Bf, lb = Lb, chests = Chests;
        Click("ButtonBuyStarterPack");
        Assert.Contains("The purchase didn't go through.", Play.Do("frames 3", "show PanelMessage"));
        Assert.NotNull(Active("StarterPack"));
        Assert.Equal((bf, chests), (Bf, Chests));
        Click("ButtonCloseStarterPack");
        Assert.Null(Active("StarterPack"));
        // Closing without buying shows no daily reward, since today's was already checked in.
        Assert.Null(Active("DailyReward"));

        // Paid, on a new day: the rewards (the chests past the four slots too), a week without interstitials, then the day's reward.
        SaveManager.Data.dailyReward.lastCheckin = DateTime.Now.AddDays(-1).ToString();
        Click("ButtonStarterPack");
        PsdkBilling.SetPaidForTests(true);
        Click("ButtonBuyStarterPack");
        Play.Do("frames 3");
        Assert.Equal((bf + 100, lb + 10000, chests + 3), (Bf, Lb, Chests));
        Assert.Equal("Special", SaveManager.Data.chestData.availableChests.Last().chestType);
        Assert.Equal((false, DateTime.Now.AddDays(7).Date), (AdsManager.Instance.areInterstitialsEnabled, SaveManager.Data.adsDisabledUntilThisDate.Date));
        Assert.Null(Active("StarterPack"));
        Assert.NotNull(Active("DailyReward"));

        // A pack whose info lacks the chests is not offered.
        Constants.Config.shopData.iaps.First(i => i.itemDisplayName == "STARTER_PACK").itemInfo = "pack 100 10000";
        Click("ButtonCollectDailyReward");
        Assert.Contains("COULD NOT INITIALIZE STARTER PACK", Click("ButtonStarterPack"));
        Assert.Null(Active("StarterPack"));
    }

    [Fact]
    public void AfterTheTenthLevelsUnlockRateUsAsksOnceAndRatingStopsIt()
    {
        Play.ToMap(() =>
        {
            // Three stars on every level up to the tenth.
            foreach (MissionHandler level in LevelManager.Instance.episodes.SelectMany(e => e.levels).Where(l => l.levelIndex <= 10))
                SaveManager.Data.SetStarsForLevel(3, level);
            SaveManager.Data.newLevelUnlocked = true;
            SaveManager.Data.lastPlayedLevel = 10;
        });
        Play.Do("wait 5");
        Assert.NotNull(Active("RatePopup"));
        Assert.Equal(10, SaveManager.Data.lastLevelRated);
        Click("ButtonRateLater");
        Assert.False(SaveManager.Data.neverShowRate);

        // The same level does not ask again.
        SaveManager.Data.newLevelUnlocked = true;
        Restart();
        Play.Do("wait 5");
        Assert.Null(Active("RatePopup"));

        // Shown by hand so the rate button can be reached.
        Object.FindObjectOfType<MainMenuView>().ratePopUp.gameObject.SetActive(true);
        Click("ButtonRate");
        Assert.Equal(1, ((PsdkRateUs)PSDKMgr.Instance.GetRateUs()).shownCount);
        Assert.True(SaveManager.Data.neverShowRate);
    }

    [Fact]
    public void TheFacebookLoginIsRefusedAndItsButtonComesBack()
    {
        Play.ToMap();
        Click("ButtonSettings");
        Click("ButtonFacebook");
        Assert.Contains("ButtonFacebookLogin", Play.Do("show FacebookHolder"));
        Click("ButtonFacebookLogin");
        string panel = Play.Do("show FacebookHolder");
        Assert.Contains("ButtonFacebookLogin", panel);
        Assert.DoesNotContain("Loading", panel);
        Click("ButtonFacebookBack");
        Assert.Null(Active("FacebookHolder"));

        // Switched off, the settings have no Facebook button.
        FacebookManager.Instance.isDisabled = true;
        // Play.Do, since the settings may already be closed.
        Play.Do("click ButtonCloseSettings");
        // Reopening the settings lets them show the Facebook flag as it now stands.
        Click("ButtonSettings");
        Assert.DoesNotContain("ButtonFacebook", Play.Do("show Settings"));
    }
}
