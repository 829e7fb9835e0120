/*
 * Moves an object along a track while the player is within 350 units in z of the track parent's
 * origin. When the player is farther than that, the object is deactivated once it is 400 or more
 * units from the player. On activation it resets to its start point, starts its sound at a random
 * pitch and offset, and plays a run animation. A front trigger stops it after it touches something
 * tagged obstacle.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour
{
    public float speed = 1f;
    [SerializeField]
    protected AudioSource audioSrc;
    protected Controller controller;
    [SerializeField]
    protected Vector3 directionToMove = Vector3.forward;
    [SerializeField]
    protected Transform objectToMove;
    [SerializeField]
    protected Transform originalPosition;
    /// <summary>
    /// Static, so all instances share one player controller reference, assigned by each Awake that
    /// finds a Controller.
    /// </summary>
    private static CharacterController playerController;
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private SoundReference clipForSource;
    [SerializeField]
    private ColliderTrigger colliderTrigger;
    private bool hitSomethingInFront;
    private float distanceToPlayerWhereObjectCanBeDeactivated = 400;
    private float distanceFromTrackToPlayerWhereObjectMustBeActive = 350f;

    public void Update()
    {
        if (!transform.parent)
        {
            return;
        }

        float playerDistanceFromTheStartOfTheTrack = Mathf.Abs((playerController.transform.position - transform.parent.position).z);

        if (playerDistanceFromTheStartOfTheTrack <= distanceFromTrackToPlayerWhereObjectMustBeActive)
        {
            if (!objectToMove.gameObject.activeSelf)
            {
                objectToMove.transform.position = originalPosition.position;
                objectToMove.gameObject.SetActive(true);

                audioSrc.volume = 0;
                audioSrc.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
                // The integer Random.Range excludes its upper bound, so this picks a sample before
                // the current playback position; a position of 0 stays 0.
                audioSrc.timeSamples = UnityEngine.Random.Range(0, audioSrc.timeSamples);

                audioSrc.AMPlay(clipForSource, true);
                PlayAnimation("Run");
            }

            if (!hitSomethingInFront)
            {
                MoveObject();
            }
        }
        else
        {
            float playerObjectDistanceZ = Mathf.Abs((playerController.transform.position - objectToMove.position).z);
            // Because 400 exceeds 350, there is a band where an active object neither moves nor
            // gets deactivated.
            if (playerObjectDistanceZ >= distanceToPlayerWhereObjectCanBeDeactivated)
            {
                if (objectToMove.gameObject.activeSelf)
                {
                    objectToMove.gameObject.SetActive(false);
                    // Clearing the flag lets the object move again after its next activation.
                    hitSomethingInFront = false;
                }
            }
        }
    }

    protected virtual void MoveObject()
    {
        // Subtracting moves it against directionToMove. For example, forward with speed 1 at level
        // speed 20 moves it 20 units per second toward negative z.
        objectToMove.position -= directionToMove * Time.deltaTime * controller.CurrentLevelSpeed * speed;
    }

    private void Awake()
    {
        controller = FindObjectOfType<Controller>();

        if (!controller)
        {
            return;
        }

        playerController = FindObjectOfType<CharacterController>();

        if(colliderTrigger)
        {
            colliderTrigger.onEnter += OnFrontTriggerEnteredSomething;
        }
    }

    private void OnFrontTriggerEnteredSomething(Collider c, ColliderTrigger ct)
    {
        if (c.tag == "obstacle")
        {
            hitSomethingInFront = true;
        }
    }

    private void PlayAnimation(string anim)
    {
        if (animator)
        {
            animator.Play(anim);
        }
    }
}
