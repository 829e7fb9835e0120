/*
 * Builds the level graph when the manager is created. It collects the episodes and infinite levels
 * from the children of their parent objects, swaps configured A/B-test variants into place, gives
 * each level a running index and the goals from config, and links levels and episodes into
 * previous and next chains. Config entries are looked up by the episode and level object names, so
 * those names must match the config keys. The static helpers only build resource path strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : SingletonMonoPrefab<LevelManager>
{
    public EpisodeInfo[] episodes;
    public MissionHandler[] infiniteLevels;

    public GameObject parentForEpisodes;
    public GameObject parentForInfiniteLevels;
    public GameObject parentForVipLevels;

    [SerializeField] private List<MissionHandler> ABTestLevelPairs;

    public static string GetStickerSpritePath(string aSprite)
    {
        return "Stickers/" + aSprite;
    }

    public static string GetMoviePath(string aMovie)
    {
        return aMovie + ".mp4";
    }

    public static string GetMissionNarrativeFullPath(string name)
    {
        return "NarrativeTextures/EpisodePNGs/" + name;
    }

    /// <summary>
    /// Unity's overloaded null check also treats destroyed objects as null, so a warning is logged
    /// for those too.
    /// </summary>
    public static void ShowWarningIfNull(Object aObj, string aWarning, params object[] objs)
    {
        if (aObj == null)
        {
            Debug.LogWarningFormat(aWarning, objs);
        }
    }

    [ContextMenu("Save Info To CSV")]
    public void SaveInfoAsCSV()
    {
    }

    public static T LoadAssetFromProject<T>(string aPath) where T : Object
    {
        T retObj = null;

        return retObj;
    }

    protected override void OnCreation()
    {
        int levelCounter = 0;
        episodes = parentForEpisodes.GetComponentsInChildren<EpisodeInfo>();
        infiniteLevels = parentForInfiniteLevels.GetComponentsInChildren<MissionHandler>();

        // Carried across loop passes so that each episode's first level can be linked from the
        // previous episode's last level.
        EpisodeInfo previousEpisode = null;
        foreach (var episode in episodes)
        {
            episode.levels = episode.GetComponentsInChildren<MissionHandler>();
            MissionHandler previousLevel = null;

            for (int i = 0; i < episode.levels.Length; i++)
            {
                MissionHandler level = episode.levels[i];

                // Any failure of the lookup below, such as a missing episode or level entry, is
                // swallowed and leaves this at -1.
                int configAbTestIndex = -1;
                try
                {
                    configAbTestIndex = Constants.Config.missionData.episodes[episode.name].levels[level.name].abTestIndex;
                }
                catch
                {
                }

                // A swap happens only when the config names a nonzero index equal to the level's
                // own; for example, a level with abTestIndex 2 and config 2 is replaced by the
                // pair level whose index is 2.
                if (configAbTestIndex != 0 && level.abTestIndex == configAbTestIndex)
                {
                    MissionHandler newLevel = GetNewLevelPair(level.abTestIndex);
                    if (newLevel != null)
                    {
                        // The variant takes the original's parent and sibling slot, and the
                        // original is moved under this manager so it is no longer a child of the
                        // episode.
                        newLevel.transform.SetParent(level.transform.parent);
                        newLevel.transform.SetSiblingIndex(level.transform.GetSiblingIndex());
                        level.transform.SetParent(this.gameObject.transform);
                        level = newLevel;
                        episode.levels[i] = level;
                    }
                }

                // The counter is never reset between episodes, so indices are global: if the first
                // episode has 10 levels it gets 0–9 and the next episode starts at 10.
                level.levelIndex = levelCounter++;
                // Unlike the A/B lookup, this lookup is not wrapped in a try, so a missing config
                // entry throws here.
                level.GetComponent<MissionHandler>().goals = Constants.Config.missionData.episodes[episode.name]
                    .levels[level.name].goals;
                level.previousLevel = previousLevel;
                if (previousLevel)
                {
                    previousLevel.nextLevel = level;
                }
                else if (previousEpisode)
                {
                    // This overwrites the link set at the end of the previous episode's pass,
                    // pointing it at the level that now holds the first slot after any swap.
                    previousEpisode.levels[previousEpisode.levels.Length - 1].nextLevel = level;
                }

                previousLevel = level;
            }

            // connecting the dots with the next episodes is handled here
            int episodeIndex = episode.transform.GetSiblingIndex();
            // The last level of each episode points at the first child of the next episode; the
            // first child there is not yet passed through the A/B swap above, so the link is set
            // again to the level that takes its place once the next episode is processed.
            if (episodeIndex < episodes.Length - 1)
            {
                episode.levels[episode.levels.Length - 1].nextLevel =
                    episodes[episodeIndex + 1].transform.GetChild(0).GetComponent<MissionHandler>();
            }

            episode.starsNeededForCompletion = Constants.Config.missionData.episodes[episode.name].starsNeeded;
            episode.previousEpisode = previousEpisode;
            if (previousEpisode)
            {
                previousEpisode.nextEpisode = episode;
            }

            previousEpisode = episode;
            // The nth episode by sibling order is paired with the nth infinite level, so there
            // must be at least as many infinite levels as episodes.
            int infiniteLevelIndex = episode.transform.GetSiblingIndex();
            InfiniteLevel infiniteLevel = infiniteLevels[infiniteLevelIndex].GetComponent<InfiniteLevel>();
            infiniteLevel.levelIndex = infiniteLevelIndex;
            infiniteLevel.scoreMultiplier = Constants.Config.missionData.episodes[episode.name].scoreMultiplier;
        }
    }

    /// <summary>
    /// Linear search that returns the first pair level with a matching index, or null if none
    /// matches.
    /// </summary>
    private MissionHandler GetNewLevelPair(int pairIndex)
    {
        foreach (MissionHandler missionHandler in ABTestLevelPairs)
        {
            if (missionHandler.abTestIndex == pairIndex)
            {
                return missionHandler;
            }
        }

        return null;
    }
}
