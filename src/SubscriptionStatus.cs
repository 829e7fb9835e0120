/// <summary>
/// Sent to analytics by name.
/// </summary>
public enum SubscriptionStatus
{
    active,
    canceled,
    notActive,
    notEligible
}
