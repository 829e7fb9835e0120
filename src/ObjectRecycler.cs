using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

// creating gameObjects

public class ObjectRecycler : MonoBehaviour
{
    /// <summary>
    /// Serializable concrete subclasses let the generic editor dictionaries show up and save in the
    /// inspector.
    /// </summary>
    [Serializable] // to store dictionary in a file
    public class PrefabCountDictionary : EditorDictionary<GameObject, int, PrefabCountPair>
    {
    }

    [Serializable]
    public class PrefabCountPair : EditorPair<GameObject, int>
    {
    }

    [Serializable]
    public class PoolDictionary : EditorDictionary<GameObject, PoolInfo, PrefabPoolPair>
    {
    }

    [Serializable]
    public class PrefabPoolPair : EditorPair<GameObject, PoolInfo>
    {
    }

    [Serializable]
    public class PoolInfo
    {
        /// <summary>
        /// Disabled parent that holds every idle object of this prefab; its child count is the
        /// number free for reuse.
        /// </summary>
        public Transform transform;
        public List<RecycledObject> allObjects = new List<RecycledObject>();
        /// <summary>
        /// Starts at int.MaxValue so the first Mathf.Min records the real low-water mark of idle
        /// objects.
        /// </summary>
        public int minPoolSize = int.MaxValue;
    }

    public bool setParentToNull = true; // can edit this in editor
    public PrefabCountDictionary prefabsToPreinstantiate; // created in editor
    public int totalSpawnedObjects;
    public PoolDictionary prefabPools; // created in editor
    /// <summary>
    /// When true and the pool is empty, InstantiateObject returns null, so callers must handle a
    /// null result.
    /// </summary>
    public bool neverCreateNewObjectsAfterPreInst;

    /// <summary>
    /// Destroys all the objects controlled by ObjectRecycler and removes them from the prefabPools and prefabsToPreinstantiate
    /// </summary>
    public void ClearAll()
    {
        totalSpawnedObjects = 0;

        foreach (var pair in prefabPools.list)
        {
            // Destroying the pool parent also destroys the idle objects under it; objects
            // currently out of the pool are not destroyed here.
            Destroy(pair.value.transform.gameObject); // destroy pool
        }

        prefabPools.list.Clear(); // remove pools from list
        prefabsToPreinstantiate.list.Clear(); // remove prefabs and their pre-instantiations from list
    }

    #region Instantiate

    // DISCLAIMERS:
    // 1. This will grow uncontrollably in this pool mention (same prefab in diff position)

    public GameObject InstantiateObject(GameObject aPrefab)
    { // wrapper for Instantiate object function made only to have dontRecicle work completely
        // With dontRecycle set, every path falls back to plain Instantiate and Destroy, so no
        // pools are created.
        if (SingletonMonoPrefab<Constants>.Instance.dontRecycle)
        {
            return Instantiate(aPrefab);
        }

        // Spawns at the origin with no rotation, unlike plain Instantiate which keeps the prefab's
        // own placement.
        return InstantiateObject(aPrefab, Vector3.zero, Quaternion.identity);
    }

    public GameObject InstantiateObject(GameObject aPrefab, Vector3 position, Quaternion rotation)
    { // same as an if else with object recicly
        if (SingletonMonoPrefab<Constants>.Instance.dontRecycle)
        {
            return Instantiate(aPrefab, position, rotation);
        }
        return InstantiateObjectInternal(aPrefab, position, rotation, false);
    }

    /// <summary>
    /// Allows to create a bunch of new objects that will be deactivated on instantiate and be ready for use,
    /// android crashes when I add new objects when they are first spawned on the screen, because the game instantiates
    /// too much.
    /// </summary>
    public void PreInstantiate()
    {
        if (SingletonMonoPrefab<Constants>.Instance.dontRecycle)
        {
            return;
        }

        // Each prefab is created its stored number of times on top of whatever its pool already
        // holds.
        foreach (var pair in prefabsToPreinstantiate.list)
        {
            // this will create new objects in the pool {pair.value} times
            PreInstantiate(pair.key, pair.value);
        }
    }

    public void Recycle(GameObject aGo)
    {
        if (SingletonMonoPrefab<Constants>.Instance.dontRecycle)
        {
            Destroy(aGo); // not create reciclable and create new every time
            return;
        }

        // A null object is ignored; a live one is always disabled even if it did not come from a
        // pool.
        if (aGo != null)
        {
            aGo.SetActive(false);
        }
        else
        {
            return; // not create reciclable
        }

        var recycled = aGo.GetComponent<RecycledObject>();
        // Objects without RecycledObject were not made by this recycler; they stay disabled where
        // they are and are never reused.
        if (recycled == null) // not null is for specific cases with bosses, don't know why, weird asf
        {
            return;
        }

        // Moving it under the pool parent is what makes it available again, since reuse reads the
        // pool's children.
        aGo.transform.SetParent(recycled.poolTransform);
    }

    public void Recycle(GameObject aGo, float aDelay)
    {
        if (SingletonMonoPrefab<Constants>.Instance.dontRecycle)
        {
            Destroy(aGo, aDelay);
            return;
        }

        // A delay of zero or less recycles at once; a delayed recycle dies with this component if
        // it is disabled first.
        if (aDelay > 0f)
        { // delay action time enabled
            StartCoroutine(CRRecycle(aGo, aDelay));
        }
        else
        { // delay action not enabled and a delayTime is added
            Recycle(aGo);
        }
    }

