/*
 * Each time it is enabled, hides every entrance object and then shows one chosen at random. A null
 * or empty list leaves everything unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class TunnelRandomizer : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> entrances;

    private void OnEnable()
    {
        if (entrances == null || entrances.Count == 0)
        {
            return;
        }

        for (int i = 0; i < entrances.Count; i++)
        {
            entrances[i].SetActive(false);
        }

        entrances[UnityEngine.Random.Range(0, entrances.Count)].SetActive(true);
    }
}
