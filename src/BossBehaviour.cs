/*
 * Drives a boss that runs ahead of the player at a set distance, hops between three lanes and
 * throws projectiles at the player. Awake loads per-stage tuning and the camera mode, then starts
 * a loop: ChangeLaneCoroutine waits and tweens the model to a new lane, SpawnObstacle waits and
 * throws one projectile (sometimes two), and ChangeLane starts the wait again. The
 * canSpawnObstacles, missionIsComplete and isRunningFromThePlayer flags gate that loop; run start
 * and end handlers, flying and collisions set them. CollideWith ends the fight, either killing the
 * boss so it turns to face the player, or flying it up between stages.
 */
using UnityEngine;

using System.Collections.Generic;

using DG.Tweening;

using System.Collections;


public class BossBehaviour : MonoBehaviour {

	public const float deactivateAfterBossDistance = 150;
	protected bool isRunningFromThePlayer = true;
	/// <summary>
	/// Lane offset in local X: currentLane -1, 0 and 1 map to x of -13, 0 and 13.
	/// </summary>
	protected float laneWidth = 13f;

	protected BossMission bossMission;
	public Animator animator;
	public string[] attackAnimations;

	protected CameraController camController;

	public Controller controller;

	protected Vector3 bossPosition;


	[Header("Stage dependent variables")]
	private float distanceFromThePlayer = 110;
	public float distanceFromThePlayerStage1 = 110;
	public float distanceFromThePlayerStage3 = 110;
	public float projectileSpeedStage1 = 100;
	public float projectileSpeedStage3 = -150;

	public float introAnimationDelay = 0.7f;

	protected bool canSpawnObstacles;
	/// <summary>
	/// Ranges from -1 to 1; currentLane+1 (0 to 2) indexes obstacleGroundLocation.
	/// </summary>
	protected int currentLane;
	protected int newDirection;
	protected GameObject newObstacle;


	public Transform heightOscilator;

	public GameObject impactParticles;

	public float laneChangeDuration = 0.3f;
	public LeanTweenType laneChangeEase;
	protected bool missionIsComplete;
	public float maximumWaitForLaneChange = 1;


	public float minimumWaitForLaneChange = 1;
	public GameObject modelHolder;
	[Header("SideKickOptions")]
	public bool enableSideKick = true;


	[SerializeField] private LeanTweenType flyUpEase;
	[SerializeField] private LeanTweenType flyDownEase;

	public float bossMovieDelayAfterDeath = 3.5f;



	public Transform[] obstacleGroundLocation;
	public Transform obstacleSpawnPosition;
	[Space(10f)]
	[Header("Projectile Settings")] 
	public GameObject[] obstaclesSpawnedFirstFight;
	public GameObject[] obstaclesSpawnedFinalFight;
	public OscilateY oscilateY;
	public Transform playerTransform;
	protected int projectileLane;
	protected Quaternion projectileRotation;
	public GameObject shadow;
	public float spawnObstaclesDelay = 0.25f;
	public float timeBetweenShots = 1;
	public float speed = 90;
	public float moveProjectileToStartingSpotDuration = 0.5f;
	public float obstacleScaleUpDuration = 0.8f;
	public float obstacleScaleUpDelay;
	public float secondObstacleSpawnChance = 0.6f;
	public float secondObstacleSpawn_minDelay = 0.25f;
	public float secondObstacleSpawn_maxDelay = 1f;
	public float sidekickIntroDelayInFinalFight = 10;

	public float bossAttackDelayAfterStart = 0.5f;

	[SerializeField] private BossParameters [] bossParameters;

	[Header("Lighting")] 
	public Vector3 lightDirection_ReverseCamera;
	public Vector3 lightDirection_Normal;

	public float offSetOnDeath = 180;
	
	[Header("other")]
	public float moveBossOnVisibleLaneOnDeathDuration = 0.76f;

	[Header("Sounds")] 
	public SoundReference initialBubblesSound;
	
	private LightAndFogPresets lights;
	private Quaternion lightDir;

	private SidekickBehaviour sidekick;