    #endregion

    #region User Behaviour

    /// <summary>
    /// pretty self explanatory. We use this function before the objects are instantiated. This is to avoid errors. Put it once.
    /// </summary>
    /// <param name="aPrefab">Prefab to have in pool.</param>
    /// <param name="aCount">How many objects of that prefab to have in pool.</param>
    public void SetPrefabAndPreinstCount(GameObject aPrefab, int aCount)
    {
        // if it is false, object will be overridden for a greater number
        if (prefabsToPreinstantiate.ContainsKey(aPrefab))
        {
            // Only raises the count: asking for 3 after 5 keeps 5, asking for 8 after 5 stores 8.
            int currentCount = prefabsToPreinstantiate.Get(aPrefab);
            if (currentCount < aCount)
                prefabsToPreinstantiate.Set(aPrefab, aCount);
        }
        else
        {
            prefabsToPreinstantiate.Set(aPrefab, aCount);
        }
    }

    private System.Collections.IEnumerator CRRecycle(GameObject aGo, float aTime)
    {
        yield return new WaitForSeconds(aTime);
        Recycle(aGo);
    }

    #endregion

    #region Internal stuff

    /// <summary>
    /// forceCreateNew skips reuse and the neverCreateNew rule so preinstantiation always adds fresh
    /// objects.
    /// </summary>
    GameObject InstantiateObjectInternal(GameObject aPrefab, Vector3 position, Quaternion rotation,
        bool forceCreateNew)
    {
        PoolInfo poolInfo = null;
        // create new pool where to store the objects when we instantiate them

        if (!prefabPools.ContainsKey(aPrefab)) 
        {
            var parent = new GameObject(aPrefab.name + "'s");
            // The pool parent is inactive, so anything parented under it is hidden without
            // touching its own active flag.
            parent.SetActive(false); // just to be disabled in level eiditor meanwhile

            // new pool object
            poolInfo = new PoolInfo();
            poolInfo.transform = parent.transform; // transform to pool ready for use
            poolInfo.transform.SetParent(transform);
            poolInfo.transform.position = Vector3.zero;
            prefabPools.Add(aPrefab, poolInfo); // add to the dictionary
        }
        else
        {
            // saves the poolInfo for speed in code to access the scripted poolInfo
            poolInfo = prefabPools[aPrefab];
        }

        // count how many objects in pool
        // that are disabled (trying to recycle them)
        if (!forceCreateNew && poolInfo.transform.childCount > 0)
        {
            // Takes the first idle child; order among idle objects does not matter.
            var child = poolInfo.transform.GetChild(0); // get child by index
            if (setParentToNull)
            {
                // Unparenting is needed, otherwise the object would stay hidden under the inactive
                // pool parent.
                child.SetParent(null);
            }
            else
            {
                child.SetParent(this.transform); // this.transform is the object in which the script is in
                // physics and audio might not work if parent is not Null
            }


            child.transform.position = position;
            child.transform.rotation = rotation;

            child.gameObject.SetActive(true);

            // Records the fewest idle objects seen right after a reuse.
            poolInfo.minPoolSize = Mathf.Min(poolInfo.minPoolSize, poolInfo.transform.childCount);

            return child.gameObject; // return as gameObject ready to be used
        }
        else 
        {
            if (!forceCreateNew)
            {
                if (neverCreateNewObjectsAfterPreInst)
                {
                    return null; // no more disabled gameObjects to use and creating new ones is not allowed
                }
            }

            var newGo = Instantiate(aPrefab, position, rotation);
            // The marker component ties the object to its pool so Recycle knows where to return
            // it.
            var recycleComponent = newGo.AddComponent<RecycledObject>(); // add component uniquely used in recicler
            poolInfo.allObjects.Add(recycleComponent);
            recycleComponent.poolTransform = poolInfo.transform;

            // Creates unique names
            newGo.name = string.Format("{0} ({1})", aPrefab.name,
                poolInfo.allObjects.Count); // count how many instances exists
            totalSpawnedObjects++;

            if (!forceCreateNew)
            {
                // A new object made on demand lowers the low-water mark by one, below zero after
                // the first.
                poolInfo.minPoolSize -= 1;
            }


            return newGo; // return new object
        }
    }

    void PreInstantiate(GameObject aPrefab, int aCount)
    {
        if (SingletonMonoPrefab<Constants>.Instance.dontRecycle)
        {
            return;
        }


        List<GameObject> instantiatedObjects = new List<GameObject>(); // empty list to store all the instantiated objects

        // actual pre instanciation of aCount objects
        for (int i = 0; i < aCount; i++)
        {
            // grab all the instantiated objects of the specific count desired
            instantiatedObjects.Add(InstantiateObjectInternal(aPrefab, Vector3.zero, Quaternion.identity, true));
        }

        // recicle them all so they wait disabled in the pool until they are needed
        for (int i = 0; i < aCount; i++)
        {
            // Created first, recycled after, so the loop never reuses an object it just made.
            Recycle(instantiatedObjects[i]);
        }
    }

    #endregion
}
