/*
 * Runs the companion character beside the player. On Start it spawns the ladybug prefab when the
 * current character is CatNoir and the catNoir prefab otherwise, gives it a CharacterController
 * copied from this object's own, and places it at x -10. Each frame this object stays
 * distanceFromThePlayer ahead of the player in z; tweens on that distance move the companion
 * forward, behind, or close at level end, and lane changes slide its model sideways with a lean.
 * Distance tweens are skipped on reverse-camera levels, and front moves and lane changes are
 * skipped once the game is over.
 */
using System.Collections;
using UnityEngine;


public class SidekickBehaviour : PauseableLeanTween
{
    public LeanTweenType laneChangeEase;
    public LeanTweenType laneChangeRotationEase;
    private Controller playerController;
    private CharacterController characterController;
    public Transform projectileDetector;

    private int targetLane = -1;

	private float laneWidth = 13f;

	private Transform playerTransform;

    [Header("Parameters")]
    public float distanceFromThePlayer = 20f;
    public float distanceFromThePlayerWhenInFront = 15f;
    public float laneChangeDurationPerMeter = 0.1f;
    public float laneChangeRotationDuration = 0.1f;
    public float moveToFrontDuration = 4;
    public float moveToFrontDelay = 2f;
    public float moveCloserToPlayerOnBossDeath = 1;
    
    [SerializeField]
	private GameObject ladybug;
    [SerializeField]
    private GameObject catNoir;

    private GameObject sidekick;

	private int lane;
	
	private float targetPos;

    private float currentPos;

    private int laneDifference;

    private int laneChangeDirection;

    private bool isRunningFromThePlayer = true;


    private Vector3 position;
	private float movementDistance;
    private bool moveForLevelCompleteDone;

    public float gravity = 20f;
    private Animator animator;
    private Vector3 moveDirection;
    private bool wasGroundedLastFrame;
    private float lastY;
    private bool isFalling;
    public float fallBehindDuration = 1f;
    public LeanTweenType fallBehindEase;
    private LTDescr moveTween;

    private int fallCounter;
    private float verticalSpeed;
    private int randomOffset;
    public float laneChangeBodyRotationAngle = 45;
    public float comeUpWithBetterName = 0.9f;
    public float straightenRotationDuration = 0.3f;

    void Start() 
	{
		playerController = FindObjectOfType<Controller>();
		playerTransform = playerController.transform;
        print(PersistentData.currentCharacter);

        if(PersistentData.currentCharacter == MissionHandler.Characters.CatNoir)
        {
            sidekick = Instantiate(ladybug, Vector3.zero, Quaternion.identity, transform);

        }
        else
        {
            sidekick = Instantiate(catNoir, Vector3.zero, Quaternion.identity, transform);

        }
        // Mute sounds
        sidekick.GetComponent<CharacterInformation>().muteSounds = true;

        animator = sidekick.GetComponent<Animator>();
        // Root motion is off so that only the tweens and this script place the model.
        animator.applyRootMotion = false;

        animator.Play("lookAround", 0, 0);

        sidekick.transform.localPosition = new Vector3(-10, 0, 0);
        currentPos = -10;
        lane = -1;

        sidekick.AddComponent<CharacterController>();
        sidekick.layer = LayerMask.NameToLayer("Sidekick");

        characterController = sidekick.GetComponent<CharacterController>();
        // Copy the settings of this object's character controller
        CharacterController controller = GetComponent<CharacterController>();

        characterController.center = controller.center;
        characterController.radius = controller.radius;
        characterController.height = controller.height;
        characterController.slopeLimit = controller.slopeLimit;
        characterController.stepOffset = controller.stepOffset;
        characterController.skinWidth = controller.skinWidth;

        // This object's own controller is turned off after its settings are copied to the model's
        // controller.
        controller.enabled = false;
        projectileDetector.parent = sidekick.transform;

        // Scaling by (0, 1, 0) keeps only the detector's local height, centring it on the model in
        // x and z.
        projectileDetector.localPosition = Vector3.Scale(projectileDetector.transform.localPosition, new Vector3(0, 1, 0));


        playerController.onPlayerCrashed.AddListener(OnPlayerCrashed);
    }

    void OnPlayerCrashed()
    {
        // Stop all lean tween on this thing when the player crashes. Just to be safe...
        if (moveTween != null)
        {
            // Only the stored distance tween is cancelled; lane and rotation tweens keep running.
            LeanTween.cancel(gameObject, moveTween.uniqueId);
        }
    }

    protected void Update()
	{
        // Animation speed follows the game's compound time scale, so a stopped game freezes it.
        animator.speed = TimeManager.CompoundTimeScale();

        if (isRunningFromThePlayer)
        {
            // The x and y of position are never set in this class, so the object sits at x 0, y 0
            // while z tracks the player.
            position.z = playerTransform.position.z + distanceFromThePlayer;
            transform.position = position;
        }

	}

    private Vector3 ApplyYMovement(Vector3 pos)
    {

        if (verticalSpeed < 0 && characterController.isGrounded)
        {
            verticalSpeed = 0;
        }

        verticalSpeed -= gravity * Time.fixedDeltaTime;
        Vector3 force = verticalSpeed * Time.fixedDeltaTime * Vector3.up;
        // keep to 2D. 

        return new Vector3(0, force.y, 0);

    }
    public void StartRunning(bool startWithIdle)
    {
        MoveSidekickToFront();
        if(startWithIdle)
        {
            animator.CrossFade("idle2run", 0.02f);
        }
        else
        {
            animator.CrossFade("run", 0.02f);

        }
    }