	private bool firstObstacleHasSpawned;
	/// <summary>
	/// Slot 0 holds the first projectile's lane and slot 1 the second's, each 0 to 2, with -1
	/// meaning no projectile; the array is handed to the sidekick.
	/// </summary>
	private int[] lanesWithProjectile;
	[Header("Fly between stages")] [SerializeField]
	private float flyDuration = 1f;

	/// <summary>
	/// Reverse-camera levels use the first-fight set and other levels the final-fight set. The
	/// first two throws take indices 0 and 1, so each set needs at least two prefabs.
	/// </summary>
	private GameObject[] obstaclesSpawned {
		get {
			if (PersistentData.CurrentLevel.reverseCamera) {
				return obstaclesSpawnedFirstFight;
			}
			else {
				return obstaclesSpawnedFinalFight;
			}
		}
	}

	public bool moveBossOnDeath = true;
	public bool decreaseDistanceFromPlayerAfterDeath = true;


	[Space(10f)]
	public GameObject[] introParticles;
	private float projectileSpeed;
	private int totalObstaclesSpawned;

	private bool flyUpDone;

	public bool FlyUpDone => flyUpDone;
	

	[Header("Hit FX")]
	public Transform hitFX_Position;
	public GameObject hitFX;
	
	
	
	/// <summary>
	/// Stage parameters load before the lane loop starts, so its first wait and the enableSideKick
	/// check use stage values. The lights, camera and controller lookups must come before
	/// CompleteStage1, which uses all three.
	/// </summary>
	protected void Awake() {
		
		this.bossMission = (BossMission) PersistentData.CurrentLevel;
		SetBossStageParameters((int)bossMission.stageType);

		this.bossPosition = transform.position;
		this.StartCoroutine(ChangeLaneCoroutine());
		this.lights = FindObjectOfType<LightAndFogPresets>();

		this.camController = FindObjectOfType<CameraController>();

		SingletonMono<GameController>.Instance.OnBossAwaken(this);

		modelHolder.transform.localRotation = Quaternion.Euler(0,180,0);
		// Stage 3 distance is the default. Reverse-camera levels switch to the stage 1 distance
		// below, and other levels keep stage 3 through CompleteStage1. Boss z is player z plus
		// this distance, e.g. 0 + 110 = 110.
		this.distanceFromThePlayer = this.distanceFromThePlayerStage3;
		this.bossPosition.z = this.playerTransform.position.z + this.distanceFromThePlayer;

		this.projectileSpeed = this.projectileSpeedStage1;
		this.projectileRotation.eulerAngles = new Vector3(0, 180, 0);

		this.sidekick = FindObjectOfType<SidekickBehaviour>();

		if (!enableSideKick) {
			Destroy(sidekick.gameObject);
			sidekick = null;
		}

	
		// -1 marks an empty slot.
		this.lanesWithProjectile = new int[2];
		this.lanesWithProjectile[0] = -1;
		this.lanesWithProjectile[1] = -1;

		this.controller = FindObjectOfType<Controller>();


		if (PersistentData.CurrentLevel.reverseCamera) {
			this.controller.SetCameraDirection(true);
			this.camController.SetCamera(true);

			this.distanceFromThePlayer = this.distanceFromThePlayerStage1;
		}
		else {
			this.camController.SetCamera(false);
			CompleteStage1();
		}


	}
	
	/// <summary>
	/// Copies tuning from bossParameters at the stage type's integer value, so the array needs one
	/// entry for each stage value used.
	/// </summary>
	void SetBossStageParameters(int stageInd) {

		 
		this.spawnObstaclesDelay = bossParameters[stageInd].spawnObstaclesDelay;
		timeBetweenShots = bossParameters[stageInd].timeBetweenShots;
		this.speed = bossParameters[stageInd].speed;
		this.moveProjectileToStartingSpotDuration = bossParameters[stageInd].moveProjectileToStartingSpotDuration;

		obstacleScaleUpDuration = bossParameters[stageInd].obstacleScaleUpDuration;
		obstacleScaleUpDelay = bossParameters[stageInd].obstacleScaleUpDelay;

		secondObstacleSpawnChance = bossParameters[stageInd].secondObstacleSpawnChance;
		secondObstacleSpawn_minDelay = bossParameters[stageInd].secondObstacleSpawn_minDelay;
		secondObstacleSpawn_maxDelay = bossParameters[stageInd].secondObstacleSpawn_maxDelay;


		this.enableSideKick = bossParameters[stageInd].enableSideKick;


	}

