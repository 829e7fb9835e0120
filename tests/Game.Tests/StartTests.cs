// The start's whole path: the age gate, the splash, the tutorial level won, the first chest collected, the map, a
// pin's level details and Play, and a run of that level.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void FromTheAgeGateThroughTheTutorialAndTheMapIntoARunningLevel()
    {
        Play.Boot();
        // The ButtonAgeUp repeat count has to match the age asserted next, so change both
        // together.
        Play.Do(new[] { "wait 1" }.Concat(Enumerable.Repeat("click ButtonAgeUp", 9)).Concat(new[] { "click ButtonAccept", "wait 10" }).ToArray());
        Assert.Equal(9, SaveManager.Data.age);
        Assert.IsType<Tutorial>(PersistentData.CurrentLevel);

        // The arrow-key presses and their waits are the only input the tutorial gets, and the run
        // must end on the win screen.
        Play.Do("key LeftArrow", "wait 3", "key RightArrow", "wait 4", "key UpArrow", "wait 4", "key DownArrow", "wait 14");
        Assert.Contains("LEVEL COMPLETE!", Play.Do("show WinScreen"));
        Play.Do("click ButtonWinContinue", "wait 5");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        string map = Play.Do("show Pins");
        Assert.Contains("Pin Level 0", map);
        Assert.Contains("Pin Level 20", map);

        // After the chest and the promo are dismissed, the tap must leave the level details
        // showing Level 1.
        Play.Do("click ButtonCollect", "click ButtonCloseSubscriptionPromo", "tap 540 960", "wait 1");
        Assert.Contains("LabelMissionLevel: \"Level 1\"", Play.Do("show LevelDetails"));
        Play.Do("click ButtonPlay_Tutorial", "wait 5");
        // Assert.Same checks reference identity: the current level must be the very object at
        // episode 0, index 1.
        Assert.Same(LevelManager.Instance.episodes[0].levels[1], PersistentData.CurrentLevel);
        // City only has to be among the loaded scenes, not the active one.
        Assert.Contains(SceneManager.GetAllScenes(), s => s.name == "City");

        Play.Do("click ButtonEpisodePlay", "wait 4");
        float z = GameObject.Find("Player").transform.position.z;
        Play.Do("wait 2");
        // The player must have gained more than 50 units along z over the two waits, so the level
        // is running.
        Assert.True(GameObject.Find("Player").transform.position.z > z + 50f);
    }
}
