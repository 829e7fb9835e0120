using UnityEngine;

public class ChameleonObstacle : MonoBehaviour
{
    public GameObject up;
    public GameObject down;

    /// <summary>
    /// The bias decides which form appears: jump levels always pick up, since Range(-100,100) never
    /// reaches 100; slide levels always pick down, since x is never below -100; other levels choose
    /// evenly.
    /// </summary>
    void OnEnable()
    {
        int result;
        if (PersistentData.CurrentLevel is JumpOverObstacles)
            result = 100;
        else if (PersistentData.CurrentLevel is SlideUnderObstacles)
            result = -100;
        else
            result = 0;
        var x = Random.Range(-100, 100);
        if (x < result)
        {
            up.SetActive(true);
            down.SetActive(false);
        }
        else
        {
            up.SetActive(false);
            down.SetActive(true);
        }
    }
}
