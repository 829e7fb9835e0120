/*
 * A tutorial trigger placed on the track axis at distanceFromStart. When entered, it builds a
 * TutorialInfo from its TutorialTrigger settings and the current level's description, and hands it
 * to GameController to show. It then disables itself, so it fires once per activation.
 * TutorialInfo is a plain data holder for one tutorial step.
 */
using UnityEngine;

public class TutorialHint : TutorialTrigger
{
    public float distanceFromStart;

    private void Start()
    {
        // Overrides the placed position, setting X and Y to 0.
        transform.position = new Vector3(0, 0, distanceFromStart);
    }

    protected override void OnEnteredTutorialTrigger(Collider collider, ColliderTrigger aTrigger)
    {
        // A trigger whose object is named vacuumCollider does not show the hint.
        if (aTrigger.gameObject.name == "vacuumCollider")
        {
            return;
        }
        // Falls back to DescriptionEncore only when Description is null, so an empty Description
        // is still used.
        var message = PersistentData.CurrentLevel.Description == null
            ? PersistentData.CurrentLevel.DescriptionEncore
            : PersistentData.CurrentLevel.Description;

        SingletonMono<GameController>.Instance.OnShowTutorialMessage(new TutorialInfo(tutName, tutId, message, directionToSwipe, enableControlAfter, stopTime, delay, waitForObstacleClick, showKwamiMessage, showVideo, videoPath));

        gameObject.SetActive(false);
    }
}

public class TutorialInfo
{
    public string tutStepName;
    public int tutStepId;
    public string message;
    public bool stopTime;
    public TouchController.SwipeDirection waitForSwipe;
    public bool enableControllerAfter;
    public float timeToShowMessage;
    public bool waitForObstacleTap;
    public bool showTutorialText;
    public bool showTutorialVideo;
    public string tutorialVideoToShow;

    /// <summary>
    /// Several bool parameters sit side by side, so two swapped arguments still compile. The call
    /// in OnEnteredTutorialTrigger passes delay as aTime and showKwamiMessage as showText.
    /// </summary>
    public TutorialInfo(string aTutStepName, int aTutStepId, string aMessage, TouchController.SwipeDirection aDir, bool aEnableAfter, bool aStopTime, float aTime, bool waitForObsTap, bool showText, bool showVideo, string videoToShow)
    {
        tutStepId = aTutStepId;
        tutStepName = aTutStepName;
        message = aMessage;
        waitForSwipe = aDir;
        enableControllerAfter = aEnableAfter;
        stopTime = aStopTime;
        timeToShowMessage = aTime;
        waitForObstacleTap = waitForObsTap;
        showTutorialText = showText;
        showTutorialVideo = showVideo;
        tutorialVideoToShow = videoToShow;
    }
}
