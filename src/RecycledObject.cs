/*
 * Tags a pooled instance with the pool transform that ObjectRecycler.Recycle moves it back under.
 */
using UnityEngine;

public class RecycledObject : MonoBehaviour
{
    public Transform poolTransform;
}
