/*
 * Spawns the prefab only when a draw from 0 to 100 is at most chanceToSpawn, so a value of 30
 * spawns on 31 of the 101 possible draws.
 */
using UnityEngine;

public class TrackObjectSpawnerRandomChance : TrackObjectSpawnerOne
{
    [SerializeField]
    private int chanceToSpawn = 100;

    protected override void Spawn()
    {
        var rand = Random.Range(0, 101);

        if (rand <= chanceToSpawn)
        {
            base.Spawn();
        }
    }
}
