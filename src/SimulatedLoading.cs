/*
 * Fakes a loading bar. Every half second of scaled time, it adds a random step between min and max
 * to the fill until progress reaches 0.9. It restarts from zero on each enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimulatedLoading : MonoBehaviour
{
    public Image fillImage;
    public float min = 0.01f;
    public float max = 0.1f;
    float progress;


    void OnEnable()
    {
        progress = 0f;
        StartCoroutine(Simulate());
    }

    IEnumerator Simulate()
    {
        // Example: with the defaults of 0.01 to 0.1 per step it takes from about 9 to 90 steps,
        // and the last step can push the fill a little past 0.9.
        while (progress < 0.9f)
        {
            float timeRand = Random.Range(min, 3f * max);
            yield return new WaitForSeconds(0.5f);
            float step = Random.Range(min, max);
            progress += step;
            fillImage.fillAmount = progress;
        }
    }
}
