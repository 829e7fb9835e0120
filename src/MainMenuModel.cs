/*
 * Holds the menu's level loading and daily reward logic, with the streak and last check-in kept in
 * SaveManager.Data.dailyReward. The controller calls ShouldShowDailyRewardStreak and then
 * UpdateDailyRewardStreak, which resets the streak after a missed day. CollectReward later gives
 * the reward at the streak index, advances the streak and stamps the check-in with server time.
 * DoubleCurrentReward only sets a flag that the next CollectReward reads and clears, and LoadLevel
 * is static so other code can load a level without a model instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuModel : MonoBehaviour
{
    [SerializeField] SoundReference clipMusic;
    
    bool doubledReward;

    /// <summary>
    /// The streak indexes Constants.Config.dailyRewardStreak, and IncrementDailyRewardStreak keeps
    /// it between 0 and the array's last index.
    /// </summary>
    public int DailyRewardStreakIndex { get { return SaveManager.Data.dailyReward.streak; } }

    public static void LoadLevel(MissionHandler aLevel)
    {
        PersistentData.CurrentLevel = aLevel;

        // Tutorials skip the episode setup on the loading screen, and infinite levels don't
        // overwrite lastPlayedLevel, so it keeps the last ordinary level.
        if (!(aLevel is Tutorial))
        {
            Anl.LogEventForLoadingScreen("loadLevel");
            LoadingScreen.Instance.SetupEpisode(PersistentData.CurrentLevel.Episode);
        }
        else
        {
            Anl.LogEventForLoadingScreen("loadTutorial");
        }

        if (!(aLevel is InfiniteLevel))
        {
            SaveManager.Data.lastPlayedLevel = aLevel.levelIndex;
        }
        // The scene load starts only after the loading screen has shown, and the scene with build
        // index 3 is not loaded a second time when it is already open.
        LoadingScreen.Instance.Show(() =>
        {
            Scene[] loadedScenes = SceneManager.GetAllScenes();
            for (int i = 0; i < loadedScenes.Length; i++)
            {
                if (loadedScenes[i].buildIndex == 3)
                {
                    return;
                }
            }
            SceneManager.LoadSceneAsync(3);
        });
    }

    public void CollectReward()
    {
        GameConfig.DailyReward currentReward = Constants.Config.dailyRewardStreak[DailyRewardStreakIndex];
        int amount = doubledReward ? currentReward.amount * 2 : currentReward.amount;
        // The reward string is first read as a Currency name; when that parse throws, it is read
        // as a ChestType name instead, and the amount becomes a count of chests. For example, an
        // amount of 2 doubled gives 4 chests.
        try
        {
            Currency rewardCurrency = (Currency)System.Enum.Parse(typeof(Currency), currentReward.reward);
            SaveManager.Data.economy.Add(rewardCurrency, amount);
            TrackRewardInAnalytics(rewardCurrency, amount, ChestType.Special, isChest: false);
        }
        catch (System.Exception)
        {
            ChestType chestType = (ChestType)System.Enum.Parse(typeof(ChestType), currentReward.reward);
            for (int i = 0; i < amount; i++)
            {
                SaveManager.Data.chestData.AddChest(chestType);
            }
            TrackRewardInAnalytics(Currency.Stickers, 0, chestType, isChest: true);
        }
        // The streak advances and the check-in is stamped before saving, and doubledReward is
        // cleared last because TrackRewardInAnalytics above still reads it.
        IncrementDailyRewardStreak();
        SaveManager.Instance.SaveLocally();
        doubledReward = false;
    }

    void TrackRewardInAnalytics(Currency currencyReward, int reward, ChestType chestType, bool isChest)
    {
        var data = new Dictionary<string, object>();
        var rewards = new Dictionary<string, Dictionary<string, object>[]>();
        var listCurrencies = new List<Dictionary<string, object>>();
        // Butterflies are reported as the premium currency and every other currency as grind. A
        // chest reward always reports an item amount of 1, whatever number of chests was added.
        if (!isChest)
        {
            var currencyType = currencyReward == Currency.Butterflies ? "PREMIUM" : "GRIND";
            var currency = new Dictionary<string, object>();
            var currencyInfo = new Dictionary<string, object>();
            currencyInfo.Add("virtualCurrencyAmount", reward);
            currencyInfo.Add("virtualCurrencyName", currencyReward.ToString());
            currencyInfo.Add("virtualCurrencyType", currencyType);
            currency.Add("virtualCurrency", currencyInfo);
            listCurrencies.Add(currency);
            rewards.Add("virtualCurrencies", listCurrencies.ToArray());
        }
        else
        {
            var item = new Dictionary<string, object>();
            var itemData = new Dictionary<string, object>();
            itemData.Add("itemAmount", 1);
            itemData.Add("itemName", chestType.ToString());
            itemData.Add("itemType", "Chest");
            item.Add("item", itemData);
            var listItems = new List<Dictionary<string, object>>();
            listItems.Add(item);
            rewards.Add("items", listItems.ToArray());
        }
        
        data.Add("rewardName", "dailyReward");
        data.Add("rewardProducts", rewards);
        
        Anl.LogRewardCollected("dailyReward", data, doubledReward);
    }

    void IncrementDailyRewardStreak()
    {
        var dailyRewardStreak = SaveManager.Data.dailyReward.streak;
        // The streak wraps to 0 after the last config entry. With 7 entries, streak 6 becomes 0
        // and streak 3 becomes 4.
        if (dailyRewardStreak >= Constants.Config.dailyRewardStreak.Length - 1)
            SaveManager.Data.dailyReward.streak = 0;
        else
            SaveManager.Data.dailyReward.streak++;

        SaveManager.Data.dailyReward.lastCheckin = TimeKeeper.Instance.GetLegitServerNowTime().ToString();
    }

    public bool ShouldShowDailyRewardStreak()
    {
        if (string.IsNullOrEmpty(SaveManager.Data.dailyReward.lastCheckin))
        {
            return true;
        }

        DateTime now = TimeKeeper.Instance.GetLegitServerNowTime();
        DateTime lastReward = System.Convert.ToDateTime(SaveManager.Data.dailyReward.lastCheckin);

        // The reward is hidden only when the last check-in falls on the same calendar date as the
        // server time; any other date, earlier or later, shows it.
        if (now.Day == lastReward.Day && now.Month == lastReward.Month && now.Year == lastReward.Year)
            return false;
        else
            return true;
    }

    public void UpdateDailyRewardStreak()
    {
        DateTime lastReward = System.Convert.ToDateTime(SaveManager.Data.dailyReward.lastCheckin);
        DateTime currentTime = TimeKeeper.Instance.GetLegitServerNowTime();

        if(Constants.Instance.IsSubscribed)
        {
            // Calendar days since the last check-in, across New Year too: Dec 31 to Jan 1 gives 1.
            // With no check-in yet nothing is counted.
            var dayDiff = string.IsNullOrEmpty(SaveManager.Data.dailyReward.lastCheckin) ? 0 : (currentTime.Date - lastReward.Date).Days;
            // Subscription days grow by whole calendar days since the last check-in, and
            // subscription rewards are added only when a check-in already exists.
            SaveManager.Data.SubscriptionDays += dayDiff;

            if(!string.IsNullOrEmpty(SaveManager.Data.dailyReward.lastCheckin))
            {
                Constants.Instance.AddSubscriptionDailyRewards();
            }
        }

        if(string.IsNullOrEmpty(SaveManager.Data.dailyReward.lastCheckin))
        {
            SaveManager.Data.dailyReward.streak = 0;
            return;
        }

        // The streak survives only when today is the calendar day after the last check-in. With a
        // last check-in on the 3rd, a visit on the 4th keeps it and a visit on the 5th resets it
        // to 0.
        var dayAfterLastReward = lastReward.AddDays(1);

        if(currentTime.Date != dayAfterLastReward.Date)
        {
            SaveManager.Data.dailyReward.streak = 0;
        }
    }

    public void DoubleCurrentReward()
    {
        // Only the flag is set: CollectReward doubles the amount it gives, and the shared config
        // entry keeps its amount for later days.
        doubledReward = true;
    }

    //Music

    public void PlayMenuMusic()
    {
        AudioManager.Instance.PlayMusic(clipMusic, aLoop: true);
    }
}
