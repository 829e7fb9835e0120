/*
 * When the player enters the trigger, the barrier swings to upright over dropTime divided by game
 * speed, then on completion tips forward or back at random about x. The odds depend on the current
 * level type; OnDisable resets the pose and re-enables the collider.
 */
using UnityEngine;

public class InstantBarrier : MonoBehaviour 
{
    private float difficultyFactor;
    public SphereCollider col;
    public float dropTime = 1.0f;
    public LeanTweenType easingFall = LeanTweenType.easeOutExpo;
    private float realDropTime = 1;

    private void Awake()
    {
    }

    private void CloseBarrier()
    {
        LeanTween.cancel(this.gameObject);
        // Unlike DoorsBehaviour there is no lower clamp on the speed factor; the result is kept in
        // realDropTime for the second tween.
        realDropTime = dropTime / SingletonMono<Controller>.Instance.NormalizedGameSpeed();
        LeanTween.rotateLocal(this.gameObject, new Vector3(0, 0, 0), realDropTime).setOnComplete(RotateBarrier).setEase(easingFall);
    }

    private void OnDisable()
    {
        this.col.enabled = true; // get them back
        var eulerAngles = this.transform.localEulerAngles;
        // The read value is overwritten, so the barrier always resets to 270 degrees about z.
        eulerAngles = new Vector3(0, 0, 270);
        this.transform.localEulerAngles = eulerAngles;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            this.col.enabled = false;
            CloseBarrier();
        }
    }

    private void RotateBarrier()
    {
        var threshold = 0;
        if (PersistentData.CurrentLevel is JumpOverObstacles)
        {
            threshold = 60;
        }
        else if (PersistentData.CurrentLevel is SlideUnderObstacles)
        {
            threshold = -60;
        }

        // Range over ints gives -100 to 99, so factor is 1 for 99 of 200 values by default, 39 of
        // 200 in jump levels and 159 of 200 in slide levels.
        int factor = UnityEngine.Random.Range(-100, 100) > threshold ? 1 : 0;
        LeanTween.cancel(this.gameObject);
        if (factor > 0)
        {
           // Factor 1 tips to 270 degrees about x, factor 0 to 90 degrees, using the same
           // speed-scaled time as the first swing.
           LeanTween.rotateLocal(this.gameObject, new Vector3(270, 0, 0), realDropTime).setEase(easingFall);
        }
        else 
        {
            LeanTween.rotateLocal(this.gameObject, new Vector3(90, 0, 0), realDropTime).setEase(easingFall);
        }
    }
}
