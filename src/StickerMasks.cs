/*
 * Holds an inspector-assigned array of mask objects and has no behaviour.
 */
using UnityEngine;

public class StickerMasks : MonoBehaviour
{
	public GameObject[] masks;
}
