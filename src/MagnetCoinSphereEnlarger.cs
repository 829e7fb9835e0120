/*
 * Each time the object is enabled, the sphere collider grows from zero to its current radius over
 * two seconds.
 */
using UnityEngine;

public class MagnetCoinSphereEnlarger : MonoBehaviour {

	[SerializeField]
	private SphereCollider sphereBox;

    void OnEnable() {
        float radius = sphereBox.radius;
        sphereBox.radius = 0;
        LeanTween.value(this.gameObject, (x) => {
            sphereBox.radius = x;
        }, 0f, radius, 2f);
    }
}
