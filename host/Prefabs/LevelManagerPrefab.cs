// The level catalogue (Resources "LevelManager"): the gameplay tutorial, two episodes of ten levels, an infinite level
// per episode, the VIP levels and the A/B variants of Episode_1/Level_03 and Episode_2/Level_01. The object names are
// the keys of missionData in the config.
using System;
using System.Collections.Generic;
using UnityEngine;
using Characters = MissionHandler.Characters;
using StickerCount = EpisodeInfo.StickerData.StickerCount;

public static partial class Start
{
    /// <summary>
    /// Episode_2's direct children load the night scene; every other level loads the day scene
    /// unless its scene name is overwritten afterwards.
    /// </summary>
    const string LevelSceneName = "City", NightLevelSceneName = "CityNight";

    static void RegisterLevelManagerPrefab()
    {
        Resources.Register("LevelManager", () =>
        {
            LevelManager manager = B.New<LevelManager>("LevelManager");
            manager.parentForEpisodes = B.Go("Episodes", manager.gameObject);
            manager.parentForInfiniteLevels = B.Go("InfiniteLevels", manager.gameObject);
            manager.parentForVipLevels = B.Go("VipLevels", manager.gameObject, typeof(EpisodeInfo));

            // The VIP levels are built first so that each episode, its A/B variant and its
            // infinite level can point at them; they get null as their own VIP level.
            MissionHandler vip1 = Level<CollectLadyBugs>(manager.parentForVipLevels, "Vip_01", Characters.All, "Ep1_Narrative", null);
            MissionHandler vip2 = Level<CollectShields>(manager.parentForVipLevels, "Vip_02", Characters.All, "Ep2_Narrative", null);
            vip1.missionType = vip2.missionType = MissionType.Vip;
            vip1.goals = new[] { 50, 100, 150 };
            vip2.goals = new[] { 2, 4, 6 };

            // Episode_1 lists eleven characters, so one tutorial comes first: Level_01 is the
            // tutorial, Level_02 to Level_10 use the nine kinds in order, and Level_11 is the boss
            // level.
            Episode(manager.parentForEpisodes, "Episode_1", "Ep1", vip1, new[] { Characters.Marinette, Characters.Ladybug, Characters.Ladybug,
                Characters.Civilian, Characters.Hero, Characters.All, Characters.Marinette, Characters.Ladybug, Characters.Hero, Characters.Ladybug,
                Characters.Ladybug }, typeof(StormyWeatherMission), Bosses.BossCharacter.StormyWeather);
            // Episode_2 lists ten characters, so it has no tutorial: Level_01 to Level_09 use the
            // nine kinds, and Level_10 is the boss level.
            Episode(manager.parentForEpisodes, "Episode_2", "Ep2", vip2, new[] { Characters.CatNoir, Characters.CatNoir,
                Characters.Alya, Characters.RenaRouge, Characters.Chloe, Characters.Adrien, Characters.QueenBee, Characters.Nino, Characters.CatNoir,
                Characters.CatNoir }, typeof(DarkCupidMission), Bosses.BossCharacter.DarkCupid);
            // This has to run after Episode, which names levels "Level_" plus two digits; if that
            // name is not found, Find returns null and GetComponent throws. Here Level_03 is
            // JumpOverObstacles.
            manager.parentForEpisodes.transform.Find("Episode_1/Level_03").GetComponent<MissionHandler>().abTestIndex = 1;

            // The B variants hang directly under the manager, not under an episode. They share
            // their original's abTestIndex, which appears to be how a pair is matched.
            MissionHandler variant = Level<CollectLadyBugs>(manager.gameObject, "Level_03_B", Characters.Ladybug, "Ep1_Narrative", vip1);
            variant.abTestIndex = 1;
            manager.parentForEpisodes.transform.Find("Episode_2/Level_01").GetComponent<MissionHandler>().abTestIndex = 2;
            MissionHandler variant2 = Level<CollectLadyBugs>(manager.gameObject, "Level_01_B", Characters.CatNoir, "Ep2_Narrative", vip2);
            variant2.abTestIndex = 2;
            // The parent here is the manager, not "Episode_2", so Level gives this level the day
            // scene; this line sets it to night to match Episode_2/Level_01.
            variant2.scene.name = NightLevelSceneName;
            B.Set(manager, "ABTestLevelPairs", new List<MissionHandler> { variant, variant2 });

            // Infinite_2's parent is not named "Episode_2", so it keeps the day scene.
            Level<InfiniteLevel>(manager.parentForInfiniteLevels, "Infinite_1", Characters.All, "Ep1_Narrative", vip1).goals = new[] { 1000, 2000, 3000 };
            Level<InfiniteLevel>(manager.parentForInfiniteLevels, "Infinite_2", Characters.All, "Ep2_Narrative", vip2).goals = new[] { 1000, 2000, 3000 };
            return manager.gameObject;
        });
    }

