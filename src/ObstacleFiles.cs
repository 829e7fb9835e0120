/*
 * Builds, for the current level, an ordered list of obstacle map files, each paired with the track
 * chunk it belongs to. It also holds two small display helpers. CreateGlobalList picks
 * per-difficulty counts for the level and sorts every track's maps into easy, medium and hard
 * pools. It draws that many from each pool through AddDifficulty, then copies the result into
 * currentScrambledList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffetcController : MonoBehaviour
{
    public Vector3 posOffset;

    private ParticleSystem ps;

    /// <summary>
    /// Finds the first child ParticleSystem on first read, caches it, and reports its duration as
    /// the lifetime.
    /// </summary>
    public float LifeTime
    {
        get
        {
            if (ps == null)
            {
                ps = GetComponentInChildren<ParticleSystem>();
            }
            return ps.duration;
        }
    }
}

public class ItemPickUpTextIndicator : MonoBehaviour
{
    private RectTransform rectTransform;
    [SerializeField] private float tweenTime;
    [SerializeField] private float yOffset;
    /// <summary>
    /// Resting local y captured in Awake; each tween rises yOffset above it.
    /// </summary>
    private float startY;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        startY = rectTransform.localPosition.y;
    }

    private void OnEnable()
    {
        // Each showing starts from the first position, not from where the last one ended.
        rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, startY, rectTransform.localPosition.z);
        LeanTween.moveLocalY(gameObject, startY + yOffset, tweenTime).setEase(LeanTweenType.easeOutExpo);
    }

    private void OnDisable()
    {
        // Stops a tween still running when the object is hidden early, so it can't keep moving the
        // text before the next OnEnable resets it.
        LeanTween.cancel(gameObject);
    }
}

public class ObstacleFiles : MonoBehaviour
{
    [SerializeField] private List<MapChunkPair> mapsAndTheirChunks = null;

    public List<MapChunkPair> currentScrambledList;

    [Serializable]
    public class MapChunkPair
    {
        public TextAsset file;
        /// <summary>
        /// Parsed form of file, built on demand by Map.
        /// </summary>
        private Track.CachedObstacleConfig map;
        public GameObject chunk;

        public MapChunkPair (TextAsset aFile, GameObject aChunk)
        {
            file = aFile;
            chunk = aChunk;
        }

        /// <summary>
        /// Returns null for chunks with no map file. Otherwise it parses the file once and reuses
        /// the result, rebuilding it when the cache is missing or has lost its text asset.
        /// </summary>
        public Track.CachedObstacleConfig Map
        {
            get
            {
                if (file == null)
                {
                    return null;
                }
                if (map == null || map.textAsset == null)
                {
                    map = Track.CreateCachedObstacle(file);
                }
                return map;
            }
        }
    }

    /// <summary>
    /// Appends aDiffCount maps drawn at random without replacement from a copy of the pool. When
    /// the copy empties it is refilled, so every map is used before any repeats. With 3 maps and a
    /// count of 5, all three are added once, then two more come from a fresh copy. A count of zero
    /// or less adds nothing.
    /// </summary>
    private void AddDifficulty(List<MapChunkPair> aMapsAndChunksList, int aDiffCount)
    {
        if (aMapsAndChunksList.Count == 0)
        {
            Debug.LogWarningFormat("No difficulty tracks");
            return;
        }
        List<MapChunkPair> list = new List<MapChunkPair>(aMapsAndChunksList);
        for (int i = 0; i < aDiffCount; i++)
        {
            MapChunkPair item;
            item = list[UnityEngine.Random.Range(0, list.Count)];
            
            mapsAndTheirChunks.Add(item);
            list.Remove(item);
            if (list.Count == 0)
            {
                list = new List<MapChunkPair>(aMapsAndChunksList);
            }
        }
    }

    public void CreateGlobalList(List<GameObject> aTracks)
    {
        mapsAndTheirChunks.Clear();
        int[] diffArray;
        // Non-infinite, non-VIP levels with index 0–3 or 4–6 use saved custom counts; every other
        // level uses the episode's factors. The array needs at least three entries: easy, medium,
        // hard.
        if (PersistentData.CurrentLevel is InfiniteLevel)
        {
            diffArray = PersistentData.CurrentLevel.Episode.difficultyFactors;
        }
        else
        {
            if (PersistentData.CurrentLevel.missionType == MissionType.Vip)
            {
                diffArray = PersistentData.CurrentLevel.Episode.difficultyFactors;
            }
            else if (PersistentData.CurrentLevel.levelIndex < 4)
            {
                diffArray = SaveManager.Data.customDiffFor03;
            }
            else if (PersistentData.CurrentLevel.levelIndex < 7)
            {
                diffArray = SaveManager.Data.customDiffFor46;
            }
            else
            {
                diffArray = PersistentData.CurrentLevel.Episode.difficultyFactors;
            }
        }
        List<MapChunkPair> easy = new List<MapChunkPair>();
        List<MapChunkPair> medium = new List<MapChunkPair>();
        List<MapChunkPair> hard = new List<MapChunkPair>();
        foreach (GameObject chunk in aTracks)
        {
            Track track = chunk.GetComponent<Track>();
            foreach (TextAsset file in track.mapsEasy)
            {
                easy.Add(new MapChunkPair(file, chunk));
            }
            foreach (TextAsset file in track.mapsMedium)
            {
                medium.Add(new MapChunkPair(file, chunk));
            }
            foreach (TextAsset file in track.mapsHard)
            {
                hard.Add(new MapChunkPair(file, chunk));
            }
            // Chunks with no maps at all still enter the list with a null file, so they sit ahead
            // of every drawn map.
            if (track.mapsEasy.Count == 0 && track.mapsMedium.Count == 0 && track.mapsHard.Count == 0)
            {
                mapsAndTheirChunks.Add(new MapChunkPair(null, chunk));
            }
        }
        // The order of these calls sets the list order: all easy picks, then medium, then hard.
        AddDifficulty(easy, diffArray[0]);
        AddDifficulty(medium, diffArray[1]);
        AddDifficulty(hard, diffArray[2]);
        CreateScrambledList();
    }

    public void CreateScrambledList()
    {
        // Copies the references in the same order; nothing is shuffled here.
        currentScrambledList = new List<MapChunkPair>(mapsAndTheirChunks);
    }
}
