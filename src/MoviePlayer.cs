/*
 * Plays a full-screen movie through MediaPlayerCtrl with its own camera and screen mesh. When the
 * movie ends or is skipped, it tears everything down and invokes the caller's callback.
 * PlayEzTexMov shows the screen, sets volume from the saved sound setting, mutes AudioManager and
 * loads the movie. EndMovie is reached from the player's OnEnd event, subscribed in OnCreation, or
 * from the skip, and the isMovieRunning flag lets it run once per movie. Skipping needs two key
 * presses: the first shows the skip graphic and opens the window, and the second skips.
 */
using UnityEngine;
using System;

public class MoviePlayer : SingletonMonoPrefab<MoviePlayer>
{
    #region EZMT code
    [Header("EZMT")]
    [SerializeField]
    private Camera movieCamera;
    [SerializeField]
    private MediaPlayerCtrl scrMedia;

    [SerializeField]
    private GameObject screenMesh;

    [SerializeField]
    private GameObject skipGraphic;


    private bool inSkipMode = false;
    /// <summary>
    /// Length of the skip window in seconds. It is reset to this value whenever the window times
    /// out or the movie ends.
    /// </summary>
    private float skipTimer = 4.5f; 

    private Action onMovieOver;

    bool shouldPlaySound = true;
    
    private bool isMovieRunning = false;

    public void PlayEzTexMov(MovieField aMovie, Action onFinishedPlayingOrSkipped) {

        // Keeps the screen awake during playback; EndMovie restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        
        isMovieRunning = true;

        onMovieOver = onFinishedPlayingOrSkipped;

        float ratio = GetScreenRatio();

        // For 1080x1920 the ratio is about 1.78, so the skip graphic sits at x ≈ 20.22.
        skipGraphic.transform.localPosition = new Vector3(22f - ratio, 0, 0);

        screenMesh.SetActive(true);
        movieCamera.enabled = true;

        if (SaveManager.Data.isSoundOn) {
            scrMedia.SetVolume(1f);
        }
        else {
            scrMedia.SetVolume(0f);
        }

        SingletonMonoPrefab<AudioManager>.Instance.MuteAudio();

        scrMedia.Load(aMovie.name + ".mp4");

    }

    //height / width
    private float GetScreenRatio() {
        // The float cast avoids integer division, which would give 1 here.
        return Screen.height / (float)Screen.width;
    }

    protected override void OnCreation() {
        isMovieRunning = false;
        scrMedia.OnEnd += OnMovieEnd;
    }

    void OnMovieEnd() {
        EndMovie();
    }

    void SkipMovie() {
        EndMovie();
    }

    void EndMovie() {

        // Guards against a second end, such as OnEnd firing after a skip.
        if (!isMovieRunning) {
            return;
        }

        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        isMovieRunning = false;
        // Leaves the skip window so the next movie starts without it.
        inSkipMode = false;
        skipTimer = 4.5f;
        skipGraphic.SetActive(false);
        screenMesh.SetActive(false);
        movieCamera.enabled = false;
        scrMedia.UnLoad();

        // Clears the material's main texture after unloading.
        scrMedia.GetComponent<MeshRenderer>().material.mainTexture = null;
        SingletonMonoPrefab<AudioManager>.Instance.RestoreAudio();

        print("unloading movie ...");

        if (onMovieOver != null) {
            onMovieOver();
        }
    }
    

    void Update() {

        if (inSkipMode) {

            skipTimer -= Time.deltaTime;

            if (skipTimer <= 0) {
                skipTimer = 4.5f;
                skipGraphic.SetActive(false);
                inSkipMode = false;
            }

        }

        if (Input.anyKeyDown) {
            if (!inSkipMode) {
                skipGraphic.SetActive(true);
                inSkipMode = true;
            } else {
                // Skips only once at least 0.5 seconds have passed since the first press. A second
                // press after 0.3 seconds leaves the timer at 4.2, so it is ignored.
                if (skipTimer < 4f) {
                    SkipMovie();
                }
            }
           
        }
    }
#endregion
}
