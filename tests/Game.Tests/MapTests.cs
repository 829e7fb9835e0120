// Jobs 12-19: the menu's routing, the map (pins, stars, locks, the unlock animation), a pin's level details, the
// heroes, Play, the endless levels, a hero's unlock with currency and the free run through a rewarded ad.
using System;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test restarts the game at the map through Play.ToMap, usually with a setup action built by
/// Reached, then drives input with Play.Do command strings and checks the save, PersistentData and
/// the text that "show LevelDetails" returns.
/// </summary>
public class MapTests
{
    /// <summary>
    /// The episodes' levels are flattened in order, so the index runs across episodes: with the
    /// tutorial at 0 and ten levels an episode, Level(10) is the first episode's final boss and
    /// Level(11) the second episode's first level.
    /// </summary>
    static MissionHandler Level(int index) { return LevelManager.Instance.episodes.SelectMany(e => e.levels).ElementAt(index); }

    /// <summary>For a game restarted at the map (Play.ToMap): stars on the levels before `reached`, the last played just
    /// before it, then what setup adds to the save.</summary>
    static Action Reached(int reached, Action setup = null, bool unlockAnimation = false)
    {
        // The writes are wrapped in a lambda, so they run only when the caller invokes it rather
        // than when Reached is called.
        return () =>
        {
            // The loop starts at 1, so the tutorial at index 0 gets no stars; Reached(6), for
            // example, gives three stars each to levels 1 to 5, 15 stars in all.
            for (int i = 1; i < reached; i++) SaveManager.Data.SetStarsForLevel(3, Level(i));
            // Reached(6) leaves lastPlayedLevel at 5 and Reached(1) leaves it at 0.
            SaveManager.Data.lastPlayedLevel = reached - 1;
            SaveManager.Data.newLevelUnlocked = unlockAnimation;
            // Setup runs after the star loop, so it can overwrite it; the final boss test lowers
            // levels 1 to 9 back to one star this way.
            if (setup != null) setup();
        };
    }

    /// <summary>A level's pin (while the map is shown).</summary>
    static PanelLevel Pin(MissionHandler level) { return Object.FindObjectsOfType<PanelLevel>().First(p => p.levelInfo == level); }

    /// <summary>Taps a level's map pin where the screen shows it (on the screen), and waits for the details (after an interstitial).</summary>
    static string TapPin(MissionHandler level)
    {
        // The centre of the pin's collider is projected through the main camera, and its height is
        // checked before tapping, so an off-screen pin fails here rather than sending a tap
        // somewhere else.
        Vector3 s = Camera.main.WorldToScreenPoint(Pin(level).buttonLevelPanel.GetComponent<Collider>().bounds.center);
        Assert.InRange(s.y, 0f, Screen.height);
        // The invariant culture keeps "." as the decimal separator in the command text whatever
        // the machine's culture is; callers append "show LevelDetails" to the returned output.
        return Play.Do(FormattableString.Invariant($"tap {s.x} {s.y}"), "wait 2");
    }

    /// <summary>The details of the first level that lets every hero play, and the hero shown after `next` presses of ">".</summary>
    static string ToHero(int next)
    {
        // Callers pass Reached(6) or more, which leaves this level reached with the earlier levels
        // starred.
        TapPin(Level(5));
        Play.Do("wait 1"); // the heroes' intro scroll
        // Each press of ">" gets its own one-second wait, so `next` counts presses: ToHero(1)
        // shows the second hero in the list.
        for (int i = 0; i < next; i++) Play.Do("click ButtonNextHero", "wait 1");
        return Play.Do("show LevelDetails");
    }

    /// <summary>Every sticker of the episode's pictures, the key to its endless level.</summary>
    static void AllStickers(int episode)
    {
        // For picture j this adds stickerCount + 2 stickers, named EP_{episode}_PIC_{j}_{i} with i
        // running from 0 to stickerCount + 1.
        EpisodeInfo.StickerData.StickerPictureInfo[] pictures = LevelManager.Instance.episodes[episode].stickers.pictures;
        for (int j = 0; j < pictures.Length; j++)
            for (int i = 0; i < (int)pictures[j].stickerCount + 2; i++)
                SaveManager.Data.stickerData.AddSticker(string.Format("EP_{0}_PIC_{1}_{2}", episode, j, i), 1, "test");
    }

