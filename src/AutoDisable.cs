/*
 * Switches its GameObject off a set number of seconds after each activation, starting a fresh
 * countdown on every enable.
 */
using System.Collections;
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    public float autoDisableAfterSeconds = 1.5f;

    private Coroutine disableRoutine;

    IEnumerator Delay()
    {
        yield return new WaitForSeconds(autoDisableAfterSeconds);
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // This matters when only the component is disabled, because Unity keeps its coroutines
        // running then.
        if (disableRoutine != null)
            StopCoroutine(disableRoutine);
    }

    private void OnEnable()
    {
        disableRoutine = StartCoroutine(Delay());
    }
}
