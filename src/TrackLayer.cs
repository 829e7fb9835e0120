/*
 * Builds an endless run of track chunks ahead of the player, placing one chunk per UpdateLayer
 * call while the last chunk ends short of the render distance. Each chunk comes from the first
 * available of these sources: an active sideways sequence, an active bonus sequence, the queued
 * start tracks, a test chunk, a hybrid swap cycle, or the shuffled obstacle list. Randomly drawn
 * maps must pass MapIsCompatible. Placed chunks sit end to end along Z in activeTracks, and the
 * oldest is recycled once their combined length passes a limit. AwakeLayer must run first: it
 * wires the generator, initializes the sequences and registers every prefab for preinstantiation.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TrackLayer : MonoBehaviour
{
    /// <summary>
    /// Settings and counter for hybrid layers. After swapTracksRate counted chunks, an intro or
    /// outro chunk is placed and the chunk pool switches between chunks and the layer's own tracks,
    /// alternating direction each time.
    /// </summary>
    [System.Serializable]
    public class SwapTracks
    {
        /// <summary>
        /// This is compared for equality with currentPlacedTracks, so it counts the chunks placed
        /// between swaps.
        /// </summary>
        public int swapTracksRate = 10;
        /// <summary>
        /// Chooses whether the next swap enters the swap pool with an intro chunk or leaves it with
        /// an outro chunk; it flips after each swap.
        /// </summary>
        public bool useSwapTracks = true;
        public bool isHybrid = false;
        public bool supportsNonHero = false;
        public ObstacleFiles.MapChunkPair[] chunkIntro;
        public ObstacleFiles.MapChunkPair[] chunkOutro;
        public List<GameObject> chunks;
        /// <summary>
        /// Counts the random chunks placed since the last swap, and is reset to 0 when a swap chunk
        /// is placed.
        /// </summary>
        public int currentPlacedTracks;
    }

    /// <summary>
    /// UpdateLayer uses these entries front to back before it draws any random chunk, and removes
    /// each one as it is placed, so every entry is placed only once.
    /// </summary>
    public List<ObstacleFiles.MapChunkPair> startTracksAndTheirMaps;

    public ObstacleFiles obstacleInfo;

    public Track.SpecialTrackSequence sidewaysTrackConfig;
    public Track.SpecialTrackSequence sidewaysTrackConfigHybrid;
    public Track.SpecialTrackSequence bonusTracksConfig;

    [SerializeField]
    private SwapTracks swapTracks;

    /// <summary>
    /// The Z where the next chunk starts. Each placement advances it by the chunk's zSize plus any
    /// rooftop gap, and Reset sets it to 0.
    /// </summary>
    public float trackCurrentZ;
    public List<GameObject> tracks; //list of prefabs

    /// <summary>
    /// Set on every placement to whether that chunk came from the sideways sequence.
    /// </summary>
    private bool sidewaysChunksActive;
    public bool usingSwapTracksRightNow = false;
    public List<Track> activeTracks = new List<Track>();

    /// <summary>
    /// When the combined zSize of activeTracks exceeds this value and more than three chunks are
    /// placed, the oldest chunk is recycled.
    /// </summary>
    public float resetAfterTrackSizeExceedsThis = 1650;

    /// <summary>
    /// Holds either sidewaysTrackConfig or, during a hybrid swap phase, sidewaysTrackConfigHybrid.
    /// UpdateLayer asks it first whether sideways chunks must be placed.
    /// </summary>
    private Track.SpecialTrackSequence currentSidewaysConfig;

    private TrackGenerator trackGenerator;

    public static void AddObjectsFromObstacleConfigsToPreinstList(List<Track.CachedObstacleConfig> aListOfConfigs)
    {
        // Null or empty lists are ignored, so callers can pass optional config lists without
        // checking them first.
        if (aListOfConfigs == null || aListOfConfigs.Count == 0)
        {
            return;
        }

        foreach (Track.CachedObstacleConfig cachedObstacleConfig in aListOfConfigs)
        {
            cachedObstacleConfig.SetPreinstValues();
        }
    }

    /// <summary>
    /// Parses each text asset as JSON into obstacle config data and wraps it with its cached array
    /// and its source asset, giving one result per input in the same order. Text that is not valid
    /// JSON makes the deserializer throw, which stops the whole list.
    /// </summary>
    public static List<Track.CachedObstacleConfig> CreateCachedObstacles(List<TextAsset> aObstacles)
    {
        var resultList = new List<Track.CachedObstacleConfig>();
        foreach (var file in aObstacles)
        {
            var ocd = Newtonsoft.Json.JsonConvert.DeserializeObject<Track.ObstacleConfigData>(file.text);
            var newCachedObstacle = new Track.CachedObstacleConfig() {array = ocd.GetCachedObstacleConfigData(file), ocd = ocd, textAsset = file };
            resultList.Add(newCachedObstacle);
        }

        return resultList;
    }

    /// <summary>
    /// Must run before UpdateLayer. It stores the generator, initializes the sideways and bonus
    /// sequences, builds the chunk pool from tracks, registers prefabs for preinstantiation and
    /// clears any chunks already placed.
    /// </summary>
    public void AwakeLayer(TrackGenerator aTrackGenerator)
    {
        obstacleInfo = GetComponent<ObstacleFiles>();
        trackGenerator = aTrackGenerator;
        sidewaysTrackConfig.Init();

        if(swapTracks.isHybrid)
        {
            sidewaysTrackConfigHybrid.Init();
        }

        bonusTracksConfig.Init();
        // The chunk pool starts from the layer's own tracks. A hybrid swap later rebuilds it from
        // swapTracks.chunks and back again.
        obstacleInfo.CreateGlobalList(tracks);


        // Hybrid layers start in the normal phase, so the plain sideways sequence is the active
        // one.
        currentSidewaysConfig = sidewaysTrackConfig;
        currentSidewaysConfig.Init();

        AddAllTracksToPreinstList();
        Reset();
    }

    /// <summary>
    /// Recycles each obstacle under an active chunk whose first non-trigger collider lies within
    /// aDistance of the player, unless that collider is tagged ground. Squared distances avoid a
    /// square root, so an aDistance of 10 is compared against 100.
    /// </summary>
    public void DeactivateObstaclesAroundPlayer(float aDistance)
    {
        float maxSqrDistance = aDistance * aDistance;
        // Obstacles are collected first and recycled after the loops, because recycling a child
        // moves it out of the transform being iterated.
        List<GameObject> gos = new List<GameObject>();
        foreach (Track track in activeTracks)
        {
            if (track.obstacleParent == null)
            {
                continue;
            }

            foreach (Transform t in track.obstacleParent)
            {
                Collider[] colliders = t.GetComponentsInChildren<Collider>(true);
                Collider origCol = null;
                // Takes the first collider that is not a trigger, including colliders on inactive
                // children. An obstacle with only trigger colliders gets no distance check.
                foreach (Collider c in colliders)
                {
                    if (c.isTrigger)
                    {
                        continue;
                    }

                    if (origCol == null)
                    {
                        origCol = c;
                        break;
                    }
                }

                if (origCol)
                {
                    float sqrDistance = (origCol.transform.position - trackGenerator.playerTransform.position)
                        .sqrMagnitude;
                    if (sqrDistance <= maxSqrDistance && !origCol.tag.Equals("ground"))
                    {
                        gos.Add(t.gameObject);
                    }
                }

                // An obstacle carrying both of these components is recycled regardless of its
                // distance.
                if (t.GetComponent<CoinShapeComputer>() && t.GetComponent<DisableIfNotSuperhero>())
                {
                    gos.Add(t.gameObject);
                }
            }
        }

        foreach (GameObject go in gos)
        {
            MainObjRecycler.DestroyObj(go);
        }
    }

    public void Reset()
    {
        // Placement restarts at Z 0, and every placed chunk is deactivated and recycled.
        trackCurrentZ = 0;
        DestroyActiveTracks();
    }

    Track InstantiateTrack(GameObject aGo)
    {
        // Both overloads take an instance from MainObjRecycler and return its Track component.
        return MainObjRecycler.InstantiateObj(aGo).GetComponent<Track>();
    }

    Track InstantiateTrack(Track aTrack)
    {
        return MainObjRecycler.InstantiateObj(aTrack.gameObject).GetComponent<Track>();
    }

    /// <summary>
    /// Places at most one chunk per call, and only when trackCurrentZ is behind playerZ plus the
    /// render distance. For example, with playerZ 100 and a render distance of 300, a trackCurrentZ
    /// of 380 places one chunk, while 420 places nothing. Repeated calls fill the gap.
    /// </summary>
    public void UpdateLayer()
    {
        float zDistanceForTrackToSpawn = trackGenerator.controller.playerZ + trackGenerator.trackRenderDistance;
        if (trackCurrentZ < zDistanceForTrackToSpawn)
        {
            Track newTrack = null;
            Track.CachedObstacleConfig chosenMap = null;

            // An active sideways sequence takes priority over every other source. Its chunk gets a
            // random map from the list the sequence returns, and that map is not checked by
            // MapIsCompatible.
            if (currentSidewaysConfig.MustPlaceTracksFromHere)
            {
                sidewaysChunksActive = true;
                List<Track.CachedObstacleConfig> obsForTrack;
                newTrack = InstantiateTrack(currentSidewaysConfig.GetTrack(out obsForTrack));
                newTrack.isSidewaysTrack = true;

                // Random.Range with ints excludes its upper bound, so every index of obsForTrack
                // can be drawn. An empty list makes the indexer throw.
                chosenMap = obsForTrack[Random.Range(0, obsForTrack.Count)];

            }
            else
            {
                sidewaysChunksActive = false;
                if (bonusTracksConfig.MustPlaceTracksFromHere)
                {
                    List<Track.CachedObstacleConfig> obsForTrack;
                    newTrack = InstantiateTrack(bonusTracksConfig.GetTrack(out obsForTrack));

                    chosenMap = obsForTrack[Random.Range(0, obsForTrack.Count)];
                }

                else
                {
                    // Queued start tracks come next, placed in list order together with their
                    // paired maps.
                    if (startTracksAndTheirMaps.Count > 0)
                    {
                        newTrack = InstantiateTrack(startTracksAndTheirMaps[0].chunk);
                        chosenMap = startTracksAndTheirMaps[0].Map;
                        startTracksAndTheirMaps.RemoveAt(0);
                    }

                    else if (SaveManager.Data.isGLDTesting)
                    {
                       // While the save data's testing flag is set, every later chunk uses the
                       // same chunk and map from PersistentData.MyTestMap.
                       chosenMap = PersistentData.MyTestMap.Map;
                        newTrack = InstantiateTrack(PersistentData.MyTestMap.chunk);
                    }

                    else if (swapTracks.isHybrid)
                    {
                        // The swap happens only when the counter equals swapTracksRate. With the
                        // default rate of 10, the eleventh random placement after a reset is the
                        // intro or outro chunk. If the player is not a superhero and
                        // supportsNonHero is false, the counter never advances and no swap
                        // happens.
                        if (swapTracks.currentPlacedTracks == swapTracks.swapTracksRate)
                        {
                            swapTracks.currentPlacedTracks = 0;

                            // The pool switches before the swap chunk is placed: entering the swap
                            // phase uses swapTracks.chunks, and leaving it returns to tracks.
                            this.obstacleInfo.CreateGlobalList(swapTracks.useSwapTracks == true ? swapTracks.chunks : tracks);

                            if (swapTracks.useSwapTracks)
                            {
                                var rand = Random.Range(0, swapTracks.chunkIntro.Length);
                                newTrack = InstantiateTrack(swapTracks.chunkIntro[rand].chunk);
                                chosenMap = swapTracks.chunkIntro[rand].Map;
                                usingSwapTracksRightNow = true;
                                // During the swap phase, sideways sections come from the hybrid
                                // config.
                                currentSidewaysConfig = sidewaysTrackConfigHybrid;
                            }
                            else
                            {
                                var rand = Random.Range(0, swapTracks.chunkOutro.Length);
                                newTrack = InstantiateTrack(swapTracks.chunkOutro[rand].chunk);
                                chosenMap = swapTracks.chunkOutro[rand].Map;
                                usingSwapTracksRightNow = false;
                                currentSidewaysConfig = sidewaysTrackConfig;
                            }

                            // This is flipped last, so the next swap goes the other way.
                            swapTracks.useSwapTracks = !swapTracks.useSwapTracks;
                        }
                        else
                        {
                            // Keeps drawing random entries from the shuffled list, discarding each
                            // incompatible one and refilling the list through CreateScrambledList
                            // whenever it empties.
                            var obs = obstacleInfo.currentScrambledList[Random.Range(0, obstacleInfo.currentScrambledList.Count)];

                            while (!MapIsCompatible(obs.Map))
                            {
                                obstacleInfo.currentScrambledList.Remove(obs);

                                if (obstacleInfo.currentScrambledList.Count == 0)
                                {
                                    obstacleInfo.CreateScrambledList();
                                }

                                obs = obstacleInfo.currentScrambledList[
                                    Random.Range(0, obstacleInfo.currentScrambledList.Count)];
                            }

                            newTrack = InstantiateTrack(obs.chunk);
                            chosenMap = obs.Map;
                            // The chosen entry is removed as well, so each chunk is used at most
                            // once per fill of the shuffled list.
                            obstacleInfo.currentScrambledList.Remove(obs);
                            if (obstacleInfo.currentScrambledList.Count == 0)
                            {
                                obstacleInfo.CreateScrambledList();
                            }

                            if (!sidewaysChunksActive)
                            {
                                if (SingletonMono<Controller>.Instance.IsSuperHero || swapTracks.supportsNonHero)
                                {
                                    swapTracks.currentPlacedTracks++;
                                }
                            }

                            // Counts this chunk toward both sideways sequences. In hybrid layers
                            // the bonus sequence is not counted.
                            sidewaysTrackConfig.IncrementTrackCount();
                            sidewaysTrackConfigHybrid.IncrementTrackCount();
                        }
                    }
                    else
                    {
                        // Uses the same draw-until-compatible selection as the hybrid branch, on
                        // the same shuffled list.
                        var obs = obstacleInfo.currentScrambledList[Random.Range(0, obstacleInfo.currentScrambledList.Count)];

                        while (!MapIsCompatible(obs.Map))
                        {
                            obstacleInfo.currentScrambledList.Remove(obs);

                            if (obstacleInfo.currentScrambledList.Count == 0)
                            {
                                obstacleInfo.CreateScrambledList();
                            }

                            obs = obstacleInfo.currentScrambledList[
                                Random.Range(0, obstacleInfo.currentScrambledList.Count)];
                        }

                        newTrack = InstantiateTrack(obs.chunk);
                        chosenMap = obs.Map;
                        obstacleInfo.currentScrambledList.Remove(obs);
                        if (obstacleInfo.currentScrambledList.Count == 0)
                        {
                            obstacleInfo.CreateScrambledList();
                        }

                        // Counts this chunk toward the bonus sequence and the plain sideways
                        // sequence.
                        bonusTracksConfig.IncrementTrackCount();
                        sidewaysTrackConfig.IncrementTrackCount();
                        if (swapTracks.isHybrid)
                        {
                            sidewaysTrackConfigHybrid.IncrementTrackCount();
                        }
                    }
                    // This applies to every non-sideways branch, including bonus and start chunks.
                    newTrack.isSidewaysTrack = false;
                }
            }

            // Rooftop chunks get a gap scaled by the controller's speed difference, except a chunk
            // placed at Z 0. For example, a speed difference of 10 opens an 11-unit gap, and
            // trackCurrentZ then advances by zSize plus 11.
            float buffer = 0;

            if (newTrack.isRooftopTrack && trackCurrentZ != 0)
            {
                buffer = SingletonMono<Controller>.Instance.SpeedDifference() * 1.1f;
            }

            newTrack.transform.position = Vector3.forward * (trackCurrentZ + buffer);
            newTrack.transform.SetParent(this.transform);
            trackCurrentZ += newTrack.zSize + buffer;
            activeTracks.Add(newTrack);

            if (trackGenerator.createObstacles)
            {
                if (chosenMap != null)
                {
                    // The second argument is false only when the new chunk is the only one in
                    // activeTracks.
                    newTrack.CreateObstaclesOnTrack(chosenMap, activeTracks.Count > 1);
                }
                else
                {
                    Debug.LogWarning("No map detected");
                }
            }

            // Sums the length of every placed chunk. With the default limit of 1650, five 400-unit
            // chunks total 2000, so the oldest is recycled and four remain.
            float trackSize = 0;
            foreach (Track t in activeTracks)
            {
                trackSize += t.zSize;
            }

            if (trackSize > resetAfterTrackSizeExceedsThis && activeTracks.Count > 3)
            {
                // At most one chunk is removed per call, and only after the new chunk has been
                // added.
                activeTracks[0].DeactivateTrack();
                MainObjRecycler.DestroyObj(activeTracks[0].gameObject);
                activeTracks.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Boss missions accept every map. Otherwise a map is rejected in any of these cases: a
    /// non-infinite level below index 5 and the map lacks canBeFirstExperience; the player is not a
    /// superhero and the map sets ignoreCiv; the speed falls outside the map's range; or the map's
    /// ignore flag matches the mission type.
    /// </summary>
    private bool MapIsCompatible(Track.CachedObstacleConfig map)
    {
        if (PersistentData.CurrentLevel is BossMission)
        {
            return true;
        }
        if (!(PersistentData.CurrentLevel is InfiniteLevel))
        {
            if (PersistentData.CurrentLevel.levelIndex < 5 && !map.ocd.canBeFirstExperience)
            {
                return false;
            }
        }

        if (!SingletonMono<Controller>.Instance.IsSuperHero)
        {
            if (map.ocd.ignoreCiv)
            {
                return false;
            }
        }

        float minSpeed = map.ocd.minSpeed;
        float maxSpeed = map.ocd.maxSpeed;

        float currentSpeed = SingletonMono<Controller>.Instance.CurrentLevelSpeed;
        // The level speed is clamped between the saved start speed and 120 before the range test.
        // For example, with a start speed of 30, a level speed of 20 is tested as 30, so a map
        // with minSpeed 30 fails because both bounds are exclusive.
        currentSpeed = Mathf.Clamp(currentSpeed, SaveManager.Data.GetStartSpeed(),
            120);

        bool speedIsGood = currentSpeed > minSpeed && currentSpeed < maxSpeed;

        if (!speedIsGood)
        {
            return false;
        }

        MissionHandler m = PersistentData.CurrentLevel;

        // && binds tighter than ||, so each line pairs one ignore flag with one mission type.
        if (map.ocd.ignoreJump && m is JumpOverObstacles ||
            map.ocd.ignoreSlide && m is SlideUnderObstacles ||
            map.ocd.ignoreMagnet && m is CollectLadyBugsWithMagnet ||
            map.ocd.ignoreMultiplier && m is CollectLadyBugsWithMultiplier
        )
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Registers each prefab for four preinstantiated copies. For prefabs with a Track, it also
    /// parses their easy, medium and hard map files and registers the objects those maps use. A
    /// null list is skipped.
    /// </summary>
    static void AddListOfTracksToPreinstList(List<GameObject> aListOfTracks)
    {
        if (aListOfTracks == null)
        {
            return;
        }

        foreach (GameObject obj in aListOfTracks)
        {
            SingletonMono<MainObjRecycler>.Instance.objectRecycler.SetPrefabAndPreinstCount(obj, 4);

            Track t = obj.GetComponent<Track>();
            if (t)
            {
                if (t.mapsEasy.Count > 0)
                {
                    var listCached = Track.CreateCachedObstacles(t.mapsEasy);
                    AddObjectsFromObstacleConfigsToPreinstList(listCached);
                }

                if (t.mapsMedium.Count > 0)
                {
                    var listCached = Track.CreateCachedObstacles(t.mapsMedium);
                    AddObjectsFromObstacleConfigsToPreinstList(listCached);
                }

                if (t.mapsHard.Count > 0)
                {
                    var listCached = Track.CreateCachedObstacles(t.mapsHard);
                    AddObjectsFromObstacleConfigsToPreinstList(listCached);
                }
            }
        }
    }

    /// <summary>
    /// Registers every chunk this layer can place, together with the objects their maps use. That
    /// covers the regular tracks, the hybrid swap, intro and outro chunks, the start chunks, and
    /// the start, middle and end parts of the bonus, sideways and hybrid sideways sequences, plus
    /// their cached configs and the start tracks' maps.
    /// </summary>
    void AddAllTracksToPreinstList()
    {
        AddListOfTracksToPreinstList(this.tracks);

        // Holds only the start-track chunks.
        List<GameObject> startTracks = new List<GameObject>();
        List<Track.CachedObstacleConfig> mapCached = new List<Track.CachedObstacleConfig>();
        foreach (var pair in startTracksAndTheirMaps)
        {
            startTracks.Add(pair.chunk);
            mapCached.Add(pair.Map);
        }

        if (swapTracks.isHybrid)
        {
            List<GameObject> introOutroChunks = new List<GameObject>();
            for (int i = 0; i < swapTracks.chunkIntro.Length; i++)
            {
                introOutroChunks.Add(swapTracks.chunkIntro[i].chunk);
            }

            for (int i = 0; i < swapTracks.chunkOutro.Length; i++)
            {
                introOutroChunks.Add(swapTracks.chunkOutro[i].chunk);
            }
            AddListOfTracksToPreinstList(swapTracks.chunks);
            AddListOfTracksToPreinstList(introOutroChunks);
        }

        AddListOfTracksToPreinstList(startTracks);

        AddListOfTracksToPreinstList(bonusTracksConfig.start.tracks);
        AddListOfTracksToPreinstList(bonusTracksConfig.middle.tracks);
        AddListOfTracksToPreinstList(bonusTracksConfig.end.tracks);
        
        AddObjectsFromObstacleConfigsToPreinstList(bonusTracksConfig.start.obstacleConfigsCached);
        AddObjectsFromObstacleConfigsToPreinstList(bonusTracksConfig.middle.obstacleConfigsCached);
        AddObjectsFromObstacleConfigsToPreinstList(bonusTracksConfig.end.obstacleConfigsCached);


        AddListOfTracksToPreinstList(sidewaysTrackConfig.start.tracks);
        AddListOfTracksToPreinstList(sidewaysTrackConfig.middle.tracks);
        AddListOfTracksToPreinstList(sidewaysTrackConfig.end.tracks);
        
        AddObjectsFromObstacleConfigsToPreinstList(sidewaysTrackConfig.start.obstacleConfigsCached);
        AddObjectsFromObstacleConfigsToPreinstList(sidewaysTrackConfig.middle.obstacleConfigsCached);
        AddObjectsFromObstacleConfigsToPreinstList(sidewaysTrackConfig.end.obstacleConfigsCached);
        
        if (swapTracks.isHybrid)
        {
            AddListOfTracksToPreinstList(sidewaysTrackConfigHybrid.start.tracks);
            AddListOfTracksToPreinstList(sidewaysTrackConfigHybrid.middle.tracks);
            AddListOfTracksToPreinstList(sidewaysTrackConfigHybrid.end.tracks);
        
            AddObjectsFromObstacleConfigsToPreinstList(sidewaysTrackConfigHybrid.start.obstacleConfigsCached);
            AddObjectsFromObstacleConfigsToPreinstList(sidewaysTrackConfigHybrid.middle.obstacleConfigsCached);
            AddObjectsFromObstacleConfigsToPreinstList(sidewaysTrackConfigHybrid.end.obstacleConfigsCached);
        }

        AddObjectsFromObstacleConfigsToPreinstList(mapCached);
    }

    private void DestroyActiveTracks()
    {
        // Each chunk is deactivated before it goes back to the recycler, the same order
        // UpdateLayer uses for the oldest chunk. The list is emptied afterwards.
        foreach (Track track in activeTracks)
        {
            track.DeactivateTrack();
            MainObjRecycler.DestroyObj(track.gameObject);
        }

        activeTracks.Clear();
    }
}
