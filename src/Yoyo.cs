/*
 * Yoyo powerup that shows the controller's YoyoObject while it is active: the object is turned on
 * after the base pickup and off after the base stop.
 */
using UnityEngine;

public class Yoyo : Powerup 
{

	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);

		powerupController.YoyoObject.gameObject.SetActive (true);
	}

	public override void StopPowerup ()
	{
		base.StopPowerup ();

		powerupController.YoyoObject.gameObject.SetActive (false);
	}
}
