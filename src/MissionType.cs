/// <summary>
/// Boss and infinite levels are told apart by their MissionHandler class, not by this value.
/// </summary>
public enum MissionType
{
    Normal = 0,
    Vip = 1
}
