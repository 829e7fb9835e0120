using UnityEngine;
using UnityEngine.Events;

/// Base class for each type of Handler 
/// Derive from this class  
///   
/// * The idea is to provide a common framework to handle missions.
/// * A Mission must be a Generic type that has a set of objectives to complete.
/// * The objectives must be dependent of some events from the game.
/// * For each event that must be handled a different implementation of the LevelHandler class must be done.

//Adding a new Mission WILL REQUIRE
//* Fork LevelHandler and hook up to the relevant events;
//* Instantiate the new Missions on the LevelManager (Including the new type of Fork) - Also Add the Charater property.
//* Add Sprites for it in the Constants (In the MissionHandler.cs increase the enum as well)
//* Add Goal Icon in the Constants.
//* Don't forget to add the info on the Campaign Levels Spread sheet
public abstract class MissionHandler : MonoBehaviour
{
    /// <summary>
    /// The integer value indexes characterIconsForMap, so new entries go at the end to keep
    /// existing icons aligned.
    /// </summary>
    public enum Characters
    {
        Ladybug,
        Adrien,
        CatNoir,
        Marinette,
        All,
        Civilian,
        Hero,
        RenaRouge,
        Alya,
        QueenBee,
        Chloe,
        Nino,
        Carapace

    }

    public const string SCORE = "_SCORE";
    public const string STARS = "_STARS";
    public CameraIntroInfo cameraIntroInfo;
    public MissionHandler.Characters character;
    public int currentProgress;
    [SerializeField]
    public int[] goals;
    public bool[] goalsCompleted;
    public bool isComplete;
    public int levelIndex;
    public SpriteField missionNarrativeSprite;
    public MissionHandler nextLevel;
    public MissionHandler previousLevel;
    public Sprite progressIcon;
    public bool reverseCamera;
    public SceneField scene;

    protected GameModel model;
    protected GameView view;
    [SerializeField]
    public MissionHandler vipMission;

    [SerializeField]
    public MissionType missionType;

    public abstract string Description
    {
        get;
    }

    public abstract string DescriptionEncore
    {
        get;
    }

    protected abstract UnityEvent GetRelevantEvent();

    public int progressIncrement = 1;
    public float goalsModifier = 1f;

    /// <summary>
    /// Either this or goalsModifier need to be set if their vips are to use modifiers in their goal. 
    /// Where goalsModifier is directly applied to the goals themselves via SetGoalsModifier, the value of abTestIndex is only applied when onProgressChanged is called
    /// and is completely independent of the goal itself (and thus for any reason doesn't have to match the value of goalsModifier, as long as they are both supposed
    /// to get that value then the end result is the same).
    /// </summary>
    public int abTestIndex = -1;


    /// <summary>
    /// Scales goal i and truncates: 10 * 1.5 gives 15, and 7 * 0.5 gives 3.
    /// </summary>
    protected int GetGoal(int i)
    {
        return (int)(goals[i] * goalsModifier);
    }

    /// <summary>
    /// Progress toward the first goal as a ratio: 5 of 10 gives 0.5. It returns -1 when there are
    /// no goals or the first goal is 0 or less, and can go above 1.
    /// </summary>
    public virtual float CurrentProgressToPassNormalized
    {
        get
        {
            float cProgress = -1f;
            if (goals.Length <= 0) {
                return cProgress;
            }
            int goalToPass = GetGoal(0);
            if (goalToPass > 0) {
                cProgress = (float)currentProgress / goalToPass;
            }
            return cProgress;
        }
    }

    /// <summary>
    /// Progress across all goals as one 0 to 1 bar, with each goal worth an equal share. With goals
    /// 10, 20, 30 and progress 15, the first goal gives 1/3 and halfway to the second adds 1/6, for
    /// 0.5.
    /// </summary>
    public virtual float CurrentProgressNormalized
    {
        get
        {
            float cProgress = 0;
            int completedGoalIndex = -1;

            // Scans from the highest goal down so the largest goal already reached wins.
            for (int i = goals.Length - 1; i >= 0; i--)
            {
                if (currentProgress >= GetGoal(i))
                {
                    completedGoalIndex = i;
                    break;
                }
            }

            int completedGoalValue = 0;
            // Below the first goal the step is measured from 0 to goal 0: 5 of 10 with 3 goals
            // gives 5/30.
            int nextGoalValue = GetGoal(0);

            if (completedGoalIndex >= 0)
            {
                cProgress = (float)(completedGoalIndex + 1) / goals.Length;
                completedGoalValue = GetGoal(completedGoalIndex);

                if (completedGoalIndex < goals.Length - 1)
                {
                    nextGoalValue = GetGoal(completedGoalIndex + 1);
                }
                else
                {
                    nextGoalValue = completedGoalValue;
                }
            }

            // Skipped once the last goal is reached, or where two goals are equal, which also
            // avoids dividing by zero.
            if (nextGoalValue != completedGoalValue)
            {
                cProgress += (1f * (currentProgress - completedGoalValue)) / ((nextGoalValue - completedGoalValue) * goals.Length);
            }

            return cProgress;
        }
    }

