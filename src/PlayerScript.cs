/*
 * Player rig that holds the current character object, its animator and character info, plus the
 * camera animator on this object. SetPlayerController swaps in a character, and Reset reactivates
 * it, moves the rig back and replays the camera's zeroPos state. CreateCoinPickupSound limits how
 * often coin sounds play and raises their pitch along coin curves. When OperationalManager reports
 * debug and showCollisionData is on, OnGUI draws red and green boxes for three flags and the hit
 * location fields.
 */
using UnityEngine;

public class PlayerScript : MonoBehaviour 
{
	public Controller playerController;
	[HideInInspector] public Animator playerControllerAnimator;
	private GameObject playerControllerObject;
	private Animator cameraAnimator;

	private CharacterInformation charInfo;
	
	/// <summary>
	/// -1 means no hit. OnGUI expects x values 0 to 2, y values 3 to 5 and z values 6 to 8; any
	/// other value lights that whole group green.
	/// </summary>
	internal int xHitLoc = -1;
	internal int yHitLoc = -1;
	internal int zHitLoc = -1;
		
	[Header("Debug")]
	public bool showCollisionData;
	internal bool flag1Dbg = false;
	internal bool flag2Dbg = false;
	internal bool flag3Dbg = false;
	internal int lanedbg = 0;
	/// <summary>
	/// Solid 50x50 red and green textures, filled in Awake and drawn as indicators in OnGUI.
	/// </summary>
	private Texture2D texRed;
	private Texture2D texGreen;
	[SerializeField] public GameObject characterTransformationParticles;
	[SerializeField] public float characterTransformationDelay;
	[SerializeField] private float coinPitchIncrement = 0.1f;
	[SerializeField] private float currentCoinPitch = 1f;

	[SerializeField] private float minTimeBetweenCoinSounds = 0.01f;
	public CharacterInformation CharInfo
	{
		get
		{
			return charInfo;
		}
	}

	private float lastCoinSoundTime = 0;
	public void CreateCoinPickupSound(Coin coin)
	{
		// A sound that comes sooner than minTimeBetweenCoinSounds after the last one is dropped
		// entirely, and the pitch does not advance. With 0.01, a coin at 5.005 after one at 5.000
		// makes no sound.
		if (lastCoinSoundTime + minTimeBetweenCoinSounds > Time.time) {
			return;
		}

		lastCoinSoundTime = Time.time;

		// A coin outside a curve always plays at pitch 1. Inside a curve, each played coin raises
		// the next coin's pitch by coinPitchIncrement (1.0, 1.1, 1.2 and so on) until the coin
		// marked last sets it back to 1.
		if (!coin.isInCurve) {
			currentCoinPitch = 1f;
		}

		SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D (coin.clipPickup, currentCoinPitch);

		if (coin.isInCurve) {
			currentCoinPitch += coinPitchIncrement;

			if (coin.isLast) {
				currentCoinPitch = 1f;
			}
		}
	}

	public void HandleMissionComplete()
	{
		playerControllerAnimator.SetBool ("GameFinished", true);
	}
	
	/// <summary>
	/// SetPlayerController must run first, because playerControllerObject is only assigned there.
	/// cameraAnimator comes from Awake.
	/// </summary>
	public void Reset()
	{
		playerControllerObject.SetActive (true);
		transform.localPosition = new Vector3(0, 0, -20f);

		if (playerControllerAnimator != null) {
			playerControllerAnimator.enabled = true;
		}

		cameraAnimator.enabled = true;
		SetAnimatorState (cameraAnimator,"zeroPos");

		if (playerController) {
			playerController.ResetRunMultiplier ();
		}
	}

	public void SetPlayerController(GameObject newPlayerController)
	{
			playerControllerObject = newPlayerController;
			playerControllerObject.transform.localRotation = Quaternion.identity;
			// Passing true includes inactive children, so the animator and info are found even
			// while the character is disabled.
			playerControllerAnimator = playerControllerObject.GetComponentInChildren<Animator> (true);
			charInfo = playerControllerObject.GetComponentInChildren<CharacterInformation> (true);

			if (playerControllerAnimator != null) {
				// Clears the flag that HandleMissionComplete sets, so a new character does not
				// start in the finished state.
				playerControllerAnimator.SetBool ("GameFinished", false);
			}
	}

	void Awake()
	{
		cameraAnimator = GetComponent<Animator> ();
		// This scene search is separate from the object that SetPlayerController later receives.
		playerController = FindObjectOfType<Controller> ();
		texRed = new Texture2D(50, 50); 
		texGreen = new Texture2D(50, 50); 
		Color colRed = new Color(1, 0, 0); 
		Color colGreen = new Color(0, 1, 0); 
		Color[] pixRed = texRed.GetPixels(); 
		Color[] pixGreen = texGreen.GetPixels(); 
		// Both arrays have the same length because both textures are 50x50, so one loop fills
		// both.
		for (int i = 0; i < pixRed.Length; i++){ pixRed[i] = colRed; pixGreen[i] = colGreen; }
		texRed.SetPixels(pixRed); 
		texGreen.SetPixels(pixGreen); 
		texRed.Apply(); 
		texGreen.Apply();
	}
	
