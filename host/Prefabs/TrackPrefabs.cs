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
        RegisterTrackHazards();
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

    /// <summary>A solid part of a hazard: a box tagged and layered as an obstacle (what the runner crashes into).</summary>
    static BoxCollider TrackSolid(string name, Transform parent, Vector3 center, Vector3 size)
    {
        BoxCollider box = B.New<BoxCollider>(name, parent);
        box.tag = "obstacle";
        box.gameObject.layer = LayerMask.NameToLayer("Obstacle");
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>The range in which a hazard notices the runner: a trigger sphere on the hazard's root.</summary>
    static SphereCollider TrackRange(GameObject g, float radius, float height)
    {
        SphereCollider range = g.AddComponent<SphereCollider>();
        range.isTrigger = true;
        range.radius = radius;
        range.center = new Vector3(0f, height, 0f);
        return range;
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

    // ---- hazards that react to the runner (map Hazards_Street): what the classes move, show or hide, with solid boxes
    // where the runner can crash. "Up" forms are jumped over (0..4 high), "down" forms slid under (from 5 or more up).
    static void RegisterTrackHazards()
    {
        Resources.Register("TrackObjects/TeslaCoil", () =>
        {
            TeslaCoil coil = B.New<TeslaCoil>("TeslaCoil");
            coil.rangeCollider = TrackRange(coil.gameObject, 20f, 5f);
            coil.current1 = TrackSolid("CurrentOverhead", coil.transform, new Vector3(0f, 17.5f, 0f), new Vector3(10f, 25f, 2f)).gameObject;
            coil.current2 = TrackSolid("CurrentLow", coil.transform, new Vector3(0f, 2f, 0f), new Vector3(10f, 4f, 2f)).gameObject;
            return coil.gameObject;
        });
        // A boom on a pivot 5.5 high (the recycler spawns the root unturned): raised (z 270), it drops across the lane
        // (0) and then tips down to a low bar (x 90) or up to a high one (x 270).
        Resources.Register("TrackObjects/InstantBarrier", () =>
        {
            GameObject root = B.Go("InstantBarrier");
            InstantBarrier barrier = B.New<InstantBarrier>("Pivot", root.transform);
            barrier.col = TrackRange(barrier.gameObject, 50f, 0f);
            barrier.dropTime = 0.4f;
            barrier.transform.localPosition = new Vector3(0f, 5.5f, 0f);
            barrier.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
            TrackSolid("Boom", barrier.transform, new Vector3(0f, 0f, 3.5f), new Vector3(10f, 1f, 4f));
            return root;
        });
        // Two gates on posts near the lane's edges (z 90: upright); the wind swings each across its half of the lane
        // or out of it (short of the next lane's runner).
        Resources.Register("TrackObjects/WindRooster", () =>
        {
            WindRooster wind = B.New<WindRooster>("WindRooster");
            wind.rangeCollider = TrackRange(wind.gameObject, 30f, 5f);
            wind.rooster = B.Go("Rooster", wind.transform).transform;
            wind.rooster.localPosition = new Vector3(0f, 20f, 0f);
            wind.gates = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                wind.gates[i] = B.Go("Gate" + i, wind.transform).transform;
                wind.gates[i].localPosition = new Vector3(i == 0 ? -6f : 6f, 3f, 0f);
                TrackSolid("GateBar", wind.gates[i], new Vector3(2.25f, 0f, 0f), new Vector3(4.5f, 1f, 1f));
            }
            wind.roosterTurnDuration = 0.5f;
            wind.gateTurnDuration = 0.5f;
            wind.gateTurnDelay = 0.2f;
            return wind.gameObject;
        });
        // Doors in the walls on both sides of the street, shut flat along them; one swings open into its side lane.
        Resources.Register("TrackObjects/Doors", () =>
        {
            DoorsBehaviour doors = B.New<DoorsBehaviour>("Doors");
            doors.col = TrackRange(doors.gameObject, 40f, 5f);
            doors.dropTime = 0.5f;
            GameObject[] wings = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                wings[i] = B.Go("Door" + i, doors.transform);
                wings[i].transform.localPosition = new Vector3(i == 0 ? -19.5f : 19.5f, 0f, 0f);
                TrackSolid("Wing", wings[i].transform, new Vector3(0f, 6f, -5f), new Vector3(0.5f, 12f, 10f));
            }
            B.Set(doors, "doors", wings);
            return doors.gameObject;
        });
        Resources.Register("TrackObjects/Chameleon", () =>
        {
            ChameleonObstacle chameleon = B.New<ChameleonObstacle>("Chameleon");
            chameleon.up = TrackSolid("ChameleonUp", chameleon.transform, new Vector3(0f, 2f, 0f), new Vector3(10f, 4f, 2f)).gameObject;
            chameleon.down = TrackSolid("ChameleonDown", chameleon.transform, new Vector3(0f, 17.5f, 0f), new Vector3(10f, 25f, 2f)).gameObject;
            return chameleon.gameObject;
        });
        // A street piece whose trigger drops it out of the way (StreetRoofTransitionBehaviour) once the runner reaches it.
        Resources.Register("TrackObjects/RoofTransition", () =>
        {
            GameObject piece = B.Go("RoofTransition");
            BoxCollider trigger = B.New<BoxCollider>("Trigger", piece.transform);
            trigger.isTrigger = true;
            trigger.size = new Vector3(30f, 10f, 4f);
            trigger.gameObject.AddComponent<StreetRoofTransitionBehaviour>();
            return piece;
        });
        // A street lamp's light cone: what drives through it is lit (LightLayerChanger) until it leaves.
        Resources.Register("TrackObjects/StreetLamp", () =>
        {
            LightCollider lamp = B.New<LightCollider>("StreetLamp");
            BoxCollider cone = lamp.gameObject.AddComponent<BoxCollider>();
            cone.isTrigger = true;
            cone.size = new Vector3(10f, 10f, 6f);
            cone.center = new Vector3(0f, 5f, 0f);
            return lamp.gameObject;
        });
        // A car driving towards the runner in its lane until its front meets an obstacle.
        Resources.Register("TrackObjects/MovingCar", () =>
        {
            MovingObject mover = B.New<MovingObject>("MovingCar");
            mover.speed = 0.5f;
            Transform start = B.Go("Start", mover.transform).transform;
            BoxCollider car = TrackSolid("Car", mover.transform, new Vector3(0f, 3f, 0f), new Vector3(10f, 6f, 20f));
            car.gameObject.AddComponent<Animator>();
            B.Inactive(car.gameObject);
            car.gameObject.AddComponent<LightLayerChanger>().rend = car.gameObject.AddComponent<MeshRenderer>();
            ColliderTrigger front = B.New<ColliderTrigger>("Front", car.transform);
            BoxCollider bumper = front.gameObject.AddComponent<BoxCollider>();
            bumper.isTrigger = true;
            bumper.size = new Vector3(8f, 4f, 2f);
            bumper.center = new Vector3(0f, 2f, -12f);
            B.Set(mover, "audioSrc", mover.gameObject.AddComponent<AudioSource>(), "objectToMove", car.transform, "originalPosition", start,
                "animator", car.GetComponent<Animator>(), "clipForSource", TrackSound(mover.gameObject, "CarEngine"), "colliderTrigger", front);
            return mover.gameObject;
        });
        // The marker where a dynamic car meets the runner: the car ahead (a collider named "Dynamic...") mirrors his run.
        Resources.Register("TrackObjects/DynamicMarker", () =>
        {
            DynamicObstacleController marker = B.New<DynamicObstacleController>("DynamicMarker");
            marker.myTrans = marker.transform;
            marker.myRenderer = marker.gameObject.AddComponent<MeshRenderer>();
            return marker.gameObject;
        });
        // The car: its body (crash), its roof (FallOnCarDetector: a runner on it vaults) and its headlights' reach
        // (CarLightsFlash: flash and honk at what comes in front while it drives).
        Resources.Register("TrackObjects/DynamicCar", () =>
        {
            GameObject car = B.Go("DynamicCar");
            BoxCollider body = TrackSolid("DynamicCarBody", car.transform, new Vector3(0f, 3f, 0f), new Vector3(10f, 6f, 20f));
            DynamicObstacleInfo info = body.gameObject.AddComponent<DynamicObstacleInfo>();
            info.audioSource = body.gameObject.AddComponent<AudioSource>();
            BoxCollider roof = B.New<FallOnCarDetector>("Roof", car.transform).gameObject.AddComponent<BoxCollider>();
            roof.isTrigger = true;
            roof.size = new Vector3(10f, 4f, 14f);
            roof.center = new Vector3(0f, 7f, 0f);
            CarLightsFlash flash = B.New<CarLightsFlash>("Headlights", car.transform);
            BoxCollider beam = flash.gameObject.AddComponent<BoxCollider>();
            beam.isTrigger = true;
            beam.size = new Vector3(10f, 6f, 14f);
            beam.center = new Vector3(0f, 3f, -18f);
            flash.lightsHolder = B.Inactive(B.Go("Lights", flash.transform));
            flash.lights = new[] { B.Go("LightLeft", flash.lightsHolder).transform, B.Go("LightRight", flash.lightsHolder).transform };
            flash.dynamicInfo = info;
            B.Set(flash, "honkSource", flash.gameObject.AddComponent<AudioSource>(), "clipHonk", TrackSound(car, "CarHonk"));
            return car;
        });
    }

    // ---- track chunks: 20 rows of 13 along z, obstacles under "Obstacles", the revive point near the start
    const float TrackChunkLength = 260f;

    static void RegisterTrackChunks()
    {
        Resources.Register("Tracks/Street", () => TrackWalls(TrackChunk("Street", new[] { "Easy_BarrierAndCoins", "Easy_Blocks" }, new[] { "Medium_Mixed" }, new[] { "Hard_Gauntlet" })));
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

    /// <summary>The street's walls: a trigger beside each outer lane (WallrunDetector, from its runner's side out to where he
    /// runs on the wall) lets a runner in that lane run up the wall.</summary>
    static GameObject TrackWalls(GameObject chunk)
    {
        foreach (ControllerUtils.Direction side in new[] { ControllerUtils.Direction.Left, ControllerUtils.Direction.Right })
        {
            WallrunDetector wall = B.New<WallrunDetector>("Wall" + side, chunk.transform);
            wall.side = side;
            BoxCollider box = wall.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(12f, 20f, TrackChunkLength);
            box.center = new Vector3(side == ControllerUtils.Direction.Left ? -20f : 20f, 10f, TrackChunkLength / 2f);
        }
        return chunk;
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

    // ---- the heroes' models (CharacterManager.characterPrefabs) with their sounds; the UI model is the model itself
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
            foreach (System.Reflection.FieldInfo sound in typeof(CharacterSounds).GetFields())
                sound.SetValue(info.sounds, TrackSound(info.gameObject, character + "_" + sound.Name));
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