	/// <summary>
	/// Returns the model to its holder's origin, lets Update follow the player again, stops the
	/// vertical bob and aims the main light for the level's camera mode.
	/// </summary>
	public virtual void Reset() {
		print("reset");
		modelHolder.transform.localPosition = Vector3.zero;
		isRunningFromThePlayer = true;
		this.oscilateY.canOscilate = false;
		this.heightOscilator.localPosition = Vector3.zero;

		this.flyUpDone = false;

		
		if (PersistentData.CurrentLevel.reverseCamera) {
			this.lightDir.eulerAngles = this.lightDirection_ReverseCamera;
			this.lights.mainLight.transform.rotation = this.lightDir;
		}
		else {
			this.lightDir.eulerAngles = this.lightDirection_Normal;
			this.lights.mainLight.transform.rotation = this.lightDir;
		}
	}

	public void StartIntroAnimations()
	{
		this.StartCoroutine(PlayIntroAnimationsDelayed());
	}

	/// <summary>
	/// One step of the lane loop. After timeBetweenShots it picks a random step of +1 or -1 and
	/// reflects it at the edges: from lane 1, a +1 would give 2, so it becomes -1 and the boss
	/// moves to lane 0. While spawning is off, it only queues itself again, polling until the flag
	/// is set; a complete mission ends the loop.
	/// </summary>
	protected IEnumerator ChangeLaneCoroutine() {
		yield return new WaitForGameplaySeconds(timeBetweenShots);

		if (missionIsComplete) yield break;
		if (PersistentData.CurrentLevel.isComplete) {
			this.canSpawnObstacles = false;
		}

		if (this.canSpawnObstacles)
		{
			this.newDirection = Random.Range(0, 2);
			if (this.newDirection == 1) {
				this.newDirection = 1;
			}
			else this.newDirection = -1;
			if (this.currentLane + this.newDirection > 1 || this.currentLane + this.newDirection < -1)
				this.newDirection *= -1;
			
			this.currentLane += this.newDirection;

			// The projectile spawns only after the lane tween finishes, so it leaves from the
			// boss's new lane.
			LeanTween.moveLocalX(modelHolder, currentLane*laneWidth, laneChangeDuration).setEase(laneChangeEase).setOnComplete(SpawnObstacle);
        }
		else {
			StartCoroutine(ChangeLaneCoroutine());
		}
	}

	/// <summary>
	/// Waits bossAttackDelayAfterStart before attacks begin; subclasses hook in through
	/// EnableBossAttack.
	/// </summary>
	protected IEnumerator CREnableBossAttack() {
		yield return new WaitForGameplaySeconds(this.bossAttackDelayAfterStart);

		this.canSpawnObstacles = true;
		EnableBossAttack();
		if (this.controller.cameraDirection == -1) {
			camController.EnableOscilateRotation(1, 3, 0);
		}
	}

	/// <summary>
	/// Empty hook called when attacks start; subclasses override it.
	/// </summary>
	virtual protected void EnableBossAttack() {
	}

	/// <summary>
	/// Slides the model to x 13 when trackIndex is 0 or 1, otherwise to x 0, and tweens
	/// distanceFromThePlayer toward 25. Update applies that distance only while
	/// isRunningFromThePlayer is true.
	/// </summary>
	virtual protected void StartBossDeath() {
		
		float moveToX = 0;

		if (controller.trackIndex == 0 || controller.trackIndex == 1) {
			moveToX = laneWidth;
		}
		else {
			moveToX = 0;
		}
		
		if (moveBossOnDeath) {
			LeanTween.moveLocalX(modelHolder, moveToX, moveBossOnVisibleLaneOnDeathDuration);
		}

		LeanTween.value(this.gameObject, ChangeDistanceFromPlayer, this.distanceFromThePlayer, 25, moveBossOnVisibleLaneOnDeathDuration);

	}

