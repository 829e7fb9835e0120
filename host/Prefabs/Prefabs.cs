// The prefabs and assets that the code loads by name from Resources, one group per file.
public static partial class Start
{
    static partial void RegisterPrefabs()
    {
        RegisterCorePrefabs();
        RegisterLevelManagerPrefab();
        RegisterLoadingScreenPrefab();
        RegisterAudioPrefabs();
        RegisterDailyRewardIcons();
        RegisterTrackPrefabs();
        RegisterShopPrefabs();
        RegisterBossPrefabs();
    }

    static partial void RegisterTrackPrefabs();
    static partial void RegisterShopPrefabs();
}
