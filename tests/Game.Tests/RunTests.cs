// Jobs 46 to 50: a level loads and its run starts, the endless track, the runner's control, coins and score,
// powerups and pickups. Everything happens on the stand-in's frames and trigger overlaps.
using System;
using System.Linq;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RunTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this constructor resets the static
    /// trustShield that the powerups test turns on.
    /// </summary>
    public RunTests() { trustShield = false; }

    /// <summary>Plays for the given seconds as a player would: arrow keys to jump a low barrier, slide under a bar
    /// and change lane before a block.</summary>
    internal static void Steer(float seconds)
    {
        // Sixty steps per second of play, so Steer(0.5f) runs 30 steps. Each step sends either one
        // key command or a single frame.
        for (int f = 0; f < seconds * 60; f++)
        {
            string key = Dodge();
            Play.Do(key == null ? "frames 1" : "key " + key);
        }
    }

    /// <summary>With a shield on, head for the next block (the powerups' test).</summary>
    static bool trustShield;

    /// <summary>
    /// Chooses this step's key, or null for none. The checks are tried in order: shield-seeking,
    /// escaping a blocked lane, heading for a prize, then jumping or sliding.
    /// </summary>
    static string Dodge()
    {
        Controller c = Controller.Instance;
        // No key while the controller is off (before the run starts) or the runner is dead.
        if (!c.enabled || !c.IsPlayerAlive()) return null;
        Vector3 p = c.transform.position;
        // Bounds of every enabled, active collider tagged "obstacle" whose far end is no more than
        // 3 units behind the runner.
        Bounds[] near = UnityEngine.Object.FindObjectsOfType<Collider>().Where(o => o.enabled && o.gameObject.activeInHierarchy
            && o.CompareTag("obstacle")).Select(o => o.bounds).Where(b => b.max.z > p.z - 3f).ToArray();
        // clear(x) is the distance ahead to the nearest tall obstacle (top above 6) within 7 of
        // lane x, or 999 when there is none. Any x more than 14 from the centre gives -999, so a
        // lane off the track is never the clearer one.
        Func<float, float> clear = x => Mathf.Abs(x) > 14f ? -999f : near.Where(b => b.max.y > 6f && Mathf.Abs(b.center.x - x) < 7f)
            .Select(b => b.min.z - p.z).DefaultIfEmpty(999f).Min();
        // Lane centre from trackIndex: 0, 1 and 2 give -13, 0 and 13.
        float lane = (c.trackIndex - 1) * 13f;
        System.Collections.Generic.List<Powerup> on = c.GetComponent<PowerupController>().currentPowerups;
        // toward(x) returns null when the runner is already within 6 of x; otherwise it returns
        // the arrow that moves toward x.
        Func<float, string> toward = x => Mathf.Abs(x - lane) < 6f ? null : x > lane ? "RightArrow" : "LeftArrow";
        // With the shield on, steer at the nearest tall obstacle more than 20 ahead. When there is
        // none, FirstOrDefault gives x = 0, the middle lane.
        if (trustShield && on.Any(u => u is Shield))
            return toward(near.Where(b => b.max.y > 6f && b.min.z > p.z + 20f).OrderBy(b => b.min.z).Select(b => b.center.x).FirstOrDefault());
        // Change lane when a tall obstacle is under 35 ahead and a neighbour lane is clearer; a
        // tie goes right. Example: in the middle lane, clear 20 here, 999 left and 999 right gives
        // RightArrow.
        if (clear(lane) < 35f && Mathf.Max(clear(lane - 13f), clear(lane + 13f)) > clear(lane))
            return clear(lane + 13f) >= clear(lane - 13f) ? "RightArrow" : "LeftArrow";
        // The prize is the nearest coin while a multiplier is on, otherwise the nearest powerup,
        // counting only enabled ones between 20 and 90 ahead.
        Transform prize = (on.Any(u => u is Multiplier) ? UnityEngine.Object.FindObjectsOfType<Coin>().Cast<PickUpAble>() : UnityEngine.Object.FindObjectsOfType<Powerup>())
            .Where(u => u.theTrigger.enabled && u.gameObject.activeInHierarchy && u.transform.position.z > p.z + 20f && u.transform.position.z < p.z + 90f)
            .OrderBy(u => u.transform.position.z).Select(u => u.transform).FirstOrDefault();
        // Move toward the prize only when the next lane in its direction stays clear until at
        // least 10 past the prize.
        if (prize && toward(prize.position.x) != null && clear(lane + Mathf.Sign(prize.position.x - lane) * 13f) > prize.position.z - p.z + 10f)
            return toward(prize.position.x);
        // Only the nearest obstacle in the runner's own lane is looked at, because every branch of
        // the loop body returns.
        foreach (Bounds b in near.Where(b => Mathf.Abs(b.center.x - p.x) < 7f && b.min.z > p.z - 1f).OrderBy(b => b.min.z))
        {
            float ahead = b.min.z - p.z;
            // An obstacle whose bottom is above 4 is an overhead bar: slide once it is closer than
            // 12.
            if (b.min.y > 4f) return ahead < 12f ? "DownArrow" : null;
            // An obstacle whose top is below 6 is a low barrier: jump once it is within 14 and the
            // runner is on the ground (y under 1). A tall block returns null and is left to the
            // lane-change step.
            if (b.max.y < 6f) return ahead < 14f && p.y < 1f ? "UpArrow" : null;
            return null;
        }
        return null;
    }

    /// <summary>
    /// Looked up on each use, since a replay or a level load creates a new GameModel.
    /// </summary>
    static GameModel Model { get { return UnityEngine.Object.FindObjectOfType<GameModel>(); } }

    [Fact]
    public void ALevelLoadsItsSceneWaitsForPlayAndStartsTheRun()
    {
        // play: false stops at the episode panel. The game is paused there: after 60 frames
        // playerZ has not moved.
        Play.ToLevel(1, play: false);
        Assert.Contains(SceneManager.GetAllScenes(), s => s.name == "City");
        Assert.Same(UnityEngine.Object.FindObjectOfType<EnvironmentManager>().trackGenerator, Model.trackGenerator);
        Assert.Equal(0f, Time.timeScale);
        Controller c = Controller.Instance;
        float z = c.playerZ;
        Play.Do("frames 60");
        Assert.Equal(z, c.playerZ);

        Play.Do("click ButtonEpisodePlay");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "missionStarted");
        Assert.Contains(PSDKMgr.Instance.analytics.events, e => e.name == "Level_01_duration" && e.timed);
        // The controller is still off right after Play. Six seconds later it is on and the runner
        // has moved more than 100.
        Assert.False(c.enabled);
        Play.Do("wait 6");
        Assert.True(c.enabled && c.IsPlayerAlive());
        Assert.True(c.playerZ > z + 100f);
    }

    [Fact]
    public void TheTrackIsLaidAheadFromItsMapsFlippedAtRandomAndRecycledBehind()
    {
        Play.ToLevel(5, play: false);
        Play.Do("click ButtonEpisodePlay", "wait 4");
        Controller c = Controller.Instance;
        TrackLayer layer = UnityEngine.Object.FindObjectOfType<TrackLayer>();
        var maps = new System.Collections.Generic.HashSet<string>();
        var blocks = new System.Collections.Generic.HashSet<string>();
        // 120 half-second steps give a minute of steered running.
        for (int i = 0; i < 120; i++)
        {
            Steer(0.5f);
            Assert.True(c.IsPlayerAlive());
            // The track is checked at every step: it is laid at least 490 ahead, the first active
            // piece starts behind the runner, and no more than 7 pieces are active.
            Assert.True(layer.trackCurrentZ >= c.playerZ + 490f);
            Assert.True(layer.activeTracks[0].transform.position.z < c.playerZ && layer.activeTracks.Count <= 7);
            // Hard_Gauntlet is only accepted once the speed is above 60.
            if (Track.lastActivatedMap == "Hard_Gauntlet") Assert.True(c.CurrentLevelSpeed > 60f);
            maps.Add(Track.lastActivatedMap);
            foreach (Track t in layer.activeTracks)
            {
                Transform[] o = t.obstacleParent.Cast<Transform>().ToArray();
                // For each piece with exactly 3 blocks among 8 obstacles, the blocks' rounded x
                // values are recorded in z order. The map and its mirror give the two expected
                // orders.
                if (o.Count(b => b.name.StartsWith("Block")) == 3 && o.Length == 8)
                    blocks.Add(string.Join(" ", o.Where(b => b.name.StartsWith("Block")).OrderBy(b => b.position.z).Select(b => Mathf.RoundToInt(b.localPosition.x))));
            }
        }
        // Superset: every map that was laid is one of these three.
        Assert.Superset(new System.Collections.Generic.HashSet<string> { "Easy_Blocks", "Medium_Mixed", "Sideways_Middle" }, maps);
        Assert.Equal(new[] { "-13 13 0", "13 -13 0" }, blocks.OrderBy(b => b));
        // The total distance exceeds playerZ by more than resetMathDistance, so the runner's z was
        // set back during the run while the total kept counting.
        Assert.True(c.TotalRanDistance > c.playerZ + Constants.ConstantsResource.resetMathDistance);
    }

    [Fact]
    public void KeysAndSwipesMoveTheRunnerSidewaysSectionsLockTheLanesAndTheSpeedFollowsTheCurve()
    {
        Play.ToLevel(1, play: false);
        Play.Do("click ButtonEpisodePlay", "wait 3.5");
        Controller c = Controller.Instance;
        // Lanes are 13 apart. A swipe 300 to the right goes back to the middle. A swipe 300 upward
        // jumps above 8. A later downward swipe slides, shrinking the collider below 5.
        Play.Do("key LeftArrow", "frames 20");
        Assert.Equal(-13f, c.transform.position.x);
        Play.Do("swipe 540 900 840 950", "frames 20");
        Assert.Equal(0f, c.transform.position.x);
        Play.Do("swipe 540 900 560 1200", "frames 20");
        Assert.True(c.transform.position.y > 8f);
        Play.Do("frames 60", "swipe 540 1200 520 900");
        Assert.True(c.characterCollider.bounds.size.y < 5f);
        // No wall beside the start chunk: a key past the outer lane does nothing; beside a street's wall it runs up the wall.
        Play.Do("key LeftArrow", "frames 20", "key LeftArrow", "frames 20");
        Assert.Equal(-13f, c.transform.position.x);
        // Up to 300 left presses, until the runner has climbed the street's wall: it ends at x
        // -26, height 6.
        for (int i = 0; i < 300 && c.transform.position.y < 6f; i++) Play.Do("key LeftArrow");
        Play.Do("frames 20");
        Assert.Equal(new Vector3(-26f, 6f), new Vector3(c.transform.position.x, c.transform.position.y));

        SidewaysGameplayManager sideways = UnityEngine.Object.FindObjectOfType<SidewaysGameplayManager>();
        // Up to 170 half-second steps (85 seconds) until a sideways section starts; during it a
        // left key neither moves the runner nor clears cannotChangeLane.
        for (int i = 0; i < 170 && !sideways.SidewaysGameplayEnabled; i++) Steer(0.5f);
        float x = c.transform.position.x;
        Play.Do("key LeftArrow", "frames 20");
        Assert.True(c.cannotChangeLane);
        Assert.Equal(x, c.transform.position.x);
        // runTime is private and read by reflection. The expected speed is lerp(start, end,
        // runTime / accelerationTime) × difficulty × skill, compared to 2 decimals. At half the
        // acceleration time it lies midway between start and end.
        float runTime = (float)typeof(Controller).GetField("runTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(c);
        float factor = SaveManager.Data.GetDifficultyFactor() * SaveManager.Data.playerSkillFactor;
        Assert.Equal(Mathf.Lerp(SaveManager.Data.GetStartSpeed(), SaveManager.Data.GetEndSpeed(), runTime / SaveManager.Data.GetAccelerationTime()) * factor, c.CurrentLevelSpeed, 2);
        // Up to 30 steered seconds until the section ends and lane changes are allowed again.
        for (int i = 0; i < 30 && sideways.SidewaysGameplayEnabled; i++) Steer(1);
        Assert.False(c.cannotChangeLane);
    }

    [Fact]
    public void CoinsLieInTheirShapesArePickedUpByTouchAndCountInTheScoreAndBestScore()
    {
        Play.ToLevel(1, play: false);
        Play.Do("click ButtonEpisodePlay", "wait 1");
        // An arch with more than two coins. Its heights in z order must peak more than 5 above
        // both ends.
        Transform arch = UnityEngine.Object.FindObjectsOfType<CoinLineComputer>().First(l => l.name.StartsWith("CoinsArch") && l.transform.childCount > 2).transform;
        float[] heights = arch.Cast<Transform>().OrderBy(t => t.position.z).Select(t => t.localPosition.y).ToArray();
        Assert.True(heights.Max() > heights.First() + 5f && heights.Max() > heights.Last() + 5f);
        int saved = SaveManager.Data.economy.Get(Currency.Ladybugs);
        // Every line and arch ahead holds its coins, on a mirrored map too.
        for (int i = 0; i < 50; i++)
        {
            Steer(0.5f);
            // Lines still more than 5 ahead have not been reached, so each must hold a child for
            // every computed position.
            Assert.All(UnityEngine.Object.FindObjectsOfType<CoinLineComputer>().Where(l => l.transform.position.z > Controller.Instance.playerZ + 5f),
                l => Assert.Equal(l.GetPositions().Length, l.transform.childCount));
        }
        int got = SaveManager.Data.economy.Get(Currency.Ladybugs) - saved;
        Assert.True(got > 5);
        // The show command prints the label's text in quotes; Split('"')[1] takes the text between
        // the first pair.
        Assert.Equal(got.ToString(), Play.Do("show LabelLadybugs").Split('"')[1]);
        ScoreUpdater score = UnityEngine.Object.FindObjectOfType<ScoreUpdater>();
        // Score = (distance run + coins) × multiplier. The label may lag up to 10 behind the
        // score, and the saved best must be within 200 of it.
        Assert.Equal((Controller.Instance.TotalRanDistance + got) * SaveManager.Data.GetMultiplier(), score.CurrentScore);
        Assert.InRange(int.Parse(Play.Do("show LabelScore").Split('"')[1]), score.CurrentScore - 10, score.CurrentScore);
        Assert.True(SaveManager.Data.GetScoreForLevel(PersistentData.CurrentLevel) > score.CurrentScore - 200);
    }

    [Fact]
    public void PowerupsComeOnTheirScheduleAndEachWorksForItsUpgradedTime()
    {
        Play.ToLevel(5, play: false);
        Play.Do("click ButtonEpisodePlay", "wait 2");
        Controller c = Controller.Instance;
        PowerupController powerups = UnityEngine.Object.FindObjectOfType<PowerupController>();
        // Lets Dodge aim at blocks while shielded, so the shield absorbs a crash.
        trustShield = true;
        var spawned = new System.Collections.Generic.Dictionary<Powerup, float>();
        var active = new System.Collections.Generic.Dictionary<Powerup, float[]>();
        int ladybugs = SaveManager.Data.economy.Get(Currency.Ladybugs), doubled = 0, dissolved = 0;
        // Up to 85 seconds, one frame per step, ending early if the runner dies.
        for (int f = 0; f < 60 * 85 && c.IsPlayerAlive(); f++)
        {
            Steer(1f / 60f);
            // Records the time at which each powerup's trigger is first seen enabled on the track.
            foreach (Powerup u in UnityEngine.Object.FindObjectsOfType<Powerup>().Where(u => u.theTrigger.enabled && !spawned.ContainsKey(u)))
                spawned[u] = Time.time;
            foreach (Powerup u in powerups.currentPowerups)
            {
                // active[u] holds the first and last time u was seen in currentPowerups.
                if (!active.ContainsKey(u)) active[u] = new[] { Time.time, 0f };
                active[u][1] = Time.time;
                if (u is Magnet) Assert.True(powerups.PowerupVacuumCollider.activeSelf);
            }
            int now = SaveManager.Data.economy.Get(Currency.Ladybugs);
            // While a multiplier is on, every gain of ladybugs in one frame must be even.
            if (powerups.currentPowerups.Any(u => u is Multiplier) && now > ladybugs) { Assert.Equal(0, (now - ladybugs) % 2); doubled++; }
            ladybugs = now;
            if (powerups.currentPowerups.Any(u => u is Yoyo)) dissolved += UnityEngine.Object.FindObjectsOfType<Dissolver>().Count(d => d.gameObject.activeInHierarchy);
        }
        float[] times = spawned.Values.OrderBy(t => t).ToArray();
        // Zip pairs each spawn time with the one before it, as (t1, t0), (t2, t1) and so on. Every
        // gap must be at least 10 seconds.
        Assert.All(times.Skip(1).Zip(times, (b, a) => b - a), gap => Assert.True(gap >= 10f));
        Assert.Equal(new[] { "Magnet", "Multiplier", "Shield", "Yoyo" }, active.Keys.Select(u => u.GetType().Name).Distinct().OrderBy(n => n));
        foreach (var kv in active)
        {
            // Durations are looked up by the upper-cased type name, such as MAGNET. Every powerup
            // but the shield must stay on for that duration, to one decimal.
            float duration = Constants.Config.shopData.GetPowerupDuration(kv.Key.GetType().Name.ToUpper()), span = kv.Value[1] - kv.Value[0];
            if (kv.Key is Shield) Assert.True(span < duration - 0.3f); // used up by the crash it absorbed
            else Assert.Equal(duration, span, 1);
        }
        Assert.True(c.IsPlayerAlive() && doubled > 0 && dissolved > 0);
    }
}
