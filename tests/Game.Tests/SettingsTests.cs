// Jobs 28-33: the settings (music and sound, language, local notifications, replay tutorial, more games and links,
// privacy and forget-me) and the back key's exit panel.
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SettingsTests
{
    /// <summary>
    /// Returns the save as the raw string stored under the "GameSave" PlayerPrefs key, so tests can
    /// look for a serialized field such as "\"isMusicOn\": false" as a substring; ShopTests reuses
    /// it.
    /// </summary>
    internal static string Saved() { return PlayerPrefs.GetString("GameSave"); }

    /// <summary>
    /// Returns the first object with that exact name that is active in the hierarchy, or null when
    /// none is, so Assert.Null means the panel is hidden or absent and Assert.NotNull means it is
    /// showing.
    /// </summary>
    static GameObject Active(string name) { return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name && g.activeInHierarchy); }

    // Job 28
    [Fact]
    public void MusicAndSoundTogglesAreSavedAndTheMusicFades()
    {
        Play.ToMap();
        // The music fader is read before any toggle so its current source can be checked once the
        // fade has run.
        SoundFader music = (SoundFader)B.Get(AudioManager.Instance, "musicFader");
        // The two seconds between the toggles give the music fade time to reach zero, which the
        // volume check below relies on.
        Play.Do("click ButtonSettings", "click ToggleMusic", "wait 2", "click ToggleSound");
        Assert.False(SaveManager.Data.isMusicOn);
        Assert.False(SaveManager.Data.isSoundOn);
        Assert.Equal(0f, music.currentSource.volume);
        Assert.Equal(0f, AudioManager.Instance.SoundVolume);
        Assert.Contains("\"isMusicOn\": false", Saved());

        // Quitting and booting with keepData keeps the stored save, so the off switches must be
        // read back from it and not from a fresh default.
        Play.Do("quit");
        Play.Boot(keepData: true);
        Play.Do("wait 3", "click ButtonSettings");
        // After the reboot the menu's toggles reflect the saved off state, not their on default.
        Assert.False(Object.FindObjectOfType<MainMenuView>().music.isOn);
        Assert.False(Object.FindObjectOfType<MainMenuView>().sound.isOn);
        Play.Do("click ToggleMusic", "click ToggleSound", "wait 2");
        // Switching back on restores the music to 0.3 and the sound to 0.4, compared to three
        // decimals; the fader is read again from the current AudioManager instance.
        Assert.Equal(0.3f, ((SoundFader)B.Get(AudioManager.Instance, "musicFader")).currentSource.volume, 3);
        Assert.Equal(0.4f, AudioManager.Instance.SoundVolume, 3);
    }

    // Job 29
    [Fact]
    public void ALanguageButtonRelabelsTheMenuAndTheShopAndTheChoiceIsSaved()
    {
        Play.ToMap();
        Play.Do("click ButtonSettings", "click ButtonLanguageSpanish");
        Assert.Equal("Ajustes", Active("LabelSettings").GetComponent<TMPro.TextMeshProUGUI>().text);
        // The dump of the Settings panel shows that labels elsewhere in the panel change too, not
        // only the title.
        string settings = Play.Do("show Settings");
        Assert.Contains("Label: \"Política de privacidad\"", settings);
        Assert.Contains("Label: \"Restaurar compras\"", settings);
        // Job 70: the tap on a menu button is logged with its name and panel.
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "uiInteraction" && e.parameters["UIName"] as string == "ButtonLanguageSpanish"
            && e.parameters["UILocation"] as string == "Settings");
        // Relabelling reaches beyond the settings panel: the map's shop button and the shop's item
        // rows, including ones in inactive children, read Spanish.
        Assert.Equal("Tienda", Active("ButtonShop").GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        ShopController shop = (ShopController)B.Get(Object.FindObjectOfType<MainMenuView>(), "shopController");
        Assert.Equal("Imán", shop.panelScrollViewPowerUps.GetComponentInChildren<PanelShopUpgrade>(true).labelName.text);
        Assert.Equal("Campo de mariposas", shop.panelScrollViewButterflies.GetComponentInChildren<PanelShopItem>(true).labelItemName.text);
        Assert.Equal("Spanish", SaveManager.Data.language);
        Assert.Contains("\"language\": \"Spanish\"", Saved());

        // A language that the table lacks falls back to the English column.
        LanguageButton chinese = new GameObject("ButtonLanguageChinese").AddComponent<LanguageButton>();
        chinese.language = SystemLanguage.ChineseTraditional;
        // The handler is called directly with a button built in code rather than clicked, so any
        // LanguageButton value can be tried.
        Object.FindObjectOfType<MainMenuController>().OnButtonLanguage(chinese);
        Assert.Equal("Settings", Active("LabelSettings").GetComponent<TMPro.TextMeshProUGUI>().text);
        // The saved language follows the fallback and becomes English, not the language that was
        // asked for.
        Assert.Equal("English", SaveManager.Data.language);
    }

    // Job 30
    [Fact]
    public void NotificationsAreScheduledInTheBackgroundAndCancelledOnReturn()
    {
        Play.ToMap();
        Play.Do("background");
        // Going to the background schedules two reminders: the first at hour 22, the second dated
        // three days from today.
        Assert.Equal(2, NotificationManager.Scheduled.Count);
        Assert.Equal(22, NotificationManager.Scheduled[0].Time.Hour);
        Assert.Equal(DateTime.Now.Date.AddDays(3), NotificationManager.Scheduled[1].Time.Date);
        Play.Do("foreground");
        // Returning to the foreground cancels every scheduled reminder, leaving the list empty.
        Assert.Empty(NotificationManager.Scheduled);

        // A chest being opened adds its own reminder.
        SaveManager.Data.chestData.AddChest(ChestType.Normal);
        // Stamping the start time with the server's current time makes the chest count as opening,
        // which adds a third reminder; the messages are checked in order as texts 218, 219 and
        // 220.
        SaveManager.Data.chestData.timeChestStartedOpening = TimeKeeper.Instance.GetLegitServerNowTime().ToString();
        Play.Do("background");
        Assert.Equal(new[] { Loc.Get(218), Loc.Get(219), Loc.Get(220) }, NotificationManager.Scheduled.Select(n => n.Message));
        Play.Do("foreground");

        // Switched off, nothing is scheduled, and the choice is saved.
        Play.Do("click ButtonSettings", "click ToggleNotifications", "background");
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Contains("\"allowLocalNotifications\": false", Saved());
        Play.Do("foreground", "click ToggleNotifications");
        // With notifications switched back on, being in a level still stops any reminder from
        // being scheduled.
        Constants.Instance.playerIsInLevel = true;
        Play.Do("background");
        Assert.Empty(NotificationManager.Scheduled);
    }

    // Job 31
    [Fact]
    public void MoreGamesLinksAndReplayTutorial()
    {
        Play.ToMap();
        PsdkLocationManager ads = PSDKMgr.Instance.locationManager;
        // The more-games interstitial, like the others, waits for the starting levels and asks the SDK once.
        Play.Do("click ButtonSettings", "click ButtonMoreGames", "wait 3");
        // With few levels unlocked the first click shows nothing.
        Assert.DoesNotContain("moreApps", ads.shown);
        // Setting the last unlocked level to 4 clears the starting-levels gate, so the next click
        // shows the interstitial.
        SaveManager.Data.lastUnlockedLevel = 4;
        string output = Play.Do("click ButtonMoreGames", "wait 3", "click ButtonWebsite", "click ButtonPrivacyPolicy", "click ButtonTermsOfUse");
        Assert.Contains("PSDK: showing interstitial moreApps", output);
        // The SDK is asked for moreApps exactly once over both clicks.
        Assert.Single(ads.reported, "moreApps");
        Assert.Contains("OpenURL: https://studio.example/", output);
        Assert.Contains("OpenURL: http://publisher.example/privacy", output);
        Assert.Contains("OpenURL: https://publisher.example/terms_of_use_none_multiview.html", output);
        // The cheats button is not showing in settings.
        Assert.Null(Active("ButtonCheats"));
        AdsManager.Instance.RemoveAdsForever();
        Play.Do("click ButtonMoreGames", "wait 3");
        // Once ads are removed forever, a further click adds no showing: moreApps stays at a
        // single entry.
        Assert.Single(ads.shown, "moreApps");

        Play.Do("click ButtonReplayTutorial", "wait 5");
        // Replaying the tutorial loads build index 3 with a Tutorial as the current level.
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<Tutorial>(PersistentData.CurrentLevel);
    }

    // Job 32
    [Fact]
    public void PrivacySettingsSetTheConsentAndForgetMeClearsIt()
    {
        // The original consent-form value is kept and put back in the finally block, so later
        // tests see the environment as before even if an assertion fails.
        string form = Environment.GetEnvironmentVariable("PSDK_CONSENT_FORM");
        try
        {
            // The form is set at the map: from the start it would hold the game at the consent panel.
            Play.ToMap();
            Environment.SetEnvironmentVariable("PSDK_CONSENT_FORM", "Gdpr");
            IPsdkConsent consent = PSDKMgr.Instance.GetConsentService();
            Play.Do("click ButtonSettings", "click ButtonPrivacySettings", "click ButtonPrivacyOff");
            // Switching privacy off sets the consent to PA and brings up the on button.
            Assert.Equal(ConsentType.PA, consent.GetConsent());
            Assert.NotNull(Active("ButtonPrivacyOn"));
            Play.Do("click ButtonForgetMe", "click ButtonCancelForgetMe");
            Assert.Null(Active("ConfirmForgetMe"));
            // Cancelling forget-me closes the confirmation and leaves the consent unchanged.
            Assert.Equal(ConsentType.PA, consent.GetConsent());
            Play.Do("click ButtonForgetMe", "click ButtonConfirmForgetMe");
            // Confirming forget-me changes the consent to NPA, brings the off button back and
            // closes the confirmation.
            Assert.Equal(ConsentType.NPA, consent.GetConsent());
            Assert.NotNull(Active("ButtonPrivacyOff"));
            Assert.Null(Active("ConfirmForgetMe"));
            Play.Do("click ButtonClosePrivacy");
            Assert.Null(Active("PrivacySettings"));

            // Without a consent form the button opens the privacy page instead.
            Environment.SetEnvironmentVariable("PSDK_CONSENT_FORM", null);
            // The map is reached again so the cleared variable is in effect when the button is
            // pressed.
            Play.ToMap();
            Assert.Contains("OpenURL: http://studio.example/privacy", Play.Do("click ButtonSettings", "click ButtonPrivacySettings"));
            Assert.Null(Active("PrivacySettings"));
        }
        finally { Environment.SetEnvironmentVariable("PSDK_CONSENT_FORM", form); }
    }

    // Job 33
    [Fact]
    public void TheBackKeyAsksBeforeLeavingEachTime()
    {
        Play.ToMap();
        // The back key toggles the exit panel: the first press opens it and the second closes it.
        Play.Do("key Escape");
        Assert.NotNull(Active("ExitPanel"));
        Play.Do("key Escape");
        Assert.Null(Active("ExitPanel"));
        Play.Do("key Escape");
        Assert.NotNull(Active("ExitPanel"));
        // The cancel button closes the panel just as the key does.
        Play.Do("click ButtonCancelExit");
        Assert.Null(Active("ExitPanel"));

        // An open panel takes the key first.
        Play.Do("click ButtonSettings", "key Escape");
        // With settings open, Escape closes settings alone and the exit panel stays shut.
        Assert.Null(Active("Settings"));
        Assert.Null(Active("ExitPanel"));
        // The next Escape opens the exit panel, and confirming it requests a quit from the engine.
        Play.Do("key Escape", "click ButtonConfirmExit");
        Assert.True(UnityEngine.StandIn.Engine.QuitRequested);
    }
}
