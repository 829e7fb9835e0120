/*
 * Holds the player's persistent state, which is serialized to JSON as one object; [NonSerialized]
 * callbacks are left out. Most fields are flags and counters, but several methods combine this
 * state with game config or server time to decide chest availability, bundle and
 * subscription-discount windows, level difficulty, star totals and sticker unlocks. Nested types
 * wrap the chest queue, currencies and stickers, and they raise change callbacks when they modify
 * their lists or values. Level stars, scores and sticker counts live in string-keyed dictionaries
 * under composite keys, such as a level's UniqueID plus a suffix.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Newtonsoft.Json;

[Serializable ]
public class SaveData
{

    public int age;
    
    public bool isCoppaSet;

    public bool isMusicOn = true;
    public bool isSoundOn = true;
    
    public string debugNowTime;
    
    /// <summary>
    /// -1 means no level is unlocked yet. SetStarsForLevel sets it to a level index when a non-VIP
    /// level first earns stars, and ShouldShowBundle needs it to be at least 2.
    /// </summary>
    public int lastUnlockedLevel = -1;
    /// <summary>
    /// Keyed by a level's UniqueID plus "_SCORE" or "_STARS"; missing keys read as 0.
    /// </summary>
    public PrefLikeDictionaryWithInts levels = new PrefLikeDictionaryWithInts();
    /// <summary>
    /// Missing powerups read as level 1, not 0 (see GetPowerupLevel).
    /// </summary>
    public PrefLikeDictionaryWithInts powerupLevels = new PrefLikeDictionaryWithInts();
    /// <summary>
    /// Not created here. SetDefaultValuesIfNeeded creates it when null, so call that before
    /// UpgradesAvailable or any other economy use on a new instance.
    /// </summary>
    public Economy economy;
    public StickerData stickerData = new StickerData();

    public string lastSelectedLevelType = "regular";

    public bool isCheckForCatLockedMade;
	public bool isMainMenuTutorialDone;
    public bool isGameplayTutorialSkipped;
    public bool hasForceShowedPlay;
    public string language;

    public bool isGLDTesting;


    public int lastPlayedLevel;
    public int lastSelectedLevel;
    public bool wasShownComingSoonPopup;

    public bool newLevelUnlocked;

    public int lastTutorialInstruction;
    public bool firstChestAutoRewarded;
    public bool firstChestAutoRewardCompleted ;
    /// <summary>
    /// Index in stickerList of the next entry GetNextSticker will hand out.
    /// </summary>
    public int lastGivenSticker;  
    public bool stickerListShuffled;
    public bool stickerListReachedEnd;
    public bool hasSelectedFirstUpgrade;
    public bool hasTappedFirstInfinite;
    public bool hasTappedShopThisSession;
    public int sessionCount;

    /// <summary>
    /// IncreasePlayerSkill and DecreasePlayerSkill keep this within 1 ± maxPlayerSkillOffset, which
    /// is 0.95 to 1.05 with the default offset.
    /// </summary>
    public float playerSkillFactor = 1.0f;
    public float maxPlayerSkillOffset = .05f;

    public int highestScoreReached;
    public bool neverShowRate;
    public int lastLevelRated;

    public bool hasReceivedFirstChest;

    public int[] customDiffFor03 = new int[] {6*4,0,0};
    public int[] customDiffFor46 = new int[] {3*6,2*2,1*2};

    public List<StickerInfo> stickerList = new List<StickerInfo>();

    public ChestSaveData chestData = new ChestSaveData();
    public List<string> unlockedCharacters = new List<string>();

    public bool hasReceivedRenaRougePopup = true;
    public bool shouldShowStarterPack = true;

    private bool adsDisabledForever;

    #region REMOVE ADS
    /// <summary>
    /// The setter saves at once through SaveManager, whereas plain fields persist only on a later
    /// SaveLocally call.
    /// </summary>
    public bool AdsDisabledForever
    {
        get
        {
            return adsDisabledForever;
        }

        set
        {
            adsDisabledForever = value;
            SaveManager.Instance.SaveLocally();
        }
    }
    #endregion
    
    public SaveData()
    {
    }

    
    public DateTime lastChestGivenOnThisDay;
    public int dailyChestCounter;
    public DateTime lastCollectedGiftBoxTime;
    /// <summary>
    /// Counts toward today's limit and stamps the time that GetChestStatus measures its cooldown
    /// from.
    /// </summary>
    public void CollectedChest()
    {
        dailyChestCounter += 1;
        lastCollectedGiftBoxTime = UnbiasedTime.Instance.Now();
    }
    /// <summary>
    /// new DateTime() is DateTime.MinValue, so any real date compares as later.
    /// </summary>
    public DateTime adsDisabledUntilThisDate = new DateTime();

    public BundleInfo bundleInfo = new BundleInfo();

    [Serializable]
	public class BundleInfo {
		public bool isBought = false;
		public int timesShownButton = 0;
		public bool bundleWasShown = false;
	}

	/// <summary>
	/// With heroes, returns false if any bundled hero is already unlocked. Without heroes, returns
	/// false if the flag on Constants (not this object's field) says ads are disabled forever. In
	/// both cases lastUnlockedLevel must also be at least 2, and that value is read from
	/// SaveManager.Data rather than from this instance.
	/// </summary>
	public bool ShouldShowBundle(bool withHeroes = true)
	{
		if (withHeroes) { 
			foreach (string char_name in SingletonMonoPrefab<Constants>.Instance.bundledHeroes) {
				if (unlockedCharacters.Contains(char_name))
					return false;
			}
		}
		else if (SingletonMonoPrefab<Constants>.Instance.AdsDisabledForever)
			return false;

		if (SaveManager.Data.lastUnlockedLevel < 2)
			return false;
		return true;
	}

	public bool BundleIsActive()
	{
		DateTime time_now = TimeKeeper.Instance.GetLegitServerNowTime();
        // DateTime.Parse uses the current culture and throws if the configured expiry string
        // cannot be parsed.
        DateTime expiry_date = DateTime.Parse(Constants.Config.heroBundleInfo.expiryDate);
		return (time_now < expiry_date);
	}


    public bool allowLocalNotifications = true;
    public bool skipSchedulingThisTime = true;
    public bool userGotAbTestGroup = false;

    public string lastLoadedGLD;
    public bool excludeUser = false;

    public bool isRenaAndAlyaUnlocked = false;
    public bool isCatAndAdrienUnlocked = false;

    public string currentAssetsVersion = "0";
    public bool areAssetsCached = false;
    public bool areLocalAssetsCached = false;


    /// <summary>
    /// Resets the daily counter the first time it runs on a new server-time day, so it changes
    /// state as well as reporting it. It returns true only when fewer than maxChestsPerDay chests
    /// were given today, fewer than 4 chests are held, and more than minutesBetweenChests whole
    /// minutes have passed since the last collection.
    /// </summary>
    public bool GetChestStatus()
	{
		if (TimeKeeper.Instance.GetLegitServerNowTime().Date != lastChestGivenOnThisDay.Date) {
			dailyChestCounter = 0;
			lastChestGivenOnThisDay = TimeKeeper.Instance.GetLegitServerNowTime();
		}

		// The cast truncates, so 100.9 minutes becomes 100 and fails a threshold of 100. The
		// result is negative if the last collection time is later than server now.
		int minutesPassedSinceLastChest = (int)TimeKeeper.Instance.GetLegitServerNowTime().Subtract (lastCollectedGiftBoxTime).TotalMinutes;
		if (dailyChestCounter < Constants.Config.chestData.maxChestsPerDay && chestData.availableChests.Count < 4 && minutesPassedSinceLastChest > Constants.Config.chestData.minutesBetweenChests)
			return true;
		else
			return false;
	}

    public void IncreasePlayerSkill()
    {
        // Steps by 0.01. From 1.0 it takes about five calls to reach the 1.05 cap, and after that
        // further calls leave it unchanged.
        playerSkillFactor = Mathf.Clamp(playerSkillFactor + 0.01f, 1f - maxPlayerSkillOffset, 1f + maxPlayerSkillOffset);
    }

    public void DecreasePlayerSkill()
    {
        playerSkillFactor = Mathf.Clamp(playerSkillFactor - 0.01f, 1f - maxPlayerSkillOffset, 1f + maxPlayerSkillOffset);
    }

	public PrefLikeDictionaryWithDates nextAvailableFreeRunDate = new PrefLikeDictionaryWithDates();
	public PrefLikeDictionaryWithInts singleFreeRunsUsedPerChar = new PrefLikeDictionaryWithInts();
	public DateTime lastSpawedMapCollectibleTime;
	public int mapCollectiblesRemainingCount = 3;


    #region subscription
    public bool subscriptionDailyPowerUpsAvailable;
    /// <summary>
    /// Exposed only through SubscriptionExpirationDate, whose setter saves immediately.
    /// </summary>
    DateTime subscriptionExpirationDate = new DateTime();

    /// <summary>
    /// The setter saves immediately; subscriptionDays further down is the backing field.
    /// </summary>
    public int SubscriptionDays
    {
        get
        {
            return subscriptionDays;
        }
        set
        {
            subscriptionDays = value;
            SaveManager.Instance.SaveLocally();
        }
    }

    public DateTime SubscriptionExpirationDate
    {
        get
        {
            return subscriptionExpirationDate;
        }
        set
        {
            subscriptionExpirationDate = value;
            SaveManager.Instance.SaveLocally();
        }
    }

    public bool SubscriptionDiscountIsActive()
    {
        DateTime dateNow = TimeKeeper.Instance.GetLegitServerNowTime();
        DateTime expiryDate = System.DateTime.Parse(Constants.Config.subscriptionDiscount.expiryDate);
        return dateNow < expiryDate;
    }

    /// <summary>
    /// Shows whole days and the leftover hours, so 2 days 5 hours 40 minutes formats as "2d 5h".
    /// After expiry the span is negative and both parts come out zero or negative.
    /// </summary>
    public string GetSubscriptionDiscountTimeLeft()
    {
        DateTime dateNow = TimeKeeper.Instance.GetLegitServerNowTime();
        DateTime expiryDate = System.DateTime.Parse(Constants.Config.subscriptionDiscount.expiryDate);
        TimeSpan dayDiff = expiryDate - dateNow;
        int daysLeft = dayDiff.Days;
        int hoursLeft = dayDiff.Hours;
        string formatted = string.Format("{0}d {1}h", daysLeft, hoursLeft);
        return formatted;
    }

    int subscriptionDays;

    public bool wasSubscribed;

    public int subscriptionMagnetsCount;
    public bool subMagnetsTutorialShown;
    #endregion


    /// <summary>
    /// Same "Nd Nh" format as the discount countdown, but taken from the hero bundle expiry in
    /// config.
    /// </summary>
    public string GetHeroBundleTimeLeft()
    {
        DateTime timeNow = TimeKeeper.Instance.GetLegitServerNowTime();
        DateTime expiryDate = System.DateTime.Parse(Constants.Config.heroBundleInfo.expiryDate);
        TimeSpan dayDiff = expiryDate - timeNow;
        int daysLeft = dayDiff.Days;
        int hoursLeft = dayDiff.Hours;
        string formatted = string.Format("{0}d {1}h", daysLeft, hoursLeft);
		return formatted;
    }


    #region custom classes

    [Serializable]
    public class ChestSaveData
    {
        /// <summary>
        /// AddChest and AddChestFirst cap this at 4. AddChestOverflow can go past that, and
        /// GetChestStatus only checks for fewer than 4.
        /// </summary>
        public List<ChestInfo> availableChests = new List<ChestInfo>();
        public string timeChestStartedOpening;
        [NonSerialized]
        public Action onChestListModified;

        public ChestSaveData()
        {
        }

        /// <summary>
        /// Inserts at the front and sets hasReceivedFirstChest on SaveManager.Data, so it succeeds
        /// at most once while that flag stays set.
        /// </summary>
        public bool AddChestFirst(ChestType aChestType)
        {
            if (availableChests.Count < 4 && !SaveManager.Data.hasReceivedFirstChest)
            {
                ChestInfo cs = new ChestInfo();
                cs.chestType = aChestType.ToString();
                availableChests.Insert(0, cs);
                SaveManager.Data.hasReceivedFirstChest = true;
                //setmodified
                if (onChestListModified != null)
                    onChestListModified();

                return true;
            }

            return false;
        }

        public bool AddChest(ChestType aChestType)
        {
            if (availableChests.Count < 4)
            {
                ChestInfo cs = new ChestInfo();
                cs.chestType = aChestType.ToString();
                availableChests.Add(cs);
                //setmodified
                if (onChestListModified != null)
                    onChestListModified();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips the 4-chest cap, so the list can grow past it; it always returns true.
        /// </summary>
        public bool AddChestOverflow(ChestType aChestType)
        {
            ChestInfo cs = new ChestInfo();
            cs.chestType = aChestType.ToString();
            availableChests.Add(cs);
            //setmodified
            if (onChestListModified != null)
                onChestListModified();

            return true;
        }

        public void RemoveChest(ChestInfo chestInfo)
        {
            // IndexOf compares references because ChestInfo does not override Equals. If the
            // instance is absent, IndexOf gives -1 and RemoveAt throws before the callback fires.
            availableChests.RemoveAt(availableChests.IndexOf(chestInfo));
            if (onChestListModified != null)
                onChestListModified();
        }

        [Serializable]
        public class ChestInfo
        {
            /// <summary>
            /// Stores the ChestType name as text; GetChestType parses it back, and Enum.Parse
            /// throws on a name that is not in the enum.
            /// </summary>
            public string chestType;

            public ChestInfo()
            {
            }

            public ChestType GetChestType()
            {
                return (ChestType)Enum.Parse(typeof(ChestType), this.chestType);
            }
        }
    }

    [Serializable]
    public class Economy
    {
        public delegate void EventHandlerCurrencyChange( Currency aCurrency, int aValue );

        [NonSerialized]
        public EventHandlerCurrencyChange onCurrencyChanged;
        public PrefLikeDictionaryWithInts dic = new PrefLikeDictionaryWithInts();

        public Economy()
        {
        }

        /// <summary>
        /// Works as read-modify-write through Set, so the change callback gets the new total rather
        /// than the delta: 10 plus 5 reports 15. Negative amounts subtract, and the result is
        /// stored as is.
        /// </summary>
        public void Add(Currency aCurrency, int aValue)
        {
            int current = this.Get(aCurrency);
            this.Set(aCurrency, current+aValue);
        }

        /// <summary>
        /// Every key must be a Currency name, or Enum.Parse throws.
        /// </summary>
        public void Add(PrefLikeDictionaryWithInts amounts)
        {
            // Each entry goes through Add(Currency, int), so the change callback fires once per
            // key.
            Dictionary<string, int>.KeyCollection keys = amounts.GetKeys();

            foreach (string key in keys)
            {
                Currency currency = (Currency)Enum.Parse(typeof(Currency), key);
                int val = amounts.Get(key, 0);
                this.Add(currency, val);
            }
        }

        public int Get(Currency aCurrency)
        {
            return dic.Get(aCurrency.ToString(), 0);
        }

        /// <summary>
        /// The callback fires on every Set, even when the value does not change.
        /// </summary>
        public void Set(Currency aCurrency, int aValue)
        {
            dic.Set(aCurrency.ToString(), aValue);
            if (onCurrencyChanged != null)
                onCurrencyChanged(aCurrency, aValue);
        }
    }

    [Serializable]
    public class StickerInfo
    {
        /// <summary>
        /// x becomes the EP number and y the last number of the sticker ID that GetNextSticker
        /// builds.
        /// </summary>
        public int x;
        public int y;

        public StickerInfo(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }

    [Serializable]
    public class StickerData
    {
        [NonSerialized]
        public Action<string, int, string> onStickersModified;

        /// <summary>
        /// [JsonProperty] makes Json.NET include these private fields, so counts and the
        /// new-sticker queue are saved even though they are not public.
        /// </summary>
        [JsonProperty]
        private PrefLikeDictionaryWithInts stickers = new PrefLikeDictionaryWithInts();

        [JsonProperty]
        private List<NewStickerInfo> newAvailableStickers = new List<NewStickerInfo>();//used for inventory glow

        public StickerData()
        {
        }

        /// <summary>
        /// Each unit of amount is logged and queued as a new sticker. An amount of 0 or less queues
        /// nothing but still changes the stored count.
        /// </summary>
        public void AddSticker(string stickerID, int amount, string from)
        {
            int oldVal = this.stickers.Get(stickerID, 0);
            this.stickers.Set(stickerID, oldVal + amount);

            for (int i = 0; i < amount; i++)
            {
                Anl.LogStickerCollected(stickerID);

                this.newAvailableStickers.Add(new NewStickerInfo(stickerID, from));
            }

			// After every add, each infinite level whose episode has no missing stickers is
			// unlocked in PlayerPrefs and logged. The PlayerPrefs flag keeps each unlock from
			// being logged twice. The check reads SaveManager.Data, not this object.
			for(int i = 0; i < SingletonMonoPrefab<LevelManager>.Instance.infiniteLevels.Length; i++)
			{
				if(SaveManager.Data.GetStickersRequiredToUnlockInfiniteLevel(i) == 0 && PlayerPrefs.GetInt("infLevUnlocked_"+i, 0) == 0)
				{
					PlayerPrefs.SetInt("infLevUnlocked_"+i, 1);
					Anl.LogLevelUp("infiniteLevel_"+i, "endless");
				}
			}            

            //Moved below to prevent app from crashing
            if (onStickersModified != null)
                this.onStickersModified(stickerID, amount, from);
        }

        public void ClearNewStickers()
        {
            this.newAvailableStickers.Clear();
        }

        public ReadOnlyCollection<NewStickerInfo> GetNewStickers()
        {
            // A read-only wrapper over the live list, so later adds and ClearNewStickers show
            // through it.
            return this.newAvailableStickers.AsReadOnly();
        }

        public int GetStickerCount(string aID)
        {
            return this.stickers.Get(aID, 0);
        }

        [Serializable]
        public class NewStickerInfo
        {
            public string stickerID;
            public string sender;
            
            public NewStickerInfo(string aId, string aSender)
            {
                this.stickerID = aId;
                this.sender = aSender;
            }
        }
    }

    [Serializable]
    public class DailyReward
    {
        public int streak;
        public string lastCheckin;
    }

    public DailyReward dailyReward = new DailyReward();

    #endregion

    public PrefLikeDictionaryWithStrings infiniteLevelsPlayedDates = new PrefLikeDictionaryWithStrings();


    #region level info

    /// <summary>
    /// Walks episodes and their levels from last to first and returns the first level that has any
    /// stars, which is the furthest starred level in config order. Returns null when no level has
    /// stars.
    /// </summary>
    public MissionHandler GetLastWonLevel()
    {
        int episodeCount = SingletonMonoPrefab<LevelManager>.Instance.episodes.Length;
        for (int k = episodeCount - 1; k >= 0; k--)
        {
            EpisodeInfo ep_backwards = SingletonMonoPrefab<LevelManager>.Instance.episodes[k];
            int levelCount = ep_backwards.levels.Length;
            for (int i = levelCount - 1; i >= 0; i--)
            {
                MissionHandler lev_backwards = ep_backwards.levels[i];
                if (GetStarsForLevel(lev_backwards) > 0)
                {
                    return lev_backwards;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Starts at 1 and adds one for each episode, in order, whose starsNeededForCompletion the
    /// total reaches, stopping at the first one it misses. With 25 stars and thresholds 10, 20, 30
    /// the result is 3.
    /// </summary>
    public int GetMultiplier()
    {
        int multiplier = 1;
        int stars = GetTotalStars();
        foreach (EpisodeInfo info in SingletonMonoPrefab<LevelManager>.Instance.episodes)
        {
            if (stars >= info.starsNeededForCompletion)
                multiplier++;
            else
                break;
        }
        return multiplier;
    }

    public float GetStartSpeed()
    {
        // The as-cast gives null for non-infinite levels, so those fall through to the configured
        // start speed.
        if((PersistentData.CurrentLevel as InfiniteLevel) != null)
		{
			return 50f;
		}
        return Constants.Config.difficulty.startSpeed;
    }

    public float GetEndSpeed()
    {
        // Only the index-0 case excludes infinite levels, so an infinite level with index 1, 6 or
        // 7 also gets 76.
        if (PersistentData.CurrentLevel.levelIndex == 0 && !(PersistentData.CurrentLevel is InfiniteLevel))
        {
            return 72;
        }

        if (PersistentData.CurrentLevel.levelIndex == 1)
			return 76;
		
        if (PersistentData.CurrentLevel.levelIndex == 6 || PersistentData.CurrentLevel.levelIndex == 7)
            return 76;

        return Constants.Config.difficulty.endSpeed;
    }

    public float GetAccelerationTime()
    {
        return Constants.Config.difficulty.accelerationTime;
    }

    /// <summary>
    /// Order matters. The debug test speed overrides everything, infinite levels then get the
    /// maximum, the first five levels rise slowly from 1, and later levels grow linearly toward the
    /// maximum. With a max of 1.5 reached at level 20, index 10 gives 1 + 0.5 * 10 / 20 = 1.25, and
    /// index 30 clamps to 1.5.
    /// </summary>
    public float GetDifficultyFactor()
    {
        int levelWhenMaxDifficultyFactorIsReached = Constants.Config.difficulty.levelWhereMaxDifficultyFactorBegins;
        float maxDifficultyFactor = Constants.Config.difficulty.maxDifficultyFactor;

        int levelIndex = PersistentData.CurrentLevel.levelIndex;

        if (UnitySingleton<OperationalManager>.Instance.isDebug && Constants.ConstantsResource.useTestSpeed)
        {
            return Constants.ConstantsResource.testSpeed;
        }

        if (PersistentData.CurrentLevel is InfiniteLevel)
        {
            return maxDifficultyFactor;
        }

        if (PersistentData.CurrentLevel.levelIndex < 5)
        {
            // An int divided by a float, so index 4 gives about 1.013.
            return 1f + PersistentData.CurrentLevel.levelIndex / 310f;
        }

        // Multiplying by 1f makes the division floating point, so it is not truncated as integer
        // division would be.
        return Mathf.Clamp(1f + (maxDifficultyFactor - 1f) * (1f * levelIndex) / levelWhenMaxDifficultyFactorIsReached, 1f, maxDifficultyFactor);
    }
    #endregion

    #region powerups


    /// <summary>
    /// Returns 0 until the main menu tutorial is done. For each configured powerup, the stored
    /// level minus one indexes pricePerLevel; levels past the end of the list count as maxed and
    /// are skipped, and the rest are counted when current Ladybugs cover the price. For example,
    /// level 2 with prices [50, 120] checks 120.
    /// </summary>
    public int UpgradesAvailable()
    {
        int result = 0;

        int lbsCount = economy.Get(Currency.Ladybugs);

        if (!isMainMenuTutorialDone)
            return 0;

        foreach (KeyValuePair<string, GameConfig.PowerupUpgrade> info in Constants.Config.shopData.upgradeInfo)
        {
            
            GameConfig.PowerupUpgrade up = info.Value;
            string id = info.Key;
            int curLevel = GetPowerupLevel(id) - 1;
            if (curLevel >= up.pricePerLevel.Count)
                continue;
            int price = up.pricePerLevel[curLevel];

            if (price <= lbsCount)
                result++;
        }

        return result;
    }

    public int GetPowerupLevel(string id)
    {
        return powerupLevels.Get(id, 1);
    }

    public int GetScoreForLevel(MissionHandler levelInfo)
    {
        return levels.Get(levelInfo.UniqueID + "_SCORE", 0);
    }

    public int GetTotalStars()
    {
        int starNum = 0;
        foreach (EpisodeInfo ep in SingletonMonoPrefab<LevelManager>.Instance.episodes)
        {
            foreach (MissionHandler ls in ep.levels)
            {
                starNum += GetStarsForLevel(ls);
            }
        }

        return starNum;
    }

    public int GetStarsForLevel(MissionHandler levelInfo)
    {
        return levels.Get(levelInfo.UniqueID + "_STARS", 0);
    }

    public int GetStickersRequiredToUnlockInfiniteLevel(int infiniteLevelIndex)
    {
        int stickersMissing = 0;
        int pictureIndex = 0;

        // The infinite level index is also used as the episode index. Each picture expects
        // stickerCount + 2 IDs numbered from 0, so a picture with stickerCount 3 checks _0 through
        // _4. The result is 0 once every ID is held.
        EpisodeInfo epInfo = SingletonMonoPrefab<LevelManager>.Instance.episodes[infiniteLevelIndex];
        foreach (EpisodeInfo.StickerData.StickerPictureInfo picInfo in epInfo.stickers.pictures)
        {
            for (int i = 0; i < ((int)picInfo.stickerCount + 2) ; i++)
            {
                if (SaveManager.Data.stickerData.GetStickerCount(string.Format("EP_{0}_PIC_{1}_{2}", infiniteLevelIndex, pictureIndex, i)) <= 0)
                    stickersMissing++;
            }
            pictureIndex++;
        }

        return stickersMissing;
    }

    #endregion


    #region setters


    /// <summary>
    /// Repairs only economy. SaveManager calls this after loading or resetting, since deserialized
    /// JSON may lack it.
    /// </summary>
    public void SetDefaultValuesIfNeeded()
    {
        if (this.economy == null)
        {
            this.economy = new Economy();
        }
    }

    public void SetPowerupLevel(string id, int aLevel)
    {
        powerupLevels.Set(id, aLevel);
    }

    public void SetScoreForLevel(int aScore, MissionHandler aLevel)
    {
        // SetScoreStarsForLevel skips the -1 stars, so only the score is written.
        SetScoreStarsForLevel(aLevel, -1, aScore);
    }
    public void SetStarsForLevel(int aStars, MissionHandler aLevel)
    {
        // Unlocking and analytics happen only on the first change from 0 stars to a positive
        // count. VIP levels are logged but leave lastUnlockedLevel and newLevelUnlocked alone, and
        // both of those are written on SaveManager.Data.
        int oldStars = GetStarsForLevel(aLevel);

        if (oldStars == 0 && aStars > 0)
        {
            bool isVip = aLevel.missionType == MissionType.Vip;

            if (!isVip)
            {
                SaveManager.Data.newLevelUnlocked = true;
                SaveManager.Data.lastUnlockedLevel = aLevel.levelIndex;

                // Indices 4, 9, 14 and so on are logged as boss fights; all logs use the 1-based
                // level number.
                if (aLevel.levelIndex % 5 == 4)
                    Anl.LogLevelUp((aLevel.levelIndex + 1).ToString(), "boss fight");
                else
                    Anl.LogLevelUp((aLevel.levelIndex + 1).ToString(), "regular");

            }
            else
            {
                Anl.LogLevelUp((aLevel.levelIndex + 1).ToString(), "vip");
            }
        }

        SetScoreStarsForLevel(aLevel, aStars, -1);
    }

    /// <summary>
    /// Only positive values are written, so a stored value can be replaced but never reset to 0
    /// here. The new value overwrites the old one without comparing them.
    /// </summary>
    private void SetScoreStarsForLevel(MissionHandler aLevel, int aStars, int aScore)
    {
        if (aScore > 0)
        {
            levels.Set(aLevel.UniqueID + "_SCORE", aScore);
        }
        if (aStars > 0)
        {
            levels.Set(aLevel.UniqueID + "_STARS", aStars);
        }
    }

    #endregion

    public bool IsGameplayTutorialDone()
    {
        // Counts as done once the first level of the first episode has any stars.
        return GetStarsForLevel(SingletonMonoPrefab<LevelManager>.Instance.episodes[0].levels[0]) > 0;
    }

    /// <summary>
    /// Builds three groups, shuffles each on its own and appends them in order. Episode 0 stickers
    /// come first, then episode 1 mixed with a second copy of episode 0, then the later episodes.
    /// It appends without clearing stickerList. Group a has 3 entries and b has 6 + 3 = 9; c has 9
    /// per episode from index 2 on, so 5 episodes give 3 + 9 + 27 = 39 entries.
    /// </summary>
    public void CreateShuffledStickerList()
    {
        var a = new List<StickerInfo>();
        var b = new List<StickerInfo>();
        var c = new List<StickerInfo>();

        for (int j = 0; j < 3; j++)
        {
            a.Add(new StickerInfo(0, j));
        }
        for (int j = 0; j < 3; j++)
        {
            for (int i = 0; i < 2; i++)
            {
                b.Add(new StickerInfo(1, j));
            }
        }
        for (int i = 0; i < a.Count; i++)
        {
            b.Add(a[i]);
        }
        for (int k = 2; k < SingletonMonoPrefab<LevelManager>.Instance.episodes.Length; k++ )
        {
            for (int j = 0; j < 3; j++)
            {
                for (int i = 0; i < 3; i++)
                {
                    c.Add(new StickerInfo(k, i));
                }
            }
        }

        a.Shuffle();
        b.Shuffle();
        c.Shuffle();

        for (int i = 0; i < a.Count; i++)
        {
            this.stickerList.Add(a[i]);
        }

        for (int i = 0; i < b.Count; i++)
        {
            this.stickerList.Add(b[i]);
        }

        for (int i = 0; i < c.Count; i++)
        {
            this.stickerList.Add(c[i]);
        }

        this.stickerListShuffled = true;
    }

    /// <summary>
    /// At the end of the list it is rebuilt and shuffled as a whole, so later rounds lose the first
    /// round's episode grouping, and stickerListReachedEnd records this. The picture number in the
    /// ID is always 0, so StickerInfo(2, 1) yields "EP_2_PIC_0_1".
    /// </summary>
    public string GetNextSticker()
    {
        if (!this.stickerListShuffled)
            CreateShuffledStickerList();

        StickerInfo curSticker = stickerList[lastGivenSticker];
        lastGivenSticker++;
        if (lastGivenSticker == stickerList.Count)
        {
            stickerList.Clear();
            CreateShuffledStickerList();
            stickerList.Shuffle();
            this.lastGivenSticker = 0;
            this.stickerListReachedEnd = true;
        }

        string result = $"EP_{curSticker.x}_PIC_{0}_{curSticker.y}";

        return result;
    }

}