    /// <summary>
    /// The key is the hero pair's name plus the shared suffix, which is the same key the
    /// rewarded-ad test reads back; a date 24 hours ahead shows the "Free run in" timer instead of
    /// the free option.
    /// </summary>
    static void FreeRunUsed(string pair) { SaveManager.Data.nextAvailableFreeRunDate.Set(pair + Constants.nextFreeRunDatePrefKey, DateTime.Now.AddHours(24)); }

    /// <summary>
    /// Reached(1) marks only the tutorial as passed.
    /// </summary>
    [Fact]
    public void AFinishedTutorialOpensTheMapWithItsMusicPromoAndDailyReward()
    {
        MainMenuView view = Play.ToMap(Reached(1));
        Assert.Equal(23, Object.FindObjectsOfType<PanelLevel>().Length);
        Assert.True(LoadingScreen.Instance.IsHidden);
        SoundFader music = (SoundFader)B.Get(AudioManager.Instance, "musicFader");
        Assert.Equal("MainMenuMusic", music.currentSource.clip.name);
        Assert.True(music.currentSource.isPlaying);
        // The comparison uses Unity's overloaded ==, so a tutorial object that has been destroyed
        // also counts as null, which Assert.Null would not see.
        Assert.True(view.mainMenuTut == null);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "mainScreen" && e.parameters.Values.Contains("notActive"));
        Assert.True(Constants.Instance.showedSubscriptionPromoOnSessionStart);
        Assert.Equal(1, SaveManager.Data.dailyReward.streak);
    }

    /// <summary>
    /// Clearing the save resets lastPlayedLevel to 0, and the menu then loads the gameplay scene
    /// (build index 3) with the tutorial as the current level.
    /// </summary>
    [Fact]
    public void TheMenuSendsAPlayerWhoseTutorialLevelIsNotPassedBackToIt()
    {
        // A developer build's cheat wipes the save and reloads the map.
        Play.ToMap(Reached(1));
        B.New<CheatController>("Cheats").OnButtonClearAllSaveData();
        Play.Do("wait 3");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.IsType<Tutorial>(PersistentData.CurrentLevel);
        Assert.Equal(0, SaveManager.Data.lastPlayedLevel);
    }

    [Fact]
    public void AfterANewUnlockTheStarsPopThenTheMapPansToTheNewPinThatTurnsGreen()
    {
        // The flag requests the unlock animation; the map consumes it at once, which the next
        // assertion checks.
        MainMenuView view = Play.ToMap(Reached(2, unlockAnimation: true), closePopups: false);
        PanelLevel done = Pin(Level(1)), next = Pin(Level(2));
        Assert.False(SaveManager.Data.newLevelUnlocked);
        // Mid-way: the map is blocked while it pans from the passed pin to the new one, still headless.
        Assert.True(((GameObject)B.Get(view, "input2DBlocker")).activeSelf);
        Assert.False(next.pinHead.activeSelf);
        // After two seconds the new pin carries the completion effect; four more seconds let the
        // stars, the pin head and the pan finish.
        Play.Do("wait 2");
        Assert.NotNull(next.transform.Find("LevelCompleteEffect(Clone)"));
        Play.Do("wait 4");
        Assert.All(done.starsCompleted, s => Assert.True(s.activeSelf));
        Assert.True(next.pinHead.activeSelf);
        Assert.Equal(next.colorLevelPassed, next.pinWithStars.GetComponent<Renderer>().materials[0].GetColor("_Color"));
        Vector3 screen = Camera.main.WorldToScreenPoint(next.transform.position);
        // 960 is half the 1920-pixel screen height that the tests run at, so the pan ends with the
        // new pin centred vertically.
        Assert.Equal(960f, screen.y, 1);
        Assert.False(((GameObject)B.Get(view, "input2DBlocker")).activeSelf);

        // The pins ahead are red and headless, the last boss of the episode shows the stars it needs, the second
        // episode's area is dimmed.
        PanelLevel locked = Pin(Level(3)), boss = Pin(Level(10));
        Assert.False(locked.pinHead.activeSelf);
        Assert.Equal(locked.colorLevelNotReached, locked.pinWithStars.GetComponent<Renderer>().materials[0].GetColor("_Color"));
        Assert.True(((TextMesh)B.Get(boss, "labelRequiredStars")).gameObject.activeSelf);
        // The dim value is read from the renderer's property block, not from its material.
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        view.mapUnlocker.mapAreas[1].GetComponentInChildren<Renderer>().GetPropertyBlock(block);
        Assert.Equal(0.1f, block.GetFloat("_ColorIntensity"));
    }

    [Fact]
    public void APinOpensItsLevelDetailsALockedOneCannotBePlayedAndADragScrollsTheMap()
    {
        // Reached(10) gives levels 1 to 9 three stars each (27 stars), but the boss at 10 is not
        // beaten, so Level(11) stays locked.
        Play.ToMap(Reached(10));
        string details = TapPin(Level(11)) + Play.Do("show LevelDetails");
        Assert.Contains("LabelMissionDescription: \"This level is locked\"", details);
        Assert.Contains("ButtonPlay [button] (disabled)", details);

        // A finger dragged up the map (beside the pins) lifts the first pins onto the screen; the map stops with the
        // first one in the middle.
        Play.Do("click ButtonCloseDetails", "swipe 200 100 200 1800", "swipe 200 100 200 1800");
        // After the two drags, the tutorial pin sits at screen height 960.
        Assert.Equal(960f, Camera.main.WorldToScreenPoint(Pin(Level(0)).transform.position).y, 1);
        details = TapPin(Level(1)) + Play.Do("show LevelDetails");
        Assert.Equal(1, SaveManager.Data.lastSelectedLevel);
        Assert.Equal("regular", SaveManager.Data.lastSelectedLevelType);
        Assert.Contains("LabelMissionLevel: \"Level 1\"", details);
        foreach (int goal in Level(1).goals) Assert.Contains("LabelGoal: \"" + goal + "\"", details);
        // The newline right after "[button]" tells an enabled Play button apart from a
        // "(disabled)" one.
        Assert.Contains("ButtonPlay [button]\n", details);
    }

    [Fact]
    public void AnEpisodesFinalBossWaitsForItsStarsAndTheNextEpisodeOpensOnceItIsBeaten()
    {
        // Setup drops levels 1 to 9 to one star each, 9 stars in all; the boss then asks for 10
        // more, so it needs 19.
        Play.ToMap(Reached(10, () => { for (int i = 1; i < 10; i++) SaveManager.Data.SetStarsForLevel(1, Level(i)); }));
        Assert.True(Pin(Level(10)).lockIcon.activeSelf);
        string details = TapPin(Level(10)) + Play.Do("show LevelDetails");
        Assert.Contains("LabelMissionDescription: \"You need 10 more stars\"", details);
        Assert.Contains("ButtonPlay [button] (disabled)", details);

        // Levels 1 to 5 at three stars plus levels 6 to 9 at one star give 15 + 4 = 19 stars,
        // exactly what the boss needs.
        for (int i = 1; i < 6; i++) SaveManager.Data.SetStarsForLevel(3, Level(i));
        details = Play.Do("click ButtonCloseDetails") + TapPin(Level(10)) + Play.Do("show LevelDetails");
        Assert.Contains("LabelMissionDescription: \"Defeat Stormy Weather\"", details);
        Assert.Contains("ButtonPlay [button]\n", details);

        // Beating the boss is what opens the next episode's first level.
        SaveManager.Data.SetStarsForLevel(3, Level(10));
        details = Play.Do("click ButtonCloseDetails") + TapPin(Level(11)) + Play.Do("show LevelDetails");
        Assert.Contains("LabelMissionLevel: \"Level 11\"", details);
        Assert.Contains("ButtonPlay [button]\n", details);
    }

    [Fact]
    public void TheArrowsAndASwipeChooseTheHeroOfALevelThatLetsAnyHeroPlay()
    {
        Play.ToMap(Reached(6));
        ToHero(1);
        Assert.Equal(MissionHandler.Characters.Ladybug, PersistentData.selectedCharacter);
        // A right-to-left swipe moves to the next hero, Adrien; the asserted currentCharacter is
        // the hero shown, while selectedCharacter is asserted only for heroes already unlocked.
        Play.Do("swipe 800 900 300 900", "wait 1");
        Assert.Equal(MissionHandler.Characters.Adrien, PersistentData.currentCharacter);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.parameters.Values.Contains("Adrien"));
        Assert.Contains("ButtonUnlockHero [button]", Play.Do("show LevelDetails"));
        Play.Do("click ButtonPreviousHero", "wait 1", "swipe 300 900 800 900", "wait 1");
        Assert.Equal(MissionHandler.Characters.Marinette, PersistentData.selectedCharacter);
        Assert.DoesNotContain("ButtonUnlockHero", Play.Do("show LevelDetails"));

        // While the map tutorial has not passed its first step, the heroes stay put.
        SaveManager.Data.lastTutorialInstruction = 1;
        Play.Do("click ButtonNextHero", "wait 1", "swipe 800 900 300 900", "wait 1");
        Assert.Equal(MissionHandler.Characters.Marinette, PersistentData.selectedCharacter);
    }

    [Fact]
    public void PlayStartsTheSelectedLevelWithTheSelectedHero()
    {
        Play.ToMap(Reached(6));
        ToHero(1);
        // playerIsInLevel and skipSchedulingThisTime are set as soon as Play is clicked; the scene
        // change takes the five-second wait.
        Play.Do("click ButtonPlay");
        Assert.True(Constants.Instance.playerIsInLevel);
        Assert.True(SaveManager.Data.skipSchedulingThisTime);
        Play.Do("wait 5");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(Level(5), PersistentData.CurrentLevel);
        Assert.Equal(5, SaveManager.Data.lastPlayedLevel);
        Assert.Equal(MissionHandler.Characters.Ladybug, PersistentData.currentCharacter);
        Assert.Contains("sceneTransitions", PSDKMgr.Instance.locationManager.shown);
    }

    [Fact]
    public void AllTheEpisodesStickersUnlockItsEndlessLevelWhoseFirstRunIsFree()
    {
        // AllStickers(0) fills the first episode's pictures, which unlocks infiniteLevels[0]; its
        // pin shows an arrow until it is first tapped.
        Play.ToMap(Reached(10, () => AllStickers(0)));
        MissionHandler endless = LevelManager.Instance.infiniteLevels[0];
        PanelLevel pin = Pin(endless);
        Assert.True(pin.arrow.activeSelf);
        Assert.Equal(Pin(Level(10)).transform.position.y, pin.transform.position.y, 1);
        string details = TapPin(endless) + Play.Do("show LevelDetails");
        Assert.True(SaveManager.Data.hasTappedFirstInfinite);
        Assert.False(pin.arrow.activeSelf);
        Assert.Contains("LabelMissionLevel: \"2X\"", details);
        Assert.Contains("Highscore", details);
        Assert.Contains("ButtonPlay [button]\n    Label: \"Play\"", details);
        Play.Do("click ButtonPlay", "wait 5");
        Assert.Same(endless, PersistentData.CurrentLevel);
        // lastPlayedLevel stays at the 9 that Reached(10) set, so an endless run leaves it
        // unchanged.
        Assert.Equal(9, SaveManager.Data.lastPlayedLevel);
        Assert.NotNull(SaveManager.Data.infiniteLevelsPlayedDates.Get(endless.UniqueID, null));
    }

    [Fact]
    public void DuringTheCooldownAnEndlessRunCostsButterfliesOrSendsToTheShop()
    {
        Play.ToMap(Reached(10, () =>
        {
            AllStickers(0);
            // Stamping the endless level as played at the server's current time starts its
            // cooldown; 10 butterflies is less than the 18 to 20 that the button shows.
            SaveManager.Data.infiniteLevelsPlayedDates.Set(LevelManager.Instance.infiniteLevels[0].UniqueID, TimeKeeper.Instance.GetLegitServerNowTime().ToString());
            SaveManager.Data.economy.Set(Currency.Butterflies, 10);
        }));
        MissionHandler endless = LevelManager.Instance.infiniteLevels[0];
        string played = SaveManager.Data.infiniteLevelsPlayedDates.Get(endless.UniqueID, null);
        Assert.Equal("EndlessLocked", Pin(endless).pinWithStars.GetComponent<Renderer>().materials[0].GetTexture("_MainTex").name);
        string details = TapPin(endless) + Play.Do("show LevelDetails");
        // The pattern accepts a range of timer values, so a clock tick between setup and display
        // still passes.
        Assert.Matches("LabelMissionDescription: \"Available again in 0?(4:\\d\\d|5:00)\"", details);
        Assert.Matches("ButtonPlay \\[button\\]\n    Label: \"(18|19|20)<sprite", details);

        // With too few butterflies the shop opens, nothing is charged and the played date is left
        // unchanged.
        Play.Do("click ButtonPlay", "wait 2");
        Assert.Equal(10, SaveManager.Data.economy.Get(Currency.Butterflies));
        Assert.Equal(played, SaveManager.Data.infiniteLevelsPlayedDates.Get(endless.UniqueID, null));
        Assert.Contains("ButtonCloseShop", Play.Do("show Shop"));
        // Back on the map, the arrows still choose the hero.
        Play.Do("click ButtonCloseShop", "swipe 540 300 540 1500");
        ToHero(1);
        Assert.Equal(MissionHandler.Characters.Ladybug, PersistentData.selectedCharacter);

        SaveManager.Data.economy.Add(Currency.Butterflies, 100);
        // This swipe scrolls the map the other way before the endless pin is tapped.
        Play.Do("click ButtonCloseDetails", "swipe 540 1500 540 300");
        TapPin(endless);
        Play.Do("click ButtonPlay", "wait 5");
        // 110 butterflies minus a price of 18 to 20 leaves 90 to 92.
        Assert.InRange(SaveManager.Data.economy.Get(Currency.Butterflies), 90, 92);
        Assert.Same(endless, PersistentData.CurrentLevel);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void WithEveryLevelReachedTheComingSoonPopupLeadsToTheEndlessLevelAndOneWithoutItsStickersStaysLocked()
    {
        // Reached(21) reaches every numbered level, but no stickers are added for the second
        // episode, so its endless level stays locked.
        Play.ToMap(Reached(21));
        string details = TapPin(LevelManager.Instance.infiniteLevels[1]) + Play.Do("show LevelDetails");
        Assert.Contains("LabelMissionDescription: \"Collect 3 stickers to unlock it\"", details);
        Assert.Contains("ButtonPlay [button] (disabled)", details);
        Assert.True(SaveManager.Data.wasShownComingSoonPopup);
        Play.Do("click ButtonCloseDetails", "click ButtonGoToEndless", "wait 5");
        Assert.Same(LevelManager.Instance.infiniteLevels[0], PersistentData.CurrentLevel);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void AHeroUnlockedWithButterfliesOnceThereAreEnoughAndTheShopOfferedWhenThereAreNot()
    {
        // 20 butterflies against a 60-butterfly price gives the "40 more" message; the used free
        // run shows the 24-hour timer.
        Play.ToMap(Reached(6, () => { FreeRunUsed("AdrienCatNoir"); SaveManager.Data.economy.Set(Currency.Butterflies, 20); }));
        string details = ToHero(2);
        Assert.Contains("LabelPrice: \"60<sprite name=\"Butterflies\">\"", details);
        Assert.Matches("FreeRunTimer\n        Label: \"Free run in: (23h 59m|24h 00m)\"", details);
        Assert.DoesNotContain("ButtonPlay", details);

        string panel = Play.Do("click ButtonUnlockHero", "show NotEnoughCurrency");
        Assert.Contains("LabelNeeded: \"You need 40 more <sprite name=\"Butterflies\">\"", panel);
        Assert.DoesNotContain("Heroes3D", Play.Do("show LevelDetails"));
        Play.Do("click ButtonMorePackages");
        Assert.Contains("ButtonCloseShop", Play.Do("show Shop"));
        Assert.Equal(20, SaveManager.Data.economy.Get(Currency.Butterflies));
        Assert.DoesNotContain("CatNoir", SaveManager.Data.unlockedCharacters);

        // 20 + 100 = 120 butterflies; the unlock takes 60 and leaves 60.
        SaveManager.Data.economy.Add(Currency.Butterflies, 100);
        Play.Do("click ButtonCloseShop");
        ToHero(2);
        details = Play.Do("click ButtonUnlockHero", "show LevelDetails");
        Assert.Equal(60, SaveManager.Data.economy.Get(Currency.Butterflies));
        Assert.Contains("\"CatNoir\"", PlayerPrefs.GetString("GameSave"));
        Assert.Contains("ButtonPlay [button]", details);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.parameters.Values.Contains("UnlockCharacter"));
        Play.Do("click ButtonNextHero", "wait 1");
        Assert.DoesNotContain("ButtonUnlockHero", Play.Do("show LevelDetails"));
    }

    [Fact]
    public void ALadybugHeroTakesTheLadybugPackBoughtWithButterfliesOrSendsToTheShopWithoutThem()
    {
        // Both free runs are marked used, so the locked heroes show only the unlock path.
        Play.ToMap(Reached(6, () =>
        {
            FreeRunUsed("AdrienCatNoir");
            FreeRunUsed("AlyaRenaRouge");
            SaveManager.Data.economy.Set(Currency.Butterflies, 20);
        }));
        int ladybugs = SaveManager.Data.economy.Get(Currency.Ladybugs);
        // First the butterfly pack, whose Buy the store's missing price leaves off.
        ToHero(2);
        Assert.Contains("ButtonBuyPack [button] (disabled)", Play.Do("click ButtonUnlockHero", "show NotEnoughCurrency"));
        Play.Do("click ButtonCloseNotEnough", "click ButtonNextHero", "wait 1", "click ButtonNextHero", "wait 1");
        string panel = Play.Do("click ButtonUnlockHero", "show NotEnoughCurrency");
        Assert.Contains("LabelAmount: \"8000<sprite name=\"Ladybugs\">\"", panel);
        Assert.Contains("LabelPrice: \"60<sprite name=\"Butterflies\">\"", panel);
        Play.Do("click ButtonBuyPack");
        Assert.Contains("ButtonCloseShop", Play.Do("show Shop"));
        Assert.Equal(ladybugs, SaveManager.Data.economy.Get(Currency.Ladybugs));

        // Exactly the pack's price buys it.
        SaveManager.Data.economy.Add(Currency.Butterflies, 40);
        Play.Do("click ButtonCloseShop");
        ToHero(4);
        Play.Do("click ButtonUnlockHero", "click ButtonBuyPack");
        Assert.Equal(0, SaveManager.Data.economy.Get(Currency.Butterflies));
        Assert.Equal(ladybugs + 8000, SaveManager.Data.economy.Get(Currency.Ladybugs));
        // The 8000-ladybug pack less the hero's price leaves 3000 more ladybugs than at the start,
        // so the hero costs 5000 ladybugs.
        Play.Do("click ButtonUnlockHero");
        Assert.Equal(ladybugs + 3000, SaveManager.Data.economy.Get(Currency.Ladybugs));
        Assert.Contains("Alya", SaveManager.Data.unlockedCharacters);
    }

    [Fact]
    public void ALockedHeroRunsOnceForFreeAfterAWatchedRewardedAdThenWaitsADay()
    {
        // No free run is marked used here, so the second hero offers "Free".
        Play.ToMap(Reached(6));
        string details = ToHero(2);
        Assert.Contains("FreeRun\n          Label: \"Free\"", details);
        Assert.DoesNotContain("ButtonPlay", details);
        // An ad closed before its end: the unlock button is back and nothing is used.
        PSDKMgr.Instance.rewardedAds.watched = false;
        Assert.Contains("ButtonUnlockHero [button]", Play.Do("click ButtonUnlockHero", "wait 3", "show LevelDetails"));
        Assert.Equal(0, SaveManager.Data.singleFreeRunsUsedPerChar.Get("AdrienCatNoir" + Constants.singleFreeRunPrefKey, 0));
        Assert.False(PersistentData.WasFreeRun);

        PSDKMgr.Instance.rewardedAds.watched = true;
        Play.Do("click ButtonUnlockHero", "wait 3");
        // The count of 2 includes both the aborted ad and the watched one.
        Assert.Equal(2, PSDKMgr.Instance.rewardedAds.shownCount);
        Assert.Equal(1, SaveManager.Data.singleFreeRunsUsedPerChar.Get("AdrienCatNoir" + Constants.singleFreeRunPrefKey, 0));
        DateTime next = SaveManager.Data.nextAvailableFreeRunDate.Get("AdrienCatNoir" + Constants.nextFreeRunDatePrefKey, DateTime.MinValue);
        // The next free-run date lies 23.9 to 24 hours ahead, which allows for the time the steps
        // take.
        Assert.InRange((next - DateTime.Now).TotalHours, 23.9, 24);
        Assert.True(PersistentData.WasFreeRun);
        Play.Do("wait 3");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Assert.Same(Level(5), PersistentData.CurrentLevel);
        Assert.Equal(MissionHandler.Characters.Adrien, PersistentData.currentCharacter);
        // The free run plays the hero without adding it to the unlocked characters.
        Assert.DoesNotContain("CatNoir", SaveManager.Data.unlockedCharacters);
    }
}
