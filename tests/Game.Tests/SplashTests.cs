// Jobs 5 and 8: the splash starts the services once, then goes on to the tutorial level or to the map.
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Checks the splash after a fresh boot and the age gate: the services report ready, a second
/// OperationalManager.Init records no extra engagement, and a fresh save opens the tutorial level
/// while a save with tutorial stars opens the main menu. Each test begins with Play.Boot, so it
/// gets clean statics and a new data folder.
/// </summary>
public class SplashTests
{
    /// <summary>Passes the age gate of a fresh game (age 1) and runs the splash's first frames.</summary>
    internal static void ToSplash() { Play.Do("wait 1", "click ButtonAgeUp", "click ButtonAccept", "frames 3"); }

    [Fact]
    public void TheSplashStartsTheServices()
    {
        Play.Boot();
        ToSplash();
        Assert.True(OperationalManager.Instance.initReady);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "uiInteraction");
        Assert.True(AdsManager.Instance.IsAdReady());
        Assert.True(BillingManager.Instance.IsInitalized);
        Assert.NotNull(UserProfileManager.Instance.activeUserProfile);
        Assert.False(Input.multiTouchEnabled);
        Assert.False(Object.FindObjectOfType<FPSCounter>().enabled);
    }

    [Fact]
    public void ASecondInitStartsNothingAgain()
    {
        Play.Boot();
        ToSplash();
        // The second Init is followed by two frames, so any repeated start has time to log before
        // the engagement count is checked.
        OperationalManager.Instance.Init();
        Play.Do("frames 2");
        Assert.Single(PSDKMgr.Instance.analytics.engagements);
    }

    [Fact]
    public void AFreshSaveGoesToTheTutorialLevelAndADoneTutorialToTheMap()
    {
        Play.Boot();
        ToSplash();
        Play.Do("wait 1");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        MissionHandler tutorial = LevelManager.Instance.episodes[0].levels[0];
        Assert.Same(tutorial, PersistentData.CurrentLevel);
        Assert.IsType<Tutorial>(tutorial);

        // The star is saved locally before quitting, and the restart keeps the same data folder,
        // so the next splash reads it and goes to the map.
        SaveManager.Data.SetStarsForLevel(1, tutorial);
        SaveManager.Instance.SaveLocally();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 2");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
