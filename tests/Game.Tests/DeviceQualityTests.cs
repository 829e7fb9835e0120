// Job 11: the device quality set up in the first scene: lower texture quality on a low screen, the resolution capped
// to 1920 high on a taller one; the menu camera fitted to the screen's shape.
using UnityEngine;
using Xunit;

public class DeviceQualityTests
{
    [Fact]
    public void TheMenuCameraFitsItsFieldOfViewAndBlockersToTheScreensShape()
    {
        Play.ToMap();
        MainMenuCameraScaling scaling = Object.FindObjectOfType<MainMenuCameraScaling>();
        // 1080 x 1920 (9:16) lies 0.375 of the way from the tallest shape handled (0.45) to 3:4.
        Assert.Equal(89.375f, scaling.cam.fieldOfView, 3);
        Assert.Equal(183.125f, scaling.top3dBlocker.localPosition.y, 3);
        Assert.Equal(-158.75f, scaling.bottom3dBlocker.localPosition.y, 3);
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
