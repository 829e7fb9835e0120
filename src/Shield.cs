/*
 * Shield powerup whose CanSurviveCrash returns true. Its pickup also passes the shield to the game
 * controller.
 */
using UnityEngine;

public class Shield : Powerup 
{
	public override bool CanSurviveCrash ()
	{
		return true;
	}

	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);

		SingletonMono<GameController>.Instance.OnShieldPickup (this);
	}
}
