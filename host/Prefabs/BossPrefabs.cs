// The bosses (BossSpawner.bossPrefabs, one per Bosses.BossCharacter) and what they throw. They are built with the
// boss level's scene, as the overrides of the scene's prefab instances: a boss points at the level's weather, a
// projectile's tap button at the game scene's camera. A boss keeps 110 ahead of the runner and hops between the lanes
// (13 apart); a projectile waits beside it (tappable through its crosshair) for a second and a half, then rolls at the
// runner along the lane it was dropped in.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;

public static partial class Start
{
    static void RegisterBossPrefabs()
    {
        Resources.Register("Tracks/BossArena", () =>
        {
            GameObject arena = TrackChunk("BossArena", new[] { "Boss_Arena" }, new[] { "Boss_Arena" }, new[] { "Boss_Arena" });
            // At the arena's far end, the boss's demise: shown when the game allows it while the runner is still 200 away.
            BossManager manager = B.New<BossManager>("BossManager", arena.transform);
            manager.transform.localPosition = new Vector3(0f, 0f, TrackChunkLength);
            B.Set(manager, "objectToActivate", B.Inactive(B.Go("BossDemise", manager.gameObject)));
            return arena;
        });
    }

    /// <summary>Kickable bubbles (a tap sends them back at the boss) and a bolt that can only be dodged.</summary>
    static GameObject[] BossProjectiles(Camera camera)
    {
        return new[] { Engine.BuildAsset(() => BossProjectile("Bubble", camera, true)), Engine.BuildAsset(() => BossProjectile("Bolt", camera, false)) };
    }

    static GameObject[] BossPrefabs(GameObject[] projectiles, WeatherChange weather)
    {
        Array kinds = Enum.GetValues(typeof(Bosses.BossCharacter));
        GameObject[] prefabs = new GameObject[kinds.Length];
        foreach (Bosses.BossCharacter boss in kinds)
        {
            Bosses.BossCharacter b = boss;
            prefabs[(int)b] = Engine.BuildAsset(() => BossModel(b, projectiles, weather));
        }
        return prefabs;
    }

    static GameObject BossModel(Bosses.BossCharacter character, GameObject[] projectiles, WeatherChange weather)
    {
        GameObject root = B.Go("Boss" + character);
        BossBehaviour boss;
        if (character == Bosses.BossCharacter.StormyWeather)
        {
            BossBehaviourStormyWeather stormy = root.AddComponent<BossBehaviourStormyWeather>();
            stormy.weatherChanger = weather;
            stormy.lightningEffect = B.Inactive(B.Go("Lightning", root));
            boss = stormy;
        }
        else if (character == Bosses.BossCharacter.DarkCupid) boss = root.AddComponent<BossBehaviourDarkCupid>();
        else if (character == Bosses.BossCharacter.LadyWifi) boss = root.AddComponent<BossBehaviourLadyWifi>();
        else boss = root.AddComponent<BossBehaviour>();

        boss.modelHolder = B.Go("Model", root);
        boss.animator = boss.modelHolder.AddComponent<Animator>();
        boss.attackAnimations = new[] { "Attack1", "Attack2" };
        boss.heightOscilator = B.Go("Height", boss.modelHolder).transform;
        boss.oscilateY = boss.heightOscilator.gameObject.AddComponent<OscilateY>();
        boss.oscilateY.Amplitude = 1f;
        boss.oscilateY.Speed = 2f;
        boss.oscilateY.canOscilate = false;
        boss.impactParticles = B.Inactive(B.Go("Impact", boss.modelHolder));
        boss.shadow = B.Go("Shadow", root);
        boss.hitFX_Position = B.Go("HitFXPosition", boss.heightOscilator.gameObject).transform;
        boss.hitFX = B.Prefab("Effects/PickupSparkle");
        boss.introParticles = new[] { B.Inactive(B.Go("IntroParticles", root)) };
        boss.initialBubblesSound = TrackSound(root, "BossIntro");

        boss.obstacleSpawnPosition = B.Go("ProjectileSpawn", boss.heightOscilator.gameObject).transform;
        boss.obstacleSpawnPosition.localPosition = new Vector3(0f, 12f, 0f);
        boss.obstacleGroundLocation = new Transform[3];
        for (int lane = 0; lane < 3; lane++)
        {
            boss.obstacleGroundLocation[lane] = B.Go("Lane" + lane, root).transform;
            boss.obstacleGroundLocation[lane].localPosition = new Vector3((lane - 1) * 13f, 3f, -5f);
        }
        // The first two throws are bubbles (index 0 and 1), then one of the set at random: the final fight throws only bubbles.
        boss.obstaclesSpawnedFirstFight = new[] { projectiles[0], projectiles[0], projectiles[1] };
        boss.obstaclesSpawnedFinalFight = new[] { projectiles[0], projectiles[0] };
        // Thrown projectiles roll back toward the runner (local -z at this speed) in the final stage too.
        boss.projectileSpeedStage3 = 20f;
        boss.lightDirection_Normal = new Vector3(50f, -30f, 0f);
        boss.lightDirection_ReverseCamera = new Vector3(50f, 150f, 0f);
        B.Set(boss, "bossParameters", new[] { BossStage(1.2f, 0f, false), BossStage(1f, 0.4f, true) });
        return root;
    }

