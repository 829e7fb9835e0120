/*
 * Multiplier powerup. Pickup turns on CoinManager's double-coin mode and stopping turns it off.
 * While it is active, each coin pickup sets the current level's progress increment to 2 and
 * notifies the game controller.
 */
using UnityEngine;

public class Multiplier : Powerup 
{
	public override void OnCoinPickup (Coin coin)
	{
		base.OnCoinPickup (coin);
		PersistentData.CurrentLevel.progressIncrement = 2;

		SingletonMono<GameController>.Instance.OnCoinPickupWithMultiplier ();
	}

	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);

		SingletonMono<CoinManager>.Instance.SetDoubleBugz (true);
	}

	public override void StopPowerup ()
	{
		base.StopPowerup ();

		SingletonMono<CoinManager>.Instance.SetDoubleBugz (false);
	}
}
