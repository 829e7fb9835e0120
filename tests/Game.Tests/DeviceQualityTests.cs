// Job 11: the device quality set up in the first scene: lower texture quality on a low screen, the resolution capped
// to 1920 high on a taller one (the start's screen is 1080x1920, which keeps both).
using UnityEngine;
using Xunit;

public class DeviceQualityTests
{
    [Fact]
    public void AFullHdScreenKeepsItsQualityAndResolution()
    {
        Play.Boot();
        SplashTests.ToSplash();
        Assert.NotNull(Object.FindObjectOfType<MobileQualitySettings>());
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        Assert.Equal(new[] { 1080, 1920 }, new[] { Screen.width, Screen.height });
    }

    [Fact]
    public void ALowScreenHalvesTexturesAndATallOneIsScaledDownTo1920()
    {
        Play.Boot();
        Screen.width = 720;
        Screen.height = 1280;
        new GameObject("LowEndDevice").AddComponent<MobileQualitySettings>();
        Assert.Equal(1, QualitySettings.masterTextureLimit);
        Assert.Equal(new[] { 720, 1280 }, new[] { Screen.width, Screen.height });

        QualitySettings.masterTextureLimit = 0;
        Screen.width = 1440;
        Screen.height = 2560;
        new GameObject("TallDevice").AddComponent<MobileQualitySettings>();
        Assert.Equal(0, QualitySettings.masterTextureLimit);
        Assert.Equal(new[] { 1080, 1920 }, new[] { Screen.width, Screen.height });
    }
}