    static BossParameters BossStage(float timeBetweenShots, float secondChance, bool sidekick)
    {
        return new BossParameters
        {
            spawnObstaclesDelay = 0.25f, timeBetweenShots = timeBetweenShots, speed = 90f, moveProjectileToStartingSpotDuration = 0.5f,
            obstacleScaleUpDuration = 0.8f, secondObstacleSpawnChance = secondChance, secondObstacleSpawn_minDelay = 0.25f,
            secondObstacleSpawn_maxDelay = 1f, enableSideKick = sidekick
        };
    }

    /// <summary>A solid projectile the runner crashes into; a kickable one shows a crosshair while a tap on it (on its box:
    /// a second collider would touch the box, whose trigger relay bursts the projectile on any contact) sends it back.</summary>
    static GameObject BossProjectile(string name, Camera camera, bool kickable)
    {
        BossProjectileBehaviour p = B.New<BossProjectileBehaviour>(name);
        p.tag = kickable ? "Kickable" : "obstacle";
        BoxCollider solid = p.gameObject.AddComponent<BoxCollider>();
        solid.size = new Vector3(8f, 8f, 4f);
        solid.center = new Vector3(0f, 4f, 0f);
        p.projectileCollider = solid;
        p.colliderTrigger = p.gameObject.AddComponent<ColliderTrigger>();
        p.projectileMesh = B.Go("Mesh", p.gameObject).transform;
        p.shadowMesh = B.Go("Shadow", p.gameObject).transform;
        p.projAnim = p.gameObject.AddComponent<BossProjectileAnimation>();
        p.projAnim.projectile = p.projectileMesh.gameObject;
        p.projAnim.shadow = p.shadowMesh.gameObject;
        p.projAnim.dropCrack = B.Inactive(B.Go("Crack", p.gameObject));
        p.projAnim.objectEnabledAfterDrop = B.Inactive(B.Go("Landed", p.gameObject));
        p.ProjectileSounds = new SoundReference[] { TrackSound(p.gameObject, name + "Throw") };
        p.burstParticles = B.Prefab("Effects/PickupSparkle");
        p.runDelay = 1.5f;
        p.clickableDuration = 2f;
        p.isKickable = kickable;
        p.canHurtBoss = kickable;
        p.clickableCollider = B.Inactive(B.Go("Clickable", p.gameObject));
        if (kickable)
        {
            privozo.Button3D tap = p.clickableCollider.AddComponent<privozo.Button3D>();
            tap.m_camera = camera;
            tap.targetCollider = solid;
            tap.onButtonRelease.AddPersistentListener(new UnityAction(p.HitBoss));
            Crosshair crosshair = B.New<Crosshair>("Crosshair", p.clickableCollider);
            crosshair.bpb = p;
            crosshair.targetScale = Vector3.one * 0.5f;
        }
        return p.gameObject;
    }
}
