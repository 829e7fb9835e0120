// Job 9: the level catalogue built on first access: level indexes across episodes, goals and stars from the config,
// next and previous links, the infinite levels and the A/B level swap.
using System;
using System.Linq;
using Xunit;

public class LevelCatalogueTests
{
    [Fact]
    public void TheCatalogueNumbersLinksAndFillsTheLevelsFromTheConfig()
    {
        Play.Boot();
        SplashTests.ToSplash();
        EpisodeInfo[] episodes = LevelManager.Instance.episodes;
        MissionHandler[] ep1 = episodes[0].levels, ep2 = episodes[1].levels;
        // The gameplay tutorial at index 0, then ten levels an episode, each ending with its final boss at a multiple of 10.
        MissionHandler[] all = ep1.Concat(ep2).ToArray();
        Assert.Equal(Enumerable.Range(0, 21), all.Select(l => l.levelIndex));
        Assert.Equal(new[] { 0 }, all.OfType<Tutorial>().Select(l => l.levelIndex));
        Assert.Equal(new[] { 10, 20 }, all.OfType<BossMission>().Select(l => l.levelIndex));
        Assert.Equal("Level_03", ep1[2].name);
        Assert.Equal(new[] { 50, 100, 150 }, ep1[1].goals);
        Assert.Equal(new[] { 3, 6, 9 }, ep2[3].goals);
        Assert.Same(ep1[2], ep1[1].nextLevel);
        Assert.Same(ep1[0], ep1[1].previousLevel);
        Assert.Same(ep2[0], ep1[10].nextLevel);
        Assert.Null(ep2[0].previousLevel);
        Assert.Same(episodes[1], episodes[0].nextEpisode);
        Assert.Equal(new[] { 20, 40 }, new[] { episodes[0].starsNeededForCompletion, episodes[1].starsNeededForCompletion });
        InfiniteLevel infinite = (InfiniteLevel)LevelManager.Instance.infiniteLevels[1];
        Assert.Equal(1, infinite.levelIndex);
        Assert.Equal(3, infinite.scoreMultiplier);
    }

    [Fact]
    public void TheConfigsTestIndexSwapsInTheVariantLevel()
    {
        try
        {
            Environment.SetEnvironmentVariable("PSDK_ENGAGEMENT_GLD", "GLD_B");
            Play.Boot();
            SplashTests.ToSplash();
        }
        finally { Environment.SetEnvironmentVariable("PSDK_ENGAGEMENT_GLD", null); }
        LevelManager manager = LevelManager.Instance;
        MissionHandler[] ep1 = manager.episodes[0].levels;
        MissionHandler variant = ep1[2];
        Assert.Equal("Level_03_B", variant.name);
        Assert.Same(manager.episodes[0].transform, variant.transform.parent);
        Assert.Equal(2, variant.transform.GetSiblingIndex());
        Assert.Equal(2, variant.levelIndex);
        Assert.Equal(new[] { 40, 80, 120 }, variant.goals);
        Assert.Same(variant, ep1[1].nextLevel);
        Assert.Same(ep1[3], variant.nextLevel);
        Assert.Same(manager.transform, manager.transform.Find("Level_03").parent);
        Assert.Equal(new[] { 40, 80, 120 }, ep1[1].goals);
        // The next episode's first level swapped too: the previous episode's last level leads to the variant.
        MissionHandler first = manager.episodes[1].levels[0];
        Assert.Equal("Level_01_B", first.name);
        Assert.Same(first, ep1[10].nextLevel);
    }
}
