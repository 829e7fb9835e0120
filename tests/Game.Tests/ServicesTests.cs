// Jobs 62-73, the services: ads (interstitials, rewarded videos, banners), the weekly subscription, save, currency
// labels, localisation, audio, analytics, time, the cheats and the level's look. They are played in scene 3 (the
// tutorial, or a level loaded the way the menu's Play does) after the splash.
using System;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class ServicesTests
{
    class Clock : UnbiasedTime
    {
        public DateTime at;
        public override DateTime Now() { return at; }
    }

    /// <summary>A game past the tutorial (restarted, so at the map), then level i of episode 1 loaded as the menu's Play does and started.</summary>
    internal static void ToLevel(int i)
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 1");
        SaveManager.Data.SetStarsForLevel(1, LevelManager.Instance.episodes[0].levels[0]);
        SaveManager.Instance.SaveLocally();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 2");
        MainMenuModel.LoadLevel(LevelManager.Instance.episodes[0].levels[i]);
        Play.Do("wait 2", "click ButtonEpisodePlay");
    }

    static GameView View { get { return Object.FindObjectOfType<GameView>(); } }
    static GameModel Model { get { return Object.FindObjectOfType<GameModel>(); } }

    static void WaitFor(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.25f) Play.Do("wait 0.25");
        Assert.True(condition());
    }

    /// <summary>Runs until the runner hits an obstacle and the revive popup opens.</summary>
    static void ToRevive() { WaitFor(() => View.parentReviveMenu.activeSelf); }

    static void Die() { ToRevive(); Play.Do("click ButtonNoThanksRevive"); }

    static void Replayed(GameController before) { WaitFor(() => Object.FindObjectOfType<GameController>() != before, 5f); }

    // Job 62
    [Fact]
    public void InterstitialsShowOnlyPastTheStartingLevelsAndTheGameGoesOnAfterThem()
    {
        ToLevel(1);
        PsdkLocationManager ads = PSDKMgr.Instance.locationManager;
        Die();
        Assert.Empty(ads.shown);
        GameController run = Object.FindObjectOfType<GameController>();
        Play.Do("click ButtonReplay");
        Replayed(run);
        Assert.Empty(ads.shown);

        SaveManager.Data.lastUnlockedLevel = 4;
        Play.Do("wait 1", "click ButtonEpisodePlay");
        Die();
        Play.Do("frames 2");
        Assert.Equal(new[] { "genericLocation" }, ads.shown);
        Assert.False(SaveManager.Data.isMusicOn);
        Play.Do("wait 1.5");
        Assert.True(SaveManager.Data.isMusicOn);

        run = Object.FindObjectOfType<GameController>();
        Play.Do("click ButtonReplay", "frames 2");
        Assert.Equal("retry", ads.shown.Last());
        Assert.Same(run, Object.FindObjectOfType<GameController>());
        Replayed(run);

        Play.Do("wait 1", "click ButtonEpisodePlay", "wait 1");
        SaveManager.Data.SubscriptionExpirationDate = DateTime.UtcNow.AddDays(5);
        Play.Do("click ButtonPause", "click ButtonQuit", "click ButtonConfirmQuit", "wait 3");
        Assert.Equal(2, ads.shown.Count);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnUnknownOrDisabledPlacementFailsAndAReturningPlayerGetsTheSessionStartAd()
    {
        ToLevel(1);
        Assert.Empty(PSDKMgr.Instance.locationManager.shown);
        SaveManager.Data.lastUnlockedLevel = 4;
        AdsManager ads = AdsManager.Instance;
        int failed = 0;
        ads.ShowInterstitial("nowhere", onFailed: () => failed++);
        ads.interstitials.First(p => p.interstitialPlacement == "postLevel").isEnabled = false;
        ads.ShowInterstitial("postLevel", onFailed: () => failed++);
        Assert.Equal(2, failed);
        Assert.Empty(PSDKMgr.Instance.locationManager.shown);

        SaveManager.Instance.SaveLocally();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 5");
        Assert.Equal(new[] { "sessionStart" }, PSDKMgr.Instance.locationManager.shown);
    }

    // Job 63
    [Fact]
    public void ARewardedVideoRevivesWhenWatchedAndTheCountdownGoesOnWhenSkipped()
    {
        ToLevel(1);
        ToRevive();
        PSDKMgr.Instance.rewardedAds.watched = false;
        Play.Do("click ButtonWatchAd", "frames 2");
        Assert.Equal(0f, View.timerRevive.speed);
        Assert.False(SaveManager.Data.isSoundOn);
        Play.Do("wait 1.2");
        Assert.Equal(1f, View.timerRevive.speed);
        Assert.True(SaveManager.Data.isSoundOn);
        Assert.True(View.parentReviveMenu.activeSelf);

        PSDKMgr.Instance.rewardedAds.watched = true;
        Play.Do("click ButtonWatchAd", "wait 1.2");
        Assert.False(View.parentReviveMenu.activeSelf);
        Assert.Equal(1, Model.adWatchRevives);
        Assert.False(AdsManager.Instance.IsWatchingRewardAd);
        Assert.Equal(2, PSDKMgr.Instance.analytics.events.Count(e => e.name == "rvWatched" && (string)e.parameters["rvOrigin"] == "ReviveScreen"));
    }

    // Job 64
    [Fact]
    public void BannersComeWithTheDeathScreenAfterItsAdAndMoveItsTopEdgeDown()
    {
        ToLevel(1);
        Die();
        Play.Do("wait 2");
        Assert.False(PSDKMgr.Instance.banners.shown);
        Assert.Equal(0f, ((RectTransform)View.buttonResume.transform.parent).offsetMax.y);

        SaveManager.Data.lastUnlockedLevel = 4;
        GameController run = Object.FindObjectOfType<GameController>();
        Play.Do("click ButtonReplay");
        Replayed(run);
        Assert.False(PSDKMgr.Instance.banners.shown);
        Play.Do("wait 1", "click ButtonEpisodePlay");
        Die();
        Assert.Equal(-Constants.Instance.marginForBanner, ((RectTransform)View.buttonResume.transform.parent).offsetMax.y);
        Play.Do("wait 2");
        Assert.True(PSDKMgr.Instance.banners.shown);
    }

    // Job 65
    [Fact]
    public void TheSubscriptionIsRefusedUnpaidAndItsStatusFollowsTheClock()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 2");
        Clock clock = new Clock { at = DateTime.Now };
        UnbiasedTime.Instance = clock;
        View.ShowSubscribePage();
        Play.Do("click ButtonSubscribe", "frames 3");
        Assert.Contains(Constants.subscriptionId, PSDKMgr.Instance.billing.requested);
        Assert.False(SaveManager.Data.wasSubscribed);
        Assert.Equal(0, SaveManager.Data.subscriptionMagnetsCount);
        Assert.False(Constants.Instance.IsSubscribed);
        Assert.True(((GameObject)B.Get(View, "subscriptionPanel")).activeSelf);

        SaveManager.Data.SubscriptionExpirationDate = clock.at.ToUniversalTime().AddDays(1);
        Assert.True(Constants.Instance.IsSubscribed);
        Assert.True(Constants.Instance.AdsDisabledForever);
        clock.at = clock.at.AddDays(2);
        Assert.False(Constants.Instance.IsSubscribed);
        Assert.True(SaveManager.Data.SubscriptionDiscountIsActive());
        clock.at = DateTime.Parse(Constants.Config.subscriptionDiscount.expiryDate).AddDays(1);
        Assert.False(SaveManager.Data.SubscriptionDiscountIsActive());
    }

    [Fact]
    public void APaidSubscriptionGivesItsRewardsAndLastsAWeek()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 2");
        int ladybugs = SaveManager.Data.economy.Get(Currency.Ladybugs), butterflies = SaveManager.Data.economy.Get(Currency.Butterflies);
        PsdkBilling.SetPaidForTests(true);
        View.ShowSubscribePage();
        Play.Do("click ButtonSubscribe", "frames 3");
        Assert.False(((GameObject)B.Get(View, "subscriptionPanel")).activeSelf);
        Assert.Equal(ladybugs + 2000, SaveManager.Data.economy.Get(Currency.Ladybugs));
        Assert.Equal(butterflies + 20, SaveManager.Data.economy.Get(Currency.Butterflies));
        Assert.Equal(3, SaveManager.Data.subscriptionMagnetsCount);
        Assert.True(SaveManager.Data.wasSubscribed);
        Assert.True(Constants.Instance.IsSubscribed);
        Assert.InRange(SaveManager.Data.SubscriptionExpirationDate, DateTime.UtcNow.AddDays(6.9), DateTime.UtcNow.AddDays(7));
        Assert.Equal(SubscriptionStatus.active, Constants.Instance.SubscriptionStatusForAnalytics());

        Assert.False(Constants.Instance.ShouldShowSubscriptionPromo());

        PsdkBilling.SetPaidForTests(false);
        UnbiasedTime.Instance = new Clock { at = DateTime.Now.AddDays(8) };
        Assert.False(Constants.Instance.IsSubscribed);
        Assert.Equal(SubscriptionStatus.canceled, Constants.Instance.SubscriptionStatusForAnalytics());
        SaveManager.Data.lastUnlockedLevel = 0;
        Assert.True(Constants.Instance.ShouldShowSubscriptionPromo());
        Constants.Instance.showedSubscriptionPromoOnSessionStart = true;
        Assert.False(Constants.Instance.ShouldShowSubscriptionPromo());
        SaveManager.Data.lastUnlockedLevel = 3;
        Constants.Instance.levelsPassedForSubscriptionCondition = 5;
        Assert.True(Constants.Instance.ShouldShowSubscriptionPromo());
    }
}
