/*
 * After movement each frame, follows the target at offset and shifts sideways against the player's
 * X, scaled by attentuationFactor.
 */
using UnityEngine;

public class SkyScript : MonoBehaviour
{
	public GameObject target;
    public GameObject player;
    public Vector3 offset;
    public float attentuationFactor = 1f;

    void LateUpdate()
    {
        transform.position = target.transform.position + offset - new Vector3(player.transform.position.x * attentuationFactor, 0, 0);
    }
}
