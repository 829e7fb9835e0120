// Job 10: the shared loading screen (each Show saves, Hide takes it away) and its episode panel with the narrative
// pictures from the bundle cache, or the boss panel for a boss level.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingScreenTests
{
    static LoadingScreenEpisodePanel Panel() { return LoadingScreen.Instance.episodePanel; }

    static Image LevelImage(int n) { return Panel().transform.Find("RegularPanels/LevelImage" + n).GetComponent<Image>(); }

    static bool Active(string path) { return Panel().transform.Find(path).gameObject.activeSelf; }

    [Fact]
    public void TheLoadingScreenCoversEachLoadAndShowsTheEpisodeStrip()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 2");
        LoadingScreen.Instance.Hide();
        Assert.True(LoadingScreen.Instance.IsHidden);

        // Episode 2's third level: its own picture (the third) and those before it in colour, those after it grey.
        MainMenuModel.LoadLevel(LevelManager.Instance.episodes[1].levels[2]);
        Assert.False(LoadingScreen.Instance.IsHidden);
        Assert.Contains("\"lastPlayedLevel\": 13", PlayerPrefs.GetString("GameSave"));
        Assert.True(Panel().gameObject.activeSelf);
        Assert.True(Active("RegularPanels"));
        Assert.False(Active("BossFightPanel"));
        Material gray = (Material)B.Get(Panel(), "grayscaleMaterial");
        Assert.NotSame(gray, LevelImage(1).material);
        Assert.NotSame(gray, LevelImage(3).material);
        Assert.Same(gray, LevelImage(4).material);
        Assert.NotEqual("LevelImage", LevelImage(1).sprite.name);
    }

    [Fact]
    public void ABossLevelShowsTheBossPanelAndWithoutCachedPicturesThereIsNoStrip()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 2");
        MainMenuModel.LoadLevel(LevelManager.Instance.episodes[1].levels[9]);
        Assert.True(Active("BossFightPanel"));
        Assert.False(Active("RegularPanels"));

        string web = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
        try
        {
            Environment.SetEnvironmentVariable("GAME_WEB_ROOT", AssetBundleCacheTests.EmptyFolder());
            Play.Boot();
            SplashTests.ToSplash();
            Play.Do("wait 11");
            MainMenuModel.LoadLevel(LevelManager.Instance.episodes[0].levels[1]);
            Assert.False(Panel().gameObject.activeSelf);
        }
        finally { Environment.SetEnvironmentVariable("GAME_WEB_ROOT", web); }
    }
}
