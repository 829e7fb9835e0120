/*
 * Deactivates its GameObject on every enable unless the Controller singleton reports IsSuperHero.
 */
using UnityEngine;

public class DisableIfNotSuperhero : MonoBehaviour 
{
    private void OnEnable()
    {
        if (!SingletonMono<Controller>.Instance.IsSuperHero)
        {
            gameObject.SetActive(false);
        }
    }
}
