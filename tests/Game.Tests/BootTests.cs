// Jobs 1-4: the start of the game in scene 0 (session count, SDK, age gate, consent panel, OBB download).
using System;
using System.IO;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The scene names Init and Splash mark where the boot stands. Init holds the age gate and consent
/// panel, and Splash comes once they are answered.
/// </summary>
public class BootTests
{
    /// <summary>
    /// Gives one "click ButtonAgeUp" command per click. AgeUp(9) gives nine clicks, and these tests
    /// then expect a saved age of 9.
    /// </summary>
    static string[] AgeUp(int times) { return Enumerable.Repeat("click ButtonAgeUp", times).ToArray(); }

    [Fact]
    public void EachStartCountsASession()
    {
        Play.Boot();
        Play.Do("wait 1");
        Assert.Equal(1, SaveManager.Data.sessionCount);
        Assert.Equal("Init", SceneManager.GetActiveScene().name);
        Play.Do("quit");
        // After quit, the count is found in PlayerPrefs.txt under the data folder, which a
        // keepData boot reads back.
        Assert.Contains("\"sessionCount\": 1", File.ReadAllText(Path.Combine(Play.DataPath, "PlayerPrefs.txt")));

        Play.Boot(keepData: true);
        Play.Do("wait 1");
        Assert.Equal(2, SaveManager.Data.sessionCount);
    }

    [Fact]
    public void TheAgeGateHoldsTheSdkAcceptsOnlyANumberThenSavesTheAgeAndGoesOn()
    {
        Play.Boot();
        // Five seconds pass without the SDK ready log, because the age gate holds the SDK.
        Assert.DoesNotContain("PSDKREADYHANDLER", Play.Do("wait 5"));
        // Accept stays disabled until an age has been picked.
        Assert.Contains("ButtonAccept [button] (disabled)", Play.Do("show CoppaMenu"));
        Play.Do(AgeUp(9));
        // Two frames after accepting are enough for the ready handler to run and for the scene to
        // move to Splash.
        Assert.Contains("PSDKREADYHANDLER", Play.Do("click ButtonAccept", "frames 2"));
        Assert.Equal(9, SaveManager.Data.age);
        Assert.True(SaveManager.Data.isCoppaSet);
        Assert.Equal(9, PSDKMgr.Instance.GetAudience().GetAge());
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AnSdkReadyBeforeTheAgeIsKnownStillWaitsForTheAgeGate()
    {
        Play.Boot();
        Play.Do("wait 1");
        // The ready event is fired by hand before any age is entered, yet the scene must stay Init
        // until the gate is answered.
        PsdkEventSystem.Instance.onPsdkReady();
        Play.Do("frames 2");
        Assert.Equal("Init", SceneManager.GetActiveScene().name);
        Play.Do(AgeUp(9));
        Play.Do("click ButtonAccept", "frames 2");
        Assert.Equal(9, SaveManager.Data.age);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheConsentPanelShowsForAFormTypeAndHoldsTheSdkUntilAButtonSetsItsConsent()
    {
        // This variable picks the consent form type. It is cleared in finally so the later boot in
        // this test, and other tests, get no panel.
        Environment.SetEnvironmentVariable("PSDK_CONSENT_FORM", "Gdpr");
        try
        {
            Play.Boot();
            Play.Do("wait 1", "click ButtonAgeUp", "click ButtonAccept", "wait 5");
            Assert.Contains("ConsentPanel", Play.Do("show"));
            Assert.Equal("Init", SceneManager.GetActiveScene().name);
            // "No thanks" must set NPA consent and release the boot to Splash.
            Play.Do("click ButtonNoThanksGDPR", "frames 2");
            Assert.Equal(ConsentType.NPA, PSDKMgr.Instance.GetConsentService().GetConsent());
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);

            // The consent is kept: a later start goes straight on.
            Play.Do("quit");
            Play.Boot(keepData: true);
            Play.Do("frames 3");
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        }
        finally { Environment.SetEnvironmentVariable("PSDK_CONSENT_FORM", null); }

        Play.Boot();
        Play.Do("wait 1");
        Assert.DoesNotContain("ConsentPanel", Play.Do("show"));
    }

    [Fact]
    public void TheFirstScenesObbStepDownloadsNothingWithoutAnObbConfigOrOffAndroidAndTheAgeGateStays()
    {
        // The config file is deleted in finally, so later boots start without one.
        string config = Path.Combine(UnityEngine.Application.streamingAssetsPath, "psdk_google.json");
        try
        {
            Assert.Contains("PsdkObbDownloader.Download no configuration to download OBB !", Play.Boot());
            // A config asking for OBB mode makes the downloader refuse off Android instead of
            // downloading.
            File.WriteAllText(config, "{\"remoteAssets\": {\"mode\": \"OBB\", \"url\": \"https://obb.example.com\"}}");
            Assert.Contains("PsdkObbDownloader: Use GooglePlayDownloader only on Android device!", Play.Boot());
            Assert.Contains("ButtonAccept", Play.Do("wait 1", "show CoppaMenu"));
            Assert.Equal("Init", SceneManager.GetActiveScene().name);
        }
        finally { File.Delete(config); }
    }
}
