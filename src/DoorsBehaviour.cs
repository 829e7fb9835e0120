/*
 * When the player enters the trigger, one of two doors swings open by 90 degrees over a drop time
 * shortened by game speed. Each enable recomputes that time from the value saved in Awake, and
 * each disable restores the collider and door rotations.
 */
using UnityEngine;

public class DoorsBehaviour : MonoBehaviour 
{
    [SerializeField]
    private GameObject[] doors;

    private float difficultyFactor;
    public SphereCollider col;
    private float initialRadius;
    public float dropTime = 1.0f;
    public LeanTweenType easingFall = LeanTweenType.easeOutExpo;
    private float initialDropTime;

    private void Awake()
    {
        this.initialRadius = col.radius;
        // Keeping the original value stops the division in OnEnable from compounding over repeated
        // enables.
        this.initialDropTime = this.dropTime;
    }

    private void OnEnable()
    {
        // Clamped to at least 1, so faster speeds only shorten the swing; with initial dropTime 1
        // and normalized speed 2, dropTime becomes 0.5.
        this.difficultyFactor = Mathf.Max(1, SingletonMono<Controller>.Instance.NormalizedGameSpeed());
        this.dropTime = this.initialDropTime / difficultyFactor;
    }

    private void OnDisable()
    {
        // Re-enabled and rotations zeroed so the doors start closed and armed the next time the
        // object is enabled.
        this.col.enabled = true; // get them back

        for (var i = 0; i < doors.Length; i++)
        {
            this.doors[i].transform.localEulerAngles = Vector3.zero;
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            // Disabling the collider makes the trigger fire once per enable.
            this.col.enabled = false;
            OpenDoor();
        }
    }

    private void OpenDoor()
    {
        // Range over ints gives -100 to 99; values 1 to 99 (99 of 200) pick door 0 and the other
        // 101 pick door 1, which swings the opposite way.
        var doorIndex = UnityEngine.Random.Range(-100, 100) > 0 ? 0 : 1;
        LeanTween.cancel(this.gameObject);
        if (doorIndex > 0)
        {
            LeanTween.rotateLocal(this.doors[1], new Vector3(0, 90, 0), dropTime).setEase(easingFall);
        }
        else
        {
            LeanTween.rotateLocal(this.doors[0], new Vector3(0, -90, 0), dropTime).setEase(easingFall);
        }
    }
}
