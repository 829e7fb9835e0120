using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

#if UNITY_ASSERTIONS
using UnityEngine.Assertions;
#endif

#if UNITY_EDITOR
using UnityEditor;
#endif

public class Constants : SingletonMonoPrefab<Constants>
{
    [Serializable]
    public struct DebugBool
    {
        [SerializeField] private bool valOnDebug;
        [SerializeField] private bool valOnRelease;

        public bool Value => Constants.Instance.release ? valOnRelease : valOnDebug;
    }

    #region DEPRECATED
    public bool alwaysStartFromMainMenu = true;
    public bool dontRecycle = true;
    #endregion

    public bool showDebugLevelTimes = false;

    public float marginForBanner = 100;
    public Sprite[] characterIconsForMap;
    public static string singleFreeRunPrefKey = "_singleRun";
    public static string nextFreeRunDatePrefKey = "_nextDate";
    public GameConfig config;

    public bool isTutorialDisabled = false;

    public bool loadAssetBundles = false;

    #region Power up tutorial
    public Sprite starEnabled;
    public Sprite starDisabled;
    #endregion

    public bool useTestSpeed = false;

    //Since we slow down the arkaSpeed property by a factor to make it suitable for max speed on device
    //we also want to allow manipulating the overall speed from within the editor
    public float testSpeed = 1;

    /*I would prefer to have all the bundled heroes inside the json, but its now too risky to change the code after all these modifications*/
    public string[] bundledHeroes = { "Adrien", "CatNoir" };
    public string[] newBundledHeroes = { "Nino", "Carapace" };
    public bool wasShownStarterPackThisSession = false;

    public Vector2 obstacleGridCellSize = Vector2.one;

    public Vector2 obstacleGridNormalizedOffset = Vector2.zero;
    //cache as static class variables
    private static Constants cachedResource;

    public bool release = true;

#region Mimimath
    public float resetMathDistance = 1000;
    #endregion

    #region SUBSCRIPTION
    public const string bundlePackId = "com.norsano.ladybug.bundlepack";
    public const string heroBundlePackId = "com.norsano.ladybug.catbundlepack";
    public const string subscriptionId = "com.norsano.ladybug.weeklysubscription";
    public const string subscriptionGPId = "com.norsano.lady.bug_weeklysubscription";

    public bool showedSubscriptionPromoOnSessionStart = false;
    public int levelsPassedForSubscriptionCondition = 0;
    public DateTime lastTimeSubscriptionPromoWasShowed = new DateTime();

    public Action OnSubscriptionInfoChanged;

    public bool playerIsInLevel = false;
    public bool shouldCheckSubscriptionFromService = true;

    public string GetHeroPairKey(string heroName)
    {
        switch (heroName)
        {
            case "Marinette":
            case "Ladybug":
                return "MarinetteLadybug";
            case "Adrien":
            case "CatNoir":
                return "AdrienCatNoir";
            case "Alya":
            case "RenaRouge":
                return "AlyaRenaRouge";
            case "Chloe":
            case "QueenBee":
                return "ChloeQueenBee";
            case "Nino":
            case "Carapace":
                return "NinoCarapace";
            default:
                Debug.LogError(string.Format("Paired namekey for hero {0} not found", heroName));
                return null;
        }
    }

    public bool ShouldShowSubscribeButton()
    {
        //don't reccommend subscription for hero caroussel if we have it all...
        if (SaveManager.Data.unlockedCharacters.Count != 0)
            return false;
        if (IsSubscribed)
            return false;
        return true;
    }

    public bool IsEligibleForSubscription => !IsSubscribed;

    public bool IsSubscribed
    {
        get
        {
            if (shouldCheckSubscriptionFromService)
            {
                BillingManager.Instance.CheckSubscription();
            }

            return SaveManager.Data.SubscriptionExpirationDate > TimeKeeper.Instance.GetLegitServerNowTime().ToUniversalTime();
        }
    }

    public bool AdsDisabledForever
    {
        get
        {
            return SaveManager.Data.AdsDisabledForever || SingletonMonoPrefab<Constants>.Instance.IsSubscribed;
        }
        set
        {
            SaveManager.Data.AdsDisabledForever = value;
        }
    }

    public void NotifySubscriptionInfoChanged()
    {
        if (OnSubscriptionInfoChanged != null)
            OnSubscriptionInfoChanged.Invoke();
    }

    public void AddSubscriptionDailyRewards()
    {
        SaveManager.Data.subscriptionDailyPowerUpsAvailable = true;
        SaveManager.Data.economy.Add(Currency.Ladybugs, 2000);
        SaveManager.Data.economy.Add(Currency.Butterflies, 20);
        SaveManager.Data.subscriptionMagnetsCount += 3;
    }

    public bool ShouldShowSubscriptionPromo()
    {
        if (IsEligibleForSubscription)
        {
            if (!showedSubscriptionPromoOnSessionStart
                && SaveManager.Data.lastUnlockedLevel >= 0
                && Config.subscriptionPromoOptions.shouldShowOnSessionStart)
            {
                Anl.lastSubscriptionLocation = SubscriptionImpressionLocations.gameStart;
                return true;
            }
            else if (SaveManager.Data.lastUnlockedLevel > 2
                  && lastTimeSubscriptionPromoWasShowed.AddMinutes(30) < TimeKeeper.Instance.GetLegitServerNowTime()
                  && levelsPassedForSubscriptionCondition > 4)
            {
                Anl.lastSubscriptionLocation = SubscriptionImpressionLocations.returnToMap;
                return true;
            }
        }
        return false;
    }

