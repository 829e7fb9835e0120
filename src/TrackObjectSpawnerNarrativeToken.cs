/*
 * Registers only the prefab for the current level's character, using the character enum value as
 * the array index. Spawn does nothing, so this spawner never places an object itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrackObjectSpawnerNarrativeToken : TrackObjectSpawner
{
    [SerializeField]
    private GameObject[] prefabsForCharacters;

    public override void AddPrefabsToPreinst(Dictionary<GameObject, int> allObjs)
    {
        var prefabToSpawn = prefabsForCharacters[(int) PersistentData.CurrentLevel.character];
        AddPrefabToPreinstListWithEffects(allObjs, prefabToSpawn);
    }

    protected override void Spawn()
    {
    }    
}
