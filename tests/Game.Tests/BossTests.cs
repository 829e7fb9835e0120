// Jobs 59-61: the boss fight (projectiles, taps, stages, death, weather), the VIP mission and its chest, the
// subscription magnets in a run.
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests
{
    /// <summary>Taps the boss's projectile that can still be tapped as soon as it shows (in its flight to the ground), where
    /// the screen shows it; the lane it flies to (-1, 0, 1), or null when there is none.</summary>
    static int? TapBubble()
    {
        BossProjectileBehaviour bubble = Object.FindObjectsOfType<BossProjectileBehaviour>().FirstOrDefault(p => p.clickableCollider.activeInHierarchy && p.transform.localScale.x > 0f);
        if (bubble == null) return null;
        Vector3 s = Camera.main.WorldToScreenPoint(bubble.projectileCollider.bounds.center);
        int lane = Math.Sign(bubble.transform.position.x);
        Play.Do(FormattableString.Invariant($"tap {s.x} {s.y}"), "frames 2");
        return lane;
    }

    /// <summary>Taps every bubble until the boss has taken its five hits (checking the state once before the last one);
    /// the lanes the bubbles were thrown in.</summary>
    static HashSet<int> FightTheBoss(MissionHandler level, Action beforeLastHit)
    {
        HashSet<int> lanes = new HashSet<int>();
        for (int i = 0; i < 300 && level.currentProgress < 5; i++)
        {
            if (level.currentProgress == 4 && beforeLastHit != null) { beforeLastHit(); beforeLastHit = null; }
            int? lane = TapBubble();
            if (lane == null) Play.Do("wait 0.1");
            else lanes.Add(lane.Value);
        }
        return lanes;
    }

    [Fact]
    public void TappedBubblesHitTheStormyBossUntilItDiesAndTheLevelIsWon()
    {
        MissionHandler level = Play.ToLevel(10);
        // Seeded so that a second bubble comes before the last hit: burst in its flight, the boss still throws again.
        UnityEngine.Random.InitState(2);
        Assert.IsType<StormyWeatherMission>(level);
        BossBehaviourStormyWeather boss = Object.FindObjectOfType<BossBehaviourStormyWeather>();
        Assert.NotNull(Object.FindObjectOfType<SidekickBehaviour>());
        LightAndFogPresets light = Object.FindObjectOfType<LightAndFogPresets>();
        Color sunny = light.fogColor;
        HashSet<int> lanes = FightTheBoss(level, () =>
        {
            Assert.Equal(0, SaveManager.Data.GetStarsForLevel(level));
            Assert.Equal(boss.weatherChanger.finalFogColor, light.fogColor);
        });
        Assert.Equal(5, level.currentProgress);
        Assert.True(lanes.Count > 1);
        Assert.Equal(3, SaveManager.Data.GetStarsForLevel(level));
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "missionCompleted");
        Play.Do("wait 6");
        Assert.Equal(sunny, light.fogColor);
        Assert.True(Object.FindObjectOfType<GameView>().parentWinScreen.activeSelf);
    }

    [Fact]
    public void TheStormyBossHopsToTheLaneItThrowsInAndItsLastHitFlashesLightning()
    {
        MissionHandler level = Play.ToLevel(10);
        BossBehaviourStormyWeather boss = Object.FindObjectOfType<BossBehaviourStormyWeather>();
        Transform model = boss.modelHolder.transform;
        bool first = true;
        for (int i = 0; i < 300 && level.currentProgress < 5; i++)
        {
            float at = model.localPosition.x;
            int? lane = TapBubble();
            if (lane == null) Play.Do("wait 0.1");
            else if (first) { Assert.Equal(lane.Value * 13f, at, 1); first = false; }
        }
        Assert.True(boss.lightningEffect.activeSelf);
        Play.Do("wait 2.5");
        Assert.False(boss.lightningEffect.activeSelf);
    }

    [Fact]
    public void AnUntappedBubbleRollingDownTheRunnersLaneCrashesHimBeforeAnyHit()
    {
        MissionHandler level = Play.ToLevel(10);
        Controller runner = Object.FindObjectOfType<Controller>();
        for (int i = 0; i < 150 && runner.IsPlayerAlive(); i++) Play.Do("wait 0.1");
        Assert.StartsWith("Bubble", runner.lastObstacleHit);
        Assert.NotNull(GameObject.Find("BossDemise")); // shown ahead by the arena's BossManager
        Assert.Equal(0, level.currentProgress);
        Assert.Contains("ReviveMenu", Play.Do("wait 3", "show Canvas"));
    }

    [Fact]
    public void AfterAPassedLevelASubscriberPlaysTheVipMissionAndItsChestOpensAtOnce()
    {
        MissionHandler boss = Play.ToLevel(10);
        FightTheBoss(boss, null);
        Play.Do("wait 6", "click ButtonPlayVip");
        GameObject page = Object.FindObjectOfType<SubscriptionButton>().transform.parent.gameObject;
        Assert.True(page.activeSelf);
        Play.Do("click ButtonSubscribe", "frames 5");
        Assert.False(Constants.Instance.IsSubscribed);
        Assert.True(page.activeSelf);
        Assert.Same(boss, PersistentData.CurrentLevel);

        PsdkBilling.SetPaidForTests(true);
        Play.Do("click ButtonSubscribe", "wait 3", "click ButtonEpisodePlay", "wait 1");
        MissionHandler vip = PersistentData.CurrentLevel;
        Assert.Same(boss.vipMission, vip);
        Assert.Equal("vip", SaveManager.Data.lastSelectedLevelType);
        Assert.True(Constants.Instance.IsSubscribed);

        // The ladybugs of the VIP goal, each through the handler that a coin's pickup calls.
        Coin coin = Object.FindObjectOfType<Coin>();
        for (int i = 0; i < vip.goals[2]; i++) GameController.Instance.OnCoinPickup(coin);
        int ladybugs = SaveManager.Data.economy.Get(Currency.Ladybugs);
        Play.Do("wait 2");
        ChestRewardMenu chest = Object.FindObjectOfType<ChestRewardMenu>();
        Assert.True(chest.transform.Find("Chest3D_Vip").gameObject.activeSelf);
        Assert.Empty(SaveManager.Data.chestData.availableChests);
        Assert.True(SaveManager.Data.economy.Get(Currency.Ladybugs) > ladybugs);
        Play.Do("click ButtonCollectChestReward", "frames 2");
        Assert.True(Object.FindObjectOfType<GameView>().parentWinScreen.activeSelf);
        Assert.Equal("MISSION COMPLETE!", Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == "LabelLevelComplete").text);
    }

    [Fact]
    public void ASubscribersMagnetChargeSpawnsAMagnetAndAMultiplierThenTheRefillCountdownShows()
    {
        // Subscribed on the map (what its subscribe button calls), then a level of the episode.
        Play.ToLevel(1, l => { PsdkBilling.SetPaidForTests(true); Constants.Instance.BuySubscription(null); });
        Assert.DoesNotContain("SubscriptionMagnets", Play.Do("show Canvas")); // the HUD waits for the end of the start sequence
        string tutorial = Play.Do("wait 5", "show PopUpMessager");
        Assert.Contains("Tap here to use a VIP magnet!", tutorial);
        Assert.True(TimeManager.CustomTimeScale < 0.01f);
        Play.Do("wait 5");
        Assert.True(SaveManager.Data.subMagnetsTutorialShown);
        Assert.Equal(1f, TimeManager.CustomTimeScale);

        Assert.Contains("LabelMagnetsCount: \"3\"", Play.Do("show SubscriptionMagnets"));
        Play.Do("click ButtonUseSubMagnet", "frames 2");
        PowerupController powerups = Object.FindObjectOfType<PowerupController>();
        Assert.Contains(powerups.currentPowerups, p => p is Magnet && p.duration == 15f);
        Assert.Contains(powerups.currentPowerups, p => p is Multiplier && p.duration == 15f);
        Assert.Equal(2, SaveManager.Data.subscriptionMagnetsCount);
        string refill = Play.Do("click ButtonUseSubMagnet", "click ButtonUseSubMagnet", "frames 2", "show SubscriptionMagnets");
        Assert.Equal(0, SaveManager.Data.subscriptionMagnetsCount);
        Assert.Matches("LabelRefillTime: \"\\d+h \\d+m\"", refill);
        Assert.DoesNotContain("ButtonUseSubMagnet", refill);
    }

    [Fact]
    public void ASubscriberWhoseMagnetsResetTimeHasPassedSeesThemReadyOnceUsedUp()
    {
        // Subscribed on the map, with the last daily check-in a day ago.
        Play.ToLevel(1, l =>
        {
            PsdkBilling.SetPaidForTests(true);
            Constants.Instance.BuySubscription(null);
            SaveManager.Data.dailyReward.lastCheckin = TimeKeeper.Instance.GetLegitServerNowTime().AddDays(-1).ToString();
        });
        string magnets = Play.Do("wait 10", "click ButtonUseSubMagnet", "click ButtonUseSubMagnet", "click ButtonUseSubMagnet", "frames 2", "show SubscriptionMagnets");
        Assert.Equal(0, SaveManager.Data.subscriptionMagnetsCount);
        Assert.Contains("MagnetsReady", magnets);
        Assert.DoesNotContain("LabelRefillTime", magnets);
    }
}