    public SubscriptionStatus SubscriptionStatusForAnalytics()
    {
        if (IsSubscribed)
            return SubscriptionStatus.active;

        if (SaveManager.Data.wasSubscribed && IsEligibleForSubscription)
            return SubscriptionStatus.canceled;

        if (IsEligibleForSubscription)
            return SubscriptionStatus.notActive;

        return SubscriptionStatus.notEligible;
    }
#endregion

#region Shop item

    public int GetPriceFor(string heroName)
    {
        List<GameConfig.Hero> heros = Config.heroProfiles.heros;
        foreach (var item in heros)
        {
            if (item.name.Contains(heroName))
            {
                int price;
                if (CheckForActiveBundle(item.name))
                {
                    price = Config.newCharacterBundleInfo.promoPrice;
                }
                else
                {
                    price = item.price;
                }
                return price;
            }
        }
        return 0;

    }

    public bool CheckForActiveBundle(string heroName)
    {
        bool promo = false;

        foreach (var item in newBundledHeroes)
        {
            if (heroName.Equals(item))
            {
                DateTime currentSystemTime = TimeKeeper.Instance.GetLegitServerNowTime();
                DateTime expiryDate = DateTime.Parse(Config.newCharacterBundleInfo.expiryDate);

                if (currentSystemTime < expiryDate)
                {
                    promo = true;
                }
            }
        }

        return promo;
    }

    public string GetSymbolFor(string heroName)
    {
        List<GameConfig.Hero> heros = Config.heroProfiles.heros;
        foreach (var item in heros)
        {
            if (item.name.Contains(heroName))
            {
                string bfChar = GetCurrencySymbol(Currency.Butterflies);
                string lbsChar = GetCurrencySymbol(Currency.Ladybugs);

                string symbToUse = item.currency.Equals("BF") ? bfChar : lbsChar;

                return symbToUse;
            }
        }
        return string.Empty;
    }

    public Currency GetCurrencyFor(string heroName)
    {
        List<GameConfig.Hero> heros = Config.heroProfiles.heros;
        foreach (var item in heros)
        {
            if (item.name.Contains(heroName))
            {
                return item.currency.Equals("BF") ? Currency.Butterflies : Currency.Ladybugs;
            }
        }
        return Currency.Butterflies;
    }
    #endregion

    public string GetRemainingHeroBundleTime()
    {
        DateTime currentDate = TimeKeeper.Instance.GetLegitServerNowTime();
        DateTime expirationDate = DateTime.Parse(Config.newCharacterBundleInfo.expiryDate);

        TimeSpan ts = expirationDate - currentDate;
        int days = ts.Days;
        int hours = ts.Hours;
        string remaining = string.Format("{0} {1}d {2}h", Loc.Get(225), days, hours);
        return remaining;
    }

    public void BuySubscription(Action onPurchaseSuccessful)
    {
        Anl.LogEventForShopClick(
            Constants.subscriptionId,
            "subscription",
            "subscription");
        BillingManager.Instance.PurchaseItem(Constants.subscriptionId, (res) =>
        {
            SingletonMonoPrefab<Constants>.Instance.shouldCheckSubscriptionFromService = true;
            SingletonMonoPrefab<Constants>.Instance.NotifySubscriptionInfoChanged();
            SingletonMonoPrefab<Constants>.Instance.AddSubscriptionDailyRewards();
            SaveManager.Data.wasSubscribed = true;
            SaveManager.Data.SubscriptionDays = 0;
			SaveManager.Data.subMagnetsTutorialShown = false;
            if (onPurchaseSuccessful != null)
            {
                onPurchaseSuccessful.Invoke();
            }
        });
    }

    public static GameConfig Config => Instance.config;

    public static Constants ConstantsResource
    {
        get
        {
            if (cachedResource == null)
            {
                GameObject prefab = Resources.Load(typeof(Constants).ToString()) as GameObject;
                cachedResource = prefab.GetComponent<Constants>();
            }
            return cachedResource;
        }
    }

    public string GetCurrencySymbol(Currency aCurrency)
    {
        return string.Format("<sprite name=\"{0}\">", aCurrency);
    }

    public string GetTextSymbol(string aSymbolName)
    {
        return string.Format("<sprite name=\"{0}\">", aSymbolName);
    }

    protected override void OnCreation()
    {
    }

    IEnumerator GetDefaultLocalGameData()
    {
        var pathGameConfig = Application.streamingAssetsPath + "/gameConfig.json";
        var data = new WWW(pathGameConfig);
        yield return data;
        DeserializeConfig(data.text, "OnCreation");
    }

    public void DeserializeConfig(string configJson, string source)
    {
        OperationalManager.Log("Deserializing json from: " + source);
        config = JsonConvert.DeserializeObject<GameConfig>(configJson);
    }
}