    public void StopRunning()
	{
        animator.CrossFade("Brake", 0.04f);

        // Also stops any pending lane-change coroutines.
        StopAllCoroutines();
    }

    public void MoveSidekickToFront()
    {
        // No need to do this is the player has already crashed
        if(playerController.isGameOver)
        {
            return;
        }

        if(!PersistentData.CurrentLevel.reverseCamera)
        {
            // Cancelling first keeps two distance tweens from writing at once; the new tween
            // starts from the current distance, for example 20 to 15 over 4 s after a 2 s delay.
            if(moveTween != null)
            {
                LeanTween.cancel(gameObject, moveTween.uniqueId);
            }

            moveTween = LeanTween.value(gameObject, ValueToDistance, distanceFromThePlayer, distanceFromThePlayerWhenInFront, moveToFrontDuration).setDelay(moveToFrontDelay);
        }
    }

    public void FallBehind()
    {
        if(!PersistentData.CurrentLevel.reverseCamera)
        {
            if (moveTween != null)
            {
                LeanTween.cancel(gameObject, moveTween.uniqueId);
            }
            // Tweens the distance to -15, behind the player, then calls MoveSidekickToFront to
            // come back.
            moveTween = LeanTween.value(gameObject, ValueToDistance, distanceFromThePlayer, -15, fallBehindDuration).setOnComplete(MoveSidekickToFront).setEase(fallBehindEase);
        }
    }

    public void MoveSidekickForLevelComplete()
    {
        if (!moveForLevelCompleteDone && !PersistentData.CurrentLevel.reverseCamera)
        {
            // Not kept in moveTween, so OnPlayerCrashed does not cancel it; busy lanes 0 and 2
            // force the middle lane after 1 s, and the flag makes this run only once per object.
            LeanTween.value(gameObject, ValueToDistance, distanceFromThePlayer, 5, moveCloserToPlayerOnBossDeath);
            ChangeLane(new int[] { 0, 2 }, 1);
            moveForLevelCompleteDone = true;
        }
    }

    void ValueToDistance(float val)
    {
        distanceFromThePlayer = val;
    }

    public void ChangeLane(int[] busyLanes, float delay)
	{
        StartCoroutine(CRT_ChangeLane(busyLanes, delay));
    }

    IEnumerator CRT_ChangeLane(int[] busyLanes, float delay)
    {
        yield return new WaitForSeconds(delay);
        if(playerController.isGameOver)
        {
            yield break;
        }

        targetLane = Random.Range(0,3);
        // busyLanes needs at least two entries; since only two are checked, at most two of the
        // three lanes are excluded and a free one is always found.
        while (targetLane == busyLanes[0] || targetLane == busyLanes[1])
        {
            targetLane = Random.Range(0, 3);

        }

        // Lanes 0, 1 and 2 map to x -10, 0 and 10.
        targetPos = (targetLane - 1) * 10f;

        // Moving to a higher lane gives direction 1 and a positive lean, a lower lane gives -1,
        // and the same lane gives 0.
        laneDifference = lane - targetLane;
        if (laneDifference < 0)
        {
            laneChangeDirection = 1;
        }
        else if (laneDifference == 0)
        {
            laneChangeDirection = 0;
        }
        else
        {
            laneChangeDirection = -1;

        }

        // The middle lane is offset to x 2.5 or -2.5 at random; for example, randomOffset 0
        // becomes -1 and targetPos becomes 2.5.
        if((targetLane -1) == 0)
        {
            randomOffset = Random.Range(0, 2);
            if(randomOffset == 0)
            {
                randomOffset = -1;
            }
            targetPos = -2.5f * randomOffset;
        }

        lane = targetLane;
        // Duration grows with distance: lane 0 to lane 2 is 20 units, which takes 2 s at 0.1 s per
        // unit, and the lean is straightened after 0.9 of that, at 1.8 s.
        movementDistance = Mathf.Abs(targetPos - currentPos);

        LeanTween.rotateY(sidekick, laneChangeBodyRotationAngle * laneChangeDirection, laneChangeRotationDuration).setEase(laneChangeRotationEase);
        LeanTween.moveLocalX(sidekick, targetPos, laneChangeDurationPerMeter * movementDistance).setEase(laneChangeEase);

        Timer.CreateAndStartTimer(comeUpWithBetterName * laneChangeDurationPerMeter * movementDistance, () => { StraightenRotation(); }, false);

        // Remembered so the next change measures its distance from here.
        currentPos = targetPos;



    }

    void StraightenRotation()
    {
        LeanTween.rotateY(sidekick, 0, straightenRotationDuration).setEase(laneChangeRotationEase);
    }

    private void Kick(Collider collider)
    {
        // A Kickable collider plays the kick animation; anything else makes the companion fall
        // behind.
        if(collider.tag.Equals("Kickable"))
        {
            animator.CrossFade("bossKick", 0.1f);

        }
        else
        {
            FallBehind();

        }
    }
}
