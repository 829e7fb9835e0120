/*
 * Static analytics helper that turns game state into flat parameter lists and forwards them to
 * AnalyticsManager.Instance. Each public Log method builds a list of alternating Params members
 * and values, mostly from PersistentData.CurrentLevel, SaveManager.Data and the GameModel.
 * LogWithList turns those pairs into a string-keyed dictionary for LogSimpleEvent. Mission start,
 * fail, complete and abandon events share CollectParamsForBasicMission; the end events add
 * CollectParamsExtra and CollectParamsSkills, and start and end open and close a timed duration
 * event under a matching name. Static fields carry context between calls: the last shop entered
 * and its tab feed shop click and transaction events, the last revive popup type feeds LogRevive,
 * and two send locks suppress repeated events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Anl
{
	public static SubscriptionImpressionLocations lastSubscriptionLocation;
	// static field that holds the shop Id
	static string currentShopId = "0";
	// static field that holds the shop Name
	static string currentShopName = "mainShop";
	// static field that holds the shop type
	static string currentShopType = "general";
	// static field that holds the entered source
	static string currentShopEnteredSource = "mainMenu";

	/// <summary>
	/// Maps the shop tab index to the label stored in shopTab. 0 gives "heros" and 4 gives
	/// "powerup"; any other value, including the -1 passed by LogShopEntered, gives "N/A". The
	/// label is read later as the shopPage parameter of shop entered, shop click and
	/// LogTransactionDict events, so it must be set before those are logged.
	/// </summary>
	public static void SetShopTab(int tabId)
	{
		switch (tabId)
		{
			case 0: shopTab = "heros"; break;
			case 1: shopTab = "ladybugs"; break;
			case 2: shopTab = "butterflies"; break;
			case 3: shopTab = "gifts"; break;
			case 4: shopTab = "powerup"; break;
			default: shopTab = "N/A"; break;
		}
	}
	/// <summary>
	/// Current shop tab label, written only by SetShopTab. It starts as "N/A" and keeps its last
	/// value across shop visits until SetShopTab changes it.
	/// </summary>
	static string shopTab = "N/A";

	/// <summary>
	/// A Dictionary Type.
	/// Contains a list of all the events that can occur in game.
	/// </summary>
	public enum Event
	{
		/// <summary>
		/// The Event value itself is passed to AnalyticsManager.LogSimpleEvent. The explicit
		/// numbers fix each member's value, so reordering members does not change it.
		/// </summary>
		uiInteraction = 0,
		shopClicked = 1,
		shopEntered = 2,
		rvWatched = 3,
		missionStarted = 4,
		missionAbandoned = 5,
		missionCompleted = 6,
		missionFailed = 7,
		missionReviveImpression = 8,
		missionRevive = 9,
		tutorialStepStarted = 10,
		tutorialStepCompleted = 11,
		parentalGateStart = 12,
		parentalGateComplete = 13,
		gateLocked = 14,
		gateUnlocked = 15,
		transaction = 16,
		socialConnect = 17,
		facebook = 18,
		leaderboard = 19,
		rateGame = 20,
		rateGameImpression = 21,
		levelUp = 22,
		itemCollected = 23,
		rewardCollected = 24,
		skillUpgraded = 25,
		stickerCollected = 26,
		missionObstacles = 27,
		mainScreen = 28,
		removeUserswith = 29,
		unlocking_new_level = 30,
		unlocking_new_boss_episode = 31,
	}

	/// <summary>
	/// A Dictionary Type.
	/// Contains a list of all the parameters that can be associated with an event
	/// </summary>
	public enum Params
	{
		//UI Params
		UIAction = 0,
		/// <summary>
		/// LogWithList turns each Params member into its dictionary key with ToString, so the
		/// member name, not its number, is the key sent. Renaming a member changes the emitted key,
		/// and CollectParamsSkills also parses names such as skillLevelMagnet back into members.
		/// </summary>
		UILocation = 1,
		UIName = 2,
		UIType = 3,

		//TutorialEvents Params
		tutorialStepName = 4,
		tutorialStepiD = 5,

		//missionStarted Params
		episodeName = 6,
		isTutorial = 7,
		levelObjective = 8,

		levelObjectiveStarOne = 9,
		levelObjectiveStarTwo = 10,
		levelObjectiveStarThree = 11,
		levelStars = 12,

		//mission completed / failed / abandoned
		currentRunStars = 13,

		//params shared between all mission events. Episode Name, Is Tutorial, levelObjective, levelObjectiveStarOne, levelObjectiveStarTwo, levelObjectiveStarThree,
		//missionCompleted / missionFailed / MisszionAbandoned
		missionID = 14,
		missionName = 15,
		missionType = 16,
		missionCharacter = 17,
		missionPlayTime = 18,
		levelPassProgression = 19,
		objectiveScore = 20,

		//missionReviveImpression & MissionRevive & MissionComplete & MissionFailed / MissionAbandoned & item collected
		rvRevive = 21,
		hardCurrencyRevive = 22,


		//levelUp params
		levelUpName = 23,

		// general params
		timeSinceInstall = 24,

		terminationReason = 25,
		reward = 26,
		rvDoubleReward = 27,
		age = 28,
		gateID = 29,
		userStars = 30,
		shopID = 31,
		shopName = 32,
		shopType = 33,
		storeEnteredSource = 34,
		shopPage = 35,


		rvOrigin = 36,


		//RevivePopupParams
		softCurrencyCollected = 37,//mission complete and mission failed


		//Skill Collected params
		skillCollectedMagnet = 38,
		skillCollectedMultiplier = 39,
		skillCollectedShield = 40,
		skillLevelMagnet = 41,
		skillLevelMultiplier = 42,
		skillLevelShield = 43,

		skillShownMagnet = 44,
		skillShownMultiplier = 45,
		skillShownShield = 46,

		//Transaction Params
		transactionID = 47,
		transactionName = 48,
		transactionType = 49,
		transactionReceipt = 50,
		transactionServer = 51,
		productsSpent = 52,
		productsReceived = 53,


		productID = 54,
		//RewardCollected
		itemCollectedName = 55,

		socialPlatform = 56,
		facebookStatus = 57,

		//Leaderboards
		leaderboardName = 58,
		userScore = 59,

		//Rate the game
		rewardOpenSource = 60,

		//Skill Upgraded
		currentSkillLevel = 61,
		newSkillLevel = 62,
		skillID = 63,
		skillName = 64,


		//stickerCollected
		stickerName = 65,
		stickerPageName = 66,

		//missionEndObstacleHitPopupComplete & missionEndObstacleHitPopupFailure
		missionEndStatus = 67,
		obstacleKillCount = 68,
		obstacleReviveCount = 69,
		obstacleName = 70,

		//mission revive params
		revivePopupType = 71,
		hardCurrencySpent = 72,
		reviveType = 73,

		//shopEntered
		itemID = 74,
		itemName = 75,
		itemType = 76,
		shopSource = 77,

		//Remove users from analytics
		excludeUser = 78,

		//subscriptions
		subscriptionStatus = 79,
		subscriptionDays = 80,
	}

	/// <summary>
	/// The two REVTYPE strings spell the same text as the Params members rvRevive and
	/// hardCurrencyRevive.
	/// </summary>
	public const string REVTYPE_ADS = "rvRevive";
	public const string REVTYPE_HC = "hardCurrencyRevive";

	public const string REV_BOTH = "bothOptions";
	public const string REV_NOMOREREVIVESWITHADS = "noMoreRevivesWithAds";
	public const string REV_NOADS = "noAdsAvailable";

	/// <summary>
	/// Appends five pairs of end-of-run data to the given list and returns that same list, so
	/// callers can chain it after CollectParamsForBasicMission. It reads
	/// PersistentData.CurrentLevel rather than a parameter, so it reports progress for whichever
	/// level is current at the time of the call.
	/// </summary>
	static List<object> CollectParamsExtra(List<object> objects, GameModel model, GameView view)
	{
		MissionHandler level = PersistentData.CurrentLevel;
		int progress;
		// Infinite levels report objectiveScore as 0; other levels report the level's
		// currentProgress.
		if (level is InfiniteLevel)
            progress = 0;
        else 
        {
        	progress = level.currentProgress;
        }
        

		objects.Add(Params.currentRunStars);
		objects.Add(model.StarsAcquired);
		objects.Add(Params.objectiveScore);
		objects.Add(progress);
		objects.Add(Params.rvRevive);
		objects.Add(model.adWatchRevives);
		objects.Add(Params.hardCurrencyRevive);
		objects.Add(model.hardCurrencyRevives);
		objects.Add(Params.softCurrencyCollected);
		objects.Add(view.scoreUpdater.CollectedLadybugs);

		return objects;
	}

	/// <summary>
	/// Appends one pair for each powerup entry in the model, skipping any key that contains "Yoyo".
	/// It then appends one saved level pair for each of Magnet, Shield and Multiplier, and returns
	/// the same list.
	/// </summary>
	static List<object> CollectParamsSkills(List<object> objects, GameModel model, GameView view)
	{
		foreach (KeyValuePair<string, int> item in model.powerupController.analyticsPowerupData)
		{
			if (item.Key.Contains("Yoyo"))
				continue;

			// Every key in analyticsPowerupData other than the "Yoyo" ones must exactly match a Params
			// member name, such as skillCollectedMagnet. Enum.Parse throws on any other key and
			// the whole mission event is lost.
			Params key = (Params)Enum.Parse(typeof(Params), item.Key);
			objects.Add(key);
			objects.Add(item.Value); 
		}

		// Each name builds a Params name from a prefix, so "Magnet" becomes "skillLevelMagnet",
		// while the upper-cased "MAGNET" is the key read from the save data. Adding a name here
		// needs a matching skillLevel member in Params, or Enum.Parse throws.
		string[] names = new string[3] { "Magnet", "Shield", "Multiplier" };
		foreach (string name in names)
		{
			int level = SaveManager.Data.GetPowerupLevel(name.ToUpper());
			string skillLevelName = "skillLevel" + name;
			Params skillLevelParam = (Params)Enum.Parse(typeof(Params), skillLevelName);


			objects.Add(skillLevelParam);
			objects.Add(level);
		}

		return objects;
	}

	/// <summary>
	/// Builds the eleven pairs shared by all mission start and end events from the given level and
	/// the save data. The order of the pairs is the order in which keys are added to the dictionary
	/// in LogWithList.
	/// </summary>
	private static List<object> CollectParamsForBasicMission(MissionHandler aLevel)
	{
		// universial params
		List<object> objects = new List<object>();
		string episodeName = aLevel.Episode.name;
		bool isTutorial;

		string objectiveType = aLevel.Description;
		// A null or empty Description is reported as "bossFight".
		if (objectiveType == null || objectiveType == string.Empty)
			objectiveType = "bossFight";


		// try to get the stars earned for the last time we completed the level.  To make this more accurate we will also need to record any boosters the player had enabled as well.  
		int starsEarned = SaveManager.Data.GetStarsForLevel(aLevel);
		int goalOne;
		int goalTwo;
		int goalThree;
		string levelIndex = aLevel.levelIndex.ToString();
		// Pads single-digit indices to two characters, so index 7 becomes "07" while 12 stays
		// "12". The same padding is repeated in most methods below, so missionID strings have the
		// same form across events.
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;


		string levelName = aLevel.MissionTitleTranslated;

		string levelType;
		// Non-infinite levels need at least three entries in goals. Infinite levels skip goals,
		// report zeros and use the fixed type "endless". isTutorial is true only for level index
		// 0.
		if (aLevel is InfiniteLevel == false)
		{
			isTutorial = aLevel.levelIndex == 0;
			goalOne = aLevel.goals[0];
			goalTwo = aLevel.goals[1];
			goalThree = aLevel.goals[2];
			// lastSelectedLevelType is the type stored by LogEventForPin or
			// LogEventForButtonLockedLevel.
			levelType = SaveManager.Data.lastSelectedLevelType;
		}
		else
		{
			isTutorial = false;
			goalOne = 0;
			goalTwo = 0;
			goalThree = 0;
			levelType = "endless";
		}

		//episodeName  
		objects.Add(Params.episodeName);
		objects.Add(episodeName);
		//isTutorial
		objects.Add(Params.isTutorial);
		objects.Add(isTutorial);
		//levelObjective
		objects.Add(Params.levelObjective);
		objects.Add(objectiveType);
		//levelObjectiveStarOne
		objects.Add(Params.levelObjectiveStarOne);
		objects.Add(goalOne);
		//levelObjectiveStarTwo
		objects.Add(Params.levelObjectiveStarTwo);
		objects.Add(goalTwo);
		//levelObjectiveStarThree
		objects.Add(Params.levelObjectiveStarThree);
		objects.Add(goalThree);
		//levelStars
		objects.Add(Params.levelStars);
		objects.Add(starsEarned);

		//missionID
		objects.Add(Params.missionID);
		objects.Add(levelIndex);
		//missionName
		objects.Add(Params.missionName);
		objects.Add(levelName);
		//missionType
		objects.Add(Params.missionType);
		objects.Add(levelType);
		// missionCharacter
		objects.Add(Params.missionCharacter);
		objects.Add(PersistentData.currentCharacter.ToString());

		return objects;
	}

	/// <summary>
	/// Entry point for events with a fixed argument list. Arguments alternate between a Params
	/// member and its value, as in Log(Event.levelUp, Params.levelUpName, name, Params.missionType,
	/// type).
	/// </summary>
	public static void Log(Event eventName, params object[] aParameters)
	{
		LogWithList(eventName, aParameters);
	}

	/// <summary>
	/// Turns alternating key/value entries into a dictionary keyed by each Params name. An odd
	/// count logs a warning and sends nothing; an empty array sends the event with no parameters.
	/// </summary>
	private static void LogWithList(Event eventName, object[] aParameters)
	{
		if (aParameters.Length % 2 != 0)
		{
			Debug.LogWarning("Invalid number of Params"); return;
		}

		Dictionary<string, object> parameters = new Dictionary<string, object>();
		for (int i = 0; i < aParameters.Length - 1; i += 2)
		{
			// Each even-position entry must be a boxed Params, or the cast throws. A Params
			// repeated within one call makes Dictionary.Add throw, and then the event is not sent.
			parameters.Add(((Params)aParameters[i]).ToString(), aParameters[i + 1]);
		}
		AnalyticsManager.Instance.LogSimpleEvent(eventName, parameters);
	}

	private static bool hasPlayedAnyMission = false;
	/// <summary>
	/// Sends missionStarted and then opens a timed event named after the current level. The failed,
	/// completed and abandoned methods close it under the same name.
	/// </summary>
	public static void LogMissionStartedEvent(MissionHandler aLevel)
	{
		hasPlayedAnyMission = true;
		LogWithList(Event.missionStarted, CollectParamsForBasicMission(aLevel).ToArray());
		// Levels above 80 get no timer here, matching the same guard in the three end methods. For
		// indices 0 to 80 the name is built from the tens and units digits, so index 7 gives
		// "Level_07_duration" and 45 gives "Level_45_duration".
		if (PersistentData.CurrentLevel.levelIndex > 80)
		{
			return;
		}
		// The prefix comes from aLevel's type, but the digits come from
		// PersistentData.CurrentLevel. The end methods use CurrentLevel for both, so the two must
		// refer to the same level for the names to match.
		if (aLevel is InfiniteLevel == false)
		{
			AnalyticsManager.Instance.LogTimedEvent("Level_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
		else
		{
			AnalyticsManager.Instance.LogTimedEvent("EndlessLevel_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
	}

	/// <summary>
	/// Builds the largest mission payload: the shared mission pairs, the end-of-run extras, the
	/// obstacle on the player's current track as terminationReason, the skill data, play time,
	/// progress and the last obstacle hit. It then sends missionFailed and closes the level's timed
	/// event.
	/// </summary>
	public static void LogMissionFailedEvent(GameModel model, GameView view)
	{
		List<object> objects = CollectParamsForBasicMission(PersistentData.CurrentLevel);
		objects = CollectParamsExtra(objects, model, view);



        // Looks up the active track in the first generator layer using the controller's current
        // track index. That index must be in range for activeTracks, or the lookup throws before
        // anything is logged.
        Track currentTrack = model.trackGenerator.layers[0].activeTracks[model.controller.GetTrackThatYouAreOn()];
        string obstacleName = currentTrack.obstacleFileUsed;
        objects.Add(Params.terminationReason);
		objects.Add(obstacleName);

		objects = CollectParamsSkills(objects, model, view);

		objects.Add(Params.missionPlayTime);
		// Play time is floored to whole seconds, so 12.9 becomes 12.
		objects.Add(Mathf.FloorToInt(model.missionTimeSeconds));

		//this is to be used for either wave missions (progress in percent) or collecteble stickers

		objects.Add(Params.levelPassProgression);
		// Progress is sent as a whole percentage, so a normalized 0.456 is rounded to 46.
		objects.Add(Mathf.RoundToInt(PersistentData.CurrentLevel.CurrentProgressToPassNormalized * 100));

		objects.Add(Params.obstacleName);
		objects.Add(model.controller.lastObstacleHit);

		LogWithList(Event.missionFailed, objects.ToArray());
		if (PersistentData.CurrentLevel.levelIndex > 80)
		{
			return;
		}
		if (PersistentData.CurrentLevel is InfiniteLevel == false)
		{
			AnalyticsManager.Instance.LogEndTimedEvent("Level_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
		else
		{
			AnalyticsManager.Instance.LogEndTimedEvent("EndlessLevel_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
	}

	/// <summary>
	/// Sends the same payload as the failed event, minus terminationReason, levelPassProgression
	/// and obstacleName, then closes the same timed event.
	/// </summary>
	public static void LogMissionCompleteEvent(GameModel model, GameView view)
	{
		List<object> objects = CollectParamsForBasicMission(PersistentData.CurrentLevel);
		objects = CollectParamsExtra(objects, model, view);


		objects = CollectParamsSkills(objects, model, view);
		objects.Add(Params.missionPlayTime);
		objects.Add(Mathf.FloorToInt(model.missionTimeSeconds));

		LogWithList(Event.missionCompleted, objects.ToArray());
		if (PersistentData.CurrentLevel.levelIndex > 80)
		{
			return;
		}
		if (PersistentData.CurrentLevel is InfiniteLevel == false)
		{
			AnalyticsManager.Instance.LogEndTimedEvent("Level_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
		else
		{
			AnalyticsManager.Instance.LogEndTimedEvent("EndlessLevel_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
	}

	/// <summary>
	/// Sends the completed payload plus levelPassProgression, with no obstacle data, then closes
	/// the level's timed event.
	/// </summary>
	public static void LogMissionAbandonedEvent(GameModel model, GameView view)
	{
		List<object> objects = CollectParamsForBasicMission(PersistentData.CurrentLevel);
		objects = CollectParamsExtra(objects, model, view);

		objects = CollectParamsSkills(objects, model, view);
		objects.Add(Params.missionPlayTime);
		objects.Add(Mathf.FloorToInt(model.missionTimeSeconds));

		//this is to be used for either wave missions (progress in percent) or collecteble stickers
		objects.Add(Params.levelPassProgression);
		objects.Add(Mathf.RoundToInt(PersistentData.CurrentLevel.CurrentProgressToPassNormalized * 100));

		LogWithList(Event.missionAbandoned, objects.ToArray());
		if (PersistentData.CurrentLevel.levelIndex > 80)
		{
			return;
		}
		if (PersistentData.CurrentLevel is InfiniteLevel == false)
		{
			AnalyticsManager.Instance.LogEndTimedEvent("Level_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
		else
		{
			AnalyticsManager.Instance.LogEndTimedEvent("EndlessLevel_" + PersistentData.CurrentLevel.levelIndex / 10 + "" + PersistentData.CurrentLevel.levelIndex % 10 + "_duration");
		}
	}
	/// <summary>
	/// Sends itemCollected with the item name as its single parameter.
	/// </summary>
	public static void LogItemCollect(string itemName, int levelIndex)
	{
		Log(Event.itemCollected, Params.itemCollectedName, itemName);
	}

	/// <summary>
	/// Sends a missionObstacles event with mission identity built from PersistentData.CurrentLevel,
	/// the fixed values "N/A", 1 and -1 for end status, kill count and revive count, and the given
	/// obstacle name. Unlike the mission payload, missionType here is "boss fight" for a
	/// BossMission and "regular" otherwise, not the saved level type.
	/// </summary>
	public static void LogObstacleHit(string obstacleName)
	{
		List<object> objects = new List<object>();

		bool isTutorial;

		string levelIndex = PersistentData.CurrentLevel.levelIndex.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelName = PersistentData.CurrentLevel.MissionTitleTranslated;

		string levelType;
		if (PersistentData.CurrentLevel is InfiniteLevel == false)
		{
			isTutorial = PersistentData.CurrentLevel.levelIndex == 0;
			levelType = (PersistentData.CurrentLevel is BossMission ? "boss fight" : "regular");
		}
		else
		{
			isTutorial = false;
			levelType = "endless";
		}

		// isTutorial
		objects.Add(Params.isTutorial);
		objects.Add(isTutorial);

		// missionID
		objects.Add(Params.missionID);
		objects.Add(levelIndex);

		// missionName
		objects.Add(Params.missionName);
		objects.Add(levelName);

		// missionType
		objects.Add(Params.missionType);
		objects.Add(levelType);

		objects.Add(Params.levelPassProgression);
		objects.Add(Mathf.RoundToInt(PersistentData.CurrentLevel.CurrentProgressToPassNormalized * 100));

		objects.Add(Params.missionEndStatus);
		objects.Add("N/A");

		objects.Add(Params.obstacleKillCount);
		objects.Add(1);

		objects.Add(Params.obstacleReviveCount);
		objects.Add(-1);

		objects.Add(Params.obstacleName);
		objects.Add(obstacleName);

		// missionCharacter
		objects.Add(Params.missionCharacter);
		objects.Add(PersistentData.currentCharacter.ToString());

		LogWithList(Event.missionObstacles, objects.ToArray());
	}

	/// <summary>
	/// Popup type from the most recent LogReviveImpression. LogRevive reports it, so an impression
	/// must be logged first, or the revive carries null.
	/// </summary>
	static string lastRevivePopupType;
	/// <summary>
	/// Records the popup type for the following LogRevive call before building the payload, which
	/// carries the ad and hard-currency revive counts so far.
	/// </summary>
	public static void LogReviveImpression(GameModel model, string revivePopupType)
	{
		lastRevivePopupType = revivePopupType;

		List<object> objects = new List<object>();
		string episodeName = PersistentData.CurrentLevel.Episode.name;


		string levelIndex = PersistentData.CurrentLevel.levelIndex.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;


		string levelName = PersistentData.CurrentLevel.MissionTitleTranslated;

		string levelType;
		if (PersistentData.CurrentLevel is InfiniteLevel == false)
		{
			levelType = (PersistentData.CurrentLevel is BossMission ? "boss fight" : "regular");
		}
		else
		{
			levelType = "endless";
		}

		//episodeName  
		objects.Add(Params.episodeName);
		objects.Add(episodeName);

		//missionID
		objects.Add(Params.missionID);
		objects.Add(levelIndex);

		//missionName
		objects.Add(Params.missionName);
		objects.Add(levelName);

		//missionType
		objects.Add(Params.missionType);
		objects.Add(levelType);

		//RevivePopupParams
		objects.Add(Params.rvRevive);
		objects.Add(model.adWatchRevives);
		objects.Add(Params.hardCurrencyRevive);
		objects.Add(model.hardCurrencyRevives);

		objects.Add(Params.revivePopupType);
		objects.Add(revivePopupType);

		objects.Add(Params.hardCurrencySpent);
		// Cost of the next hard-currency revive: the base cost plus one compound step per revive
		// already bought. With a base of 10, a step of 5 and two earlier revives, it reports 20.
		objects.Add(Constants.Config.costToRevive + (model.hardCurrencyRevives *
		                                             Constants.Config.costToReviveCompound));

		objects.Add(Params.missionPlayTime);
		objects.Add(Mathf.FloorToInt(model.missionTimeSeconds));

		objects.Add(Params.levelPassProgression);
		objects.Add(Mathf.RoundToInt(PersistentData.CurrentLevel.CurrentProgressToPassNormalized * 100));

		objects.Add(Params.obstacleName);
		objects.Add(model.controller.lastObstacleHit);

		// missionCharacter
		objects.Add(Params.missionCharacter);
		objects.Add(PersistentData.currentCharacter.ToString());

		LogWithList(Event.missionReviveImpression, objects.ToArray());
	}

	/// <summary>
	/// Mirrors the impression payload, but replaces the two revive counts with the chosen
	/// reviveType and reads the popup type stored by LogReviveImpression.
	/// </summary>
	public static void LogRevive(GameModel model, string reviveType)
	{
		List<object> objects = new List<object>();
		string episodeName = PersistentData.CurrentLevel.Episode.name;


		string levelIndex = PersistentData.CurrentLevel.levelIndex.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;


		string levelName = PersistentData.CurrentLevel.MissionTitleTranslated;

		string levelType;
		if (PersistentData.CurrentLevel is InfiniteLevel == false)
		{
			levelType = (PersistentData.CurrentLevel is BossMission ? "boss fight" : "regular");
		}
		else
		{
			levelType = "endless";
		}

		//episodeName  
		objects.Add(Params.episodeName);
		objects.Add(episodeName);

		//missionID
		objects.Add(Params.missionID);
		objects.Add(levelIndex);

		//missionName
		objects.Add(Params.missionName);
		objects.Add(levelName);

		//missionType
		objects.Add(Params.missionType);
		objects.Add(levelType);

		//RevivePopupParams

		objects.Add(Params.revivePopupType);
		objects.Add(lastRevivePopupType);

		objects.Add(Params.hardCurrencySpent);
		// Same formula as in LogReviveImpression, evaluated with the revive count current at this
		// call.
		objects.Add(Constants.Config.costToRevive + (model.hardCurrencyRevives *
		                                             Constants.Config.costToReviveCompound));

		objects.Add(Params.reviveType);
		objects.Add(reviveType);

		objects.Add(Params.missionPlayTime);
		objects.Add(Mathf.FloorToInt(model.missionTimeSeconds));

		objects.Add(Params.levelPassProgression);
		objects.Add(Mathf.RoundToInt(PersistentData.CurrentLevel.CurrentProgressToPassNormalized * 100));

		objects.Add(Params.obstacleName);
		objects.Add(model.controller.lastObstacleHit);

		// missionCharacter
		objects.Add(Params.missionCharacter);
		objects.Add(PersistentData.currentCharacter.ToString());

		LogWithList(Event.missionRevive, objects.ToArray());
	}

	/// <summary>
	/// An empty step name or a negative id drops the event silently. A null name is not caught by
	/// the empty check and is sent as is.
	/// </summary>
	public static void LogTutorialStepStart(string stepName, int stepId)
	{
		if (stepName == string.Empty)
			return;
		if (stepId < 0)
			return;

		Log(Event.tutorialStepStarted,
		    Params.tutorialStepName, stepName,
		    Params.tutorialStepiD, stepId);
	}

	/// <summary>
	/// Uses the same guards as LogTutorialStepStart, so started and completed events are filtered
	/// alike.
	/// </summary>
	public static void LogTutorialStepEnd(string stepName, int stepId)
	{
		if (stepName == string.Empty)
			return;
		if (stepId < 0)
			return;

		Log(Event.tutorialStepCompleted,
		    Params.tutorialStepName, stepName,
		    Params.tutorialStepiD, stepId);
	}

	public static void LogLevelUp(string levelUpName, string missionType)
	{
		Log(Event.levelUp,
		    Params.levelUpName, levelUpName,
		    Params.missionType, missionType);
	}

	/// <summary>
	/// Sends the skill's id, name and its level before and after the upgrade as four pairs.
	/// </summary>
	public static void LogSkillUpgraded(string skillID, string skillName, int currentSkillLevel, int newSkillLevel)
	{
		Log(Event.skillUpgraded,
		    Params.skillID, skillID,
		    Params.skillName, skillName,
		    Params.currentSkillLevel, currentSkillLevel,
		    Params.newSkillLevel, newSkillLevel);
	}

	/// <summary>
	/// Set when a shop is entered from one of the listed sources. The next LogShopEntered call
	/// clears it and sends nothing, so only the first of two back-to-back entries is logged.
	/// </summary>
	static bool isSendLocked;
	public static void LogShopEntered(string shopID, string shopName, string shopType, string storeEnteredSource)
	{
		// Any shopID other than "0" resets shopTab to "N/A" through SetShopTab(-1). This happens
		// before the lock check, so it also runs for a suppressed call.
		if (shopID != "0")
			// we are not in main menu, so reset the counter;
			Anl.SetShopTab(-1);

		if (isSendLocked)
		{
			Debug.Log("locking send for analytics shopEntered");
			isSendLocked = false;
			return;
		}

		// Entries from these five sources arm the lock for the next call; any other source leaves
		// it off.
		if (storeEnteredSource == "chestMenu" ||
		    storeEnteredSource == "renaAlyaBuyButton" ||
		    storeEnteredSource == "catAdrienBuyButton" ||
		    storeEnteredSource == "mainMenuAutoShow" ||
		    storeEnteredSource == "infinitePanelLevel")
		{
			isSendLocked = true;
		}

		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		// The current shop fields are updated only when the event is actually sent.
		// LogEventForShopClick and the transaction methods read them, so a suppressed entry leaves
		// the previous shop's values in place.
		currentShopId = shopID;
		currentShopName = shopName;
		currentShopType = shopType;
		currentShopEnteredSource = storeEnteredSource;

		Log(Event.shopEntered,
			Params.shopID, shopID,
			Params.shopName, shopName,
			Params.shopType, shopType,
			Params.storeEnteredSource, storeEnteredSource,
			Params.shopPage, shopTab,
			Params.missionID, levelIndex,
			Params.missionType, levelType);

	}

	/// <summary>
	/// Describes a click on a shop item, adding the shop context from the last sent LogShopEntered
	/// and the current tab. Before any shop entry it reports the field defaults "0", "mainShop",
	/// "general" and "mainMenu".
	/// </summary>
	public static void LogEventForShopClick(string itemID, string itemName, string itemType)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		Log(Event.shopClicked,
			Params.itemID, itemID,
			Params.itemName, itemName,
			Params.itemType, itemType,
			Params.shopID, currentShopId,
			Params.shopName, currentShopName,
			Params.shopSource, currentShopEnteredSource,
			Params.shopType, currentShopType,
			Params.shopPage, shopTab,
			Params.missionID, levelIndex,
			Params.missionType, levelType);
	}

	/// <summary>
	/// Sends a Click uiInteraction for a GameObject, naming the first ancestor that carries a
	/// MenuActivator as the location.
	/// </summary>
	private static void LogEventForUIElement(GameObject go, string type)
	{
		string action = "Click";
		string location = string.Empty;
		string name = go.name;
		string types = type;
		Transform parent = go.transform;
		// The do-while starts from the object's parent, so a MenuActivator on the object itself is
		// never used. Reaching the root without finding one gives "No Parent".
		do {
			parent = parent.parent;
		} while (parent != null && parent.GetComponent<MenuActivator>()  == null);

		if (parent != null)
		{
			location = parent.name;
		}else
		{
			location = "No Parent";
		}

		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
			Params.missionID, levelIndex,
			Params.missionType, levelType); ;
	}
		
	public static void LogEventForButton(GameObject go)
	{
		// Plain buttons pass the fixed type "Button" and leave the saved level untouched.
		LogEventForUIElement(go, "Button");
	}

	/// <summary>
	/// Stores the pin's level index and type in the save data and writes them locally before
	/// logging. This event and any later ones that read lastSelectedLevel then report the pin's
	/// level.
	/// </summary>
	public static void LogEventForPin(GameObject go, int levelIndex = 0, string levelType = "regular")
	{
		SaveManager.Data.lastSelectedLevel = levelIndex;
		SaveManager.Data.lastSelectedLevelType = levelType;
		SaveManager.Instance.SaveLocally();

		LogEventForUIElement(go, "Button");
	}

	/// <summary>
	/// Saves like LogEventForPin, then sends a Click event named after the object plus "_locked"
	/// and lockedType, so an object named "Btn" with an empty lockedType is reported as
	/// "Btn_locked". It repeats the MenuActivator walk of LogEventForUIElement because that method
	/// fixes the name to go.name.
	/// </summary>
	public static void LogEventForButtonLockedLevel(GameObject go, int levelIndex, string levelType = "regular", string lockedType = "")
	{
		SaveManager.Data.lastSelectedLevel = levelIndex;
		SaveManager.Data.lastSelectedLevelType = levelType;
		SaveManager.Instance.SaveLocally();

		string levelIndexLogged = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndexLogged.Length <= 1)
			levelIndexLogged = "0" + levelIndexLogged;

		string action = "Click";
		string location = string.Empty;
		string name = go.name + "_locked" + lockedType;
		string types = "Button";
		Transform parent = go.transform;
		do {
			parent = parent.parent;
		} while (parent != null && parent.GetComponent<MenuActivator>()  == null);

		if (parent != null)
		{
			location = parent.name;
		}else
		{
			location = "No Parent";
		}

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndexLogged,
		    Params.missionType, levelType); ;
	}

	/// <summary>
	/// The toggle state becomes part of the type, giving "CheckBox ON" or "CheckBox OFF".
	/// </summary>
	public static void LogEventForToggle(GameObject go, bool isOn)
	{
		LogEventForUIElement(go, "CheckBox " + (isOn ? "ON" : "OFF"));
	}

	/// <summary>
	/// Once a "loadTutorial" loading screen has been logged, this stays true, and nothing in this
	/// class clears it. That location is therefore reported at most once per run; other locations
	/// are never suppressed.
	/// </summary>
	static bool loadTutorialSendLock;
	public static void LogEventForLoadingScreen(string loadingLocation)
	{
		if (loadingLocation == "loadTutorial")
		{
			if (loadTutorialSendLock)
				return;
			loadTutorialSendLock = true;
		}

		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		string action = "WaitForLoad";
		string location = loadingLocation;
		string name = "LoadingScreen";
		string types = "LoadingScreen";
	
		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndex,
		    Params.missionType, levelType); ;
	}
	 
	/// <summary>
	/// Sends a swipe event in the sticker menu with fixed action, location, name and type strings,
	/// plus the saved level.
	/// </summary>
	public static void LogEventForFlipInStickerMenu()
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		string action = "FlipStickerMenu";
		string location = "StickerMenu";
		string name = "FlippityFlopitty";
		string types = "Swipe";

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndex,
		    Params.missionType, levelType); ;
	}

	/// <summary>
	/// The chosen character goes in as the UIAction, and the type is "Swipe" or "Button" depending
	/// on how it was picked.
	/// </summary>
	public static void LogEventForSelectingCharacter(bool isSwipe, string character)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		string action = character;
		string location = "Panel Level Details";
		string name = "CharSelect";
		string types = "Swipe";

		if (!isSwipe)
			types = "Button";

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndex,
		    Params.missionType, levelType); ;
	}

	/// <summary>
	/// The day number goes into the location, so day 3 is reported as "Day_3".
	/// </summary>
	public static void LogEventForDailyMissionImpression(int day)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		string action = "Impression";
		string location = "Day_" + day;
		string name = "DailyMission";
		string types = "Impression";

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndex,
		    Params.missionType, levelType); ;
	}

	/// <summary>
	/// The type is taken from SaveManager.Data.lastLoadedGLD, so it reflects whatever value the
	/// save data holds at the time of the call.
	/// </summary>
	public static void LogEventForBundleImpression()
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		string action = "Impression";
		string location = "MainMenu";
		string name = "BundleButton";
		string types = SaveManager.Data.lastLoadedGLD;

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndex,
		    Params.missionType, levelType); ;
	}

	/// <summary>
	/// Unlike the other UI events, this one includes no missionType; the caller supplies the
	/// action, location and type.
	/// </summary>
	public static void LogEventSubscriptionUiInteraction(string action, string location, string type)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string name = "subscription";

		Log(Event.uiInteraction,
			Params.UIAction, action,
			Params.UILocation, location,
			Params.UIName, name, 
			Params.UIType, type, 
			Params.missionID, levelIndex);
	}

	/// <summary>
	/// All four UI fields come from the caller; missionID and missionType come from the saved last
	/// selected level.
	/// </summary>
	public static void LogEventPowerupUsedUiInteraction(string action, string location, string name, string type)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		Log(Event.uiInteraction,
			Params.UIAction, action,
			Params.UILocation, location,
			Params.UIName, name, 
			Params.UIType, type, 
			Params.missionID, levelIndex,
			Params.missionType, SaveManager.Data.lastSelectedLevelType);
	}

	/// <summary>
	/// Logs a purchase with product dictionaries built by the caller, tagged with the last sent
	/// shop's id, the current tab and the saved level. transactionType is always "PURCHASE".
	/// </summary>
	public static void LogTransactionDict(string transactionName, Dictionary<string, object> productsReceivedDict, Dictionary<string, object> productsSpentDict)
	{

		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;
		Log(Anl.Event.transaction, 
		    Params.transactionName, transactionName, 
		    Params.transactionType, "PURCHASE",
		    Params.productsReceived, productsReceivedDict,
		    Params.productsSpent, productsSpentDict,
		    Params.shopID, Anl.currentShopId,
		    Params.missionID, levelIndex,
		    Params.missionType, levelType,
			Params.shopPage, shopTab);
	}

	/// <summary>
	/// Nests the purchase's amount and currency code as productsSpent = {realCurrency:
	/// {realCurrencyAmount, realCurrencyType}} and sends them with the store's transaction details
	/// and the saved level.
	/// </summary>
	public static void LogIAP(PurchaseDetails pDet, Dictionary<string, object> productsReceivedDict)
	{
		Dictionary<string, object> productsSpentDict = new Dictionary<string, object>();
		Dictionary<string, object> realCurrencyDict = new Dictionary<string, object>();

		realCurrencyDict.Add("realCurrencyAmount", pDet.realCurrencyAmount);
		realCurrencyDict.Add("realCurrencyType", pDet.realCurrencyCode);
		productsSpentDict.Add("realCurrency", realCurrencyDict);

		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;
		Log(Anl.Event.transaction, 
		    Params.productID, pDet.productID, 
		    Params.transactionID, pDet.transactionId,
		    Params.transactionName, pDet.transactioName, 
		    Params.transactionType, "PURCHASE",
		    Params.transactionReceipt, pDet.receipt, 
		    Params.transactionServer, pDet.transactionServer,
		    Params.productsReceived, productsReceivedDict, 
		    Params.productsSpent, productsSpentDict,
		    Params.shopID, Anl.currentShopId,
		    Params.missionID, levelIndex,
		    Params.missionType, levelType);
	}

	/// <summary>
	/// Sends the same payload as LogIAP, except that the amount comes from parsing priceInString
	/// and missionID comes from PersistentData.CurrentLevel instead of the saved last selected
	/// level. No missionType is sent.
	/// </summary>
	public static void LogValidatedIAP(PurchaseDetails pDet, string priceInString, Dictionary<string, object> productsReceivedDict)
	{
		Dictionary<string, object> productsSpentDict = new Dictionary<string, object>();
		Dictionary<string, object> realCurrencyDict = new Dictionary<string, object>();

		int price = 0;

		try
		{
			// Converts the price string to hundredths using float.Parse, which follows the current
			// culture, so "4.99" becomes 499 where '.' is the decimal separator. A parse failure
			// is logged, and the event still goes out with 0.
			price = Mathf.RoundToInt(float.Parse(priceInString)*100);
		}catch(Exception e)
		{
			Debug.LogException(e);
		}

		realCurrencyDict.Add("realCurrencyAmount", price);
		realCurrencyDict.Add("realCurrencyType", pDet.realCurrencyCode);
		productsSpentDict.Add("realCurrency", realCurrencyDict);

		string levelIndex = PersistentData.CurrentLevel.levelIndex.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;
		
		Log(Anl.Event.transaction, 
		    Params.productID, pDet.productID, 
		    Params.transactionID, pDet.transactionId,
		    Params.transactionName, pDet.transactioName, 
		    Params.transactionType, "PURCHASE",
		    Params.transactionReceipt, pDet.receipt, 
		    Params.transactionServer, pDet.transactionServer,
		    Params.productsReceived, productsReceivedDict, 
		    Params.productsSpent, productsSpentDict,
		    Params.shopID, Anl.currentShopId,
			Params.missionID, levelIndex);
	}

	/// <summary>
	/// rvDouble defaults to false when the caller does not say the reward was doubled by a rewarded
	/// ad.
	/// </summary>
	public static void LogRewardCollected(string rewardOpenSource, Dictionary<string, object> rewardDict, bool rvDouble = false)
	{
		Log(Event.rewardCollected,
		    Params.rewardOpenSource, rewardOpenSource,
		    Params.reward, rewardDict,
		    Params.rvDoubleReward, rvDouble);
	}

	/// <summary>
	/// Needs an id with at least five underscore-separated pieces, or the indexing throws. For
	/// "s_3_a_b_c" the name is "ab_c" and the page is "page_3"; the first piece is ignored.
	/// </summary>
	public static void LogStickerCollected(string stickerId)
	{
		string[] pieces = stickerId.Split('_');
		string stickerName = pieces[2] + pieces[3] + "_" + pieces[4];
		string stickerPageName = "page_" + pieces[1];

		Log(Event.stickerCollected,
		    Params.stickerName, stickerName,
		    Params.stickerPageName, stickerPageName);
	}

	/// <summary>
	/// Sends only the ad origin and the padded saved level index, with no missionType.
	/// </summary>
	public static void LogRewardedAdWatched(string rvOrigin)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		Log(Event.rvWatched, 
		    Params.rvOrigin, rvOrigin, 
		    Params.missionID, levelIndex); 
	}

	/// <summary>
	/// Sends an Impression uiInteraction whose location is the rewarded ad origin.
	/// </summary>
	public static void LogRewardedButtonImpression(string rvOrigin)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string levelType = SaveManager.Data.lastSelectedLevelType;

		string action = "Impression";
		string location = rvOrigin;
		string name = "rewardedAdButton";
		string types = "Impression";

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, types, 
		    Params.missionID, levelIndex,
		    Params.missionType, levelType); 
	}

	/// <summary>
	/// Sends a vipLevel uiInteraction at the fixed location "Panel Level Details" with the caller's
	/// action and type, plus the saved level index and type.
	/// </summary>
	public static void LogVipEvent(string action, string type)
	{
		string levelIndex = SaveManager.Data.lastSelectedLevel.ToString();
		if (levelIndex.Length <= 1)
			levelIndex = "0" + levelIndex;

		string location = "Panel Level Details";
		string name = "vipLevel";

		Log(Event.uiInteraction,
		    Params.UIAction, action,
		    Params.UILocation, location,
		    Params.UIName, name, 
		    Params.UIType, type, 
		    Params.missionID, levelIndex,
		    Params.missionType, SaveManager.Data.lastSelectedLevelType);
	}
}
