using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using UnityEngine;
using System;

public class AssetManager : SingletonMonoPersistent<AssetManager>
{
	public OpsDebugOptions debugOptions;
	
	public Action OnAssetsReady;
	public Action OnDownloadFailed;
	
	public bool areAssetsReady;

	public string narativepngAssetBundle = "narativepng";
	public string stickerAssetBundle = "stickers";

	public float secondsToCheckConn = 10;
	
	private void OnEnable()
	{
		AssetBundleManager.OnDownloadFailed += HandleDownloadFailed;
	}
	
	protected override void OnCreation() {}
	
	private void OnDisable()
	{
		AssetBundleManager.OnDownloadFailed -= HandleDownloadFailed;
	}

	private void Start()
	{
		if (CheckAssetDownloadNeed())
		{
			StartCoroutine(InitLocalAssetBundles());
			StartCoroutine(CheckInternet());
		} else
		{
			areAssetsReady = true;
			if (OnAssetsReady != null)
				OnAssetsReady.Invoke();
		}
	}
	
	IEnumerator CheckInternet()
	{
		yield return new WaitForSecondsRealtime(1f);
		WWW connTest = new WWW("https://www.google.com/");
		
		while (!connTest.isDone)
			yield return new WaitForEndOfFrame();
		
		if (connTest.error != null)
		{
			Debug.Log("error pinging servers: " + connTest.error);
			
			HandleDownloadFailed(connTest.error);
			
			StartCoroutine(CheckInternet());
		}
		else
		{
			StartCoroutine(InitAssetBundleDownload());
			StopCoroutine(CheckInternet());
		}
			
		// connection succeeded
		Debug.Log("====ping ok: " + connTest.text);

	}
	
	IEnumerator InitLocalAssetBundles()
    {
			
		OperationalManager.Log("Initializing local assetbundles load", true, debugOptions);

	    var path = Application.streamingAssetsPath;
	     
	    path = Path.Combine(path, "AssetBundles");
	    string platform = "iOS";		
#if UNITY_ANDROID
	    platform = "Android";		
#endif
	     
	    path = Path.Combine(path, platform);
	    
	    path = Path.Combine(path, "stickers");
	    
	    var req = AssetBundle.LoadFromFileAsync(path);
	    yield return req;
	    OperationalManager.Log("loaded asset bundle from file", true, debugOptions);
	    
	    
        var localBundle = req.assetBundle;
        if (localBundle == null)
        {
			OperationalManager.Log("assetbundle is null", false);
	        yield break;
        }
			
        OperationalManager.Log("loading textures into memory asynchronously", true, debugOptions);

        var textures = localBundle.LoadAllAssets<Texture2D>();
			
        
        try
        {
	        //clear the directory just in case there's old stuff there
	        if (Directory.Exists(Application.persistentDataPath + "/AssetBundles/" + "stickers" + "/"))
		        Directory.Delete(Application.persistentDataPath + "/AssetBundles/" + "stickers" + "/", true);
		        
	        //create the directory
	        Directory.CreateDirectory(Application.persistentDataPath + "/AssetBundles/" + "stickers" + "/");
        }
        catch (Exception e)
        {
	        OperationalManager.Log("Error caching textures while trying to create assets directory. Reason : " + e, true, debugOptions);
			yield break;
        }
			
        try
        {
	        //cache assets in assetbundle in the persistent data path
	        foreach (var texture in textures)
	        {
		        OperationalManager.Log("caching: " + texture.name, true, debugOptions);
		        //save texture in the assetbundle 
		        var bytes = texture.EncodeToPNG();
		        File.WriteAllBytes(Application.persistentDataPath + "/AssetBundles/" + "stickers" + "/" + texture.name + ".png", bytes);

		        OperationalManager.Log("done caching: " + texture.name, true, debugOptions);
	        }

	        //save custom assets cached data 
	        SaveManager.Data.areLocalAssetsCached = true;
	        SaveManager.Instance.SaveLocally();

	        areAssetsReady = true;
	        if (OnAssetsReady != null)
		        OnAssetsReady.Invoke();
        }
        catch (Exception e)
        {
	        OperationalManager.Log("error caching asset in assetbundle: " + "stickers" + ". Reason: " + e, true, debugOptions);
        }
    }
	
	
	IEnumerator InitAssetBundleDownload()
	{
		yield return StartCoroutine(Initialize());
		
		OperationalManager.Log("Asset Bundle Download Complete!", true, debugOptions);
	}

