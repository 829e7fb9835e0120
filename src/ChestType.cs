/// <summary>
/// The numeric values index ChestRewardMenu.spritesChest and chests3D, so those follow this order.
/// </summary>
public enum ChestType
{
    First = 0,
    Normal = 1,
    Special = 2,
    Vip = 3
}
