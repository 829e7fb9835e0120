/*
 * Plays the current level's intro camera move: ResetIntroCam loads the path, duration, ease and
 * delay and snaps the holder to the path's first point, and PlayIntroCamera then tweens along that
 * path.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour
{
    public GameObject CameraHolder;
    private float moveDuration;

    private iTween.EaseType introEase;
    private float delay;

    private string pathName;

    private CameraIntroInfo cameraInfo;


    public float GetIntroDuration()
    {
        // Total intro time; for example, a 3 s move after a 1 s delay gives 4 s.
        return moveDuration + delay;
    }
   
    public void PlayIntroCamera()
    {
        iTween.MoveTo(CameraHolder, iTween.Hash("path",iTweenPath.GetPath(pathName), "time", moveDuration, "easetype", introEase, "delay", delay));
    }

    public void ResetIntroCam()
    {
        cameraInfo = PersistentData.CurrentLevel.cameraIntroInfo;
        pathName = cameraInfo.pathName;
        moveDuration = cameraInfo.MoveDuration;
        introEase = cameraInfo.IntroEase;
        delay = cameraInfo.Delay;

        CameraHolder.transform.localPosition = iTweenPath.GetPath(pathName)[0];
    }

    void Start () 
    {
        ResetIntroCam();
	}
	
}
