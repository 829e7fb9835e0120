/*
 * Magnet powerup that pulls coins to the player. Pickup enables the controller's vacuum collider,
 * and stopping disables it. Coins entering that collider reach OnCoinEnterMagnetCollider, which
 * starts CRMagnet on the powerup controller. CRMagnet moves the coin to the magnet position and
 * then collects it with the player's collider.
 */
using UnityEngine;
using System.Collections;

public class Magnet : Powerup 
{
	Collider playerCollider;

	public override void OnCoinEnterMagnetCollider (Collider collider)
	{
		if (collider.gameObject.transform.parent == null) {
			return;
		}
		
		Coin coin = collider.gameObject.transform.parent.GetComponent<Coin> ();

		if (coin != null) {
			// A coin is pulled only when it and the player are on the same side of height 70: both
			// at or above it, or both below it.
			float heightThreshold = 70f;

			if (powerupController.player.transform.position.y >= heightThreshold && coin.transform.position.y >= heightThreshold
			    ||
			    powerupController.player.transform.position.y < heightThreshold && coin.transform.position.y < heightThreshold) {
				// The entering collider is disabled, so the same coin does not start a second pull
				// while this one runs.
				collider.GetComponent<Collider>().enabled = false;
				powerupController.StartCoroutine (CRMagnet (coin));
			}
		}
	}

	public override void OnCoinPickup (Coin coin)
	{
		base.OnCoinPickup (coin);

		SingletonMono<GameController>.Instance.OnCoinPickupWithMagnet (coin);
	}

	public override void PickUp (Collider aCollider)
	{
		base.PickUp (aCollider);

		powerupController.PowerupVacuumCollider.gameObject.SetActive (true);
	}

	public override void StopPowerup ()
	{
		base.StopPowerup ();

		powerupController.PowerupVacuumCollider.gameObject.SetActive (false);
	}

	IEnumerator CRMagnet(Coin coin)
	{
		Vector3 from = coin.gameObject.transform.position;
		Transform to = powerupController.magnetPos;

		coin.isInCurve = false;

		float distance = (from - powerupController.player.transform.position).magnitude;
		float coinMagnetStrength = coin.magnetStrength;


		// Duration is distance / (strength * speed / 2): a distance of 20, strength 10 and speed 1
		// give 20 / 5 = 4 seconds. Lerping by t*t starts slowly and speeds up. If the player gets
		// more than 300 units from the start point, the start and target are read again.
		yield return powerupController.StartCoroutine(ShortTween.Play(distance / (coinMagnetStrength * powerupController.controller.NormalizedGameSpeed() / 2f),delegate (float t) {
			if (((from - powerupController.player.transform.position).magnitude > 300f)) {
				from = coin.gameObject.transform.position;
				to = powerupController.magnetPos;
			}
			coin.gameObject.transform.position = Vector3.Lerp(from,to.position + powerupController.magnetOffset,t*t);
		}));

		// Once the tween ends, the coin is collected as if the player's collider had touched it.
		coin.PickUp(playerCollider);
	}

	protected override void Awake ()
	{
		base.Awake ();

		// Cached once, from the first PlayerScript found in the scene.
		playerCollider = FindObjectOfType<PlayerScript> ().playerController.GetComponent<Collider> ();
	}
}
