/*
 * On every enable, gives the renderer one material picked at random from Materials.
 */
using UnityEngine;

public class RandomMaterial : MonoBehaviour
{
    public Material[] Materials;

    void OnEnable()
    {
        GetComponent<Renderer>().material = Materials[Random.Range(0, Materials.Length)];
    }
}
