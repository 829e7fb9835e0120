// Job 52: the hazards of the street that react to the runner (map Hazards_Street after the start chunk
// of episode 2's jump and slide levels), reached through the run's frames and trigger overlaps, and the mission's
// bias of their forms.
using System;
using UnityEngine;
using Xunit;

public class HazardTests
{
    static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }
    static Controller Runner { get { return Controller.Instance; } }
    static float Ahead(Component c) { return c.transform.position.z - Runner.transform.position.z; }

    /// <summary>Frame by frame until the condition holds (at most 20 s of game time); each frame may look at the state.</summary>
    static void Until(Func<bool> done, Action eachFrame = null)
    {
        for (int i = 0; i < 1200 && !done(); i++)
        {
            Play.Do("frames 1");
            if (eachFrame != null) eachFrame();
        }
        Assert.True(done());
    }

    [Fact] // job 52
    public void HazardsReactToTheRunnerComingAndTheOncomingCarEndsTheRun()
    {
        Play.ToLevel(13);
        Play.Do("wait 3");
        Assert.IsType<SlideUnderObstacles>(PersistentData.CurrentLevel);
        TeslaCoil coil = Find<TeslaCoil>();
        InstantBarrier barrier = Find<InstantBarrier>();
        WindRooster wind = Find<WindRooster>();
        GameObject door0 = GameObject.Find("Door0"), door1 = GameObject.Find("Door1");
        MovingObject mover = Find<MovingObject>();
        Transform car = mover.transform.Find("Car"), dynamicCar = GameObject.Find("DynamicCarBody").transform;
        CarLightsFlash headlights = Find<CarLightsFlash>();
        float dynamicStart = dynamicCar.position.z;
        StreetRoofTransitionBehaviour drop = Find<StreetRoofTransitionBehaviour>();
        Assert.Equal(0f, drop.transform.parent.position.y);
        Assert.False(coil.current1.activeSelf || coil.current2.activeSelf);
        Assert.Equal(270f, barrier.transform.localEulerAngles.z);
        Assert.Equal(90f, wind.gates[0].localEulerAngles.z);
        Assert.True(door0.transform.localEulerAngles == Vector3.zero && door1.transform.localEulerAngles == Vector3.zero);

        // The car in the left lane drives towards the runner, lit while in the street lamp's cone, and stops at the block.
        bool lit = false;
        Until(() => car.position.z < 300f, () => lit |= car.gameObject.layer == LayerMask.NameToLayer("AlternateLight"));
        Assert.True(lit);
        Play.Do("wait 1");
        Assert.Equal(LayerMask.NameToLayer("Obstacle"), car.gameObject.layer);
        foreach (Transform o in mover.transform.parent) if (o.name.StartsWith("Block")) Assert.True(car.position.z - 10f > o.position.z);
        float stopped = car.position.z;

        // The chameleon takes its down form in a slide level: sliding under it counts.
        ChameleonObstacle chameleon = Find<ChameleonObstacle>();
        Assert.True(chameleon.down.activeSelf && !chameleon.up.activeSelf);
        Until(() => Ahead(chameleon) < 15f);
        Play.Do("key DownArrow", "wait 1");
        Assert.True(Runner.IsPlayerAlive());
        Assert.Equal(1, PersistentData.CurrentLevel.currentProgress);
        Assert.Equal(stopped, car.position.z);

        // Passing them in the middle lane: one current of the coil is live, the boom dropped and tipped low or high, the
        // street piece drops out of the way, the wind swung the gates across the lane and turned the rooster, one door
        // opened into its side lane.
        Until(() => Ahead(door0.transform) < 0f);
        Assert.True(coil.current1.activeSelf != coil.current2.activeSelf);
        Assert.False(coil.rangeCollider.enabled || barrier.col.enabled || wind.rangeCollider.enabled);
        Assert.True(drop.transform.parent.position.y < 0f);
        Assert.Contains(Mathf.Round(barrier.transform.localEulerAngles.x), new[] { 90f, 270f });
        foreach (Transform gate in wind.gates) Assert.Contains(Mathf.Round(gate.localEulerAngles.z) % 360f, new[] { 0f, 180f });
        Assert.Equal(180f, Mathf.Round(wind.rooster.localEulerAngles.z));
        float turn0 = Mathf.Round(door0.transform.localEulerAngles.y), turn1 = Mathf.Round(door1.transform.localEulerAngles.y);
        Assert.True(turn0 == 270f && turn1 == 0f || turn0 == 0f && turn1 == 90f);
        GameObject open = turn0 == 270f ? door0 : door1;
        Bounds wing = open.GetComponentInChildren<BoxCollider>().bounds;
        Assert.True(wing.Contains(new Vector3(open == door0 ? -13f : 13f, 6f, wing.center.z)) && wing.max.x < 0f == (open == door0));

        // The car ahead in the runner's lane comes at him, flashes and honks, and a head-on hit ends in the revive popup.
        Until(() => headlights.lightsHolder.activeSelf);
        Assert.True(headlights.GetComponent<AudioSource>().isPlaying);
        Assert.True(dynamicCar.position.z < dynamicStart - 50f);
        Until(() => GameObject.Find("ReviveMenu") != null);
        Assert.StartsWith("DynamicCar", Runner.lastObstacleHit);
        Assert.Equal(drop.newPrefabPosition, drop.transform.parent.position.y, 1);
        Assert.False(Runner.IsPlayerAlive());
    }

    [Fact] // job 52
    public void AJumpLevelShowsTheChameleonUpAndARunnerLandingOnTheCarVaults()
    {
        Play.ToLevel(12);
        Play.Do("wait 3");
        Assert.IsType<JumpOverObstacles>(PersistentData.CurrentLevel);
        ChameleonObstacle chameleon = Find<ChameleonObstacle>();
        Assert.True(chameleon.up.activeSelf && !chameleon.down.activeSelf);
        Until(() => Ahead(chameleon) < 20f);
        Play.Do("key UpArrow", "wait 1.5");
        Assert.True(Runner.IsPlayerAlive());
        Assert.Equal(1, PersistentData.CurrentLevel.currentProgress);

        // Jumping as the oncoming car is close: the runner comes down on its roof and runs on.
        Transform car = GameObject.Find("DynamicCarBody").transform;
        Until(() => car.position.z - 10f - Runner.transform.position.z < 22f);
        bool landed = false;
        Play.Do("key UpArrow");
        Until(() => car.position.z < Runner.transform.position.z - 30f, () => landed |= Runner.landedOnCar);
        Assert.True(landed);
        Assert.True(Runner.IsPlayerAlive());
        Play.Do("wait 0.5");
        Assert.False(Runner.landedOnCar);
    }
}
