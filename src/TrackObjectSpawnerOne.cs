/*
 * Registers prefab and its effects for preinstantiation. Spawn places one recycled instance of it
 * as a child, at exactly this spawner's position.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackObjectSpawnerOne : TrackObjectSpawner
{
    public GameObject prefab;

    public override void AddPrefabsToPreinst(Dictionary<GameObject, int> allObjs)
    {
        AddPrefabToPreinstListWithEffects(allObjs, prefab);
    }

    protected override void Spawn()
    {
        GameObject g = MainObjRecycler.InstantiateObj(prefab);
        g.transform.SetParent(transform);
        g.transform.localPosition = Vector3.zero;
    }
}
