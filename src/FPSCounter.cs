/*
 * Shows a frame-rate estimate and the build version in the top-left corner while
 * OperationalManager's debug flag is on. Update counts frames per sampling window and OnGUI draws
 * the last result.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
	public float updateRate = 4f;
	public Font fontUsed;
	public Color textCol = Color.white;
	private float fps;
	private int frameCount;
	private float nextUpdate;
	private readonly GUIStyle fpsStyle = new GUIStyle ();
	private readonly GUIStyle buildStyle = new GUIStyle ();
	[SerializeField] private float fontSize;
	[SerializeField] private float height = 50;

	void OnGUI () {
		if (UnitySingleton<OperationalManager>.Instance.isDebug) {
			GUI.Label (new Rect (0, 0, 30, height), fps.ToString (), fpsStyle);
			GUI.Label (new Rect (0, height, 30, height), "build " + UnitySingleton<OperationalManager>.Instance.buildVersion, buildStyle);
		}
	}

	void Start () {
		// Styles are set up once here because OnGUI reuses the same GUIStyle objects on every
		// repaint.
		fpsStyle.fontSize = 30;
		fpsStyle.normal.textColor = textCol;
		fpsStyle.font = fontUsed;
		nextUpdate = Time.time;

		buildStyle.fontSize = 20;
		buildStyle.normal.textColor = textCol;
		buildStyle.font = fontUsed;
	}

	void Update () {
		++frameCount;
		if (Time.time > nextUpdate) {
			// Adding the interval, rather than restarting from the current time, keeps the
			// sampling windows evenly spaced. With updateRate 4 each window is 0.25 s, so 15
			// frames counted gives fps 60.
			nextUpdate += 1f / updateRate;
			fps = frameCount * updateRate;
			frameCount = 0;

		}
	}
}
