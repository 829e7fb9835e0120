// What a run loads and instantiates: the TrackObjects that the maps name (obstacles, coin shapes, pickup spawners,
// tutorial steps, sideways triggers), the pickups and their effects, the track chunks with their maps, the heroes'
// models and the bosses. Lanes are 13 apart (Constants.obstacleGridCellSize); an obstacle fills 10 of its lane.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Characters = MissionHandler.Characters;

public static partial class Start
{
    static readonly Characters[] TrackHeroes = { Characters.Ladybug, Characters.CatNoir, Characters.RenaRouge, Characters.QueenBee, Characters.Carapace };
    static readonly Characters[] TrackCivilians = { Characters.Marinette, Characters.Adrien, Characters.Alya, Characters.Chloe, Characters.Nino };

    static partial void RegisterTrackPrefabs()
    {
        TrackEffect("Effects/PickupSparkle", 0.5f);
        TrackEffect("Effects/PowerupAura", 1f);
        TrackEffect("Effects/YoyoImpact", 0.5f);
        Resources.Register("Effects/Dissolver", () => B.New<Dissolver>("Dissolver").gameObject);
        Resources.Register("Effects/YoyoProjectile", () =>
        {
            YoyoProjectile p = B.New<YoyoProjectile>("YoyoProjectile");
            p.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            return p.gameObject;
        });

        Resources.Register("Pickups/Empty", () => B.Go("Empty"));
        Resources.Register("Pickups/Coin", () =>
        {
            Coin coin = TrackPickup<Coin>("Coin", 2f);
            coin.singleLadybugGO = B.Go("SingleLadybug", coin.gameObject);
            coin.doubleLadybugGO = B.Inactive(B.Go("DoubleLadybug", coin.gameObject));
            coin.singleLadybugTransform = coin.singleLadybugGO.transform;
            coin.doubleLadybugTransform = coin.doubleLadybugGO.transform;
            coin.coinItems = new[] { coin.singleLadybugGO, coin.doubleLadybugGO };
            coin.magnetListener = B.Inactive(B.Go("MagnetListener", coin.gameObject));
            return coin.gameObject;
        });
        TrackPowerup<Magnet>("Magnet");
        TrackPowerup<Multiplier>("Multiplier");
        TrackPowerup<Shield>("Shield");
        TrackPowerup<Yoyo>("Yoyo");
        Resources.Register("Pickups/Butterfly", () => B.Set(TrackPickup<Butterfly>("Butterfly", 3f), "bfAmount", 1).gameObject);
        Resources.Register("Pickups/MasterFuChest", () => TrackPickup<MasterFuChest>("MasterFuChest", 3f).gameObject);
        foreach (Characters c in TrackCivilians)
        {
            Characters character = c;
            Resources.Register("Pickups/NarrativeToken" + character, () =>
            {
                NarrativeTokenPickup token = TrackPickup<NarrativeTokenPickup>("NarrativeToken" + character, 3f);
                token.characterThisBelongsTo = character;
                return token.gameObject;
            });
        }

        RegisterTrackObjects();
        RegisterTrackChunks();
        RegisterTrackCharacters();
        RegisterTrackBosses();
    }

