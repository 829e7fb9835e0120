/*
 * On pickup, runs the base pickup, saves one normal chest, notifies the game controller, then logs
 * the collection with the current level index.
 */
using UnityEngine;

public class Chest : PickUpAble
{
    public override void PickUp(Collider aCollider)
    {
        base.PickUp(aCollider);
        SaveManager.Data.chestData.AddChest(ChestType.Normal);
        SingletonMono<GameController>.Instance.OnChestPickup(this);
        Anl.LogItemCollect("NormalChest", PersistentData.CurrentLevel.levelIndex);
    }
}
