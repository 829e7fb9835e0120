/*
 * Resets the target transform's local scale to one whenever enabled.
 */
using UnityEngine;

public class ForceScale : MonoBehaviour
{
	public Transform trans;

	void OnEnable() {
		trans.localScale = Vector3.one;
	}
}
