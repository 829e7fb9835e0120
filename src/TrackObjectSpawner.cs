/*
 * Base for placeholder objects on a track chunk that spawn pickups or other prefabs as their
 * children. Subclasses register the prefabs they may spawn in a shared count dictionary and
 * implement Spawn. ActivateTrackObjectSpawner recycles any existing children and then spawns,
 * while DeactivateTrackObjectSpawner only recycles. Awake strips renderers and mesh filters, so
 * the placeholder itself is not drawn.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class TrackObjectSpawner : MonoBehaviour
{
    public abstract void AddPrefabsToPreinst(Dictionary<GameObject, int> allObjs);

    /// <summary>
    /// Adds the prefab, then the effect prefab of each PickUpAble child, inactive ones included,
    /// and for powerups also the effect shown on the player, so all of these can be
    /// preinstantiated.
    /// </summary>
    public static void AddPrefabToPreinstListWithEffects(Dictionary<GameObject, int> allObjs, GameObject aPrefab)
    {
        Track.CachedObstacleConfig.AddToDic(aPrefab, allObjs);
        PickUpAble[] pickUpAbles = aPrefab.GetComponentsInChildren<PickUpAble>(true);
        foreach (PickUpAble p in pickUpAbles)
        {
            if (p.prefabEffect != null)
            {
                Track.CachedObstacleConfig.AddToDic(p.prefabEffect, allObjs);
            }

            Powerup powerup = p as Powerup;
            if (powerup)
            {
                Track.CachedObstacleConfig.AddToDic(powerup.prefabEffectOnPlayer, allObjs);
            }
        }
    }

    protected abstract void Spawn();

    public void ActivateTrackObjectSpawner()
    {
        if (transform.childCount > 0)
        {
            // Backwards by index, since recycling a child moves it out of this transform.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                MainObjRecycler.DestroyObj(transform.GetChild(i).gameObject);
            }
        }

        Spawn();
    }

    public void DeactivateTrackObjectSpawner()
    {
        int count = 0;
        List<GameObject> gos = new List<GameObject>();

        // Children are copied to a list before recycling, for the same reason the activate loop
        // walks backwards.
        foreach (Transform t in transform)
        {
            gos.Add(t.gameObject);
        }

        foreach (GameObject go in gos)
        {
            count++;
            MainObjRecycler.DestroyObj(go);
        }
    }

    protected virtual void Awake()
    {
        // Only active children are stripped, because these calls leave out the includeInactive
        // flag.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        foreach (Renderer m in renderers)
        {
            Destroy(m);
        }

        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter m in meshFilters)
        {
            Destroy(m);
        }
    }
}
