/*
 * On each enable, adds a random multiple of step degrees to the Y rotation.
 */
using UnityEngine;

public class RandomYrotationAtStart : MonoBehaviour
{
    public int min;
    public int max = 4;
    public int step = 90;
    private int stepCount;

    void OnEnable()
    {
        // The integer max is excluded, so the defaults give 0 to 3 steps: 0, 90, 180 or 270
        // degrees.
        stepCount = Random.Range(min, max);
        transform.Rotate(new Vector3(0, stepCount * step, 0), Space.Self);
    }
}