	// Initialize the downloading url and AssetBundleManifest object.
	IEnumerator Initialize()
	{
		InitializeSourceURL();
			
		// Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		var request = AssetBundleManager.Initialize();
		
		if (request != null) 
			yield return StartCoroutine(request);

		//check existance and download asset bundle for banner icons
		yield return AssetBundleManager.LoadAssetAsync(narativepngAssetBundle, "Fragrance6.png", typeof(Sprite));

		//check if assets are ready
		if (!CacheTextureAssets(narativepngAssetBundle))
			yield break;
		
		//save custom assets cached data 
		SaveManager.Data.areAssetsCached = true;
		SaveManager.Data.currentAssetsVersion = Application.version;
		SaveManager.Instance.SaveLocally();
	}

	void InitializeSourceURL()
	{
		string url = "file://" + Application.streamingAssetsPath + "/" + "AssetBundles";
#if UNITY_ANDROID
		url = "jar:file://" + Application.dataPath + "!/assets/" + "AssetBundles";
#endif
		AssetBundleManager.SetSourceAssetBundleURL(url);

	}

	/// <summary>
	/// Download and cache the Texture2D assets in an AssetBundle
	/// </summary>
	/// <param name="assetBundleName">Name of the AssetBundle to download and cache</param>
	/// <returns>True if assets were successfully downloaded or false if there was an error</returns>
	bool CacheTextureAssets(string assetBundleName)
	{
		OperationalManager.Log("caching assetbundle: " + assetBundleName, true, debugOptions);
		string error;
		//load assetBundle
		var bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out error);
		
		//load assets from cache
		var textures = bundle != null ? bundle.m_AssetBundle.LoadAllAssets<Texture2D>() : null;

		if (error != null || bundle == null)
		{
			OperationalManager.Log("Error caching assets in assetbundle: " + assetBundleName + "; err: " + error, true, debugOptions);
			return false;
		}

		try
		{
			//clear the directory just in case there's old stuff there
			if (Directory.Exists(Application.persistentDataPath + "/AssetBundles/" + assetBundleName + "/"))
				Directory.Delete(Application.persistentDataPath + "/AssetBundles/" + assetBundleName + "/", true);
		
			//create the directory
			Directory.CreateDirectory(Application.persistentDataPath + "/AssetBundles/" + assetBundleName + "/");
		}
		catch (Exception e)
		{
			OperationalManager.Log("Error caching textures while trying to create assets directory. Reason : " + e, true, debugOptions);
			return false;
		}
				