	/// <summary>
	/// Runs StartBossDeath after PlayDeathAnimation has cancelled the root's tweens, so the
	/// distance tween started there survives.
	/// </summary>
	protected IEnumerator CRBossDeathDelayed(float delay) {
		yield return new WaitForGameplaySeconds(delay);
		this.StartBossDeath();
	}

	/// <summary>
	/// Pre-creates ten instances of each prefab in the current fight's set.
	/// </summary>
	public void CacheObstacles() {
		foreach (GameObject obj in this.obstaclesSpawned) {
			SingletonMono<MainObjRecycler>.Instance.objectRecycler.SetPrefabAndPreinstCount(obj, 10);
		}
	}

	/// <summary>
	/// Hits from colliders whose parent has a PickUpAble are ignored. Any other hit, or a null
	/// collider, marks the mission complete, which stops the lane loop and spawning. A boss that
	/// can die plays its death, and with decreaseDistanceFromPlayerAfterDeath it stops following
	/// the player and turns to face them; otherwise the boss flies up.
	/// </summary>
	virtual public void CollideWith(Collider other) {

		if (other) {

			PickUpAble pickUp = other.transform.parent.GetComponent<PickUpAble>();
			if (pickUp) {
				return;
			}
		}


		this.missionIsComplete = true;


		if (bossMission.bossCanDie) {
			if (decreaseDistanceFromPlayerAfterDeath) { 
				this.isRunningFromThePlayer = false;
			}

			
			this.PlayDeathAnimation();
			this.impactParticles.SetActive(true);
			this.StartCoroutine(CRBossDeathDelayed(0.075f));
		}
		else {
			FlyUp();
		}

		this.oscilateY.canOscilate = false;
		
		SingletonMono<GameController>.Instance.OnBossDied(this);
		this.camController.DisableOscilateRotation(1);
	}

	/// <summary>
	/// Cancelling on the root also drops the fly and distance value tweens. The bob pivot then
	/// lowers to 0 over 0.4 s, and the Death cross-fade starts 0.25 s later.
	/// </summary>
	protected void PlayDeathAnimation() {
		// stop oscilation first 
		LeanTween.cancel(gameObject);
		LeanTween.moveLocalY(heightOscilator.gameObject, 0, 0.4f);
		Timer.CreateAndStartTimer(0.25f, () => {
			this.animator.CrossFade("Death", 0.15f);
		});
		
		
}

	public void PlayerRunEndedHandler() {
		canSpawnObstacles = false;
		if (sidekick) {
			this.sidekick.StopRunning();
		}
	}

	/// <summary>
	/// A revive passes false to the sidekick's StartRunning, and a fresh start passes true.
	/// </summary>
	public void PlayerRunStartedHandler(bool isRevive) {
		StartCoroutine(CREnableBossAttack());
		this.oscilateY.canOscilate = true;
		
		if (sidekick) {
			this.sidekick.StartRunning(!isRevive);
		}

	}

	protected IEnumerator PlayIntroAnimationsDelayed()
	{
		yield return new WaitForGameplaySeconds(this.introAnimationDelay);

		this.animator.Play("IntroAnimation");
		for (int i = 0; i < this.introParticles.Length; i++) {
			this.introParticles[i].SetActive(true);
		}

		if (initialBubblesSound != null) {
			SingletonMonoPrefab<AudioManager>.Instance.PlaySound3D(this.initialBubblesSound, this.transform.position);
		}
	}

	public virtual void ChangeLane(){
		StartCoroutine(ChangeLaneCoroutine());
	}

	virtual public void SpawnObstacle() {
		
		StartCoroutine(SpawnObstacleCoroutine());
		
	}

