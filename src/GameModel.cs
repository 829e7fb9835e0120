/*
 * Runs one play of a level: the intro, pausing, death and revive, winning and resetting. It does
 * this by turning the player controller, touch input, camera controller and track generator on and
 * off in a set order. StartIntro resets state, then chained coroutines wait for the intro camera
 * and the character's start animation before enabling control and raising
 * onPlayerFinishedStartSequence. SetupDeath freezes input and generation and reports to
 * GameController after a delay, with a coroutine as a backup, while Revive turns everything back
 * on and counts the revive. Level, character and saved data are shared through PersistentData and
 * SaveManager.Data.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Rendering;

public class GameModel : MonoBehaviour
{
	#region Fields

	public Animator animatorPlayerController;
	[SerializeField]
	private CameraIntro cameraIntro;

	[SerializeField]
	private CoinManager coinManager;

	public Animator theSamePieceOfShitCameraAnimator;
	[SerializeField]
	private Camera mainCamera;
	public GameObject uiCharCam;
	public float distanceToDeactivateObstaclesForRevive = 200f;
	
	public BossBehaviour bossBehaviour;

	public CameraController cameraController;

	public Controller controller;

	[SerializeField]
	private UnityEvent onFinishedDying;

	private LightAndFogPresets lightAndFog;

	public SoundReference musicMainMenu;
	public SoundReference musicPauseMenu;
	public SoundReference musicDeathMenu;
	public SoundReference musicGame;

	public UnityEvent onCoinPickup;
	public UnityEvent onTickSecond;
	public UnityEvent onCoinPickupWithMagnet;
	public UnityEvent onCoinPickupWithMultiplier;
	public UnityEvent onShieldPickup;
	public UnityEvent onCurrentGoalCompleted;
	public UnityEvent onCollectedNarrativeToken;
	public UnityEvent onTransformMovieFinished;
	public UnityEvent onBossTakenDamage;
	public UnityEvent onProgressChanged;
	public UnityEvent onChestPickup;
	public UnityEvent onObstacleBreakWithShield;
	public UnityEvent onJumpOverObstacle;
	public UnityEvent onSlideUnderObstacle;
	public UnityEvent onHitSideStumble;

	public PlayerScript player;

	public GameObject playerController;

	public PowerupController powerupController;

	public bool startBossDemise;

	public TrackGenerator trackGenerator;
	public int totalRevivesThisLevel;
	public int hardCurrencyRevives;
	public int adWatchRevives;
	public float missionTimerStart;
	public float missionTimeSeconds;

	private bool isDead;

	private bool hasTriggeredRevivePopup;


	public GameController gameController;

	[SerializeField]
	private UnityEvent onPlayerFinishedStartSequence;

	[SerializeField]
	private Transform playerPosition;

	[SerializeField]
	private ScoreUpdater scoreUpdater;

	[SerializeField]
	private Timer stopBossTimer;

	[SerializeField]
	private Ticker tickerSeconds;

	[SerializeField]
	private TouchController touchController;

	/// <summary>
	/// Clears the static once-only spawn flag so this scene can spawn again, finds the
	/// PowerupController on the player, and hands this object's jump and slide events to the
	/// Controller so it raises them directly.
	/// </summary>
	private void Awake()
	{
		TrackObjectSpawnerRandomChanceOnce.spawnedAlready = false;
		powerupController = player.GetComponent<PowerupController>();
		controller.onJumpOverObstacle = onJumpOverObstacle;
		controller.onSlideUnderObstacle = onSlideUnderObstacle;
	}

	#endregion


	#region Properties

	/// <summary>
	/// Swaps the current character with its paired one in both directions, e.g. Alya gives
	/// RenaRouge and RenaRouge gives Alya; any value not listed falls back to Ladybug.
	/// </summary>
	public MissionHandler.Characters AlterEgoOfCurrentCharacter
	{
		get
		{
			switch (PersistentData.currentCharacter)
			{
				case MissionHandler.Characters.Adrien:
					return MissionHandler.Characters.CatNoir;
				case MissionHandler.Characters.CatNoir:
					return MissionHandler.Characters.Adrien;
				case MissionHandler.Characters.Marinette:
					return MissionHandler.Characters.Ladybug;
				case MissionHandler.Characters.Ladybug:
					return MissionHandler.Characters.Marinette;
				case MissionHandler.Characters.Alya:
					return MissionHandler.Characters.RenaRouge;
				case MissionHandler.Characters.RenaRouge:
					return MissionHandler.Characters.Alya;
				case MissionHandler.Characters.Chloe:
					return MissionHandler.Characters.QueenBee;
				case MissionHandler.Characters.QueenBee:
					return MissionHandler.Characters.Chloe;
				case MissionHandler.Characters.Nino:
					return MissionHandler.Characters.Carapace;
				case MissionHandler.Characters.Carapace:
					return MissionHandler.Characters.Nino;
				default:
					return MissionHandler.Characters.Ladybug;
			}
		}
	}

	public Transform CameraHolder
	{
		get
		{
			return cameraController.transform;
		}
	}

	/// <summary>
	/// True only while the run is not over and the combined time scale is nonzero, so a run already
	/// frozen to scale 0 by CRSlowDownTime is not paused again on focus loss.
	/// </summary>
	public bool CanPauseFromLostFocus
	{
		get
		{
			return !controller.isGameOver && TimeManager.CompoundTimeScale() != 0f;
		}
	}

	public GameObject MainCamera
	{
		get
		{
			return mainCamera.gameObject;
		}
	}
	public GameObject Player
	{
		get
		{
			return playerPosition.gameObject;
		}
	}

	public ScoreUpdater ScoreUpdater
	{
		get
		{
			return scoreUpdater;
		}
	}

	/// <summary>
	/// Infinite levels never ask. Other levels ask only while the player is alive and has no saved
	/// stars for the level, e.g. 0 stars asks, while 1 or more does not.
	/// </summary>
	public bool ShouldConfirmQuit
	{
		get
		{
			if (PersistentData.CurrentLevel is InfiniteLevel)
				return false;

			int amountOfStarsBeforeWin = SaveManager.Data.GetStarsForLevel(PersistentData.CurrentLevel);
			return !isDead && amountOfStarsBeforeWin < 1;
		}
	}

	/// <summary>
	/// Returns false only when the last death used a custom respawn point with useTrackRespawnPoint
	/// off and the next track in layer 0 is sideways. An index past the end of activeTracks, or any
	/// other case, returns true.
	/// </summary>
	public bool ShouldDestroyObstacles
	{
		get
		{
			if (controller.lastDeathCustomRespawnPoint && !controller.lastDeathCustomRespawnPoint.useTrackRespawnPoint)
			{
				int trackThatYouAreOn = controller.GetTrackThatYouAreOn();
				int index = trackThatYouAreOn + 1;
				if (index < trackGenerator.layers[0].activeTracks.Count)
				{
					Track track = trackGenerator.layers[0].activeTracks[index];
					if (track.isSidewaysTrack)
					{
						return false;
					}
				}
			}
			return true;
		}
	}

	public int StarsAcquired
	{
		get
		{
			return PersistentData.CurrentLevel.StarsAcquired;
		}
	}

	#endregion


	#region Public Methods
	public void BeginObstacleCreation()
	{
		trackGenerator.BeginObstacleGeneration();
	}

	public void CacheReferences()
	{
		lightAndFog = FindObjectOfType<LightAndFogPresets>();
	}

	public void DestroyObstaclesAroundPlayer(float aRadius)
	{
		trackGenerator.DeactivateObstaclesAroundPlayer(aRadius);
	}

	/// <summary>
	/// Credits Ladybugs by the level's progressIncrement, then puts the increment back to 1 after
	/// the onCoinPickup listeners have run, so a raised increment counts for this one coin only.
	/// </summary>
	public void OnCoinPickup(Coin coin)
	{
		powerupController.OnCoinPickup(coin);
		SaveManager.Data.economy.Add(Currency.Ladybugs, PersistentData.CurrentLevel.progressIncrement);
		onCoinPickup.Invoke();

		PersistentData.CurrentLevel.progressIncrement = 1;
	}

	public void OnCataclysmPickup()
	{
		powerupController.PlayCataclysmFX();
	}

	/// <summary>
	/// Ends the run's side effects: powerups reset, the seconds ticker stops, the saved skill value
	/// drops, and the boss, if any, is told the run ended.
	/// </summary>
	public void OnPlayerDead()
	{
		powerupController.Reset();
		tickerSeconds.StopTicker();
		SaveManager.Data.DecreasePlayerSkill();
		if (bossBehaviour)
		{
			bossBehaviour.PlayerRunEndedHandler();
		}
	}

	public void OnSecondTick()
	{
		onTickSecond.Invoke();
	}

	public void OnStopBossTimerExpired()
	{
		startBossDemise = true;
	}

	public void PlaceBubbleUnderCurrentTrack(GameObject aBubble)
	{
		// Parents the bubble to the obstacle parent of the last track in layer 0's activeTracks;
		// with an empty list the index is -1 and the call throws.
		aBubble.transform.SetParent(trackGenerator.layers[0].activeTracks[trackGenerator.layers[0].activeTracks.Count - 1].obstacleParent.transform);
	}

	public void PlayDeathMusic()
	{
		AudioManager.Instance.PlayMusic(musicPauseMenu, true);
	}

	public void PlayGameMusic()
	{
		AudioManager.Instance.PlayMusic(musicGame, true);
	}

	public void PlayPauseMenuMusic()
	{
		AudioManager.Instance.PlayMusic(musicPauseMenu, true);
	}

	public void PlayWinMusic()
	{
	}

	/// <summary>
	/// Saves the current level so EndVipLevel can put it back, swaps in its vipMission, records
	/// "vip" as the last level type and makes the current character the selected one.
	/// </summary>
	public void SetVipLevel()
	{
		PersistentData.LevelBeforeVipMission = PersistentData.CurrentLevel;
		PersistentData.CurrentLevel = PersistentData.CurrentLevel.vipMission;
		SaveManager.Data.lastSelectedLevelType = "vip";
		PersistentData.selectedCharacter = PersistentData.currentCharacter;
	}

	public void EndVipLevel()
	{
		PersistentData.CurrentLevel = PersistentData.LevelBeforeVipMission;
	}

	public void RewardChest(ChestType chestType)
	{
		SaveManager.Data.chestData.AddChestOverflow(chestType);
	}

	/// <summary>
	/// Returns the run to its start state and leaves the camera controller and touch input disabled
	/// until the start sequence turns them on. Only with aRestartCamera does the camera holder jump
	/// to the fixed start position.
	/// </summary>
	public void ResetGame(bool aRestartCamera)
	{
		isDead = false;

		controller.Reset(trackGenerator);
		player.Reset();
		PersistentData.CurrentLevel.ResetMission();
		powerupController.Reset();

		cameraController.Reset();
		cameraIntro.ResetIntroCam();
		this.cameraController.enabled = false;
		this.touchController.enabled = false;
		trackGenerator.Reset();
		trackGenerator.enabled = true;

		if (aRestartCamera)
		{
			CameraHolder.position = new Vector3(1.35f, 4f, -15f);
		}


		if (bossBehaviour != null)
		{
			bossBehaviour.Reset();
		}
		coinManager.isScalingCoins = false;
		coinManager.coinScaleDirection = 0;

		// realtimeSinceStartup ignores time scale, so paused and slowed time still counts toward
		// mission time.
		missionTimerStart = Time.realtimeSinceStartup;
		SingletonMono<GameController>.Instance.RefreshUi();
	}

	/// <summary>
	/// Stops the slowdown by the same name it was started with, which StopCoroutine with a string
	/// needs, and restores full speed. With tutorial info, touch input follows
	/// enableControllerAfter; in every case the controller's pending tutorial is cleared.
	/// </summary>
	public void RestartTime(TutorialInfo tutorialInfo)
	{
		base.StopCoroutine("CRSlowDownTime");
		TimeManager.CustomTimeScale = 1f;
		if (tutorialInfo != null)
		{
			if (tutorialInfo.enableControllerAfter)
			{
				controller.touchController.enabled = true;
			}
			else
			{
				controller.touchController.enabled = false;
			}
		}
		controller.tutorialInfo = null;
	}

	/// <summary>
	/// Counts the revive and restarts the run with the seconds ticker at 1 s and the boss told with
	/// true. Turning the camera controller off and on again re-runs its enable cycle, and the
	/// second pair comes just before DoCut, the same steps as the normal start sequence.
	/// </summary>
	public void Revive()
	{
		totalRevivesThisLevel = totalRevivesThisLevel + 1;
		isDead = false;
		powerupController.Reset();
		trackGenerator.enabled = true;
		touchController.enabled = true;
		controller.DoPlayerRun();
		cameraController.enabled = false;
		cameraController.enabled = true;
		controller.Revive();
		tickerSeconds.StartTicker(1f, null);
		if (bossBehaviour)
		{
			bossBehaviour.PlayerRunStartedHandler(true);
		}
		onPlayerFinishedStartSequence.Invoke();
		controller.enabled = true;
		cameraController.enabled = false;
		cameraController.enabled = true;
		cameraController.DoCut();
		touchController.enabled = true;
	}

	/// <summary>
	/// Scene lights and the UI character camera are set opposite: true turns the main and secondary
	/// lights on and the UI camera off. Without an earlier CacheReferences call, lightAndFog is
	/// null and only the UI camera changes.
	/// </summary>
	public void SetActiveSceneLights(bool aValue)
	{
		if (uiCharCam != null)
		{
			uiCharCam.SetActive(!aValue);
		}
		if (lightAndFog)
		{
			if (lightAndFog.mainLight)
			{
				lightAndFog.mainLight.gameObject.SetActive(aValue);
			}
			if (lightAndFog.secondaryLight)
			{
				lightAndFog.secondaryLight.gameObject.SetActive(aValue);
			}
		}
	}

	/// <summary>
	/// The controller runs only at speed 1; any other value, 0 included, disables it but still
	/// stores the speed.
	/// </summary>
	public void SetGameSpeed(int aSpeed)
	{
		controller.enabled = aSpeed == 1;
		controller.CurrentLevelSpeed = aSpeed;
	}

	/// <summary>
	/// Pausing locks controls and stops track generation, touch input and the seconds ticker;
	/// unpausing restarts the ticker at a 1 s interval.
	/// </summary>
	public void SetPlayerPaused(bool isPaused)
	{
		controller.LockControls(isPaused);
		trackGenerator.enabled = !isPaused;
		touchController.enabled = !isPaused;
		if (isPaused)
		{
			tickerSeconds.StopTicker();
		}
		else
		{
			tickerSeconds.StartTicker(1f, null);
		}
	}

	public void SetupDeath()
	{
		// Set before the death wait starts, so ShouldConfirmQuit stops asking as soon as death
		// begins.
		isDead = true;
		BeginDeathWait();
	}

	public void ShowPlayerWin()
	{
		// Raises the saved skill value, the counterpart of the drop in OnPlayerDead, then ends the
		// run with a slowdown and resets powerups.
		SaveManager.Data.IncreasePlayerSkill();
		player.HandleMissionComplete();
		PlayWinMusic();
		controller.SlowDownAndStop();
		if (bossBehaviour)
		{
			bossBehaviour.PlayerRunEndedHandler();
		}
		powerupController.Reset();
	}

	public void SlowDownTime()
	{
		base.StartCoroutine("CRSlowDownTime");
	}


	/// <summary>
	/// Order matters here. The intro camera starts first, then ResetGame(false) resets state
	/// without moving the camera holder. The escape waits for the intro length plus 0.4 s, e.g. a 3
	/// s intro lets the player start at 3.4 s.
	/// </summary>
	public void StartIntro()
	{
		cameraIntro.PlayIntroCamera();
		ResetGame(false);
		Anl.LogMissionStartedEvent(PersistentData.CurrentLevel);

		
		controller.PlayIdle();

		StartCoroutine(StartPlayerEscape(cameraIntro.GetIntroDuration() + 0.4f));
		

		if (bossBehaviour != null)
		{
			bossBehaviour.StartIntroAnimations();
		}
	}


	public void StopGameAndListenForSpecificSwipe(TutorialInfo tutorialInfo)
	{
		// Time winds down to zero, but touch input is enabled so the swipe in tutorialInfo can
		// still be made; RestartTime undoes both.
		base.StartCoroutine("CRSlowDownTime");
		controller.touchController.enabled = true;
		controller.tutorialInfo = tutorialInfo;
	}

	#endregion


	#region Coroutines

	/// <summary>
	/// Not a coroutine; it freezes input and track generation, then
	/// schedules the revive popup.
	/// </summary>
	private void BeginDeathWait()
	{
		hasTriggeredRevivePopup = false;
		this.controller.enabled = false;
		this.touchController.enabled = false;
		this.trackGenerator.enabled = false;
		base.Invoke("InvokedDeath", 2.5f);
		StartCoroutine("FailsafeForInvoke");
		controller.DoDeath();
		cameraController.enabled = false;
	}

	private void InvokedDeath()
	{
		// The flag is set after notifying GameController; FailsafeForInvoke checks it to avoid a
		// second call.
		gameController.OnPlayerFinishedDying();
		hasTriggeredRevivePopup = true;
	}

	/// <summary>
	/// Backup for the Invoke in BeginDeathWait: fires OnPlayerFinishedDying at 3 s if InvokedDeath
	/// has not set the flag by then (it is scheduled for 2.5 s).
	/// </summary>
	private IEnumerator FailsafeForInvoke()
	{
		yield return new WaitForSeconds(3f);
		if (!hasTriggeredRevivePopup)
		{
			Debug.Log("YOU SHOULD NEVER SEE THIS TEXT!");
			gameController.OnPlayerFinishedDying();
		}
	}

	private IEnumerator CRSlowDownTime()
	{
		while (TimeManager.CustomTimeScale > 0.0001f)
		{
			// Each step removes a quarter-ish of the current scale (divides by 4.2), so it decays
			// geometrically: 1 → 0.762 → 0.580 → 0.442... It never reaches zero by subtraction
			// alone; the loop ends once the scale is below 0.0001, and the final assignment pins
			// it at exactly 0.
			TimeManager.CustomTimeScale = TimeManager.CustomTimeScale - TimeManager.CustomTimeScale / 4.2f;
			yield return new WaitForSecondsRealtime(0.08f);
		}
		TimeManager.CustomTimeScale = 0;
	}

	private IEnumerator CRWaitForStartAnimationToFinishAndStartRunAnim()
	{
		// Waits one frame after the start-animation delay, then hands control from
		// theSamePieceOfShitCameraAnimator to the camera controller and input, with the same
		// toggle-and-cut steps as Revive.
		yield return null;
		theSamePieceOfShitCameraAnimator.enabled = false;
		controller.enabled = true;
		cameraController.enabled = false;
		cameraController.enabled = true;
		cameraController.DoCut();
		touchController.enabled = true;
		onPlayerFinishedStartSequence.Invoke();
	}

	private void SetAnimatorState(Animator aAnimator, string aState)
	{
		// -1 and negative infinity are the values Animator.Play uses when layer and time are left
		// out.
		int layerIndex = -1;
		float normalizedTime = Mathf.NegativeInfinity;
		aAnimator.Play(aState, layerIndex, normalizedTime);
	}

	private IEnumerator StartPlayerEscape(float delay)
	{
		yield return new WaitForSeconds(delay);
		// The seconds ticker and boss start after the delay, so time spent in the intro does not
		// tick.
		tickerSeconds.StartTicker(1f, null);
		if (bossBehaviour)
		{
			bossBehaviour.PlayerRunStartedHandler(false);
		}
		controller.DoPlayRunStartAnimation();

		// Waits for the character-specific start animation delay before cutting the camera to its
		// run position.
		yield return new WaitForSeconds(controller.GetCharacterStartAnimationDelay());
		cameraController.enabled = false;
		cameraController.enabled = true;
		cameraController.DoCut();

		StartCoroutine(CRWaitForStartAnimationToFinishAndStartRunAnim());
	}

	#endregion
}
