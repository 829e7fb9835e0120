/*
 * Skips spawning whenever the static spawnedAlready flag is set; that flag is shared by every
 * instance.
 */
using UnityEngine;

public class TrackObjectSpawnerRandomChanceOnce : TrackObjectSpawnerRandomChance
{
    public static bool spawnedAlready = false;

    protected override void Spawn()
    {
        if (spawnedAlready)
        {
            return;
        }

        base.Spawn();
    }
}