	/// <summary>
	/// Clears both lane slots, then stops if the boss no longer runs or the mission is over, which
	/// ends the lane loop. The first two throws use prefabs 0 and 1, and later throws use a random
	/// prefab. The projectile moves from the spawn point to the ground marker of the current lane
	/// while scaling up from zero.
	/// </summary>
	protected IEnumerator SpawnObstacleCoroutine() {


		yield return new WaitForGameplaySeconds(this.spawnObstaclesDelay);

		this.lanesWithProjectile[0] = -1;
		this.lanesWithProjectile[1] = -1;
		
		if (!isRunningFromThePlayer || this.missionIsComplete) {
			yield break;
		}
		int randomAttackAnimation = Random.Range(0, attackAnimations.Length);
		
		this.animator.CrossFade(attackAnimations[randomAttackAnimation], 0.1F);

		if (totalObstaclesSpawned == 0) {
			this.firstObstacleHasSpawned = true;
			newObstacle = MainObjRecycler.InstantiateObj(this.obstaclesSpawned[0], obstacleSpawnPosition.position, projectileRotation);
			this.totalObstaclesSpawned++;
		}
		else if (totalObstaclesSpawned == 1) {
			

			newObstacle = MainObjRecycler.InstantiateObj(this.obstaclesSpawned[1], obstacleSpawnPosition.position, projectileRotation);
			this.totalObstaclesSpawned++;
		}
		else {
			newObstacle = MainObjRecycler.InstantiateObj(this.obstaclesSpawned[Random.Range(0, this.obstaclesSpawned.Length)], obstacleSpawnPosition.position, projectileRotation);
			this.totalObstaclesSpawned++;
		}

		newObstacle.GetComponent<BossProjectileBehaviour>().Reset(this, projectileSpeed);

		this.projectileLane = currentLane+1;
		lanesWithProjectile[0] = this.projectileLane;

		LeanTween.move(newObstacle, this.obstacleGroundLocation[projectileLane].position, this.moveProjectileToStartingSpotDuration);

		newObstacle.transform.localScale = Vector3.zero;
		newObstacle.GetComponent<BossProjectileBehaviour>().ProjectileSound();
		LeanTween.scale(newObstacle, Vector3.one, this.obstacleScaleUpDuration).setDelay(this.obstacleScaleUpDelay);
		
		// The count was just incremented, so a second projectile can come from the third throw on,
		// with probability secondObstacleSpawnChance; otherwise the loop continues at once.
		if (totalObstaclesSpawned >2 && Random.Range(0f, 1f) < this.secondObstacleSpawnChance) {
			StartCoroutine(SpawnSecondObstacle());

		}
		else {
			ChangeLane();
		}
	}

	/// <summary>
	/// Rerolls until the lane differs from the first projectile's lane, so the two throws never
	/// share a lane. The sidekick gets both lanes before the random delay. After the delay the same
	/// running and mission checks apply, and ChangeLane runs only when this projectile's move tween
	/// completes.
	/// </summary>
	protected IEnumerator SpawnSecondObstacle() {

		this.projectileLane = Random.Range(0, 3);


		while (this.projectileLane == this.currentLane+1) {
			this.projectileLane = Random.Range(0, 3);
		}
		
		lanesWithProjectile[1] = projectileLane;
		if (sidekick) {
			this.sidekick.ChangeLane(lanesWithProjectile, obstacleScaleUpDuration + obstacleScaleUpDelay);
		}
		yield return new WaitForGameplaySeconds(Random.Range(this.secondObstacleSpawn_minDelay, this.secondObstacleSpawn_maxDelay));

		
		if (!isRunningFromThePlayer || this.missionIsComplete) {
			yield break;
		}
		
		newObstacle = MainObjRecycler.InstantiateObj(this.obstaclesSpawned[Random.Range(0, this.obstaclesSpawned.Length)], obstacleSpawnPosition.position, projectileRotation);
		newObstacle.GetComponent<BossProjectileBehaviour>().Reset(this, projectileSpeed);
		newObstacle.GetComponent<BossProjectileBehaviour>().ProjectileSound();
		this.totalObstaclesSpawned++;

		LeanTween.move(newObstacle, this.obstacleGroundLocation[projectileLane].position, 0.5f).setOnComplete(ChangeLane);
		newObstacle.transform.localScale = Vector3.zero;

		LeanTween.scale(newObstacle, Vector3.one, this.obstacleScaleUpDuration).setDelay(this.obstacleScaleUpDelay);


	}

