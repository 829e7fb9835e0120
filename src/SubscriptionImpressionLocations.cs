/// <summary>
/// Where the subscription offer was shown; sent to analytics by name.
/// </summary>
public enum SubscriptionImpressionLocations
{
    gameStart,
    returnToMap,
    vipMission
}
