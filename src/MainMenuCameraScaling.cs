/*
 * Sets the camera field of view and the y positions of two blocker objects from the screen's
 * width-to-height ratio once, at start. Each value is interpolated between its Min and Max
 * settings by where the ratio falls between 0.45 and 0.75.
 */
using UnityEngine;

public class MainMenuCameraScaling : MonoBehaviour {

    public Camera cam;
    public Transform top3dBlocker;
    public Transform bottom3dBlocker;

    private float currentAspectRatio;

    //3d Blockers Y in local space
    public float top3dBlockerPosAtMaxAspectRatio = 155f;
    public float top3dBlockerPosAtMinAspectRatio = 200;

    public float bottom3dBlockerPosAtMaxAspectRatio = -135;
    public float bottom3dBlockerPosAtMinAspectRatio = -173;

    public float fovAtMaxAspectRatio = 80f; 
    public float fovAtMinAspectRatio = 95f;
    
    
    /// <summary>
    /// These are portrait width/height ratios. InverseLerp clamps, so ratios at or below 0.45 take
    /// the Min values and ratios at or above 0.75 take the Max values.
    /// </summary>
    private float maxAspectRatio = 0.75f;
    private float minAspectRatio = 0.45f;
    public float val1 = 5f;
    public float val2 = 10f;
    public float valF = 6f;

	/// <summary>
	/// For 1080x1920: the ratio is 0.5625, so the lerp value is 0.375. This gives a fov of 89.375,
	/// a top y of 183.125 and a bottom y of -158.75.
	/// </summary>
	void Start() {

        //aspect ratio detection
        currentAspectRatio = (float)Screen.width / Screen.height;

        //get a lerp value between 0 -> 1 

        float lerpVal = Mathf.InverseLerp(minAspectRatio, maxAspectRatio, currentAspectRatio);

        //calcuate fov accordingly
        cam.fieldOfView = Mathf.Lerp(fovAtMinAspectRatio, fovAtMaxAspectRatio, lerpVal);

        //modify transform of the 3d blockers
        top3dBlocker.transform.localPosition = new Vector3(top3dBlocker.transform.localPosition.x,
                                                            Mathf.Lerp(top3dBlockerPosAtMinAspectRatio, top3dBlockerPosAtMaxAspectRatio, lerpVal),
                                                            top3dBlocker.transform.localPosition.z);

        // Only y changes; the x and z positions are kept.
        bottom3dBlocker.transform.localPosition = new Vector3(bottom3dBlocker.transform.localPosition.x,
                                                               Mathf.Lerp(bottom3dBlockerPosAtMinAspectRatio, bottom3dBlockerPosAtMaxAspectRatio, lerpVal),
                                                               bottom3dBlocker.transform.localPosition.z);


    }

}
