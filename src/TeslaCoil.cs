/*
 * An obstacle that, each time it is enabled, widens its trigger range with game speed and hides
 * both currents. When the player enters the range, it disables the trigger and shows one of the
 * two currents at random, with the odds tilted by the kind of level.
 */
using UnityEngine;

public class TeslaCoil : MonoBehaviour
{
    public GameObject current1;
    public GameObject current2;
    public SphereCollider rangeCollider;

    private int flip = 1;

    private float difficultyFactor;

    private float initialRadius;

    void Awake()
    {
        initialRadius = rangeCollider.radius;
    }

    void OnEnable()
    {
        // The factor is never below 1, so the range only grows from its Awake size. For example, a
        // normalized speed of 1.5 turns a radius of 4 into 6.
        difficultyFactor = Mathf.Max(1, SingletonMono<Controller>.Instance.NormalizedGameSpeed());
        rangeCollider.radius = initialRadius * difficultyFactor;
        current1.SetActive(false);
        current2.SetActive(false);
        rangeCollider.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            // The trigger is disabled so the random pick happens once per activation; OnEnable
            // turns it back on.
            rangeCollider.enabled = false;
            Flip();
        }
    }

    void Flip()
    {
        int threshold;
        if (PersistentData.CurrentLevel is JumpOverObstacles)
        {
            threshold = 50;
        }
        else if (PersistentData.CurrentLevel is SlideUnderObstacles)
        {
            threshold = -50;
        }
        else
        {
            threshold = 0;
        }
        // Draws a value from -100 to 99. With threshold at 50, current2 shows about 75% of the time, at
        // -50 about 25%, and at 0 about half.
        flip = UnityEngine.Random.Range(-100, 100);
        if (flip < threshold)
        {
            current1.SetActive(false);
            current2.SetActive(true);
        }
        else
        {
            current1.SetActive(true);
            current2.SetActive(false);
        }
    }
}