	/// <summary>
	/// While running, only z tracks the player: x keeps its Awake value, and y comes from the fly
	/// tweens through bossPosition. Otherwise the model turns toward the player by at most speed *
	/// deltaTime radians per frame, then spins offSetOnDeath degrees about up, e.g. 180 to turn it
	/// around.
	/// </summary>
	protected void Update() {

		if (isRunningFromThePlayer) {
			this.bossPosition.z = this.playerTransform.position.z + distanceFromThePlayer;
			this.transform.position = this.bossPosition;
		}
		else {
			modelHolder.transform.LookAt(this.playerTransform);

			var targetDir = this.playerTransform.position - modelHolder.transform.position;

			float step = this.speed * Time.deltaTime;
			Vector3 newDir = Vector3.RotateTowards(modelHolder.transform.forward, targetDir, step, 0.0F);
			modelHolder.transform.rotation = Quaternion.LookRotation(newDir);
			modelHolder.transform.Rotate(Vector3.up, this.offSetOnDeath);
		}

		// Checked every frame, so the sidekick call repeats once progress reaches 99%.
		if (PersistentData.CurrentLevel.CurrentProgressNormalized >= 0.99f) {
			if (sidekick) {
				sidekick.MoveSidekickForLevelComplete();
			}
		}
	}

	public void EnableBossAttacks(bool value) {
		this.canSpawnObstacles = value;
	}

	/// <summary>
	/// Stops spawning and tweens boss height from 0 to 60 over flyDuration; meanwhile the lane loop
	/// keeps polling.
	/// </summary>
	public void FlyUp() {

		
		this.flyUpDone = true;

		this.canSpawnObstacles = false;
		
		LeanTween.value(this.gameObject, ValueToY, 0, 60, flyDuration).setEase(flyUpEase);
	}

	/// <summary>
	/// Reverses FlyUp and re-enables spawning only when the descent ends.
	/// </summary>
	public void FlyDown() {
		
		if (sidekick) {
			sidekick.MoveSidekickToFront();
		}

		LeanTween.value(this.gameObject, ValueToY, 60, 0, flyDuration)
			.setEase(flyDownEase).setOnComplete(FlyDownCompleted);
	}

	void FlyDownCompleted() {
		this.canSpawnObstacles = true;
	}

	void ValueToY(float val) {
		this.bossPosition.y = val;
	}

	void ChangeDistanceFromPlayer(float val) {
		this.distanceFromThePlayer = val;
	}

	/// <summary>
	/// Switches to the normal camera and stage 3 settings. The model faces forward instead of
	/// turned 180°, projectiles use projectileSpeedStage3 (default -150) with no rotation, and the
	/// light takes the normal direction.
	/// </summary>
	public void CompleteStage1() {
		controller.SetCameraDirection(false);
		
		this.camController.DisableOscilateRotationNow();
		
		modelHolder.transform.localRotation = Quaternion.Euler(0, 0, 0);
		this.distanceFromThePlayer = this.distanceFromThePlayerStage3;
		this.projectileSpeed = this.projectileSpeedStage3;
		this.projectileRotation = Quaternion.identity;
		this.flyUpDone = false;
		
		lightDir.eulerAngles = this.lightDirection_Normal;
		this.lights.mainLight.transform.rotation = this.lightDir;
	}

	/// <summary>
	/// Ignored once the player is dead. The effect is parented to hitFX_Position at local zero and
	/// destroyed after 3 s.
	/// </summary>
	public void TakeDamage() {
		
		if (!this.controller.IsPlayerAlive()) {
			return;
		}

		this.animator.CrossFade("Hit", 0.07f);

		if (this.hitFX != null && this.hitFX_Position != null) {
			var hitEffect = Instantiate(hitFX, hitFX_Position);
			hitEffect.transform.localPosition = Vector3.zero;
			Destroy(hitEffect, 3f);
		}
		else {
			Debug.Log("Missing hitFX or hitFX_position on BossBehaviour!");
		}
		
		SingletonMono<GameController>.Instance.OnBossTakenHit();
	}
	
	/// <summary>
	/// Adds deltaTime scaled by TimeManager.CompoundTimeScale each frame until the total reaches
	/// time. At scale 0.5 and 60 fps, a time of 1 takes about 120 frames, and a scale of zero holds
	/// it indefinitely.
	/// </summary>
	public static IEnumerator WaitForGameplaySeconds(float time) {
		float progress = 0f;
		while (progress < time) {
			progress += TimeManager.CompoundTimeScale() * Time.deltaTime;
			yield return null;
		}
	}
}
