/*
 * On every enable, hides all listed objects, then shows exactly one picked at random.
 */
using UnityEngine;

public class RandomObjectOnEnable : MonoBehaviour
{
    public GameObject[] objects;

    void OnEnable()
    {
        for (int i = 0; i < objects.Length; i++)
            objects[i].SetActive(false);

        objects[Random.Range(0, objects.Length)].SetActive(true);
    }
}
