/*
 * When a trigger tagged HiddenCoinActivator enters more than 200 units away from this object, the
 * linked coin is shown for the magnet.
 */
using UnityEngine;

public class MagnetListener : MonoBehaviour {

	[SerializeField]
	private Coin coin;

    private void OnTriggerEnter(Collider other) {

        if (other.CompareTag("HiddenCoinActivator")) {

            if (Vector3.Distance(other.transform.position, transform.position) > 200f) {
                coin.ShowForMagnet();
            }

        }
    }
}
