/*
 * Slides a next-level-unlocked banner up from yWhenHidden to yWhenShown, holds it for
 * showDuration, then slides it back down. It reacts to two GameModel events and subscribes to them
 * only while enabled.
 */
using UnityEngine;
using TMPro;

public class PanelNewLevelUnlocked : MonoBehaviour 
{
    public GameModel model;
    public RectTransform banner;
    public TextMeshProUGUI text;
    public float yWhenShown;
    public float yWhenHidden = -120;
    public float popInDuration = 0.3f;
    public float showDuration = 2;
    public LeanTweenType popInEase;
    /// <summary>
    /// Defaults to true, so when there is no next level, goal completion never shows the banner.
    /// </summary>
    private bool nextLevelIsUnlocked = true;
    private bool isBossLevel;

    private void OnEnable()
    {
        model.onCurrentGoalCompleted.AddListener(ShowLvlUnlocked);
        // The transform-movie event pops the banner with none of the checks in ShowLvlUnlocked.
        model.onTransformMovieFinished.AddListener(PopInBanner);

        if (PersistentData.CurrentLevel.nextLevel != null)
        {
            int levelNumber = PersistentData.CurrentLevel.levelIndex + 1;
            nextLevelIsUnlocked = PersistentData.CurrentLevel.nextLevel.IsUnlocked;
            text.text = Loc.Get(LocTerms.NewLevelUnlockedBanner_Title, levelNumber.ToString());
        }
        banner.anchoredPosition = new Vector2(banner.anchoredPosition.x, yWhenHidden);
    }

    /// <summary>
    /// Shows the banner only when the next level was locked at enable time and the level is not a
    /// narrative token mission. Boss missions need their third goal; other levels need the first
    /// goal but not the second.
    /// </summary>
    void ShowLvlUnlocked()
    {
        if (nextLevelIsUnlocked)
            return;
        if(PersistentData.CurrentLevel is NarrativeTokenMission)
        {
            return;
        }
        if (PersistentData.CurrentLevel is BossMission)
        {
            if (PersistentData.CurrentLevel.IsGoalComplete(2))
            {
                PopInBanner();
            }
        }
        else 
        {
            if (PersistentData.CurrentLevel.IsGoalComplete(0) && !PersistentData.CurrentLevel.IsGoalComplete(1))
            {
                PopInBanner();
            }
        }
    }

    void PopInBanner()
    {
        // Cancelling first restarts the slide if the banner is already animating.
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, UpdateBannerY, yWhenHidden, yWhenShown, popInDuration).setEase(popInEase).setOnComplete(PopOutBanner);       
    }

    void PopOutBanner()
    {
        LeanTween.value(gameObject, UpdateBannerY, yWhenShown, yWhenHidden, popInDuration).setEase(popInEase).setDelay(showDuration);
    }

    void UpdateBannerY(float val)
    {
        banner.anchoredPosition = new Vector2(banner.anchoredPosition.x, val);
    }

    void OnDisable()
    {
        model.onCurrentGoalCompleted.RemoveListener(ShowLvlUnlocked);
        model.onTransformMovieFinished.RemoveListener(PopInBanner);
    }
}
