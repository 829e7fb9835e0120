// Job 7: the splash caches the local stickers bundle and, once its connection check is answered, the narativepng
// bundle as PNG files under the data folder; without internet the "checking updates" screen says so and retries.
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class AssetBundleCacheTests
{
    /// <summary>
    /// Builds the path of a cached image. For example, bundle "stickers" and name "Ep1_Picture1"
    /// give &lt;DataPath&gt;/AssetBundles/stickers/Ep1_Picture1.png.
    /// </summary>
    static string Cached(string bundle, string name) { return Path.Combine(Play.DataPath, "AssetBundles", bundle, name + ".png"); }

    /// <summary>A web root that answers nothing (no internet).</summary>
    internal static string EmptyFolder() { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"))).FullName; }

    /// <summary>
    /// Searches the scene at the moment of each call, so an assertion after more time has run reads
    /// the screen as it is then.
    /// </summary>
    static LoadingAssetbundlesScreen Screen() { return UnityEngine.Object.FindObjectOfType<LoadingAssetbundlesScreen>(); }

    [Fact]
    public void TheBundlesAreCachedAsFilesAndTheFlagsSaved()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Assert.True(File.Exists(Cached("stickers", "Ep1_Picture1")));
        // The fill's x scale stands for progress, so 1 means the local stickers bundle was already
        // fully cached when the splash was reached.
        Assert.Equal(1f, Screen().LoadingBarFill.transform.localScale.x);

        // The narativepng bundle is cached only after the connection check is answered, so game
        // time is run on before checking its files.
        Play.Do("wait 2");
        Assert.True(File.Exists(Cached("narativepng", "Ep2_Narrative10")));
        // The flags are checked in the JSON text stored under the GameSave key, not only in
        // memory.
        string save = PlayerPrefs.GetString("GameSave");
        Assert.Contains("\"areLocalAssetsCached\": true", save);
        Assert.Contains("\"areAssetsCached\": true", save);
        Assert.Contains("\"currentAssetsVersion\": \"" + Application.version + "\"", save);
    }

    [Fact]
    public void WithoutInternetTheScreenSaysSoAndRetriesEachSecond()
    {
        // The current web root is kept so the finally block can restore it for later tests, even
        // when an assertion fails.
        string web = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
        try
        {
            // Each call creates a new GUID-named folder, so no other test's files can answer the
            // ping.
            Environment.SetEnvironmentVariable("GAME_WEB_ROOT", EmptyFolder());
            Play.Boot();
            SplashTests.ToSplash();
            Play.Do("wait 1.2");
            Assert.Equal("No internet connection. Retrying...", Screen().LoadMessage.text);
            Assert.False(Screen().LoadingBar.activeSelf);
            // Three seconds of waiting must log exactly three failed pings, one for each second of
            // retrying.
            Assert.Equal(3, Regex.Matches(Play.Do("wait 3"), "error pinging servers").Count);
            Assert.False(SaveManager.Data.areAssetsCached);

            // Pointing the root at the test's web folder lets the next retry succeed without a
            // reboot.
            Environment.SetEnvironmentVariable("GAME_WEB_ROOT", Path.Combine(AppContext.BaseDirectory, "web"));
            Play.Do("wait 2");
            Assert.Equal("Downloading assets...", Screen().LoadMessage.text);
            Assert.True(Screen().LoadingBar.activeSelf);
            Assert.True(SaveManager.Data.areAssetsCached);
            Assert.True(File.Exists(Cached("narativepng", "Ep1_Narrative1")));
        }
        finally { Environment.SetEnvironmentVariable("GAME_WEB_ROOT", web); }
    }

    [Fact]
    public void TheCacheIsRedoneOnlyForANewerVersion()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Play.Do("wait 2", "quit");
        // One cached file is deleted. Whether it comes back shows whether the next boot cached
        // again.
        File.Delete(Cached("stickers", "Ep1_Picture1"));

        // keepData reuses the saved data, including the stored assets version.
        Play.Boot(keepData: true);
        Play.Do("wait 2");
        // With the same version saved, the file stays missing and the game still reaches the Game
        // scene.
        Assert.False(File.Exists(Cached("stickers", "Ep1_Picture1")));
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // The saved version is set to "0.9", so the next boot finds a version other than
        // Application.version and caches the bundle again.
        SaveManager.Data.currentAssetsVersion = "0.9";
        SaveManager.Instance.SaveLocally();
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 2");
        Assert.True(File.Exists(Cached("stickers", "Ep1_Picture1")));
    }
}
