/*
 * On Awake, treats the current level as a BossMission and spawns the boss prefab whose index is
 * its bossChar converted to int.
 */
using UnityEngine;

public class BossSpawner : MonoBehaviour
{
    public GameObject[] bossPrefabs;

    private void Awake()
    {
        Instantiate(bossPrefabs[(int)((BossMission)PersistentData.CurrentLevel).bossChar]);
    }
}
