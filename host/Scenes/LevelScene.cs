// Scenes 4 "City" and 5 "CityNight" (the level scenes that MissionHandler.scene names; episode 2 plays at night),
// added on top of the game scene: the environment that reports to GameController, the track generator with its layer
// (chunks, start chunks, the sideways section), lights, fog and the shadows' tint. The tutorial starts on the chunks that hold its steps, a boss level holds its boss; the
// jump and slide levels of episode 2 run the street of hazards after the start.
using System.Collections.Generic;
using UnityEngine;

public static partial class Start
{
    static void BuildLevelScene(TimeOfDayManager.TimeOfDay time)
    {
        MissionHandler level = PersistentData.CurrentLevel;

        LightAndFogPresets presets = B.New<LightAndFogPresets>("LightAndFog");
        presets.gameObject.AddComponent<FogApply>();
        presets.mainLight = B.New<Light>("Main Light", presets.transform);
        presets.secondaryLight = B.New<Light>("Secondary Light", presets.transform);
        presets.doesHaveSecondaryLight = true;
        TimeOfDayManager timeOfDay = presets.gameObject.AddComponent<TimeOfDayManager>();
        timeOfDay.light = presets.mainLight;
        timeOfDay.extraNightLight1 = presets.secondaryLight;
        timeOfDay.presets = new[]
        {
            new TimeOfDayManager.TimeOfDayModel { CameraBackgroundColor = new Color(0.5f, 0.75f, 1f), FogColor = presets.fogColor, LightIntensity = 1f },
            new TimeOfDayManager.TimeOfDayModel { CameraBackgroundColor = new Color(0.05f, 0.05f, 0.2f), FogColor = new Color(0.1f, 0.1f, 0.3f), LightIntensity = 0.4f }
        };
        B.New<NightLightsActivator>("NightLights").objectsToActivate = new[] { B.Inactive(B.Go("StreetLamps")) };
        ShadowColorizer shadows = B.New<ShadowColorizer>("ShadowColorizer");
        shadows.materials = new[] { new Material((Shader)null) { name = "Shadow" } };
        shadows.dayColor = new Color(0f, 0f, 0f, 0.5f);
        shadows.nightColor = new Color(0f, 0f, 0.2f, 0.8f);

        TrackGenerator generator = B.New<TrackGenerator>("TrackGenerator");
        TrackLayer layer = B.New<TrackLayer>("StreetLayer", generator.transform);
        layer.gameObject.AddComponent<ObstacleFiles>();
        layer.tracks = new List<GameObject> { B.Prefab("Tracks/Street"), B.Prefab("Tracks/Plaza") };
        layer.startTracksAndTheirMaps = level is Tutorial
            ? new List<ObstacleFiles.MapChunkPair> { TrackMap("Tutorial_Steps1", "Tutorial"), TrackMap("Tutorial_Steps2", "Tutorial") }
            : new List<ObstacleFiles.MapChunkPair> { TrackMap("Start_Run", "Start") };
        if (level.Episode.Number == 2 && (level is JumpOverObstacles || level is SlideUnderObstacles))
            layer.startTracksAndTheirMaps.Add(TrackMap("Hazards_Street", "Start")); // the street of hazards that react to the runner
        layer.sidewaysTrackConfig = LevelSideways();
        generator.layers = new[] { layer };
        if (level is BossMission)
            LevelBoss(presets, layer);

        EnvironmentManager environment = B.New<EnvironmentManager>("EnvironmentManager");
        environment.timeOfDay = time;
        environment.envrionmentType = EnvironmentType.Street;
        environment.trackGenerator = generator;
        environment.skyBox = B.New<SkyScript>("Sky", environment.transform);
        environment.skyBox.offset = new Vector3(0f, 100f, 600f);
    }

    /// <summary>After six to eight chunks, a sideways section of one or two middle chunks (lanes locked, camera to the side).</summary>
    static Track.SpecialTrackSequence LevelSideways()
    {
        return new Track.SpecialTrackSequence
        {
            start = LevelSequencePart("SidewaysStart", "Sideways_Start"),
            middle = LevelSequencePart("SidewaysMiddle", "Sideways_Middle"),
            end = LevelSequencePart("SidewaysEnd", "Sideways_End"),
            rate = new Track.Vector2Int1Float(6, 9, 0),
            length = new Track.Vector2Int1Float(1, 3, 0)
        };
    }

    static Track.SpecialTrackSequence.TracksAndObstacles LevelSequencePart(string chunk, string map)
    {
        return new Track.SpecialTrackSequence.TracksAndObstacles
        {
            tracks = new List<GameObject> { B.Prefab("Tracks/" + chunk) },
            obstacleFiles = new List<TextAsset> { B.TextFile("Maps/" + map) }
        };
    }
}
