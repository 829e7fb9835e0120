/*
 * On each enable, attaches one random decal from decals as a child, yOffset above this object. For
 * gutters, the decal is mirrored on X when this object sits left of x −1.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class DecalSpawner : MonoBehaviour
{
    public GameObject[] decals;
    public bool isGutter;
    public float yOffset = 0.1f;

    private GameObject decalSpawned;

    void OnEnable()
    {
        //without this if place decal gets executed twice
        if (decalSpawned != null)
        {
            MainObjRecycler.DestroyObj(decalSpawned);
        }

        StartCoroutine(PlaceDecal());
    }

    IEnumerator PlaceDecal()
    {
        // The decal is spawned at the end of the frame, after OnEnable has returned.
        yield return new WaitForEndOfFrame();
        decalSpawned = MainObjRecycler.InstantiateObj(decals[Random.Range(0, decals.Length)]);
        decalSpawned.transform.parent = transform;
        decalSpawned.transform.localPosition = new Vector3(0, yOffset, 0);

        if (isGutter)
        {
            if (transform.localPosition.x < -1)
            {
                decalSpawned.transform.localScale = new Vector3(-1, 1, 1);
            }
        }

        // Right of x 1 the scale is set to (1, 1, 1); between −1 and 1 the decal keeps the scale
        // it spawned with.
        if (isGutter)
        {
            if (transform.localPosition.x > 1)
            {
                decalSpawned.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }
}