    static void RegisterTrackObjects()
    {
        Resources.Register("TrackObjects/Barrier", () => TrackObstacle("Barrier", new Vector3(10f, 4f, 2f), 0f));
        Resources.Register("TrackObjects/Bar", () => TrackObstacle("Bar", new Vector3(10f, 25f, 2f), 5f));
        Resources.Register("TrackObjects/Block", () => TrackObstacle("Block", new Vector3(10f, 30f, 10f), 0f));
        Resources.Register("TrackObjects/RandomObstacle", () =>
        {
            DynamicSpawningObstacle random = B.New<DynamicSpawningObstacle>("RandomObstacle");
            EnvironmentType[] street = { EnvironmentType.Street };
            random.obstacles = new[]
            {
                new DynamicSpawningObstacleInfo { prefab = B.Prefab("TrackObjects/Barrier"), environmentsAllowed = street },
                new DynamicSpawningObstacleInfo { prefab = B.Prefab("TrackObjects/Bar"), environmentsAllowed = street },
                new DynamicSpawningObstacleInfo { prefab = B.Prefab("TrackObjects/Block"), environmentsAllowed = new[] { EnvironmentType.Roof } }
            };
            return random.gameObject;
        });

        Resources.Register("TrackObjects/CoinsLine", () => TrackCoins("CoinsLine", CoinLineComputer.CoinLineRefraction.None, 26f, 0f));
        Resources.Register("TrackObjects/CoinsArch", () => TrackCoins("CoinsArch", CoinLineComputer.CoinLineRefraction.ArchedOverSomething, 26f, 12f));
        Resources.Register("TrackObjects/PowerupSpawner", () =>
        {
            TrackObjectSpawnerMany spawner = B.New<TrackObjectSpawnerMany>("PowerupSpawner");
            spawner.pickups = new[] { B.Prefab("Pickups/Magnet"), B.Prefab("Pickups/Multiplier"), B.Prefab("Pickups/Shield"),
                B.Prefab("Pickups/Yoyo"), B.Prefab("Pickups/Butterfly"), B.Prefab("Pickups/MasterFuChest") };
            return spawner.gameObject;
        });

        TrackTutorialStep("TutorialSwipeLeft", TouchController.SwipeDirection.Left, "TUT_SWIPE_LEFT", 1, false);
        TrackTutorialStep("TutorialSwipeRight", TouchController.SwipeDirection.Right, "TUT_SWIPE_RIGHT", 2, false);
        TrackTutorialStep("TutorialSwipeUp", TouchController.SwipeDirection.Up, "TUT_SWIPE_UP", 3, false);
        TrackTutorialStep("TutorialSwipeDown", TouchController.SwipeDirection.Down, "TUT_SWIPE_DOWN", 4, true);

        TrackSidewaysTrigger("SidewaysStart", SidewaysStartTrigger.Type.Start);
        TrackSidewaysTrigger("SidewaysEnd", SidewaysStartTrigger.Type.End);
    }

