// Job 6: the game config that the decision point names (GLD_A by default), the forced local one of a debug build and
// the default when no answer comes (offline); the chosen name is saved.
using System;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RemoteConfigTests
{
    /// <summary>
    /// Returns the raw save text from PlayerPrefs under "GameSave". The tests below look for exact
    /// `"key": value` substrings in it, so each pattern must match the save's spacing after the
    /// colon.
    /// </summary>
    static string Save() { return PlayerPrefs.GetString("GameSave"); }

    /// <summary>Episode_1/Level_02's first goal: 50 in GLD_A, 40 in GLD_B.</summary>
    static int FirstGoal() { return Constants.Config.missionData.episodes["Episode_1"].levels["Level_02"].goals[0]; }

    [Fact]
    public void TheDefaultConfigIsLoadedAndItsNameSaved()
    {
        // A fresh boot gets a new data folder, so no config name has been saved yet and the
        // default must be chosen.
        Play.Boot();
        SplashTests.ToSplash();
        Assert.Equal(50, FirstGoal());
        Assert.Contains("\"lastLoadedGLD\": \"GLD_A\"", Save());
        Assert.Contains("\"excludeUser\": false", Save());
    }

    [Fact]
    public void TheDecisionPointsConfigIsSavedAndKeptAndAnUnknownNameKeepsTheSavedOne()
    {
        try
        {
            // The decision point's answer is given through PSDK_ENGAGEMENT_GLD. The finally block
            // clears it, because the process environment outlives this test.
            Environment.SetEnvironmentVariable("PSDK_ENGAGEMENT_GLD", "GLD_B");
            Play.Boot();
            SplashTests.ToSplash();
            Assert.Equal(40, FirstGoal());
            Assert.Contains("\"lastLoadedGLD\": \"GLD_B\"", Save());
            Play.Do("quit");

            // Second boot: same data folder and no answer. The goal is still 40, so the saved name
            // GLD_B is what gets loaded.
            Environment.SetEnvironmentVariable("PSDK_ENGAGEMENT_GLD", null);
            Play.Boot(keepData: true);
            Play.Do("wait 2", "quit");
            Assert.Equal(40, FirstGoal());

            // Third boot: an answer naming a config that does not exist. Both the loaded goal and
            // the save still show GLD_B.
            Environment.SetEnvironmentVariable("PSDK_ENGAGEMENT_GLD", "GLD_X");
            Play.Boot(keepData: true);
            Play.Do("wait 2");
            Assert.Equal(40, FirstGoal());
            Assert.Contains("\"lastLoadedGLD\": \"GLD_B\"", Save());
        }
        finally { Environment.SetEnvironmentVariable("PSDK_ENGAGEMENT_GLD", null); }
    }

    [Fact]
    public void OfflineNoAnswerComesAndTheSplashSaysSoWaitsThenLoadsTheDefaultAndExcludesTheUser()
    {
        // The previous web root is kept here and put back in the finally block, since later tests
        // read the same variable.
        string web = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
        try
        {
            // An empty folder as the web root means no answer comes. After nine seconds the splash
            // shows its retry message, is not ready, and is still the active scene.
            Environment.SetEnvironmentVariable("GAME_WEB_ROOT", AssetBundleCacheTests.EmptyFolder());
            Play.Boot();
            SplashTests.ToSplash();
            Assert.Contains("LabelLoadMessage: \"No internet connection. Retrying...\"", Play.Do("wait 9", "show LoadingAssetbundlesScreen"));
            Assert.False(OperationalManager.Instance.initReady);
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);

            // Two more seconds (eleven in all) and the default GLD_A goal of 50 is loaded, the
            // user is marked excluded in the save, and the Game scene is active.
            Play.Do("wait 2");
            Assert.Equal(50, FirstGoal());
            Assert.True(SaveManager.Data.excludeUser);
            Assert.Contains("\"excludeUser\": true", Save());
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }
        finally { Environment.SetEnvironmentVariable("GAME_WEB_ROOT", web); }
    }

    [Fact]
    public void OnlyADebugBuildCanForceALocalConfig()
    {
        Play.Boot();
        // These edits go on the loaded OperationalManager prefab before the splash runs, so the
        // objects the game creates from it carry them.
        GameObject ops = (GameObject)Resources.Load("OperationalManager");
        ops.GetComponent<OperationalManager>().isDebug = true;
        RemoteDataLoader loader = ops.GetComponentInChildren<RemoteDataLoader>();
        loader.forceLocalConfig = true;
        // With local config forced, index 5 gives the config whose first goal is 40. No engagement
        // is requested, the save still names GLD_A, and the FPS counter is on.
        loader.selectedConfigIndex = 5;
        SplashTests.ToSplash();
        Assert.Equal(40, FirstGoal());
        Assert.Empty(PSDKMgr.Instance.analytics.engagements);
        Assert.Contains("\"lastLoadedGLD\": \"GLD_A\"", Save());
        Assert.True(UnityEngine.Object.FindObjectOfType<FPSCounter>().enabled);

        // A new boot that sets only forceLocalConfig. The default 50 loads and exactly one
        // engagement is logged, so the force had no effect here.
        Play.Boot();
        ((GameObject)Resources.Load("OperationalManager")).GetComponentInChildren<RemoteDataLoader>().forceLocalConfig = true;
        SplashTests.ToSplash();
        Assert.Equal(50, FirstGoal());
        Assert.Single(PSDKMgr.Instance.analytics.engagements);
    }
}
