/*
 * Defines an empty component with no behaviour, so any use of it depends only on its being
 * attached to a GameObject.
 */
using UnityEngine;

public class BusCollider : MonoBehaviour
{

}
