/*
 * Lays out the child cameras in a row along local x. When this object's x has moved more than half
 * a spacing since the last change, the camera at one end of the array moves one spacing past the
 * other end, and the array is rotated to keep it ordered by x. Setup must run first. It gathers
 * the children and spaces them by dist times the character count. With a single character, it
 * leaves only the first camera active, at the origin, and sets distance to -1, which makes Update
 * do nothing.
 */
using UnityEngine;

public class CameraSystem : MonoBehaviour
{
    public Transform[] cameras;
    /// <summary>
    /// initialX is the x at the last change (Setup resets it to 0); newX is the current x.
    /// </summary>
    private float initialX, newX;
    /// <summary>
    /// -1 means Update returns at once; it holds this value before Setup runs and in
    /// single-character mode.
    /// </summary>
    private float distance = -1;
    private float lastUsedDist;
    private int lastNrOfChars;

    public void Setup(float dist, int nrOfCharacters)
    {
        cameras = new Transform[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            cameras[i] = transform.GetChild(i);
        }

        initialX = 0;
        // Zeroes x to match initialX = 0, so the first Update measures movement from the origin.
        transform.localPosition = new Vector3(0.0f, transform.localPosition.y, transform.localPosition.z);

        if (nrOfCharacters > 1)
        {
            distance = dist * nrOfCharacters;
            for (int i = 0; i < cameras.Length; i++)
            {
                // Cameras sit at offsets -2, -1, 0, 1, 2… times distance. For example, dist 10
                // with 3 characters and five children gives distance 30 and x positions -60, -30,
                // 0, 30, 60.
                int step = -2 + i;
                cameras[i].localPosition = new Vector3(step * distance, 0.0f, 0.0f);
                cameras[i].gameObject.SetActive(true);
            }
        }
        else
        {
            distance = -1;
            // Every camera but the first is turned off; cameras[0] below needs at least one child.
            for (int i = 1; i < cameras.Length; i++)
            {
                cameras[i].gameObject.SetActive(false);
            }
            cameras[0].localPosition = Vector3.zero;
            cameras[0].gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if (distance == -1)
        {
            return;
        }
        newX = transform.localPosition.x;

        float diff = newX - initialX;
        // With distance 30, moving to x = 16 gives diff 16 > 15, so a change happens and initialX
        // becomes 16; the next change needs x below 1 or above 31.
        if (Mathf.Abs(diff) > distance / 2.0f)
        {
            initialX = newX;
            if (diff > 0.0f)
            {
                // It is placed one spacing before the first camera, then Shift makes it element 0,
                // so the array stays sorted by ascending x.
                cameras[cameras.Length - 1].localPosition = new Vector3(cameras[0].localPosition.x - distance, 0.0f, 0.0f);
                Shift(cameras, 1);
            }
            else
            {
                // This mirrors the branch above: the first camera moves one spacing past the last,
                // then Shift makes it the last element.
                cameras[0].localPosition = new Vector3(cameras[cameras.Length - 1].localPosition.x + distance, 0.0f, 0.0f);
                Shift(cameras, -1);
            }
        }
    }

    /// <summary>
    /// Rotates the cameras field by one place: a positive direction moves the last element to the
    /// front, and any other direction moves the first element to the back.
    /// </summary>
    void Shift(Transform[] array, int direction)
    {
        if (direction > 0)
        {
            Transform lastCamera = cameras[cameras.Length - 1];
            for (int i = cameras.Length - 1; i > 0; i--)
            {
                cameras[i] = cameras[i - 1];
            }
            cameras[0] = lastCamera;
        }
        else
        {
            Transform firstCamera = cameras[0];
            for (int i = 0; i < cameras.Length - 1; i++)
            {
                cameras[i] = cameras[i + 1];
            }
            cameras[cameras.Length - 1] = firstCamera;
        }
    }
}
