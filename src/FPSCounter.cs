using UnityEngine;

public class FPSCounter : MonoBehaviour {
	public float updateRate = 4f;
	public Font fontUsed;
	public Color textCol = Color.white;
	private float fps;
	private int frameCount;
	private float nextUpdate;
	private readonly GUIStyle style = new GUIStyle ();
	private readonly GUIStyle style2 = new GUIStyle ();
	[SerializeField] private float fontSize;
	[SerializeField] private float height = 50;

	void OnGUI () {
		// The counter only draws when debug is on; frames are counted regardless.
		if (UnitySingleton<OperationalManager>.Instance.isDebug) {
			GUI.Label (new Rect (0, 0, 30, height), fps.ToString (), style);
			GUI.Label (new Rect (0, height, 30, height), "build " + UnitySingleton<OperationalManager>.Instance.buildVersion, style2);
		}
	}

	void Start () {
		style.fontSize = 30;
		style.normal.textColor = textCol;
		style.font = fontUsed;
		nextUpdate = Time.time;

		style2.fontSize = 20;
		style2.normal.textColor = textCol;
		style2.font = fontUsed;
	}

	void Update () {
		++frameCount;
		if (Time.time > nextUpdate) {
			// Steps by a fixed interval instead of resetting to Time.time, so sampling windows
			// stay evenly spaced.
			nextUpdate += 1f / updateRate;
			// Frames in one window times the rate, e.g. 15 frames in 0.25 s at rate 4 gives 60.
			fps = frameCount * updateRate;
			frameCount = 0;

		}
	}
}