	void OnGUI() 
	{
		if (!UnitySingleton<OperationalManager>.Instance.isDebug) {
			return;
		}

		if (!showCollisionData) {
			return;
		}
		
		GUI.Box(new Rect(200,100,100,50), "lane = " + lanedbg);
		GUI.Box(new Rect(310,100,100,50), "TML = " + playerController.trackMovementLast);

		if (flag1Dbg) {
			GUI.Box(new Rect(10,100,50,50),texGreen);
		} else {
			GUI.Box(new Rect(10,100,50,50),texRed);
		}

		if (flag2Dbg) {
			GUI.Box(new Rect(70,100,50,50),texGreen);
		} else {
			GUI.Box(new Rect(70,100,50,50),texRed);
		}

		if (flag3Dbg) {
			GUI.Box(new Rect(130,100,50,50),texGreen);
		} else {
			GUI.Box(new Rect(130,100,50,50),texRed);
		}
		
		// A valid x value lights one box in the row at y 200: 0 is the left box, 1 the middle and
		// 2 the right.
		switch (xHitLoc) {
		case -1:
			GUI.Box(new Rect(10,200,50,50),texRed);
			GUI.Box(new Rect(70,200,50,50),texRed);
			GUI.Box(new Rect(130,200,50,50),texRed);
			break;
		case  0:
			GUI.Box(new Rect(10,200,50,50),texGreen);
			GUI.Box(new Rect(70,200,50,50),texRed);
			GUI.Box(new Rect(130,200,50,50),texRed);
			break;
		case  1:
			GUI.Box(new Rect(10,200,50,50),texRed);
			GUI.Box(new Rect(70,200,50,50),texGreen);
			GUI.Box(new Rect(130,200,50,50),texRed);
			break;
		case  2:
			GUI.Box(new Rect(10,200,50,50),texRed);
			GUI.Box(new Rect(70,200,50,50),texRed);
			GUI.Box(new Rect(130,200,50,50),texGreen);
			break;
		default:
			GUI.Box(new Rect(10,200,50,50),texGreen);
			GUI.Box(new Rect(70,200,50,50),texGreen);
			GUI.Box(new Rect(130,200,50,50),texGreen);
			break;
		}

		// y boxes run top to bottom for 3, 4 and 5.
		switch (yHitLoc) {
		case -1:
			GUI.Box(new Rect(10,290,50,50),texRed);
			GUI.Box(new Rect(10,350,50,50),texRed);
			GUI.Box(new Rect(10,410,50,50),texRed);
			break;
		case 3  :
			GUI.Box(new Rect(10,290,50,50),texGreen);
			GUI.Box(new Rect(10,350,50,50),texRed);
			GUI.Box(new Rect(10,410,50,50),texRed);
			break;
		case 4  :
			GUI.Box(new Rect(10,290,50,50),texRed);
			GUI.Box(new Rect(10,350,50,50),texGreen);
			GUI.Box(new Rect(10,410,50,50),texRed);
			break;
		case 5  :
			GUI.Box(new Rect(10,290,50,50),texRed);
			GUI.Box(new Rect(10,350,50,50),texRed);
			GUI.Box(new Rect(10,410,50,50),texGreen);
			break;
		default:
			GUI.Box(new Rect(10,290,50,50),texGreen);
			GUI.Box(new Rect(10,350,50,50),texGreen);
			GUI.Box(new Rect(10,410,50,50),texGreen);
			break;
		}

		// z boxes run in reverse: 8 lights the top box, 7 the middle and 6 the bottom.
		switch (zHitLoc) {
		case -1:
			GUI.Box(new Rect(130,290,50,50),texRed);
			GUI.Box(new Rect(130,350,50,50),texRed);
			GUI.Box(new Rect(130,410,50,50),texRed);
			break;
		case 6  :
			GUI.Box(new Rect(130,290,50,50),texRed);
			GUI.Box(new Rect(130,350,50,50),texRed);
			GUI.Box(new Rect(130,410,50,50),texGreen);
			break;
		case 7  :
			GUI.Box(new Rect(130,290,50,50),texRed);
			GUI.Box(new Rect(130,350,50,50),texGreen);
			GUI.Box(new Rect(130,410,50,50),texRed);
			break;
		case 8  :
			GUI.Box(new Rect(130,290,50,50),texGreen);
			GUI.Box(new Rect(130,350,50,50),texRed);
			GUI.Box(new Rect(130,410,50,50),texRed);
			break;
		default:
			GUI.Box(new Rect(130,290,50,50),texGreen);
			GUI.Box(new Rect(130,350,50,50),texGreen);
			GUI.Box(new Rect(130,410,50,50),texGreen);
			break;
		}
	}
	private void SetAnimatorState(Animator aAnimator,string aState)
	{
		// Layer -1 and negative-infinity time are the same as Animator.Play's default arguments.
		int layer = -1;
		float normalizedTime = float.NegativeInfinity;
		
		aAnimator.Play(aState, layer, normalizedTime);
	}
}
