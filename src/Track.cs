/*
 * A track segment that fills itself with obstacles described by JSON map files. Each map is parsed
 * into ObstacleConfigData. Its entries are resolved to prefabs and turned from grid cells into
 * local positions, and the result is cached as CachedObstacleConfig. CreateObstaclesOnTrack later
 * spawns a cached map under obstacleParent through a coroutine, optionally mirrored on x and
 * spread over frames. DeactivateTrack shuts down the spawners and hands the obstacles back to the
 * recycler. SpecialTrackSequence inserts a run of start, middle and end tracks after a random
 * number of regular ones.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Track : MonoBehaviour
{
	[SerializeField]
	public EnvironmentType environmentType;
	public bool isRooftopTrack;
	public bool isSidewaysTrack;
	public string obstacleFileUsed;
	public Transform obstacleParent;
	public string mainPath;
	public string mapsEasyPath;
	public string mapsMediumPath;
	public string mapsHardPath;
	public List<TextAsset> mapsEasy;
	public List<TextAsset> mapsMedium;
	public List<TextAsset> mapsHard;
	public Transform revivePoint;
	public Transform revivePointSpecial;
	public float spawnEndPos;
	public float spawnStartPos;
	public float zSize;
	public CachedObstacleConfig testTrack;
	List<GameObject> obstaclesToDestroy = new List<GameObject>();
	/// <summary>
	/// Static, so it holds the name of the map most recently spawned by any track.
	/// </summary>
	public static string lastActivatedMap = string.Empty;
	[ContextMenu("Take Maps From Folders")]
	void TakeMapsFromPath()
	{
		// The paths are joined with no separator, so mainPath or the sub-paths must carry the
		// slash; the lists are cleared first so rerunning replaces rather than appends.
		string easy = mainPath + mapsEasyPath;
		string medium = mainPath + mapsMediumPath;
		string hard = mainPath + mapsHardPath;

		mapsEasy.Clear();
		mapsMedium.Clear();
		mapsHard.Clear();

		Object[] easyFiles = Resources.LoadAll(easy, typeof(TextAsset));
		Object[] mediumFiles = Resources.LoadAll(medium, typeof(TextAsset));
		Object[] hardFiles = Resources.LoadAll(hard, typeof(TextAsset));

		foreach (TextAsset asset in easyFiles)
		{
			mapsEasy.Add(asset);
		}

		foreach (TextAsset asset in mediumFiles)
		{
			mapsMedium.Add(asset);
		}
		foreach (TextAsset asset in hardFiles)
		{
			mapsHard.Add(asset);
		}
	}
	
	[System.Serializable]
	public class PrefabAndPosition
	{
		public GameObject prefab;
		public Vector3 position;
	}

	[System.Serializable]
	public class CachedObstacleConfig
	{
		/// <summary>
		/// Only textAsset survives Unity serialization; array and ocd stay null until
		/// CreateCachedObstacle builds them at runtime.
		/// </summary>
		[System.NonSerialized]
		public PrefabAndPosition[] array;
		public TextAsset textAsset;
		[System.NonSerialized]
		public ObstacleConfigData ocd;
		/// <summary>
		/// The first sight of a prefab adds it with 0 and the increment then makes it 1.
		/// </summary>
		public static void AddToDic(GameObject aPrefab, Dictionary<GameObject, int> aDic)
		{
			if (!aDic.ContainsKey(aPrefab))
			{
				aDic.Add(aPrefab, 0);
			}
			aDic[aPrefab]++;
		}
		/// <summary>
		/// Needs array to be filled. Each entry counts its prefab, and spawner prefabs add their
		/// own prefabs to the same dictionary. Every total is then multiplied by 4 for the
		/// recycler, so a map with 3 of one obstacle requests 12 preinstantiated copies.
		/// </summary>
		public void SetPreinstValues()
		{
			Dictionary<GameObject, int> prefabCounts = new Dictionary<GameObject, int>();
			for (int i = 0; i < array.Length; i++)
			{
				AddToDic(array[i].prefab, prefabCounts);
				TrackObjectSpawner tos = array[i].prefab.GetComponent<TrackObjectSpawner>();
				if (tos)
				{
					tos.AddPrefabsToPreinst(prefabCounts);
				}
			}
			foreach (KeyValuePair<GameObject, int> kvp in prefabCounts)
			{
				MainObjRecycler.Instance.objectRecycler.SetPrefabAndPreinstCount(kvp.Key, (kvp.Value * 4));
			}
		}
	}	

	public static CachedObstacleConfig CreateCachedObstacle(TextAsset aFile)
	{
		// The file text is parsed as JSON, and the prefab array is resolved from the parsed
		// obstacle list.
		ObstacleConfigData ocd = JsonConvert.DeserializeObject<ObstacleConfigData>(aFile.text);
		return new CachedObstacleConfig()
		{ 
			array = ocd.GetCachedObstacleConfigData(aFile),
			ocd = ocd,
			textAsset = aFile
		};
	}

	public static List<CachedObstacleConfig> CreateCachedObstacles(List<TextAsset> aObstacles)
	{
		List<CachedObstacleConfig> cachedObstacles = new List<CachedObstacleConfig>();
		foreach(TextAsset ta in aObstacles)
		{
			cachedObstacles.Add(CreateCachedObstacle(ta));
		}
		return cachedObstacles;
	}

	[System.Serializable]
	public class ObstacleConfigData
	{
		public int rowCount;
		public int columnCount;
		public bool isFlippable;
		public ObstacleInfo[] obstacles;
		[Range(45, 130)]
		public float minSpeed = 45;
		[Range(45, 130)]
		public float maxSpeed = 130;

		public bool canBeFirstExperience;
		public bool ignoreJump;
		public bool ignoreSlide;
		public bool ignoreMagnet;
		public bool ignoreMultiplier;
		public bool ignoreCiv;
		public ObstacleConfigData(int aRowCount, int aColumnCount, bool aIsFlippable, float aMinSpeed, float aMaxSpeed, bool aCanBeFirstExperience, bool aIgnoreJump, bool aIgnoreSlide, bool aIgnoreMagnet, bool aIgnoreMultiplier, bool aIgnoreCiv)
		{
			rowCount = aRowCount;
			columnCount = aColumnCount;
			isFlippable = aIsFlippable;
			minSpeed = aMinSpeed;
			maxSpeed = aMaxSpeed;
			canBeFirstExperience = aCanBeFirstExperience;
			ignoreJump = aIgnoreJump;
			ignoreSlide = aIgnoreSlide;
			ignoreMagnet = aIgnoreMagnet;
			ignoreMultiplier = aIgnoreMultiplier;
			ignoreCiv = aIgnoreCiv;
		}
		/// <summary>
		/// An entry whose name PersistentData cannot resolve is logged and skipped, so the result
		/// can be shorter than obstacles.
		/// </summary>
		public PrefabAndPosition[] GetCachedObstacleConfigData(TextAsset ta)
		{
			List<PrefabAndPosition> pp = new List<PrefabAndPosition>();
			foreach (ObstacleInfo oi in obstacles)
			{
				GameObject prefab = PersistentData.GetTrackObject(oi.prefabName) as GameObject;
				if (prefab == null)
				{
					Debug.LogWarningFormat("Could not find {0} in file {1}", oi.prefabName, ta.name);
					continue;
				}
				PrefabAndPosition p = new PrefabAndPosition();
				p.prefab = prefab;
				p.position = GetGridElementPosition(oi.pos);
				pp.Add(p);
			}
			return pp.ToArray();
		}
		[System.Serializable]
		public class ObstacleInfo
		{
			public string prefabName;
			public Vector2Int1Float pos;
			public float xBounds;
		}
	}

	[System.Serializable]
	public struct Vector2Int1Float
	{
		public int x;
		public int y;
		public float z;

		/// <summary>
		/// The int casts truncate toward zero, so 2.7 becomes 2 and -1.5 becomes -1; z is kept
		/// unchanged.
		/// </summary>
		public Vector2Int1Float(float aX, float aY, float aZ)
		{
			x = (int)aX;
			y = (int)aY;
			z = aZ;
		}
	}
	/// <summary>
	/// Grid x becomes world z, grid y becomes world x, and the float z becomes the height. For
	/// example, with x = 2, offset.x = 0.5 and cell size.x = 4, the result is (2 + 0.5) * 4 = 10 on
	/// world z.
	/// </summary>
	public static Vector3 GetGridElementPosition(Vector2Int1Float aOi)
	{
		Vector2 xyToAdd = new Vector2();
		Vector2 gridOffset = Constants.ConstantsResource.obstacleGridNormalizedOffset;
		Vector2 gridSize = Constants.ConstantsResource.obstacleGridCellSize;
		xyToAdd.x = (aOi.x + gridOffset.x) * gridSize.x;
		xyToAdd.y = (aOi.y + gridOffset.y) * gridSize.y;
		return new Vector3(xyToAdd.y, aOi.z, xyToAdd.x);
	}

	/// <summary>
	/// Returns at once; the obstacles appear inside the coroutine, over several frames when smooth
	/// creation is on.
	/// </summary>
	public void CreateObstaclesOnTrack(CachedObstacleConfig aObstacleConfigCached, bool aSmoothObstacleCreation)
    {
		StartCoroutine(CRActivateTrack(aSmoothObstacleCreation, aObstacleConfigCached));
	}
	public void DeactivateTrack()
	{
		if (!obstacleParent)
		{
			Debug.LogWarning(name + " has no obstacle parent");
			return;
		}
		obstaclesToDestroy.Clear();

		// The children are copied to a list first, so the release loop does not walk
		// obstacleParent's own children while they are being handed back.
		foreach (Transform t in obstacleParent)
		{
			obstaclesToDestroy.Add(t.gameObject);
		}
		foreach (GameObject t in obstaclesToDestroy)
		{
			// Inactive children are included, and each spawner is deactivated before its obstacle
			// goes back to the recycler.
			TrackObjectSpawner[] tos = t.GetComponentsInChildren<TrackObjectSpawner>(true);
			foreach (TrackObjectSpawner to in tos)
			{
				to.DeactivateTrackObjectSpawner();
			}
			MainObjRecycler.DestroyObj(t);
		}
	}

	IEnumerator CRActivateTrack(bool aSmoothCreation, CachedObstacleConfig aObstacleFile)
	{
		lastActivatedMap = aObstacleFile.textAsset.name;
		int xMultiplier = 1;
		// Random.Range(0, 100) gives 0 to 99, so a flippable map is mirrored half the time, and
		// mirroring negates the local x of every obstacle in this spawn.
		if (aObstacleFile.ocd.isFlippable && Random.Range(0, 100) < 50)
		{
			xMultiplier = -1;
		}
		foreach (PrefabAndPosition pap in aObstacleFile.array)
		{
			GameObject prefabToInst = pap.prefab;
			DynamicSpawningObstacle dynamicObstacle = pap.prefab.GetComponent<DynamicSpawningObstacle>();
			if (dynamicObstacle != null)
			{
				// A dynamic obstacle picks a prefab for this track's environment; if it returns
				// none, that obstacle is left out entirely.
				prefabToInst = dynamicObstacle.GetRandomPrefab(environmentType);
				if (prefabToInst == null)
				{
					continue;
				}
			}
			Transform instObj = MainObjRecycler.InstantiateObj(prefabToInst).transform;
			instObj.SetParent(obstacleParent);
			Vector3 newLocalPos = pap.position;
			newLocalPos.x *= xMultiplier;
			instObj.localPosition = newLocalPos;
			TrackObjectSpawner[] toses = instObj.GetComponentsInChildren<TrackObjectSpawner>(true);
			foreach (TrackObjectSpawner tos in toses)
			{
				CoinLineComputer clc = tos as CoinLineComputer;
				if (clc)
				{
					if (xMultiplier == -1)
					{
						// When mirrored, the coin line computes its positions with the other
						// refraction and then restores its own setting, so the prefab keeps its
						// original value. A line with no other refraction keeps its own positions.
						if (clc.OtherRefraction != CoinLineComputer.CoinLineRefraction.None)
						{
							CoinLineComputer.CoinLineRefraction ownRefraction = clc.coinLineRefraction;
							clc.coinLineRefraction = clc.OtherRefraction;
							clc.cachedPositions = clc.GetPositions();
							clc.coinLineRefraction = ownRefraction;
						}
						else
							clc.cachedPositions = clc.GetPositions();
					}
					else
						clc.cachedPositions = clc.GetPositions();
				}
				// With smooth creation the coroutine waits one frame before each spawner
				// activation and one after each obstacle. N obstacles holding S spawners therefore
				// take N + S frames; without smooth creation everything happens in one frame.
				if (aSmoothCreation)
				{
					yield return null;
				}
				tos.ActivateTrackObjectSpawner();
			}

			if (aSmoothCreation)
			{
				yield return null;
			}
		}
	}

	void OnDrawGizmos()
	{
	}

	/// <summary>
	/// Tracks a special run. trackIndex -1 means idle. IncrementTrackCount starts a run after a
	/// random number of regular tracks, and GetTrack then hands out start, middle and end tracks
	/// with their cached maps.
	/// </summary>
	[System.Serializable]
	public class SpecialTrackSequence
	{
		public TracksAndObstacles start;
		public TracksAndObstacles middle;
		public TracksAndObstacles end;
		public Vector2Int1Float length;
		public Vector2Int1Float rate;
		[SerializeField]
		int randomLength;
		[SerializeField]
		int randomTrackCount;
		[SerializeField]
		int trackCount;
		/// <summary>
		/// Init's Reset sets this to -1, so the inspector value of 1 does not survive Init.
		/// </summary>
		public int trackIndex = 1;
		
		public bool MustPlaceTracksFromHere { get { return trackIndex >= 0; } }

		public Track GetTrack(out List<CachedObstacleConfig> aObstacles)
		{
			// Example with randomLength 2: index 0 gives start and moves to 1, indices 1 and 2
			// give middle, and index 3 gives end and resets to -1. That makes one start,
			// randomLength middles and one end.
			if(trackIndex == 0) //First track
			{
				trackIndex ++;
				aObstacles = start.obstacleConfigsCached;
				return start.GetRandomTrack();
			}
			else if(0 < trackIndex && trackIndex < randomLength + 1)
			{
				trackIndex ++;
				aObstacles = middle.obstacleConfigsCached;
				return middle.GetRandomTrack();
			}
			else //Last track
			{
				aObstacles = end.obstacleConfigsCached;
				Reset();
				return end.GetRandomTrack();
			}
		}

		public void IncrementTrackCount()
		{
			// With no start tracks, the count never advances and a run never begins.
			if(start.tracks.Count == 0)
			{
				return;
			}
			trackCount ++;
			if(trackCount == randomTrackCount)
			{
				trackIndex = 0;
			}
		}

		public void Init()
		{
			start.Init();
			middle.Init();
			end.Init();
			Reset();
		}
		void Reset()
		{
			trackCount = 0;
			// The int overload of Random.Range excludes its maximum, so a rate of (3, 6) picks 3,
			// 4 or 5 regular tracks before the next run.
			randomTrackCount = Random.Range(rate.x, rate.y);
			randomLength = Random.Range(length.x, length.y);
			trackIndex = -1;
		}
		[System.Serializable]
		public class TracksAndObstacles
		{
			public List<TextAsset> obstacleFiles;
			public List<GameObject> tracks;
			public List<CachedObstacleConfig> obstacleConfigsCached;
			public void Init()
			{
				// Must run before GetTrack reads obstacleConfigsCached, which is what
				// SpecialTrackSequence.Init does for all three parts.
				obstacleConfigsCached = CreateCachedObstacles(obstacleFiles);
			}
			public Track GetRandomTrack()
			{
				return tracks[Random.Range(0, tracks.Count)].GetComponent<Track>();
			}
		}
	}
}
