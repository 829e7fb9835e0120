/*
 * On pickup, adds a normal chest to the saved chest data, counts it as collected, notifies the
 * game controller and logs the item with the current level index.
 */
using UnityEngine;

public class MasterFuChest : PickUpAble 
{
	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);

		SaveManager.Data.chestData.AddChest (ChestType.Normal);
		SaveManager.Data.CollectedChest ();

		SingletonMono<GameController>.Instance.OnChestPickup (this);

		Anl.LogItemCollect("NormalChest", PersistentData.CurrentLevel.levelIndex);
	}
}
