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
    /// <summary>
    /// Holds a settable time. Assigning it to UnbiasedTime.Instance lets a test move the game's
    /// clock by changing `at`.
    /// </summary>
    class Clock : UnbiasedTime
    {
        public DateTime at;
        public override DateTime Now() { return at; }
    }

    /// <summary>
    /// Looked up on each use, because a replay reloads the scene and creates new view and model
    /// objects.
    /// </summary>
    static GameView View { get { return Object.FindObjectOfType<GameView>(); } }
    static GameModel Model { get { return Object.FindObjectOfType<GameModel>(); } }

    /// <summary>
    /// Polls every 0.25 seconds of game time until the condition holds or the time runs out (30
    /// seconds by default, 120 polls). The last assert fails the test on a timeout.
    /// </summary>
    static void WaitFor(Func<bool> condition, float seconds = 30f)
    {
        for (float t = 0; t < seconds && !condition(); t += 0.25f) Play.Do("wait 0.25");
        Assert.True(condition());
    }

    /// <summary>Runs until the runner hits an obstacle and the revive popup opens.</summary>
    static void ToRevive() { WaitFor(() => View.parentReviveMenu.activeSelf); }

    /// <summary>
    /// Waits for the revive popup, then declines it, which opens the death screen.
    /// </summary>
    static void Die() { ToRevive(); Play.Do("click ButtonNoThanksRevive"); }

    /// <summary>
    /// A new GameController means the scene has reloaded. The wait for it is up to 5 seconds.
    /// </summary>
    static void Replayed(GameController before) { WaitFor(() => Object.FindObjectOfType<GameController>() != before, 5f); }

    // Job 62
    [Fact]
    public void InterstitialsShowOnlyPastTheStartingLevelsAndTheGameGoesOnAfterThem()
    {
        // Level index 1 is one of the starting levels: neither its death nor its replay shows an
        // interstitial.
        Play.ToLevel(1);
        PsdkLocationManager ads = PSDKMgr.Instance.locationManager;
        Die();
        Assert.Empty(ads.shown);
        GameController run = Object.FindObjectOfType<GameController>();
        Play.Do("click ButtonReplay");
        Replayed(run);
        Assert.Empty(ads.shown);

        // With lastUnlockedLevel 4 the player is past the starting levels. The next death shows
        // genericLocation, music is off during the ad, and it comes back within 1.5 seconds.
        SaveManager.Data.lastUnlockedLevel = 4;
        Play.Do("wait 1", "click ButtonEpisodePlay");
        Die();
        Play.Do("frames 2");
        Assert.Equal(new[] { "genericLocation" }, ads.shown);
        Assert.False(SaveManager.Data.isMusicOn);
        Play.Do("wait 1.5");
        Assert.True(SaveManager.Data.isMusicOn);

        run = Object.FindObjectOfType<GameController>();
        // Replay shows the retry ad first; two frames later the scene has not yet reloaded, and
        // the reload comes after that.
        Play.Do("click ButtonReplay", "frames 2");
        Assert.Equal("retry", ads.shown.Last());
        Assert.Same(run, Object.FindObjectOfType<GameController>());
        Replayed(run);

        Play.Do("wait 1", "click ButtonEpisodePlay", "wait 5");
        // An active subscription keeps the quit from showing a third ad, and the menu scene is
        // reached.
        SaveManager.Data.SubscriptionExpirationDate = DateTime.UtcNow.AddDays(5);
        Play.Do("click ButtonPause", "click ButtonQuit", "click ButtonConfirmQuit", "wait 3");
        Assert.Equal(2, ads.shown.Count);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnUnknownOrDisabledPlacementFailsAndAReturningPlayerGetsTheSessionStartAd()
    {
        Play.ToLevel(1);
        Assert.Empty(PSDKMgr.Instance.locationManager.shown);
        SaveManager.Data.lastUnlockedLevel = 4;
        AdsManager ads = AdsManager.Instance;
        int failed = 0;
        // An unknown placement and a disabled one both call onFailed, and nothing is shown.
        ads.ShowInterstitial("nowhere", onFailed: () => failed++);
        ads.interstitials.First(p => p.interstitialPlacement == "postLevel").isEnabled = false;
        ads.ShowInterstitial("postLevel", onFailed: () => failed++);
        Assert.Equal(2, failed);
        Assert.Empty(PSDKMgr.Instance.locationManager.shown);

        // Saving, quitting and restarting on the same data makes a returning player, who is shown
        // sessionStart within 5 seconds.
        SaveManager.Instance.SaveLocally();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 5");
        Assert.Equal(new[] { "sessionStart" }, PSDKMgr.Instance.locationManager.shown);
    }

    // Job 63
    [Fact]
    public void ARewardedVideoSkippedLetsTheReviveCountdownGoOn()
    {
        Play.ToLevel(1);
        ToRevive();
        // An ad closed unwatched. While it plays, the revive countdown is paused and sound is off.
        // Afterwards both resume, no revive is granted, and rvWatched is logged once with origin
        // ReviveScreen.
        PSDKMgr.Instance.rewardedAds.watched = false;
        Play.Do("click ButtonWatchAd", "frames 2");
        Assert.Equal(0f, View.timerRevive.speed);
        Assert.False(SaveManager.Data.isSoundOn);
        Play.Do("wait 1.2");
        Assert.Equal(1f, View.timerRevive.speed);
        Assert.True(SaveManager.Data.isSoundOn);
        Assert.True(View.parentReviveMenu.activeSelf);
        Assert.Equal(0, Model.adWatchRevives);
        Assert.False(AdsManager.Instance.IsWatchingRewardAd);
        Assert.Equal(1, PSDKMgr.Instance.analytics.events.Count(e => e.name == "rvWatched" && (string)e.parameters["rvOrigin"] == "ReviveScreen"));
    }

    // Job 64
    [Fact]
    public void BannersComeWithTheDeathScreenAfterItsAdAndMoveItsTopEdgeDown()
    {
        Play.ToLevel(1);
        Die();
        Play.Do("wait 2");
        // At a starting level there is no banner, and the death panel's top edge stays at 0.
        Assert.False(PSDKMgr.Instance.banners.shown);
        Assert.Equal(0f, ((RectTransform)View.buttonResume.transform.parent).offsetMax.y);

        SaveManager.Data.lastUnlockedLevel = 4;
        GameController run = Object.FindObjectOfType<GameController>();
        Play.Do("click ButtonReplay");
        Replayed(run);
        Assert.False(PSDKMgr.Instance.banners.shown);
        Play.Do("wait 1", "click ButtonEpisodePlay");
        Die();
        // Past the starting levels, the panel's top moves down by marginForBanner at once, while
        // the banner itself appears only after 2 seconds.
        Assert.Equal(-Constants.Instance.marginForBanner, ((RectTransform)View.buttonResume.transform.parent).offsetMax.y);
        Play.Do("wait 2");
        Assert.True(PSDKMgr.Instance.banners.shown);
        Assert.Equal(0.75f, ((Transform)B.Get(View, "characters3DHolder")).localScale.x, 3); // the sad hero shrunk by the margin: 1 - 100/400
    }

    // Job 65
    [Fact]
    public void TheSubscriptionIsRefusedUnpaidAndItsStatusFollowsTheClock()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 2");
        // Time is pinned to now. An unpaid purchase requests the subscription product but grants
        // nothing and leaves the panel open.
        Clock clock = new Clock { at = DateTime.Now };
        UnbiasedTime.Instance = clock;
        View.ShowSubscribePage();
        Play.Do("click ButtonSubscribe", "frames 3");
        Assert.Contains(Constants.subscriptionId, PSDKMgr.Instance.billing.requested);
        Assert.False(SaveManager.Data.wasSubscribed);
        Assert.Equal(0, SaveManager.Data.subscriptionMagnetsCount);
        Assert.False(Constants.Instance.IsSubscribed);
        Assert.True(((GameObject)B.Get(View, "subscriptionPanel")).activeSelf);

        // The status follows the clock: expiry one day ahead counts as subscribed (ads off too),
        // two days later it does not. The discount stays active until a day past the config's
        // expiry date.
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
        // A paid purchase closes the panel and grants 2000 ladybugs, 20 butterflies and 3 magnets,
        // with expiry 6.9 to 7 days ahead in UTC.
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

        // No promo is shown while subscribed.
        Assert.False(Constants.Instance.ShouldShowSubscriptionPromo());

        PsdkBilling.SetPaidForTests(false);
        // Eight days on, the subscription has lapsed and reports canceled. The cases below show
        // the promo at level 0, held back once shown this session, and shown again once the
        // levels-passed condition is set as here.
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

    // Job 66
    [Fact]
    public void ProgressIsSavedAndSurvivesARestart()
    {
        // Dying at level index 1 saves a score for episode 0's second level.
        Play.ToLevel(1);
        Die();
        MissionHandler level = LevelManager.Instance.episodes[0].levels[1];
        SaveData before = SaveManager.Data;
        int score = before.GetScoreForLevel(level), ladybugs = before.economy.Get(Currency.Ladybugs);
        Assert.True(score > 0);
        DateTime expiry = DateTime.UtcNow.AddDays(3);
        // A set expiry must come back equal after the restart.
        before.SubscriptionExpirationDate = expiry;
        Play.Do("quit");

        Play.Boot(keepData: true);
        Play.Do("wait 2");
        SaveData after = SaveManager.Data;
        // After the restart the save is a new object read back from the data folder, and the
        // session count is one higher.
        Assert.NotSame(before, after);
        level = LevelManager.Instance.episodes[0].levels[1];
        Assert.Equal(score, after.GetScoreForLevel(level));
        Assert.Equal(ladybugs, after.economy.Get(Currency.Ladybugs));
        Assert.Equal(1, after.GetStarsForLevel(LevelManager.Instance.episodes[0].levels[0]));
        Assert.Equal(1, after.lastPlayedLevel);
        Assert.Equal(before.sessionCount + 1, after.sessionCount);
        Assert.Equal(expiry, after.SubscriptionExpirationDate);

        // Cleared data plus a restart gives no score, and the game is back at scene 3.
        SaveManager.Instance.ClearSaveData();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 2");
        Assert.Equal(0, SaveManager.Data.GetScoreForLevel(LevelManager.Instance.episodes[0].levels[1]));
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AnUnreadableSaveGivesAFreshGame()
    {
        Play.Boot();
        Play.Do("wait 1");
        // A truncated JSON save. On restart the game starts fresh: session count 1 and the age
        // gate showing ButtonAccept.
        PlayerPrefs.SetString("GameSave", "{\"sessionCount\": 5, \"age\":");
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 1");
        Assert.Equal(1, SaveManager.Data.sessionCount);
        Assert.Contains("ButtonAccept", Play.Do("show CoppaMenu"));
    }

    // Job 67
    [Fact]
    public void TheHudsCurrencyLabelFollowsEveryChange()
    {
        // The HUD label follows both Add and Set immediately, with no frame in between: +25, then
        // -5, leaves +20.
        Play.ToLevel(1);
        Play.Do("wait 5");
        ScoreUpdater hud = View.scoreUpdater;
        Assert.Equal(hud.CollectedLadybugs.ToString(), hud.labelLadybugs.text);
        int shown = int.Parse(hud.labelLadybugs.text);
        SaveManager.Data.economy.Add(Currency.Ladybugs, 25);
        Assert.Equal((shown + 25).ToString(), hud.labelLadybugs.text);
        SaveManager.Data.economy.Set(Currency.Ladybugs, SaveManager.Data.economy.Get(Currency.Ladybugs) - 5);
        Assert.Equal((shown + 20).ToString(), hud.labelLadybugs.text);
    }

    // Job 68
    [Fact]
    public void TextsFollowTheLanguageAndAMissingKeyShowsAsItIs()
    {
        Play.Boot();
        SplashTests.ToSplash();
        // The first tutorial message is shown in English.
        WaitFor(() => GameObject.Find("LabelMessage") != null);
        Assert.Equal("Swipe left!", GameObject.Find("LabelMessage").GetComponent<TMPro.TextMeshProUGUI>().text);
        // The label's textID is set while the object is inactive; it takes its text once the
        // object is turned on.
        GameObject go = B.Inactive(B.Go("LabelFree"));
        TMPro.TextMeshProUGUI text = go.AddComponent<TMPro.TextMeshProUGUI>();
        go.AddComponent<LocalizedLabel>().textID = "FREE";
        go.SetActive(true);
        Assert.Equal("Free", text.text);
        // Switching language rewrites existing labels and stores the language in the save. A
        // missing key is shown as the key itself.
        Loc.Instance.CurrentLanguage = "es_ES";
        Assert.Equal("Gratis", text.text);
        Assert.Equal("es_ES", SaveManager.Data.language);
        Assert.Equal("NO_SUCH_KEY", Loc.Get("NO_SUCH_KEY"));
        // A table whose second row is repeated keeps each later ID on its own text.
        string[] rows = Loc.Instance.LanguageData.text.Split('\n');
        // Take(2) plus Skip(1) repeats the second row: rows h, a, b become h, a, a, b. FREE must
        // still read Free.
        Loc.Instance.LanguageData = new TextAsset(string.Join("\n", rows.Take(2).Concat(rows.Skip(1))));
        Loc.Instance.CurrentLanguage = "English";
        Assert.Equal("Free", Loc.Get("FREE"));

        // LANG is restored in the finally block, since the environment outlives the test.
        string lang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            // With the system language set to Spanish, a fresh game shows its first message in
            // Spanish.
            Environment.SetEnvironmentVariable("LANG", "es_ES.UTF-8");
            Play.Boot();
            Application.systemLanguage = SystemLanguage.Spanish;
            SplashTests.ToSplash();
            WaitFor(() => GameObject.Find("LabelMessage") != null);
            Assert.Equal("¡Desliza a la izquierda!", GameObject.Find("LabelMessage").GetComponent<TMPro.TextMeshProUGUI>().text);
        }
        finally { Environment.SetEnvironmentVariable("LANG", lang); }
    }

    // Job 69
    [Fact]
    public void MusicAndSoundsPlayAndAreMutedDuringAnAd()
    {
        Play.ToLevel(1);
        Play.Do("wait 3");
        // musicFader is private and read through B.Get. Game music plays at 0.3, and a pickup
        // sound at 0.4 turns off within a second.
        SoundFader music = (SoundFader)B.Get(AudioManager.Instance, "musicFader");
        Assert.Equal("GameMusic", music.currentSource.clip.name);
        Assert.True(music.currentSource.isPlaying);
        Assert.Equal(0.3f, music.currentSource.volume);
        SoundReference coin = B.Prefab("Pickups/Butterfly").GetComponent<PickUpAble>().clipPickup;
        AudioSource sound = AudioManager.Instance.PlaySound2D(coin);
        Assert.True(sound.isPlaying);
        Assert.Equal(0.4f, sound.volume);
        Play.Do("wait 1");
        Assert.False(sound.gameObject.activeSelf);

        // MuteAudio fades the music to 0 within 2 seconds. RestoreAudio brings it back to 0.3, and
        // after a death the music is BossMusic.
        AudioManager.Instance.MuteAudio();
        Play.Do("wait 2");
        Assert.Equal(0f, music.currentSource.volume);
        // The sound's source is off while the sound setting is (SoundFXChecker).
        AudioSource muted = AudioManager.Instance.PlaySound2D(coin);
        Assert.Equal(0f, muted.volume);
        Assert.False(muted.isPlaying);
        AudioManager.Instance.RestoreAudio();
        Play.Do("wait 2");
        Assert.Equal(0.3f, music.currentSource.volume);
        Die();
        Play.Do("wait 2");
        Assert.Equal("BossMusic", music.currentSource.clip.name);
    }

    // Job 70
    [Fact]
    public void TheRunsEventsReachTheSdk()
    {
        Play.ToLevel(1);
        Die();
        var events = PSDKMgr.Instance.analytics.events;
        // missionStarted carries 4 targets and a missionID. The level's duration event is both
        // started as timed and ended, and missionFailed is logged.
        PsdkLoggedEvent started = events.First(e => e.name == "missionStarted");
        Assert.Equal(4L, started.targets);
        Assert.True(started.parameters.ContainsKey("missionID"));
        Assert.Contains(events, e => e.name == "Level_01_duration" && e.timed);
        Assert.Contains(events, e => e.name == "Level_01_duration" && e.ended);
        Assert.Contains(events, e => e.name == "missionFailed");

        // Logging itemCollected through Anl adds no event to the SDK's list.
        int count = events.Count;
        Anl.Log(Anl.Event.itemCollected, Anl.Params.itemCollectedName);
        Assert.Equal(count, events.Count);
    }

    // Job 71
    [Fact]
    public void ServerTimeCountsTimersDownToZeroAndFormatsThemWithDays()
    {
        Play.Boot();
        // Time is pinned. A 300-second timer started 100 seconds ago has 200 left; one started 400
        // seconds ago has 0, not a negative value; a null start gives 0. 3725 seconds is 1 h 2 min
        // 5 s.
        Clock clock = new Clock { at = new DateTime(2031, 5, 1, 12, 0, 0) };
        UnbiasedTime.Instance = clock;
        Assert.Equal(200, TimeKeeper.Instance.SecondsRemaining(clock.at.AddSeconds(-100).ToString(), 300));
        Assert.Equal(0, TimeKeeper.Instance.SecondsRemaining(clock.at.AddSeconds(-400).ToString(), 300));
        Assert.Equal(0, TimeKeeper.Instance.SecondsRemaining(null, 300));
        Assert.Equal("01:02:05", TimeKeeper.FormatSeconds(3725));
        Assert.Equal("2 days 00:00:45", TimeKeeper.FormatSeconds(2 * 86400 + 45));
    }

    // Job 72
    [Fact]
    public void TheStartShipsNoCheats()
    {
        // A normal start has isDebug off, the cheat panel and FPS counter off, and the test speed
        // ignored by GetDifficultyFactor.
        Play.ToMap();
        Assert.False(OperationalManager.Instance.isDebug);
        // The settings hold the cheats, switched off: no button opens them.
        Assert.DoesNotContain("ButtonCheats", Play.Do("click ButtonSettings", "show Settings"));
        Assert.False(((GameObject)B.Get(Object.FindObjectOfType<CheatController>(), "panelCheatMenu")).activeSelf);
        Assert.False(Object.FindObjectOfType<FPSCounter>().enabled);
        Constants.ConstantsResource.useTestSpeed = true;
        Constants.ConstantsResource.testSpeed = 3f;
        Assert.NotEqual(3f, SaveManager.Data.GetDifficultyFactor());
    }

    /// <summary>The map of a developer build (the OperationalManager prefab's isDebug set), with settings and the cheat panel open.</summary>
    static void ToCheatsInADeveloperBuild()
    {
        // isDebug is set on the prefab after the restart and before the map settles, then the
        // popups are closed and the cheats opened.
        Play.RestartPastTheTutorial(mapTutorialDone: true);
        ((GameObject)Resources.Load("OperationalManager")).GetComponent<OperationalManager>().isDebug = true;
        Play.Do("wait 3", "click ButtonCollectDailyReward", "click ButtonCloseSubscriptionPromo", "click ButtonCloseChests", "frames 2");
        OpenCheats();
    }

    /// <summary>
    /// Closes the subscription promo first, then opens settings and the cheat panel.
    /// </summary>
    static void OpenCheats() { Play.Do("click ButtonCloseSubscriptionPromo", "click ButtonSettings", "click ButtonCheats"); }

    /// <summary>
    /// Waits up to 5 seconds for a new menu controller (the menu reloaded), then one more second.
    /// </summary>
    static void Reloaded(MainMenuController before) { WaitFor(() => Object.FindObjectOfType<MainMenuController>() != before, 5f); Play.Do("wait 1"); }

    [Fact]
    public void InADeveloperBuildEachCheatWorks()
    {
        ToCheatsInADeveloperBuild();
        CheatPanel panel = Object.FindObjectOfType<CheatPanel>();
        // The panel shows the loaded config name and the ads state.
        Assert.Equal("GLD_A", panel.loadedConfig.text);
        Assert.Equal("Ads are on!", panel.adsCountdownText.text);
        Play.Do("click ButtonToggleAds");
        Assert.False(AdsManager.Instance.areInterstitialsEnabled);
        Play.Do("click ButtonReEnableAds");
        Assert.True(AdsManager.Instance.areInterstitialsEnabled);
        int butterflies = SaveManager.Data.economy.Get(Currency.Butterflies);
        Play.Do("click ButtonAddButterflies");
        Assert.Equal(butterflies + 1000, SaveManager.Data.economy.Get(Currency.Butterflies));
        // With the clock moved far back, the cheat subscription counts as active, and after 1.1
        // seconds the countdown text changes.
        UnbiasedTime.Instance = new Clock { at = new DateTime(2001, 1, 1) };
        Play.Do("click ButtonCheatSubscribe");
        Assert.True(Constants.Instance.IsSubscribed);
        Play.Do("wait 1.1");
        Assert.Equal("Ads disabled 5ever", panel.adsCountdownText.text);
        SaveManager.Data.shouldShowStarterPack = false;
        Play.Do("click ButtonResetStarterPack");
        Assert.True(SaveManager.Data.shouldShowStarterPack);
        Constants.ConstantsResource.useTestSpeed = true;
        Constants.ConstantsResource.testSpeed = 3f;
        Assert.Equal(3f, SaveManager.Data.GetDifficultyFactor());
        GameConsole.Log("from the console");
        Assert.Contains("from the console", ((TMPro.TextMeshProUGUI)B.Get(GameConsole.Instance, "labelLogs")).text);
        // With a TimeSlowDown object present, the Z key sets the custom time scale to 0.3.
        B.New<TimeSlowDown>("TimeSlowDown");
        Play.Do("key Z");
        Assert.Equal(0.3f, TimeManager.CustomTimeScale);
        Play.Do("click ButtonCloseCheats");
        Assert.False(panel.gameObject.activeSelf);

        EpisodeInfo[] episodes = LevelManager.Instance.episodes;
        MainMenuController menu = Object.FindObjectOfType<MainMenuController>();
        // Each unlock cheat reloads the menu. Five levels gives three stars to the first five
        // levels but not the sixth; all levels reaches the last of episode 1. Clearing the data
        // leaves no stars, lastUnlockedLevel -1 and the Tutorial as the current level.
        Play.Do("click ButtonCheats", "click ButtonUnlockLevels5");
        Reloaded(menu);
        Assert.Equal(3, SaveManager.Data.GetStarsForLevel(episodes[0].levels[4]));
        Assert.Equal(0, SaveManager.Data.GetStarsForLevel(episodes[0].levels[5]));
        menu = Object.FindObjectOfType<MainMenuController>();
        OpenCheats();
        Play.Do("click ButtonUnlockAllLevels");
        Reloaded(menu);
        Assert.Equal(3, SaveManager.Data.GetStarsForLevel(episodes[1].levels.Last()));
        menu = Object.FindObjectOfType<MainMenuController>();
        OpenCheats();
        Play.Do("click ButtonClearSaveData", "wait 5");
        Assert.Equal(0, SaveManager.Data.GetStarsForLevel(episodes[0].levels[0]));
        Assert.Contains("\"lastUnlockedLevel\": -1", PlayerPrefs.GetString("GameSave"));
        Assert.IsType<Tutorial>(PersistentData.CurrentLevel);
    }

    // Job 73
    [Fact]
    public void TheLevelSetsItsLightsFogTimeOfDayAndSkyByDayAndAtNight()
    {
        // A day level: fog distances and shadow bias come from the presets, and fog colour, light
        // intensity and camera background from time-of-day preset 0. Night objects are off and
        // shadows use the day colour.
        Play.ToLevel(1);
        Play.Do("wait 1");
        LightAndFogPresets look = Object.FindObjectOfType<LightAndFogPresets>();
        TimeOfDayManager day = look.GetComponent<TimeOfDayManager>();
        Assert.True(RenderSettings.fog);
        Assert.Equal(look.fogStart, RenderSettings.fogStartDistance);
        Assert.Equal(look.fogEnd, RenderSettings.fogEndDistance);
        Assert.Equal(look.shadowBias, look.mainLight.shadowBias);
        Assert.Equal(day.presets[0].FogColor, RenderSettings.fogColor);
        Assert.Equal(day.presets[0].LightIntensity, day.light.intensity);
        Assert.Equal(day.presets[0].CameraBackgroundColor, day.GameplayCamera.backgroundColor);
        Assert.False(Object.FindObjectOfType<NightLightsActivator>().objectsToActivate[0].activeSelf);
        ShadowColorizer shadows = Object.FindObjectOfType<ShadowColorizer>();
        Assert.False(shadows.isNightLevel);
        Assert.Equal(shadows.dayColor, shadows.materials[0].GetColor(shadows.colorPropertyName));

        SkyScript sky = EnvironmentManager.Instance.skyBox;
        Assert.Same(Camera.main.gameObject, sky.target);
        // The sky sits at the camera plus its offset, minus the player's x, within 0.01.
        Vector3 expected = sky.target.transform.position + sky.offset - new Vector3(sky.player.transform.position.x, 0f, 0f);
        Assert.True((sky.transform.position - expected).magnitude < 0.01f);

        Play.Do("wait 6");
        // After 6 seconds the speed blur's blend lies between 0.01 and the run's speed progress.
        Material[] blurred = (Material[])B.Get(Object.FindObjectOfType<SpeedBlurMaterials>(), "mats");
        Assert.InRange(blurred[0].GetFloat("_Blend"), 0.01f, Controller.Instance.SpeedProgress());

        Play.Do("click ButtonPause", "click ButtonQuit", "click ButtonConfirmQuit", "wait 3");
        // Episode 1's second level uses preset 1: night objects are on, and after Play the shadows
        // switch to the night colour.
        MainMenuModel.LoadLevel(LevelManager.Instance.episodes[1].levels[1]);
        Play.Do("wait 3");
        day = Object.FindObjectOfType<TimeOfDayManager>();
        Assert.Equal(day.presets[1].LightIntensity, day.light.intensity);
        Assert.Equal(day.presets[1].FogColor, RenderSettings.fogColor);
        Assert.True(Object.FindObjectOfType<NightLightsActivator>().objectsToActivate[0].activeSelf);
        Play.Do("click ButtonEpisodePlay", "wait 1");
        shadows = Object.FindObjectOfType<ShadowColorizer>();
        Assert.True(shadows.isNightLevel);
        Assert.Equal(shadows.nightColor, shadows.materials[0].GetColor(shadows.colorPropertyName));
    }

    [Fact]
    public void AFadeWhileTheLevelWaitsForPlayEndsAndGivesTheControlsBack()
    {
        Play.ToLevel(1, play: false);
        Assert.Equal(0f, Time.timeScale);
        // A fade started while the game is paused (time scale 0). After a second the fader image
        // is off and control is back.
        View.FadeIn(0.5f, true, true, null);
        Play.Do("wait 1");
        Assert.False(View.fader.image.enabled);
        Assert.True(Controller.Instance.controlEnabled);
    }
}
