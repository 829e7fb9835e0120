/// <summary>
/// The names are stored in save and config data and read back with Enum.Parse.
/// </summary>
public enum Currency
{
    Butterflies,
    Ladybugs,
    Stickers
}
