/*
 * Singleton that wraps ObjectRecycler for creating and recycling objects, and picks the pickup
 * placed at each spawner. Pickups cycle through a shuffled powerup list whose contents depend on
 * the level type and superhero state, with a cooldown of minSecondsBetweenSpawns between powerups.
 * A pending chest from save data takes priority once the cooldown has passed, and a butterfly
 * entry is given at most once per list refresh, by a percentage roll.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainObjRecycler : SingletonMono<MainObjRecycler>
{
    public ObjectRecycler objectRecycler;

    public GameObject empty;
    public GameObject magnet;
    public GameObject multiplier;
    public GameObject yoyo;
    public GameObject shield;
    public GameObject narrativeToken;
    public GameObject giftBox;
    public GameObject butterfly;
    public float minSecondsBetweenSpawns = 10;
    List<GameObject> prefabList = new List<GameObject>();
    public GameObject[] narrativeTokens;
    GameObject lastPowerupSpawned;
    float spawnTimer;
    bool giftBoxReceived;
    bool shouldSpawnChest;
    bool butterflySpawnedOnce = false;

    int spawnCounter;

    public static void DestroyObj(GameObject aGo)
    {
        // Does nothing when no instance exists, whereas InstantiateObj below does not check.
        if (!SingletonMono<MainObjRecycler>.InstanceExists)
            return;

        SingletonMono<MainObjRecycler>.Instance.objectRecycler.Recycle(aGo);
    }

    public static void DestroyObj(GameObject aGo, float aDelay)
    {
        if (!SingletonMono<MainObjRecycler>.InstanceExists)
            return;

        SingletonMono<MainObjRecycler>.Instance.objectRecycler.Recycle(aGo, aDelay);
    }

    public static GameObject InstantiateObj(GameObject aPrefab)
    {
        return SingletonMono<MainObjRecycler>.Instance.objectRecycler.InstantiateObject(aPrefab, Vector3.zero, Quaternion.identity);
    }

    public static GameObject InstantiateObj(GameObject aPrefab, Vector3 aPos, Quaternion aRotation)
    {
        return SingletonMono<MainObjRecycler>.Instance.objectRecycler.InstantiateObject(aPrefab, aPos, aRotation);
    }

    protected override void OnCreation()
    {
        // Starting the timer here means no powerup is given until minSecondsBetweenSpawns after
        // creation.
        RefreshSpawnList(false);
        spawnTimer = Time.time;
        shouldSpawnChest = SaveManager.Data.GetChestStatus();
    }

    /// <summary>
    /// Builds magnet, multiplier and shield, plus yoyo for superheroes (or when bypassed) outside
    /// slide and jump levels; single-powerup missions replace the list with their own item.
    /// </summary>
    public void RefreshSpawnList(bool bypassIsSuperhero)
    {
        prefabList.Clear();
        // Resetting this allows one more butterfly after each refresh.
        butterflySpawnedOnce = false;
        prefabList.Add(magnet);
        prefabList.Add(multiplier);
        prefabList.Add(shield);
        if(SingletonMono<Controller>.Instance.IsSuperHero || bypassIsSuperhero)
        {
            if (!(PersistentData.CurrentLevel is SlideUnderObstacles) && !(PersistentData.CurrentLevel is JumpOverObstacles))
            {
                prefabList.Add(yoyo);
            }
        }
        if (PersistentData.CurrentLevel is CollectLadyBugsWithMagnet)
        {
            prefabList.Clear();
            prefabList.Add(magnet);
        }
        if (PersistentData.CurrentLevel is CollectLadyBugsWithMultiplier)
        {
            prefabList.Clear();
            prefabList.Add(multiplier);
        }
        if (PersistentData.CurrentLevel is CollectShields)
        {
            prefabList.Clear();
            prefabList.Add(shield);
        }
        // The butterfly is added after the mission overrides, so even single-item lists can gain
        // it.
        if(Constants.Config.butterflyInGameDropOptions.dropChance > 0)
        {

            prefabList.Add(butterfly);
        }
        prefabList.Shuffle();
    }

    GameObject GetNarrativeTokenForCharacter()
    {
        // Returns the first token whose owner is the selected character, or null when none
        // matches.
        for (int i = 0; i < narrativeTokens.Length; i++)
        {
            if(narrativeTokens[i].GetComponent<NarrativeTokenPickup>().characterThisBelongsTo == PersistentData.selectedCharacter)
            {

                return narrativeTokens[i];
            }
        }
        return null;
    }


    public void InstantiateMyPickup(Transform spawner)
    {
        GameObject pickup;
        // Inside the cooldown, token missions get the matching narrative token and all other
        // levels get the empty object.
        if (Time.time < spawnTimer + minSecondsBetweenSpawns)
        {
            

            if (PersistentData.CurrentLevel is NarrativeTokenMission)
            {
                pickup = Instantiate(GetNarrativeTokenForCharacter());
            }
            else
            {
                if(spawner.name.Contains("SpawnerRandomHybrid"))
                {
                    // For hybrid spawners the child named PointsLine is switched on whenever the
                    // empty object is given.
                    spawner.Find("PointsLine").gameObject.SetActive(true);
                }
                pickup = Instantiate(empty);
            }
            
        }
        else
        {
            if (shouldSpawnChest)
            {
                // The chest is handed out once and does not reset spawnTimer, so the next spawner
                // may still get a powerup.
                shouldSpawnChest = false;
                pickup = Instantiate(giftBox);
                giftBoxReceived = true;
                
            }
            else if (PersistentData.CurrentLevel is InfiniteLevel || PersistentData.CurrentLevel.levelIndex > 1)
            {
                // If the butterfly's turn comes up and the roll fails, its slot is skipped; with
                // [magnet, butterfly, shield] and spawnCounter 1, the shield is given.
                if (prefabList[spawnCounter] == butterfly && ShouldSpawnButterfly() == false)
                {
                    ++spawnCounter;
                    CheckAndResetList();
                }

                GameObject powerupToGive = prefabList[spawnCounter];
                ++spawnCounter;
                CheckAndResetList();
                
                pickup = Instantiate(powerupToGive);
                lastPowerupSpawned = powerupToGive;
                // Only a powerup restarts the cooldown.
                spawnTimer = Time.time;
            }
            else
            {
                if (spawner.name.Contains("SpawnerRandomHybrid"))
                {
                    spawner.Find("PointsLine").gameObject.SetActive(true);
                }
                pickup = Instantiate(empty);
                
            }
        }
        // Every pickup is parented to the spawner at its local origin.
        pickup.transform.SetParent(spawner);
        pickup.transform.localPosition = Vector3.zero;
    }

    void CheckAndResetList()
    {
        // Wraps the index to the start once it reaches the list length.
        if(spawnCounter == prefabList.Count)
        {
            spawnCounter = 0;
        }
    }

    bool ShouldSpawnButterfly()
    {
        // Range over ints gives 0 to 99, so a dropChance of 25 passes 25 times in 100, and only
        // while no butterfly has been given since the last refresh.
        if(UnityEngine.Random.Range(0, 100) < Constants.Config.butterflyInGameDropOptions.dropChance && butterflySpawnedOnce == false)
        {
            butterflySpawnedOnce = true;
            return true;
        }
        return false;
    }
}
