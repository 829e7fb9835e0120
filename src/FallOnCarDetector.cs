using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallOnCarDetector : MonoBehaviour 
{
    private IEnumerator DelayerCarLanding(Collider other)
    {
        // Keeps landedOnCar true for 0.4 seconds after leaving the car's trigger.
        yield return new WaitForSeconds(0.4f);
        other.GetComponent<Controller>().landedOnCar = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag.Equals ("Player"))
        {
            other.GetComponent<Controller>().landedOnCar = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            StartCoroutine(DelayerCarLanding(other));
        }
        
    }
}
