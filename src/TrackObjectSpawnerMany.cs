/*
 * Registers each prefab in pickups for preinstantiation. Spawn places its pickup through
 * MainObjRecycler.InstantiateMyPickup at this transform and does not pass the pickups array.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackObjectSpawnerMany : TrackObjectSpawner
{
    public GameObject[] pickups;

   
    public override void AddPrefabsToPreinst(Dictionary<GameObject, int> allObjs)
    {
        foreach (GameObject p in pickups)
        {
            AddPrefabToPreinstListWithEffects(allObjs, p);
        }
    }

    protected override void Spawn()
    {
        SingletonMono<MainObjRecycler>.Instance.InstantiateMyPickup(transform);
    }
}