    static readonly Type[] EpisodeLevelKinds =
    {
        typeof(CollectLadyBugs), typeof(JumpOverObstacles), typeof(SlideUnderObstacles), typeof(CollectShields), typeof(Survive),
        typeof(NarrativeTokenMission), typeof(HitObstaclesLeftAndRight), typeof(CollectLadyBugsWithMagnet), typeof(CollectLadyBugsWithMultiplier)
    };

    /// <summary>
    /// The length of the characters array sets the level count: every entry beyond ten becomes a
    /// leading tutorial level.
    /// </summary>
    static void Episode(GameObject parent, string name, string art, MissionHandler vip, Characters[] characters, Type boss, Bosses.BossCharacter bossChar)
    {
        EpisodeInfo episode = B.New<EpisodeInfo>(name, parent);
        // One picture of three stickers: the album shows three per page and the chests give EP_e_PIC_0_0..2.
        episode.stickers.pictures = new[] { Picture(art + "_Picture1", StickerCount.Three) };
        // Ten levels with the boss last, at a level index that is a multiple of 10 (10, 20), as the level details, the
        // boss's level name and the loading screen's strip count them; the gameplay tutorial (level index 0) comes
        // before the first episode's ten.
        int tutorial = characters.Length - 10;
        for (int i = 0; i < characters.Length; i++)
        {
            // Trace with 11 characters: tutorial is 1. For i=0 the kind is Tutorial. For i=5 it is
            // EpisodeLevelKinds[4], Survive. For i=10 the offset 9 is past the nine kinds, so the
            // boss type is used.
            Type kind = i < tutorial ? typeof(Tutorial) : i - tutorial < EpisodeLevelKinds.Length ? EpisodeLevelKinds[i - tutorial] : boss;
            MissionHandler level = Level(kind, episode.gameObject, "Level_" + (i + 1).ToString("00"), characters[i], art + "_Narrative", vip);
            // The boss settings apply only when the added component turns out to be a BossMission;
            // for any other kind, the as cast gives null.
            BossMission bossLevel = level as BossMission;
            if (bossLevel != null)
            {
                bossLevel.bossChar = bossChar;
                bossLevel.stageType = BossStageType.FinalFight;
                bossLevel.bossCanDie = true;
            }
        }
    }

    static EpisodeInfo.StickerData.StickerPictureInfo Picture(string name, StickerCount count)
    {
        return new EpisodeInfo.StickerData.StickerPictureInfo { picture = new SpriteField { name = name }, stickerCount = count };
    }

    static T Level<T>(GameObject parent, string name, Characters character, string narrative, MissionHandler vip) where T : MissionHandler
    {
        // The cast holds because the non-generic Level adds a component of exactly typeof(T).
        return (T)Level(typeof(T), parent, name, character, narrative, vip);
    }

    static MissionHandler Level(Type kind, GameObject parent, string name, Characters character, string narrative, MissionHandler vip)
    {
        GameObject g = B.Go(name, parent);
        // The kind must derive from MissionHandler, or this cast throws.
        MissionHandler level = (MissionHandler)g.AddComponent(kind);
        level.character = character;
        level.scene.name = parent.name == "Episode_2" ? NightLevelSceneName : LevelSceneName;
        level.missionNarrativeSprite.name = narrative;
        // The icon name comes from the kind, for example "GoalCollectLadyBugs"; every level of the
        // same kind shares one icon.
        level.progressIcon = B.Sprite("Goal" + kind.Name);
        level.vipMission = vip;
        CameraIntroInfo intro = g.AddComponent<CameraIntroInfo>();
        intro.pathName = "IntroPath";
        intro.MoveDuration = 2f;
        level.cameraIntroInfo = intro;
        return level;
    }
}
