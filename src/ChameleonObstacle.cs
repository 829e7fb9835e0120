using UnityEngine;

public class ChameleonObstacle : MonoBehaviour
{
    public GameObject up;
    public GameObject down;

    /// <summary>
    /// The bias decides which form appears: jump levels always pick up, since Range(-100,100) never
    /// reaches 100; slide levels always pick down, since roll is never below -100; other levels choose
    /// evenly.
    /// </summary>
    void OnEnable()
    {
        int bias;
        if (PersistentData.CurrentLevel is JumpOverObstacles)
            bias = 100;
        else if (PersistentData.CurrentLevel is SlideUnderObstacles)
            bias = -100;
        else
            bias = 0;
        var roll = Random.Range(-100, 100);
        if (roll < bias)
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
