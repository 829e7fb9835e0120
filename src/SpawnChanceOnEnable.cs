/*
 * On enable, shows the target with a chance in percent; on the tutorial map it always hides it.
 */
using UnityEngine;

public class SpawnChanceOnEnable : MonoBehaviour
{
    [Range(0, 100)] public float chance;
    public GameObject target;

    void OnEnable()
    {
        if(Track.lastActivatedMap == "tutorial")
        {
            
            target.SetActive(false);
            return;
        }

        // A chance of 25 shows the target on about a quarter of enables.
        if (Random.Range(0f, 100f) < chance)
        {
            target.SetActive(true);
        }
        else
        {
            target.SetActive(false);
        }
    }
}
