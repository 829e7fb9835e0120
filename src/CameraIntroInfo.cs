/*
 * Per-level intro camera settings: path name, move duration, ease and start delay.
 */
using UnityEngine;

public class CameraIntroInfo : MonoBehaviour {

    public string pathName; 
    public float MoveDuration;
    public iTween.EaseType IntroEase;
    public float Delay = 1;
    


}