		try
		{
			//cache assets in assetbundle in the persistent data path
			foreach (var texture2D in textures)
			{
				OperationalManager.Log("caching: " + texture2D.name, true, debugOptions);
				//save texture in the assetbundle 
				var bytes = texture2D.EncodeToPNG();
				File.WriteAllBytes(Application.persistentDataPath + "/AssetBundles/" + assetBundleName + "/" + texture2D.name + ".png", bytes);
	
				OperationalManager.Log("done caching: " + texture2D.name, true, debugOptions);
			}
			
			return true;
		}
		catch (Exception e)
		{
			OperationalManager.Log("error caching asset in assetbundle: " + assetBundleName + ". Reason: " + e, true, debugOptions);
			return false;
		}
		
	}


	private Texture2D RetrieveCachedTexture(string assetBundleName, string texName)
	{		
		var texToReturn = new Texture2D(1,1);
		try
		{
			var fileData = File.ReadAllBytes(Application.persistentDataPath + "/AssetBundles/" + assetBundleName + "/" + texName + ".png");
			texToReturn.LoadImage(fileData);
			
			return texToReturn;
		}
		catch (Exception e)
		{
			OperationalManager.Log("error retrieving texture: " + e);
			SaveManager.Data.areAssetsCached = false;
			SaveManager.Instance.SaveLocally();

			return texToReturn;
		}
	}

	private bool CheckAssetDownloadNeed()
	{
		//if there's a higer app version than on the saveData, we need to redownload / delete previous assets and recache new assets
		if (IsVersionHigher(Application.version, SaveManager.Data.currentAssetsVersion))
		{
			return true;
		}
		
		//if we're missing assets cached in computer
		if (!SaveManager.Data.areAssetsCached)
		{
			return true;
		}
		
		if (!SaveManager.Data.areLocalAssetsCached)
		{
			return true;
		}

		return false;
	}

	bool IsVersionHigher(string version1, string version2)
	{
		var ver1 = version1.Split('.');
		var ver2 = version2.Split('.');
		
		//check if the current version is higher than the second one
		for (int i = 0; i < ver1.Length && i < ver2.Length; i++)
		{
			int ver1Section = -1, ver2Section = -1;
			int.TryParse(ver1[i], out ver1Section);
			int.TryParse(ver2[i], out   ver2Section);
				
			if (ver1Section > ver2Section)
				return true;
			
			if (ver1Section < ver2Section)
				return false;
		}

		if (ver1.Length > ver2.Length)
			return true;
		
		return false;

	}

	
	public T Load<T>(string aName) where T : UnityEngine.Object
	{
		return Resources.Load<T>("BigAssets/" + aName);
	}

	/// <summary>
	/// Load an AssetBundle
	/// </summary>
	/// <param name="assetBundleName">Name of AssetBundle to load</param>
	public void LoadAssetBundle(string assetBundleName)
	{
		string error;
		//load assetBundle
		var bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out error);
		
		//load assets
		var assets = bundle != null ? bundle.m_AssetBundle.LoadAllAssets() : null;
		
		if (error != null)
		{
			OperationalManager.Log("Error loading assetbundle: " + assetBundleName + "; err: " + error, true, debugOptions);
		}
	}
	
	public void UnloadAssetBundle(string assetBundleName)
	{
		string error;
		//load assetBundle  
		var bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out error);

		if (bundle != null)
			bundle.m_AssetBundle.Unload(true);
		
		if (error != null)
		{
			OperationalManager.Log("Error unloading assetbundle: " + assetBundleName + "; err: " + error, true, debugOptions);
		}
	}

	
	
	public Texture2D RetrieveTexture(string assetBundleName, string assetName)
	{
		return RetrieveCachedTexture(assetBundleName, assetName);
	}
	
	public T RetrieveAsset<T>(string assetBundleName, string assetName) where T : UnityEngine.Object
	{
		string error;
		var bundle = AssetBundleManager.GetLoadedAssetBundle(assetBundleName, out error);
		var asset = bundle != null ? bundle.m_AssetBundle.LoadAsset(assetName) as T : null;

		if (error != null)
		{
			OperationalManager.Log("Error retrieving asset: " + assetName + "; err: " + error, true, debugOptions);
		}
		
		return asset;
	}
	
	public void LoadFromAssetBundleAsync<T>(string aBundle, string assetName, Action<T> onReturnAsset) where T : UnityEngine.Object
	{
		StartCoroutine(LoadFromAssetBundleAsyncCoroutine<T>(aBundle, assetName, onReturnAsset));
	}
	
	
	
	IEnumerator LoadFromAssetBundleAsyncCoroutine<T>(string aBundle, string assetName, Action<T> onReturnAsset) where T : UnityEngine.Object
	{
		var startTime = Time.realtimeSinceStartup;
		
		// Load asset from assetBundle.
		var request = AssetBundleManager.LoadAssetAsync(aBundle, assetName, typeof(T));
		if (request == null)
		{
			if (onReturnAsset != null)
				onReturnAsset.Invoke(null);

			yield break;
		}
		
		yield return StartCoroutine(request);
		
		OperationalManager.Log("Loading asset took: " + (Time.realtimeSinceStartup - startTime));


		// Get the asset.
		var asset = request.GetAsset<T>();

		if (onReturnAsset != null)
			onReturnAsset.Invoke(asset);

	}
	
	private void HandleDownloadFailed(string errMessage)
	{
		OperationalManager.Log("Error downloading assets: " + errMessage);
		
		if (OnDownloadFailed != null)
			OnDownloadFailed.Invoke();
	}
	
}

[Serializable]
public class GameConfig
{

    [Serializable]
    public class DailyReward
    {
        public int amount;
        public string reward;
        public string rewardIcon;
    }

    [Serializable]
    public class ItemForSale
    {
        public string itemDescription;
        public string itemDisplayName;
        public string itemID;
        public string itemInfo;
    }

    [Serializable]
    public class Hero
    {
        public Dictionary<string, float> abilities;
        public string currency;
        public string name;
        public int price;
    }

    [Serializable]
    public class MissionData
    {

        [Serializable]
        public class EpisodeData
        {
            [Serializable]
            public class LevelData
            {
                public int[] goals;
                public int abTestIndex;
            }

            public int scoreMultiplier;
            public int starsNeeded;
            public Dictionary<string, LevelData> levels;
        }

        public Dictionary<string, EpisodeData> episodes;
    }

    [Serializable]
    public class PowerupUpgrade
    {
        public List<int> pricePerLevel;
        public List<float> secondsPerLevel;
    }

