/*
 * Spins the object by speed degrees per second on its local Euler angles. Update does this scaled
 * by TimeManager.CustomTimeScale, or OnGUI does it without that scale.
 */
using UnityEngine;

public class RotateAround : MonoBehaviour {

    [SerializeField]
    private bool randomizeRotation;

	[SerializeField]
	private Vector3 speed;

	[SerializeField]
	private bool useOnGui;
	
	void Start () {

        if (randomizeRotation) {

            // Each sign is -1, 0 or 1; when both are 0, y is forced to -1 or 1 (a draw of 0 gives
            // 1). x is never changed.
            int ySign = UnityEngine.Random.Range(-1, 2);
            int zSign = UnityEngine.Random.Range(-1, 2);

            if (zSign == 0 && ySign == 0) {
                ySign = UnityEngine.Random.Range(-100, 100) > 0 ? -1 : 1;
            }

            speed.y *= ySign;
            speed.z *= zSign;
        }

    }

	void Update() {

		if (!useOnGui) {
            transform.localEulerAngles += speed * Time.deltaTime * TimeManager.CustomTimeScale;
        }
		
	}

	/// <summary>
	/// OnGUI can run several times per frame, so rotation may advance more than once per frame.
	/// </summary>
	void OnGUI() {
		if (useOnGui) {
			transform.localEulerAngles += speed * Time.deltaTime;
		}
	}
	
}
