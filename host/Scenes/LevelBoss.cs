// The boss part of a boss level's scene: the spawner that instantiates the level's boss, the sidekick who runs with the
// hero (the final fight's stage lets him stay), the weather that the stormy boss turns to storm and back to sun, and the
// arena chunks (no obstacles: the boss's projectiles are the hazards).
using System.Collections.Generic;
using UnityEngine;

public static partial class Start
{
    static void LevelBoss(LightAndFogPresets presets, TrackLayer layer)
    {
        layer.tracks = new List<GameObject> { B.Prefab("Tracks/BossArena") };

        WeatherChange weather = B.New<WeatherChange>("Weather");
        weather.lfp = presets;
        weather.duration = 2f;
        weather.initialFogColor = presets.fogColor;
        weather.finalFogColor = new Color(0.25f, 0.25f, 0.3f);
        weather.initialDecorColor = Color.white;
        weather.finalDecorColor = new Color(0.5f, 0.5f, 0.6f);
        weather.decorMats_LightColor = weather.decorMats_LightmapIntensity = weather.decorMats_Main = new Material[0];

        SidekickBehaviour sidekick = B.New<SidekickBehaviour>("Sidekick");
        CharacterController body = sidekick.gameObject.AddComponent<CharacterController>();
        body.radius = 2f;
        body.height = 8f;
        body.center = new Vector3(0f, 4f, 0f);
        sidekick.projectileDetector = B.Go("ProjectileDetector", sidekick.gameObject).transform;
        B.Set(sidekick, "ladybug", B.Prefab("Characters/Ladybug"), "catNoir", B.Prefab("Characters/CatNoir"));

        B.New<BossSpawner>("BossSpawner").bossPrefabs = BossPrefabs(BossProjectiles(Camera.main), weather);
    }
}