    [Serializable]
    public class ShopData
    {
        public List<ItemForSale> iaps;
        public List<ItemForSale> stickers;
        public List<ItemForSale> ladybugs;
        public List<ItemForSale> gifts;
        public Dictionary<string, PowerupUpgrade> upgradeInfo;

        public float GetPowerupDuration(string aPowerup)
        {
            var powerupLvl = SaveManager.Data.GetPowerupLevel(aPowerup);
            return upgradeInfo[aPowerup].secondsPerLevel[powerupLvl - 1];
        }
    }

    [Serializable]
    public class HeroProfiles
    {
        public List<Hero> heros;
    }

    [Serializable]
    public class NewCharacterBundleInfo
    {
        public string expiryDate;
        public int promoPrice;
    }

    [Serializable]
    public class HeroBundleInfo
    {
        public string expiryDate;
        public int bfAmount;
        public int chestsAmount;
        public int lbAmount;
    }
    
    [Serializable]
    public class SubscriptionDiscount
    {
        public string expiryDate;
    }

    [Serializable]
    public class ChestData
    {
        /// <summary>
        /// chests price updated from server.
        /// </summary>
        public int costToOpenNormalChest = 10;

        public int costToOpenSpecialChest = 20;
        public int costToOpenFirst;

        /// <summary>
        /// time in seconds to open normal chest with money.
        /// </summary>
        public int normalChestSecondsToOpen = 100;

        public PrefLikeDictionaryWithInts[] randomNormalChestRewards;

        public PrefLikeDictionaryWithInts[] randomSpecialChestRewards;

        public PrefLikeDictionaryWithInts[] randomVipChestRewards;

        public PrefLikeDictionaryWithInts[] firstChestReward;

        /// <summary>
        /// percent increase in chance to win unbox chest with sticker.
        /// </summary>
        public int percentChanceToGiveSticker = 40;

        /// <summary>
        /// time in minutes between the time which between player will get chest.
        /// </summary>
        public int minutesBetweenChests = 120;

        /// <summary>
        /// the maximum number of chests player will get a day.
        /// </summary>
        public int maxChestsPerDay = 3;

        /// <summary>
        /// time in seconds to open special chest with money.
        /// </summary>
        public int specialChestSecondsToOpen = 200;

        public int GetChestOpenPrice(string chestType)
        {
            if (chestType == ChestType.Normal.ToString())
            {
                return costToOpenNormalChest;
            }
            else if (chestType == ChestType.Special.ToString())
            {
                return costToOpenSpecialChest;
            }

            return costToOpenFirst;
        }
    }


    [Serializable]
    public class AbilityUpgradePrices
    {
        public List<int> prices;
    }

    [Serializable]
    public class StartingLevelsAdsOptions
    {
        public int freeReviveLevel;
        public int startingInterstitialsLevel;
    }

    [Serializable]
    public class FreeRunOptions
    {
        public bool hasFreeRun;
        public bool isTimed;
    }

    [Serializable]
    public class Difficulty
    {
        public float maxDifficultyFactor = 1.2f;
        public int levelWhereMaxDifficultyFactorBegins = 50;
        public float startSpeed = 55f;
        public float endSpeed = 70f;
        public float accelerationTime = 150f;
    }

    [Serializable]
    public class ButterflyInGameDropOptions
    {
        public int dropChance;
    }

    [Serializable]
    public class SubscriptionPromoOptions
    {
        public bool shouldShowOnSessionStart;
    }

    public float configVersion = 0.1f;
    public DailyReward[] dailyRewardStreak;

    public int costForInfiniteLevelPlay = 1;
    public int costToRevive = 20;
    public int numberOfTotalRevivesPerLevel = 999;
    public int numberOfRVsAllowedForRevive = 1;
    public int costToReviveCompound = 5;
    public int minutesToWaitForInfiniteLevel = 5;
    public int rateMeLevel = 10;
    public int secondsGivenToRevive = 5;
    public ChestData chestData = new ChestData();
    public MissionData missionData;
    public ShopData shopData;

    public PrefLikeDictionaryWithInts startingMoneyz;

    public HeroProfiles heroProfiles;
    public AbilityUpgradePrices abilityUpgradePrices;

    public StartingLevelsAdsOptions startingLevelsAdsOptions;

    public FreeRunOptions freeRunOptions;

    public ButterflyInGameDropOptions butterflyInGameDropOptions;

    public SubscriptionPromoOptions subscriptionPromoOptions;

    public NewCharacterBundleInfo newCharacterBundleInfo;
    public HeroBundleInfo heroBundleInfo;
    
    public SubscriptionDiscount subscriptionDiscount;

    public Difficulty difficulty;
}
