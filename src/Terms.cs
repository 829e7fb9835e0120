/// <summary>
/// String IDs of rows in the language table, for Loc.Get.
/// </summary>
public static class Terms
{
    public const string BUY = "BUY";
}
