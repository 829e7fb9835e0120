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
    /// <summary>A game whose tutorial is done starts at the map; from there the game's own load path opens the level
    /// (episode 1, level index given) and its Play button starts the run.</summary>
    internal static MissionHandler ToLevel(int index)
    {
        Play.Boot();
        SplashTests.ToSplash();
        SaveManager.Data.SetStarsForLevel(1, LevelManager.Instance.episodes[0].levels[0]);
        SaveManager.Instance.SaveLocally();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 2");
        MainMenuModel.LoadLevel(LevelManager.Instance.episodes[0].levels[index]);
        Play.Do("wait 3", "click ButtonEpisodePlay");
        return PersistentData.CurrentLevel;
    }

    /// <summary>Taps the boss's grown projectile that can still be tapped, where the screen shows it; its lane (-1, 0, 1), or
    /// null when there is none.</summary>
    static int? TapBubble()
    {
        BossProjectileBehaviour bubble = Object.FindObjectsOfType<BossProjectileBehaviour>().FirstOrDefault(p => p.clickableCollider.activeInHierarchy && p.transform.localScale.x >= 1f);
        if (bubble == null) return null;
        Vector3 s = Camera.main.WorldToScreenPoint(bubble.projectileCollider.bounds.center);
        int lane = Mathf.RoundToInt(bubble.transform.position.x / 13f);
        Play.Do(FormattableString.Invariant($"tap {s.x} {s.y}"), "frames 2");
        return lane;
    }

    [Fact]
    public void TappedBubblesHitTheStormyBossUntilItDiesAndTheLevelIsWon()
    {
        MissionHandler level = ToLevel(9);
        Assert.IsType<StormyWeatherMission>(level);
        BossBehaviourStormyWeather boss = Object.FindObjectOfType<BossBehaviourStormyWeather>();
        Assert.NotNull(Object.FindObjectOfType<SidekickBehaviour>());
        LightAndFogPresets light = Object.FindObjectOfType<LightAndFogPresets>();
        Color sunny = light.fogColor;
        HashSet<int> lanes = new HashSet<int>();
        for (int i = 0; i < 300 && level.currentProgress < 5; i++)
        {
            int? lane = TapBubble();
            if (lane == null) { Play.Do("wait 0.1"); continue; }
            lanes.Add(lane.Value);
            if (level.currentProgress == 4)
            {
                Assert.Equal(0, SaveManager.Data.GetStarsForLevel(level));
                Assert.Equal(boss.weatherChanger.finalFogColor, light.fogColor);
            }
        }
        Assert.Equal(5, level.currentProgress);
        Assert.True(lanes.Count > 1);
        Assert.Equal(3, SaveManager.Data.GetStarsForLevel(level));
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "missionCompleted");
        Play.Do("wait 6");
        Assert.Equal(sunny, light.fogColor);
        Assert.True(Object.FindObjectOfType<GameView>().parentWinScreen.activeSelf);
    }
}