    public string DescriptionCompleted
    {
        get
        {
            return Loc.Get(11);
        }
    }

    /// <summary>
    /// VIP levels share one episode object from LevelManager; every other level uses its parent as
    /// the episode.
    /// </summary>
    public virtual EpisodeInfo Episode
    {
        get
        {
            if (missionType == MissionType.Vip) {
                return SingletonMonoPrefab<LevelManager>.Instance.parentForVipLevels.GetComponent<EpisodeInfo>();
            }
            
            return transform.parent.GetComponent<EpisodeInfo>();
        }
    }

    public bool IsPassed
    {
        get
        {
            return SaveManager.Data.GetStarsForLevel(this) > 0;
        }
    }

    /// <summary>
    /// Unlock order comes from the hierarchy: a level opens once the previous sibling has stars. An
    /// episode's first level also needs the earlier episode's total star requirement and its last
    /// level passed, and the very first level is always open.
    /// </summary>
    public bool IsUnlocked
    {
        get
        {
            if (IsPassed)
            {
                return true;
            }

            int i = transform.GetSiblingIndex();

            if (i > 0)
            {
                // Assumes every sibling carries a MissionHandler.
                MissionHandler previousLevel = transform.parent.GetChild(i - 1).GetComponent<MissionHandler>();

                return SaveManager.Data.GetStarsForLevel(previousLevel) > 0;
            }


            int parentIndex = transform.parent.GetSiblingIndex();

            if (parentIndex > 0)
            {
                EpisodeInfo previousEpisode = transform.parent.parent.GetChild(parentIndex - 1).GetComponent<EpisodeInfo>();
                MissionHandler lastPreviousEpLevel = previousEpisode.transform.GetChild(previousEpisode.transform.childCount - 1).GetComponent<MissionHandler>();


                return SaveManager.Data.GetTotalStars() >= previousEpisode.starsNeededForCompletion && lastPreviousEpLevel.IsPassed;
            }

            return true;
        }
    }

    /// <summary>
    /// The position among siblings, which can differ from levelIndex.
    /// </summary>
    public int LevelNumber
    {
        get
        {
            return transform.GetSiblingIndex();
        }
    }

    public string MissionTitle
    {
        get
        {
            // Pads indexes below 10 to two digits, so 7 gives MISSION_TITLE_07.
            if (levelIndex < 10)
            {
                return "MISSION_TITLE_0" + levelIndex;
            }

            return "MISSION_TITLE_" + levelIndex;
        }
    }

    public string MissionTitleTranslated
    {
        get
        {
            int tIndex = levelIndex - (Episode.Number - 1) * 10;
            string tTitle = string.Format(Loc.Get(42), tIndex);
            return Loc.Get("EPISODE_TITLE_0" + (Episode.Number - 1));
        }
    }

    public string MissionLevelTranslated
    {
        get
        {
            int tIndex = levelIndex;
            string tTitle = string.Format(Loc.Get(42), tIndex);
            return tTitle;
        }
    }

    public virtual bool ShouldShowGameHUDAtBeginning
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Stars come from the highest goal that progress has reached. InfiniteLevel returns -1.
    /// </summary>
    public virtual int StarsAcquired
    {
        get
        {
            if (this is InfiniteLevel)
            {
                return -1;
            }
            
            for (int i = 2; i >= 0; i--)
            {
                if (currentProgress >= GetGoal(i))
                {
                    return i + 1;
                }
            }

            return 0;
        }
    }

    public virtual void DealWithExtraInfo(string aJson)
    {

    }

    public virtual string Title
    {
        get
        {
            return Loc.Get(MissionTitle);
        }
    }

    /// <summary>
    /// The parent name and own name together form the save key, so renaming either object separates
    /// the level from its saved data.
    /// </summary>
    public string UniqueID
    {
        get
        {
            return transform.parent.name + "/" + name;
        }
    }

    public Sprite GetCharacterSprite()
    {
        return SingletonMonoPrefab<Constants>.Instance.characterIconsForMap[(int)character];
    }

    public virtual Sprite GetGoalIcon()
    {
        return progressIcon;
    }

    /// <summary>
    /// Resets the modifier before reading the goal, so the displayed value uses whatever
    /// SetGoalsModifier sets.
    /// </summary>
    public virtual string GetGoalText(int i)
    {
        SetGoalsModifier();
        return GetGoal(i).ToString();
    }

    public virtual void SetGoalsModifier()
    {
        goalsModifier = 1f;
    }


