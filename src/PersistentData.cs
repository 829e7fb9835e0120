/*
 * Holds cross-scene game state in a prefab-backed singleton: the level to play, boss and free-run
 * flags, a test map and the chosen characters. Each static property goes through Instance, so the
 * first access loads the prefab from Resources and runs OnCreation. OnCreation picks the starting
 * level from LevelManager and caches the track objects by name. Level assignments keep the boss
 * flag in step, and track lookups use the cache during play and read Resources directly in the
 * editor.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersistentData : SingletonMonoPrefab<PersistentData> {
    private bool isBossMission;
    public int episodeToLoad;
    
    public int levelToLoad;
    
    [SerializeField] private MissionHandler currentLevelInfo;
    
    public static MissionHandler CurrentLevel {
        get {
            return Instance.currentLevelInfo;
        }
        set {
            Instance.currentLevelInfo = value;
            // Recomputed on every assignment, so null or a non-boss mission clears the flag.
            Instance.isBossMission = value is BossMission;
        }
    }

    [SerializeField] private bool isTestingGLD;
    public static bool IsTestingGLD {
        get {
            if (Instance.isTestingGLD) {
                return true;
            }

            return false;
        }
    }

    private bool wasFreeRun;

    [SerializeField] private ObstacleFiles.MapChunkPair testMap;
    public static ObstacleFiles.MapChunkPair MyTestMap {
        get { return Instance.testMap; }
        set { Instance.testMap = value; }
    }
    
    public static MissionHandler LevelBeforeVipMission {
        get { return Instance.levelBeforeVipMission; }
        set { Instance.levelBeforeVipMission = value; }
    }

    /// <summary>
    /// These are static fields, so unlike the properties they don't create the singleton and live
    /// outside the prefab instance.
    /// </summary>
    public static MissionHandler.Characters currentCharacter;
    public static MissionHandler.Characters selectedCharacter;

    private MissionHandler levelBeforeVipMission;

    public static bool IsCurrentLevelBossMission {
        get {
            if (Instance.isBossMission) {
                return true;
            }

            return false;
        }
    }
    public static MissionHandler.Characters GetDefaultCharacterAfterFreeRun() {
        // Example: a level whose character is Hero yields Ladybug; any other character yields
        // Marinette.
        if (CurrentLevel.character != MissionHandler.Characters.Hero) {
            return MissionHandler.Characters.Marinette;
        } else {
            return MissionHandler.Characters.Ladybug;
        }
    }

    public static bool WasFreeRun {
        get { return Instance.wasFreeRun; }
        set { Instance.wasFreeRun = value; }
    }

    private Dictionary<string, GameObject> nameToTrack = new Dictionary<string, GameObject>(); 

    public static Object GetTrackObject(string aName) {
        if (Application.isPlaying) {
            if (!Instance.nameToTrack.ContainsKey(aName)) {
                return null;
            }
            return Instance.nameToTrack[aName];
        } else {
            // Outside play mode the cache is skipped: the folder is loaded on each call and the
            // first name match wins.
            var all = Resources.LoadAll<Transform>("TrackObjects");
            foreach (var trackObject in all) {
                if (trackObject.name == aName) {
                    return trackObject.gameObject;
                }
            }
            return null;

        }
    }

    protected override void OnCreation() {
        currentLevelInfo = LevelManager.Instance.episodes[episodeToLoad].levels[levelToLoad];
        var all = Resources.LoadAll<Transform>("TrackObjects");
        foreach (var trackObject in all) {
            // Dictionary.Add throws on a repeated name, so names under TrackObjects must be
            // unique.
            nameToTrack.Add(trackObject.name, trackObject.gameObject);
        }

        // Boss status is set here at creation and again each time CurrentLevel is assigned.
        if (currentLevelInfo is BossMission) {
            isBossMission = true;
        }
    }
}
