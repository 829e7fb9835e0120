/// <summary>
/// String IDs of rows in the language table, for Loc.Get.
/// </summary>
public static class LocTerms
{
    public const string NewLevelUnlockedBanner_Title = "NEW_LEVEL_UNLOCKED_BANNER_TITLE";
    public const string PlayVip = "PLAY_VIP";
    public const string RevivesFree = "REVIVES_FREE";
    public const string TitleFail = "TITLE_FAIL";
    public const string TitlePause = "TITLE_PAUSE";
}
