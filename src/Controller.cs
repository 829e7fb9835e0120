/*
 * Moves the body each frame from swipes and the level's speed curve, and sorts what it touches
 * into pickups and obstacles. Awake finds its collaborators, records the collider's standing size
 * and shows the saved character; Reset sets the speeds and the middle lane, then disables the
 * component until something enables it. Update reads a swipe, turns it into a lane change, jump,
 * slide or wallrun, and recomputes CurrentLevelSpeed; Move then writes the position, and
 * CountPassedObstacles raycasts for obstacles just passed. The move flags, trackIndex and targetX
 * are shared by the input, Move and hit code. A fatal hit sets isGameOver, which halts movement
 * until Revive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player's runner: lanes, jump and slide from swipes, the level's speed, pickups and hits.
/// </summary>
public class Controller : SingletonMono<Controller>
{
    public TouchController touchController;
    public CharacterManager characterManager;
    /// <summary>
    /// Parent for character models instantiated from CharacterManager prefabs; Awake falls back to
    /// this transform.
    /// </summary>
    public Transform characterHolder;

    /// <summary>
    /// Durations are seconds of the custom-scaled time that Update passes to Move, and heights are
    /// world units above groundY.
    /// </summary>
    [Header("Moves")]
    public float laneChangeDuration = 0.25f;
    public float jumpHeight = 15f;
    public float jumpDuration = 1.2f;
    public float slideDuration = 0.9f;
    /// <summary>
    /// Collider height during a slide as a share of the standing height; 0.5 halves it and keeps
    /// its bottom in place.
    /// </summary>
    public float slideHeightFactor = 0.5f;
    public float wallrunHeight = 6f;
    /// <summary>
    /// Seconds SlowDownAndStop takes to bring the current speed to zero; 0 or less stops on the
    /// next frame that advances time.
    /// </summary>
    public float stopDuration = 1f;

    /// <summary>
    /// The two obstacle events are raised by CountPassedObstacles, once per obstacle per jump or
    /// slide; onPlayerCrashed fires on a fatal hit before GameController.OnPlayerDied.
    /// </summary>
    [Header("Events")]
    public UnityEvent onPlayerCrashed = new UnityEvent();
    public UnityEvent onJumpOverObstacle = new UnityEvent();
    public UnityEvent onSlideUnderObstacle = new UnityEvent();

    /// <summary>
    /// Set by Reset; the active tracks of its first layer locate the player for
    /// GetTrackThatYouAreOn and for revive points.
    /// </summary>
    [System.NonSerialized] public TrackGenerator trackGenerator;
    [System.NonSerialized] public Collider characterCollider;
    [System.NonSerialized] public CharacterInformation characterInfo;
    [System.NonSerialized] public TutorialInfo tutorialInfo;
    /// <summary>
    /// Taken from the hit obstacle's parents even when a shield saves the player; Revive reads it.
    /// </summary>
    [System.NonSerialized] public CustomRespawnPoint lastDeathCustomRespawnPoint;
    [System.NonSerialized] public MissionHandler.Characters currentCharacter;
    [System.NonSerialized] public string lastObstacleHit = string.Empty;

    /// <summary>
    /// While true, Update only keeps the animator speed current, and OnTriggerEnter ignores
    /// everything.
    /// </summary>
    [System.NonSerialized] public bool isGameOver;
    /// <summary>
    /// False ignores swipes while running continues; controlsLocked instead also stops speed
    /// changes and movement.
    /// </summary>
    [System.NonSerialized] public bool controlEnabled = true;
    /// <summary>
    /// Blocks sideways swipes entirely, including starting or stopping a wallrun; jump and slide
    /// still work.
    /// </summary>
    [System.NonSerialized] public bool cannotChangeLane;
    /// <summary>
    /// While true, any obstacle hit only plays a vault animation.
    /// </summary>
    [System.NonSerialized] public bool landedOnCar;
    [System.NonSerialized] public bool isKicking;
    /// <summary>Lane 0, 1 or 2, from -x to +x.</summary>
    [System.NonSerialized] public int trackIndex = 1;
    /// <summary>1 running forward, -1 while the camera looks back at the player (boss stage 1).</summary>
    [System.NonSerialized] public int cameraDirection = 1;
    [System.NonSerialized] public float playerZ;
    [System.NonSerialized] public float accumulatedPlayerZ;
    /// <summary>
    /// Distance moved forward in the last Move: speed times the scaled delta time.
    /// </summary>
    [System.NonSerialized] public float trackMovementLast;

    public float CurrentLevelSpeed { get; set; }
    public bool IsSuperHero { get { return characterInfo && characterInfo.isHero; } }
    /// <summary>
    /// Rounded and never negative; accumulatedPlayerZ 100 and playerZ 20.6 give 121.
    /// </summary>
    public int TotalRanDistance { get { return Mathf.Max(0, Mathf.RoundToInt(accumulatedPlayerZ + playerZ)); } }

    private const float groundY = 0f;

    private PlayerScript player;
    private PowerupController powerupController;
    private Transform body;
    private Animator animator;
    /// <summary>
    /// Distance between lane centres; Reset replaces this default with the obstacle grid cell size.
    /// </summary>
    private float laneWidth = 13f;

    /// <summary>
    /// Speed curve of a run: Update lerps from startSpeed to endSpeed over accelerationTime seconds
    /// and multiplies the result by speedFactor.
    /// </summary>
    private float startSpeed, endSpeed, accelerationTime, speedFactor = 1f;
    /// <summary>
    /// runMultiplier scales the animator with the level speed; stopRate is the speed lost per
    /// second while stopping.
    /// </summary>
    private float runTime, runMultiplier = 1f, stopRate;
    private bool controlsLocked, isStopping;

    /// <summary>
    /// Lane left by the last change; a side hit stumbles back to it.
    /// </summary>
    private int previousLane = 1;
    /// <summary>
    /// Lane change interpolation: x runs from laneFromX to targetX over laneChangeDuration, with
    /// laneTime counted in Move.
    /// </summary>
    private float laneFromX, targetX, laneTime;
    /// <summary>
    /// Set during a stumble back, so a second hit in that same move crashes instead of stumbling
    /// again.
    /// </summary>
    private bool isChangingLane, isStumbling;

    private bool isJumping, isSliding, isWallrunning;
    private float jumpTime, slideTime;
    /// <summary>
    /// -1 or 1, the side of the current or last wallrun; it picks which particles are switched.
    /// </summary>
    private int wallDir;
    /// <summary>
    /// Side where a wall currently allows a wallrun, set by CanDoWallrun and cleared by EndWallrun.
    /// </summary>
    private ControllerUtils.Direction wallrunSide = ControllerUtils.Direction.Neutral;

    /// <summary>
    /// Standing collider size recorded in Awake; slides scale from standHeight, and slide rays
    /// measure from standBoundsHeight.
    /// </summary>
    private float standHeight, standBoundsHeight;
    private Vector3 standCenter;
    /// <summary>
    /// Obstacle roots already counted in the current jump or slide; cleared when either starts.
    /// </summary>
    private readonly HashSet<GameObject> passedObstacles = new HashSet<GameObject>();

    private GameController Game { get { return SingletonMono<GameController>.Instance; } }

    protected override void OnCreation()
    {
    }

    void Awake()
    {
        // Moves are applied to a parent PlayerScript's transform when there is one, else to this
        // object.
        PlayerScript own = GetComponentInParent<PlayerScript>();
        body = own ? own.transform : transform;
        player = own ? own : FindObjectOfType<PlayerScript>();
        powerupController = GetComponentInParent<PowerupController>();
        if (!powerupController)
            powerupController = FindObjectOfType<PowerupController>();
        if (!touchController)
            touchController = FindObjectOfType<TouchController>();
        if (!characterHolder)
            characterHolder = transform;

        characterCollider = GetComponent<Collider>();
        if (characterCollider)
        {
            // World-space height of the standing collider, the baseline for the slide ray length.
            standBoundsHeight = characterCollider.bounds.size.y;
            CharacterController cc = characterCollider as CharacterController;
            CapsuleCollider cap = characterCollider as CapsuleCollider;
            BoxCollider box = characterCollider as BoxCollider;
            // Only these three collider types are resized during slides; for any other type
            // standHeight stays 0 and SetColliderHeight changes nothing.
            if (cc) { standHeight = cc.height; standCenter = cc.center; }
            else if (cap) { standHeight = cap.height; standCenter = cap.center; }
            else if (box) { standHeight = box.size.y; standCenter = box.center; }
        }
        // Starts with the character stored in PersistentData.
        SetCharacter(PersistentData.currentCharacter);
    }

    #region Run

    /// <summary>
    /// Back to the run's start in the middle lane, disabled until the start sequence enables it.
    /// </summary>
    public void Reset(TrackGenerator aTrackGenerator)
    {
        trackGenerator = aTrackGenerator;
        // Lanes sit on the obstacle grid's columns, centred on the track (maps are mirrored around x 0).
        laneWidth = Constants.ConstantsResource.obstacleGridCellSize.y;
        startSpeed = SaveManager.Data.GetStartSpeed();
        endSpeed = SaveManager.Data.GetEndSpeed();
        accelerationTime = SaveManager.Data.GetAccelerationTime();
        // Difficulty times player skill, for example 0.9 and 1.1 give 0.99; it scales both ends of
        // the speed curve.
        speedFactor = SaveManager.Data.GetDifficultyFactor() * SaveManager.Data.playerSkillFactor;
        runTime = 0f;
        // Speed before the first Update, so SpeedProgress starts at 0.
        CurrentLevelSpeed = startSpeed * speedFactor;

        isGameOver = false;
        isStopping = false;
        controlsLocked = false;
        controlEnabled = true;
        cannotChangeLane = false;
        landedOnCar = false;
        tutorialInfo = null;
        lastObstacleHit = string.Empty;
        lastDeathCustomRespawnPoint = null;
        wallrunSide = ControllerUtils.Direction.Neutral;
        // Ends a slide or wallrun together with its collider and animator changes before the lane
        // is reset.
        ClearMoves();

        trackIndex = previousLane = 1;
        targetX = LaneX(trackIndex);
        // Keeps z so the run starts where the body stands; y goes to the ground.
        body.position = new Vector3(targetX, groundY, body.position.z);
        playerZ = body.position.z;
        accumulatedPlayerZ = 0f;
        trackMovementLast = 0f;
        if (characterCollider)
            characterCollider.enabled = true;
        // Unity stops calling Update while disabled, and OnTriggerEnter checks enabled itself.
        enabled = false;
    }

    /// <summary>
    /// Back on the feet where the crash happened, or at the death's respawn point when it has one.
    /// </summary>
    public void Revive()
    {
        isGameOver = false;
        isStopping = false;
        controlEnabled = true;
        landedOnCar = false;
        ClearMoves();

        Transform point = null;
        if (lastDeathCustomRespawnPoint)
        {
            Track track = CurrentTrack();
            // The respawn point can defer to the current track's revivePoint; with no point found
            // the player revives in place, in the same lane and at the same z.
            point = lastDeathCustomRespawnPoint.useTrackRespawnPoint ? (track ? track.revivePoint : null) : lastDeathCustomRespawnPoint.respawnPoint;
        }
        if (point)
            trackIndex = Mathf.Clamp(Mathf.RoundToInt(point.position.x / laneWidth) + 1, 0, 2);
        previousLane = trackIndex;
        targetX = LaneX(trackIndex);
        body.position = new Vector3(targetX, groundY, point ? point.position.z : body.position.z);
        playerZ = body.position.z;
        if (characterCollider)
            characterCollider.enabled = true;
    }

    public void SlowDownAndStop()
    {
        isStopping = true;
        // Rate fixed from the speed at this moment, so stopping takes stopDuration: speed 60 with
        // 1 s drops 60 per second.
        stopRate = stopDuration > 0f ? CurrentLevelSpeed / stopDuration : float.MaxValue;
    }

    public void LockControls(bool aLock)
    {
        controlsLocked = aLock;
    }

    public bool IsPlayerAlive()
    {
        return !isGameOver;
    }

    public int GetTrackThatYouAreOn()
    {
        // 0 also when there is no generator or no layer.
        if (!trackGenerator || trackGenerator.layers.Length == 0)
            return 0;
        List<Track> tracks = trackGenerator.layers[0].activeTracks;
        int index = 0;
        // Keeps the highest index whose track starts at or behind playerZ; 0 when none does.
        for (int i = 0; i < tracks.Count; i++)
        {
            if (tracks[i].transform.position.z <= playerZ)
                index = i;
        }
        return index;
    }

    /// <summary>
    /// Level speed over start speed; about 1 at the start of an early level.
    /// </summary>
    public float NormalizedGameSpeed()
    {
        // Ignores speedFactor: start speed 40 and current 50 give 1.25, and with a factor of 0.99
        // the first frame reads 0.99.
        return startSpeed > 0f ? CurrentLevelSpeed / startSpeed : 1f;
    }

    /// <summary>
    /// 0 at the level's start speed, 1 once the end speed is reached.
    /// </summary>
    public float SpeedProgress()
    {
        // Both ends include speedFactor, as Update's speed does; 40 to 80 at factor 1 with speed
        // 60 gives 0.5, clamped to 0..1.
        return Mathf.InverseLerp(startSpeed * speedFactor, endSpeed * speedFactor, CurrentLevelSpeed);
    }

    public float SpeedDifference()
    {
        // Never negative; compared against the unscaled start speed.
        return Mathf.Max(0f, CurrentLevelSpeed - startSpeed);
    }

    public void ResetRunMultiplier()
    {
        // The 1 holds while controls are locked, the game is over or the player is stopping;
        // otherwise Update recomputes it on the next frame.
        runMultiplier = 1f;
        if (animator)
            animator.speed = 1f;
    }

    #endregion

    #region Character and animations

    /// <summary>
    /// Shows the player's model of aCharacter (from the CharacterManager if missing), hides the others.
    /// </summary>
    public void SetCharacter(MissionHandler.Characters aCharacter)
    {
        currentCharacter = aCharacter;
        CharacterInformation found = null;
        // Includes inactive children so that models hidden earlier can be shown again.
        foreach (CharacterInformation info in body.GetComponentsInChildren<CharacterInformation>(true))
        {
            info.gameObject.SetActive(info.character == aCharacter);
            if (info.character == aCharacter)
                found = info;
        }
        // Without a matching model among the children, one is instantiated from CharacterManager's
        // prefab under characterHolder.
        if (!found)
        {
            GameObject prefab = CharacterPrefab(aCharacter);
            if (prefab)
                found = Instantiate(prefab, characterHolder).GetComponent<CharacterInformation>();
        }

        characterInfo = found;
        // The animator may sit on a child of the model; when it is null, every animation helper
        // does nothing.
        animator = found ? found.GetComponentInChildren<Animator>(true) : null;
        if (found)
        {
            // The model gets a back reference, and PlayerScript is told about the new model.
            found.controller = this;
            if (player)
                player.SetPlayerController(found.gameObject);
        }
    }

    public float GetCharacterStartAnimationDelay()
    {
        return characterInfo ? characterInfo.StartAnimationDelay : 0f;
    }

    public void PlayIdle()
    {
        if (animator)
            animator.Play("lookAround");
    }

    public void DoPlayRunStartAnimation()
    {
        CrossFade("idle2run");
    }

    public void DoPlayerRun()
    {
        CrossFade("run");
    }

    public void DoDeath()
    {
        // A random death animation of the character, else the animator's Death trigger.
        if (characterInfo && characterInfo.DeathAnimations.Length > 0)
            CrossFade(characterInfo.DeathAnimations[Random.Range(0, characterInfo.DeathAnimations.Length)]);
        else
            Trigger("Death");
        PlaySound(characterInfo ? characterInfo.sounds.playerDeath : null);
    }

    /// <summary>
    /// true: the camera looks back at the player and left and right swap on screen.
    /// </summary>
    public void SetCameraDirection(bool aBackwards)
    {
        // Backwards also swaps which lane a left or right swipe moves to, through OnSwipe.
        if (aBackwards)
        {
            cameraDirection = -1;
            SetBool("RunBackwards", true);
        }
        else
        {
            EndBackwardsRun();
        }
    }

    /// <summary>
    /// Also the animation event at the end of the turn back to a forward run.
    /// </summary>
    public void EndBackwardsRun()
    {
        cameraDirection = 1;
        SetBool("RunBackwards", false);
    }

    GameObject CharacterPrefab(MissionHandler.Characters aCharacter)
    {
        CharacterManager manager = characterManager ? characterManager : FindObjectOfType<CharacterManager>();
        if (!manager)
            return null;
        foreach (GameObject prefab in manager.characterPrefabs)
        {
            CharacterInformation info = prefab.GetComponent<CharacterInformation>();
            if (info && info.character == aCharacter)
                return prefab;
        }
        return null;
    }

    void CrossFade(string aState)
    {
        if (animator)
            animator.CrossFade(aState, 0.05f);
    }

    void Trigger(string aName)
    {
        if (animator)
            animator.SetTrigger(aName);
    }

    void SetBool(string aName, bool aValue)
    {
        if (animator)
            animator.SetBool(aName, aValue);
    }

    void PlaySound(SoundReference aSound)
    {
        // Silent when the sound or character is missing or the character is muted.
        if (aSound != null && characterInfo && !characterInfo.muteSounds)
            SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(aSound);
    }

    #endregion

    #region Input and moves

    void Update()
    {
        TouchController.SwipeDirection swipe = touchController ? touchController.GetSwipeDirection() : TouchController.SwipeDirection.Null;
        // The animator follows level speed and the compound time scale even while controls are
        // locked or after a crash.
        if (animator)
            animator.speed = runMultiplier * TimeManager.CompoundTimeScale();
        if (controlsLocked || isGameOver)
            return;

        // Movement uses CustomTimeScale, while the animator above uses CompoundTimeScale.
        float dt = Time.deltaTime * TimeManager.CustomTimeScale;
        if (controlEnabled && !isStopping)
            OnSwipe(swipe);

        if (isStopping)
        {
            CurrentLevelSpeed = Mathf.MoveTowards(CurrentLevelSpeed, 0f, stopRate * dt);
        }
        else
        {
            runTime += dt;
            // Lerp clamps progress, so the speed holds at endSpeed afterwards; 30 s into 60 s from
            // 40 to 80 gives 60 times speedFactor.
            float progress = accelerationTime > 0f ? runTime / accelerationTime : 1f;
            CurrentLevelSpeed = Mathf.Lerp(startSpeed, endSpeed, progress) * speedFactor;
            runMultiplier = NormalizedGameSpeed();
        }
        Move(dt);
        // Runs after Move so the rays start from this frame's collider position.
        CountPassedObstacles();
    }

    /// <summary>
    /// While a tutorial step waits for a swipe, only that swipe (or any, for Any) is played.
    /// </summary>
    void OnSwipe(TouchController.SwipeDirection aSwipe)
    {
        if (aSwipe == TouchController.SwipeDirection.Null)
            return;
        TutorialInfo tutorial = tutorialInfo;
        // While a tutorial step waits for a specific swipe, every other swipe is ignored.
        if (tutorial != null && tutorial.waitForSwipe != TouchController.SwipeDirection.Any && tutorial.waitForSwipe != aSwipe)
            return;

        switch (aSwipe)
        {
            // With cameraDirection -1 the sides swap, so a left swipe moves towards +x.
            case TouchController.SwipeDirection.Left: ChangeLane(-cameraDirection); break;
            case TouchController.SwipeDirection.Right: ChangeLane(cameraDirection); break;
            case TouchController.SwipeDirection.Up: Jump(); break;
            case TouchController.SwipeDirection.Down: Slide(); break;
        }

        if (tutorial != null && Game)
        {
            if (tutorial.waitForSwipe == TouchController.SwipeDirection.Any)
                Game.DeactivateAnyDirectionTutorial();
            else
                Game.OnTutorialSwipeHappened(tutorial);
        }
    }

    /// <summary>
    /// aDir -1 towards -x, 1 towards +x; past an outer lane it wallruns where a wall allows it.
    /// </summary>
    void ChangeLane(int aDir)
    {
        if (cannotChangeLane)
            return;
        // During a wallrun a swipe away from the wall stops it, and a swipe towards the wall does
        // nothing.
        if (isWallrunning)
        {
            if (aDir != wallDir)
                StopWallrun();
            return;
        }
        int lane = trackIndex + aDir;
        // Past lane 0 or 2 a swipe only starts a wallrun when the allowed wall is on that side;
        // Neutral maps to 0 and never matches.
        if (lane < 0 || lane > 2)
        {
            if (WallDir(wallrunSide) == aDir)
                StartWallrun(aDir);
            return;
        }
        previousLane = trackIndex;
        trackIndex = lane;
        MoveToX(LaneX(lane));
        Trigger(aDir < 0 ? "Left" : "Right");
        PlaySound(characterInfo ? (aDir < 0 ? characterInfo.sounds.playerLeft : characterInfo.sounds.playerRight) : null);
    }

    void Jump()
    {
        // No double jump; a jump cancels a wallrun or slide first.
        if (isJumping)
            return;
        if (isWallrunning)
            StopWallrun();
        if (isSliding)
            EndSlide();
        isJumping = true;
        jumpTime = 0f;
        passedObstacles.Clear();
        Trigger("Jump");
        PlaySound(characterInfo ? characterInfo.sounds.playerJump : null);
    }

    /// <summary>
    /// Sliding in the air drops the player to the ground first.
    /// </summary>
    void Slide()
    {
        if (isWallrunning)
            StopWallrun();
        // A slide ends any jump at once, since Move puts y back on the ground; a repeated slide
        // restarts its timer.
        isJumping = false;
        slideTime = 0f;
        if (isSliding)
            return;
        isSliding = true;
        passedObstacles.Clear();
        SetColliderHeight(slideHeightFactor);
        Trigger("Slide");
        PlaySound(characterInfo ? characterInfo.sounds.playerDuck : null);
    }

    void EndSlide()
    {
        isSliding = false;
        SetColliderHeight(1f);
    }

    void Move(float aDt)
    {
        Vector3 pos = body.position;
        trackMovementLast = CurrentLevelSpeed * aDt;
        pos.z += trackMovementLast;

        // x snaps to targetX unless a lane change is interpolating.
        pos.x = targetX;
        if (isChangingLane)
        {
            laneTime += aDt;
            // At 0.125 s into 0.25 s, x is halfway; once t reaches 1 the change and any stumble
            // end.
            float t = laneChangeDuration > 0f ? laneTime / laneChangeDuration : 1f;
            pos.x = Mathf.Lerp(laneFromX, targetX, t);
            if (t >= 1f)
                isChangingLane = isStumbling = false;
        }

        pos.y = isWallrunning ? groundY + wallrunHeight : groundY;
        if (isJumping)
        {
            jumpTime += aDt;
            // The arc 4h·u(1-u) gives jumpHeight at u 0.5: 4 × 15 × 0.25 = 15.
            float u = jumpTime / jumpDuration;
            if (u >= 1f)
            {
                isJumping = false;
                PlaySound(characterInfo ? characterInfo.sounds.playerLand : null);
            }
            else
            {
                // A plain arc: up to jumpHeight at half time, back on the ground at jumpDuration.
                pos.y = groundY + 4f * jumpHeight * u * (1f - u);
            }
        }
        if (isSliding)
        {
            slideTime += aDt;
            if (slideTime >= slideDuration)
                EndSlide();
        }

        body.position = pos;
        playerZ = pos.z;
    }

    void MoveToX(float aX)
    {
        laneFromX = body.position.x;
        targetX = aX;
        laneTime = 0f;
        isChangingLane = true;
    }

    float LaneX(int aLane)
    {
        // Lane 0 at -laneWidth, 1 at 0, 2 at +laneWidth; width 13 gives -13, 0 and 13.
        return (aLane - 1) * laneWidth;
    }

    void ClearMoves()
    {
        if (isSliding)
            EndSlide();
        if (isWallrunning)
        {
            SetBool("Wallrun", false);
            SetWallrunParticles(false);
        }
        isJumping = isWallrunning = isChangingLane = isStumbling = false;
        // Cancels any lane change by snapping the target to the current lane.
        targetX = LaneX(trackIndex);
    }

    void SetColliderHeight(float aFactor)
    {
        float height = standHeight * aFactor;
        Vector3 center = standCenter;
        // Lowered from the top: the bottom of the collider stays on the ground.
        center.y -= (standHeight - height) / 2f;
        CharacterController cc = characterCollider as CharacterController;
        CapsuleCollider cap = characterCollider as CapsuleCollider;
        BoxCollider box = characterCollider as BoxCollider;
        if (cc) { cc.height = height; cc.center = center; }
        else if (cap) { cap.height = height; cap.center = center; }
        else if (box) { box.size = new Vector3(box.size.x, height, box.size.z); box.center = center; }
    }

    #endregion

    #region Wallrun

    public void CanDoWallrun(ControllerUtils.Direction aSide)
    {
        // A later call replaces the allowed side.
        wallrunSide = aSide;
    }

    public void EndWallrun(ControllerUtils.Direction aSide)
    {
        // Clears the allowed side only when it matches, and stops a wallrun on that side.
        if (wallrunSide == aSide)
            wallrunSide = ControllerUtils.Direction.Neutral;
        if (isWallrunning && wallDir == WallDir(aSide))
            StopWallrun();
    }

    void StartWallrun(int aDir)
    {
        isWallrunning = true;
        wallDir = aDir;
        // The target is one lane width beyond the outer lane, while trackIndex stays on that lane.
        MoveToX(LaneX(trackIndex) + aDir * laneWidth);
        SetBool("Wallrun", true);
        SetWallrunParticles(true);
    }

    void StopWallrun()
    {
        isWallrunning = false;
        MoveToX(LaneX(trackIndex));
        SetBool("Wallrun", false);
        SetWallrunParticles(false);
    }

    void SetWallrunParticles(bool aOn)
    {
        if (!characterInfo)
            return;
        // StopWallrun leaves wallDir unchanged, so the same side's particles are turned off.
        GameObject particles = wallDir < 0 ? characterInfo.WallRunLeftParticles : characterInfo.WallRunRightParticles;
        if (particles)
            particles.SetActive(aOn);
    }

    static int WallDir(ControllerUtils.Direction aSide)
    {
        return aSide == ControllerUtils.Direction.Left ? -1 : aSide == ControllerUtils.Direction.Right ? 1 : 0;
    }

    #endregion

    #region Hits

    /// <summary>
    /// A PickUpAble's trigger is picked up; any other solid collider not tagged "ground" is an obstacle.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        // Trigger messages still reach a disabled component, hence the enabled check.
        if (isGameOver || !enabled)
            return;
        PickUpAble pickup = other.GetComponentInParent<PickUpAble>();
        if (pickup)
        {
            // Only the pickup's own trigger counts, or any trigger when it has none set, and
            // hero-only pickups need a hero; disabling that trigger stops a second pickup.
            if (other.isTrigger && (!pickup.theTrigger || pickup.theTrigger == other) && (!pickup.isOnlyForSuperhero || IsSuperHero))
            {
                if (pickup.theTrigger)
                    pickup.theTrigger.enabled = false;
                pickup.PickUp(characterCollider);
            }
            // Colliders under a PickUpAble never count as obstacles, even when solid.
            return;
        }
        if (IsObstacle(other))
            HitObstacle(other);
    }

    bool IsObstacle(Collider aCollider)
    {
        // Solid, not tagged ground, not on the Sidekick layer, not part of a pickup and not part
        // of this runner.
        return !aCollider.isTrigger && !aCollider.CompareTag("ground")
            && aCollider.gameObject.layer != LayerMask.NameToLayer("Sidekick")
            && !aCollider.GetComponentInParent<PickUpAble>()
            && aCollider.GetComponentInParent<Controller>() != this;
    }

    /// <summary>
    /// On a car it vaults, changing lanes it stumbles back, else it crashes (unless a shield saves it).
    /// </summary>
    void HitObstacle(Collider aObstacle)
    {
        if (landedOnCar)
        {
            if (characterInfo && characterInfo.SpeedVaultAnimations.Length > 0)
                CrossFade(characterInfo.SpeedVaultAnimations[Random.Range(0, characterInfo.SpeedVaultAnimations.Length)]);
            return;
        }

        // A hit while moving between lanes sends the player back to the previous lane once; a hit
        // during that stumble or a wallrun falls through to the crash.
        if (isChangingLane && !isStumbling && !isWallrunning)
        {
            int blocked = trackIndex;
            trackIndex = previousLane;
            previousLane = blocked;
            MoveToX(LaneX(trackIndex));
            isStumbling = true;
            Trigger("Stumble");
            PlaySound(characterInfo ? characterInfo.sounds.playerStumble : null);
            if (Game)
                Game.OnHitSideStumble();
            return;
        }

        // Recorded before the shield check, so a survived hit also updates it.
        lastObstacleHit = ObstacleRoot(aObstacle).name.Replace("(Clone)", "");
        lastDeathCustomRespawnPoint = aObstacle.GetComponentInParent<CustomRespawnPoint>();
        if (powerupController && powerupController.AttemptToSurviveCrash())
        {
            if (Game)
                Game.OnSurvivedCrash();
            return;
        }

        // Stopping the lane change keeps a crash from finishing the move to the blocked lane.
        isGameOver = true;
        isChangingLane = false;
        Anl.LogObstacleHit(lastObstacleHit);
        onPlayerCrashed.Invoke();
        if (Game)
            Game.OnPlayerDied();
    }

    /// <summary>
    /// An obstacle straight below a jump (or over a slide, under standing height) counts once.
    /// </summary>
    void CountPassedObstacles()
    {
        if (!characterCollider || !(isJumping || isSliding))
            return;
        Bounds b = characterCollider.bounds;
        // A jump ray spans from the collider's bottom to the ground, and a slide ray spans the
        // height the slide removed; none while on the ground.
        float length = isJumping ? b.min.y - groundY : standBoundsHeight - b.size.y;
        if (length <= 0f)
            return;
        Vector3 origin = new Vector3(b.center.x, isJumping ? b.min.y : b.max.y, b.center.z);
        foreach (RaycastHit hit in Physics.RaycastAll(origin, isJumping ? Vector3.down : Vector3.up, length))
        {
            // During a slide only obstacles starting at or above the lowered collider's top count,
            // so ones that overlap it are skipped.
            if (!IsObstacle(hit.collider) || (isSliding && hit.collider.bounds.min.y < b.max.y))
                continue;
            // HashSet.Add returns false for a root already counted in this move.
            if (!passedObstacles.Add(ObstacleRoot(hit.collider)))
                continue;
            if (isJumping)
                onJumpOverObstacle.Invoke();
            else
                onSlideUnderObstacle.Invoke();
        }
    }

    /// <summary>
    /// The obstacle prefab under its track's obstacleParent, or the collider's own object.
    /// </summary>
    static GameObject ObstacleRoot(Collider aCollider)
    {
        Track track = aCollider.GetComponentInParent<Track>();
        Transform top = track ? track.obstacleParent : null;
        Transform t = aCollider.transform;
        // Climbs to the child directly under obstacleParent; without a track, the collider's own
        // object is used.
        while (top && t.parent && t.parent != top)
            t = t.parent;
        return top && t.parent == top ? t.gameObject : aCollider.gameObject;
    }

    Track CurrentTrack()
    {
        if (!trackGenerator || trackGenerator.layers.Length == 0 || trackGenerator.layers[0].activeTracks.Count == 0)
            return null;
        // Indexes the first layer, as GetTrackThatYouAreOn does.
        return trackGenerator.layers[0].activeTracks[GetTrackThatYouAreOn()];
    }

    #endregion
}