    /// <summary>A solid box standing on the ground (or from aBottom up), tagged and layered as an obstacle.</summary>
    static GameObject TrackObstacle(string name, Vector3 size, float aBottom)
    {
        GameObject g = B.Go(name);
        g.tag = "obstacle";
        g.layer = LayerMask.NameToLayer("Obstacle");
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0f, aBottom + size.y / 2f, 0f);
        return g;
    }

    static GameObject TrackCoins(string name, CoinLineComputer.CoinLineRefraction shape, float length, float height)
    {
        CoinLineComputer line = B.New<CoinLineComputer>(name);
        line.prefab = B.Prefab("Pickups/Coin");
        line.coinLineRefraction = shape;
        line.length = length;
        line.height = height;
        line.coinSpacing = 6.5f;
        return line.gameObject;
    }

    /// <summary>A step of the gameplay tutorial: a trigger across the three lanes that stops time until the asked swipe.</summary>
    static void TrackTutorialStep(string name, TouchController.SwipeDirection swipe, string message, int id, bool controlAfter)
    {
        Resources.Register("TrackObjects/" + name, () =>
        {
            TutorialTrigger step = B.New<TutorialTrigger>(name);
            step.tutId = id;
            step.tutName = name;
            step.directionToSwipe = swipe;
            step.message = message;
            step.enableControlAfter = controlAfter;
            step.showKwamiMessage = true;
            step.stopTime = true;
            TrackTrigger(step.gameObject);
            return step.gameObject;
        });
    }

    static void TrackSidewaysTrigger(string name, SidewaysStartTrigger.Type type)
    {
        Resources.Register("TrackObjects/" + name, () =>
        {
            SidewaysStartTrigger trigger = B.New<SidewaysStartTrigger>(name);
            trigger.type = type;
            TrackTrigger(trigger.gameObject);
            return trigger.gameObject;
        });
    }

    static void TrackTrigger(GameObject g)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(40f, 10f, 2f);
        box.center = new Vector3(0f, 5f, 0f);
    }

    /// <summary>A pickup: the component on the root, its trigger on a child (the Magnet finds the coin on the trigger's parent).</summary>
    static T TrackPickup<T>(string name, float radius) where T : PickUpAble
    {
        T pickup = B.New<T>(name);
        SphereCollider trigger = B.New<SphereCollider>("Trigger", pickup.transform);
        trigger.isTrigger = true;
        trigger.radius = radius;
        trigger.center = new Vector3(0f, 3f, 0f);
        pickup.theTrigger = trigger;
        pickup.prefabEffect = B.Prefab("Effects/PickupSparkle");
        pickup.clipPickup = TrackSound(pickup.gameObject, name + "Pickup");
        return pickup;
    }

    /// <summary>A powerup stays alive after its pickup: the PowerupController keeps it until its time runs out.</summary>
    static void TrackPowerup<T>(string name) where T : Powerup
    {
        Resources.Register("Pickups/" + name, () =>
        {
            T powerup = TrackPickup<T>(name, 3f);
            B.Set(powerup, "destroyPickup", false);
            powerup.isOnlyForSuperhero = powerup is Yoyo;
            powerup.prefabEffectOnPlayer = B.Prefab("Effects/PowerupAura");
            powerup.hudIcon = B.Sprite("Icon" + name);
            powerup.powerupLoop = TrackSound(powerup.gameObject, name + "Loop");
            powerup.powerupEnd = TrackSound(powerup.gameObject, name + "End");
            return powerup.gameObject;
        });
    }

    static SoundRefSingleClip TrackSound(GameObject owner, string clip)
    {
        SoundRefSingleClip sound = owner.AddComponent<SoundRefSingleClip>();
        sound.theClip = new AudioClip { name = clip, length = 0.5f };
        return sound;
    }

    static void TrackEffect(string path, float lifeTime)
    {
        Resources.Register(path, () =>
        {
            EffetcController effect = B.New<EffetcController>(path.Substring(path.IndexOf('/') + 1));
            effect.gameObject.AddComponent<ParticleSystem>().duration = lifeTime;
            return effect.gameObject;
        });
    }

    // ---- track chunks: 20 rows of 13 along z, obstacles under "Obstacles", the revive point near the start
    const float TrackChunkLength = 260f;

    static void RegisterTrackChunks()
    {
        Resources.Register("Tracks/Street", () => TrackChunk("Street", new[] { "Easy_BarrierAndCoins", "Easy_Blocks" }, new[] { "Medium_Mixed" }, new[] { "Hard_Gauntlet" }));
        Resources.Register("Tracks/Plaza", () => TrackChunk("Plaza", new[] { "Easy_JumpRow" }, new[] { "Medium_Mixed" }, new string[0]));
        foreach (string name in new[] { "Start", "Tutorial", "SidewaysStart", "SidewaysMiddle", "SidewaysEnd" })
        {
            string chunk = name;
            Resources.Register("Tracks/" + chunk, () => TrackChunk(chunk, new string[0], new string[0], new string[0]));
        }
    }

    static GameObject TrackChunk(string name, string[] easy, string[] medium, string[] hard)
    {
        Track track = B.New<Track>(name);
        track.zSize = TrackChunkLength;
        track.environmentType = EnvironmentType.Street;
        track.obstacleParent = B.Go("Obstacles", track.transform).transform;
        track.revivePoint = B.Go("RevivePoint", track.transform).transform;
        track.revivePoint.localPosition = new Vector3(0f, 0f, 10f);
        track.revivePointSpecial = track.revivePoint;
        track.mapsEasy = TrackMaps(easy);
        track.mapsMedium = TrackMaps(medium);
        track.mapsHard = TrackMaps(hard);
        return track.gameObject;
    }

    static List<TextAsset> TrackMaps(string[] names)
    {
        List<TextAsset> maps = new List<TextAsset>();
        foreach (string n in names) maps.Add(B.TextFile("Maps/" + n));
        return maps;
    }

    /// <summary>A map on its chunk, as the layers list them.</summary>
    static ObstacleFiles.MapChunkPair TrackMap(string map, string chunk)
    {
        return new ObstacleFiles.MapChunkPair(B.TextFile("Maps/" + map), B.Prefab("Tracks/" + chunk));
    }

    // ---- the heroes' models (CharacterManager.characterPrefabs); the UI model is the model itself
    static void RegisterTrackCharacters()
    {
        foreach (Characters c in TrackCivilians) TrackCharacter(c, false);
        foreach (Characters c in TrackHeroes) TrackCharacter(c, true);
    }

    static void TrackCharacter(Characters character, bool hero)
    {
        Resources.Register("Characters/" + character, () =>
        {
            CharacterInformation info = B.New<CharacterInformation>(character.ToString());
            info.gameObject.AddComponent<Animator>();
            info.character = character;
            info.isHero = hero;
            info.customCharacterForUI = info.gameObject;
            return info.gameObject;
        });
    }

    /// <summary>The playable models in the order of MissionHandler.Characters.</summary>
    static GameObject[] TrackCharacterPrefabs()
    {
        List<GameObject> prefabs = new List<GameObject>();
        foreach (Characters c in Enum.GetValues(typeof(Characters)))
            if (Array.IndexOf(TrackHeroes, c) >= 0 || Array.IndexOf(TrackCivilians, c) >= 0) prefabs.Add(B.Prefab("Characters/" + c));
        return prefabs.ToArray();
    }

    static void RegisterTrackBosses()
    {
    }
}