    //Used to avoid instantiating each mission when loading the level info. Hook up to the relevant events on runtime.
    public virtual void HookUpToRelevantEvents()
    {
        // Completion flags start over on every hook-up and must match the goals in length.
        goalsCompleted = new bool[goals.Length];

        GetRelevantEvent().RemoveAllListeners();

        UnityAction listener = null;

        listener = () =>
        {
            OnEventTriggered();
        };


        GetRelevantEvent().AddListener(listener);
    }

    protected virtual void OnEventTriggered()
    {
        // Raises progress before notifying and checking, so listeners already see the new value.
        currentProgress += progressIncrement;
        model.onProgressChanged.Invoke();

        CheckGoalCompletion();
    }

    public virtual bool IsGoalComplete(int i)
    {
        return currentProgress >= GetGoal(i);
    }
    
    public virtual void OnBossDied(BossBehaviour aBoss)
    {
        
    }

    public virtual void OnFinishedCurrentGoal()
    {
        //this needs to be before IsComplete = true if you want 
        //the AB test to work with the controller (it listens for 
        //onLevelFailed or onLevelWon)
        SaveManager.Instance.SaveLocally();

        // Lower goals only save; the win and end of the run happen only at the third goal.
        if (currentProgress < GetGoal(2))
        {
            return;
        }

        view.ShowGameHud(false);
        Timer.CreateAndStartTimer(0f, delegate ()
        {
            view.FadeIn(0.75f, true, false, delegate ()
            {
                // The VIP check reads the current level from PersistentData, not this mission,
                // when it runs inside the fade callback.
                if (PersistentData.CurrentLevel.missionType == MissionType.Vip) {
                    model.RewardChest(ChestType.Vip);
                    view.ShowChestReward();
                }
                else {
                    view.ShowWinMenu();
                }
            });
        }
        );
        model.ShowPlayerWin();
        
        // Set after SaveLocally, as the comment at the top of this method requires.
        isComplete = true;
        UnhookEvents();
    }

    public virtual void ResetMission()
    {
        // Clears progress and the complete flag only; goalsCompleted is rebuilt when the mission
        // is hooked up again.
        currentProgress = 0;
        isComplete = false;
    }

    public void SetModelAndView(GameModel aGameModel, GameView aGameView)
    {
        model = aGameModel;
        view = aGameView;
    }

    public void UnhookEvents()
    {
        GetRelevantEvent().RemoveAllListeners();
    }

    protected virtual void CheckGoalCompletion()
    {
        // Marks at most one new goal per event, so a jump past two goals fires
        // onCurrentGoalCompleted once now and once on the next event.
        for (int i = 0; i < goals.Length; i++)
        {
            if (goalsCompleted[i])
            {
                continue;
            }

            bool goalCompleted = currentProgress >= GetGoal(i);

            if (goalCompleted)
            {
                goalsCompleted[i] = true;
                model.onCurrentGoalCompleted.Invoke();

                break;
            }
        }
    }

    protected string GetEncoreDescriptionForNormalMission(string aKey)
    {
        return GetEncoreDescriptionForNormalMission(SingletonMonoPersistent<Loc>.Instance.GetStringID(aKey));
    }

    /// <summary>
    /// Shows what is left: to the first goal while below it, otherwise to the third goal. For
    /// example, progress 4 with goals 10 and 30 gives 6, and progress 12 gives 18.
    /// </summary>
    protected virtual string GetEncoreDescriptionForNormalMission(int aKey)
    {
        string tSuffix;
        string tMessage = Loc.Get(aKey, (currentProgress < GetGoal(0)) ? GetGoal(0)-currentProgress : GetGoal(2) - currentProgress);
        
        bool isVIP = PersistentData.CurrentLevel.missionType == MissionType.Vip;

        if (currentProgress < GetGoal(0) && !isVIP) {
            tSuffix = Loc.Get(99);
        }
        else {
            tSuffix = Loc.Get(98);
        }

        // During VIP play the plain description is shown instead; when paused the count is always
        // toward the third goal.
        if (isVIP && !model.gameController.IsGamePaused) {
            tMessage = Loc.Get(Description);
        }
        else if (isVIP) {
            tMessage = Loc.Get(aKey, GetGoal(2) - currentProgress);
        }

        return tMessage + " " + tSuffix;
    }

    protected string GetSuffix()
    {
        string tSuffix;
        if (currentProgress < GetGoal(0))
        {
            tSuffix = Loc.Get(99);
        }
        else
        {
            tSuffix = Loc.Get(98);
        }

        return tSuffix;
    }

    /// <summary>
    /// Same amount as the encore text: the distance to the first goal while below it, otherwise to
    /// the third.
    /// </summary>
    protected int GetProgressLeft()
    {
        return (currentProgress < GetGoal(0)) ? GetGoal(0) - currentProgress : GetGoal(2) - currentProgress;
    }
}
