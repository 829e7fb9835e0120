/*
 * Shows the running score, the ladybugs collected this session, the score multiplier and the high
 * score on screen, and stores a new best score for the current level. Awake records the saved
 * ladybug count as a baseline and builds the multiplier, so every later ladybug count is relative
 * to that baseline. A currency-changed event refreshes the ladybug label. A one-second ticker
 * saves the score when it beats the stored level maximum. A coroutine started in OnEnable repaints
 * the score label about every 0.03 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ScoreUpdater : MonoBehaviour
{
    public TextMeshProUGUI labelLadybugs;
    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI labelScoreMultiplier;
    public TextMeshProUGUI labelHighScore;
    public GameObject higscoreHolder;

    [SerializeField]
    Controller controller;

    int currentLadybugCount;

    int initialLadybugCount;

    public int CurrentScore
    {
        get
        {
            // The score is the distance run plus the ladybugs gained since Awake, times the
            // multiplier. For example, distance 200, 15 new ladybugs and multiplier 2 give (200 +
            // 15) * 2 = 430.
            int score = (controller.TotalRanDistance + currentLadybugCount - initialLadybugCount) * multiplier;
            if (score < 0)
            {
                return 0;
            }
            return score;
        }
    }

    public int CollectedLadybugs { get { return currentLadybugCount - initialLadybugCount; } }

    int maxScore;

    int multiplier;

    int sessionCoins;

    bool highscorepassed;
    
    public void IncreaseSessionCoins()
    {
        sessionCoins++;
    }

    public void UpdateEconomy()
    {
        currentLadybugCount = SaveManager.Data.economy.Get(Currency.Ladybugs);
        labelLadybugs.text = string.Format("{0}", currentLadybugCount - initialLadybugCount);
    }

    private void Awake()
    {
        // This baseline is taken before the first refresh, so the label and CollectedLadybugs both
        // start from zero for this run.
        initialLadybugCount = SaveManager.Data.economy.Get(Currency.Ladybugs);
        multiplier = SaveManager.Data.GetMultiplier();
        if (PersistentData.CurrentLevel is InfiniteLevel)
        {
            // Infinite levels scale the saved multiplier by the level's own factor, so a saved 3
            // and a level factor of 2 show as x6. These levels also reveal the high-score holder.
            multiplier *= (PersistentData.CurrentLevel as InfiniteLevel).scoreMultiplier;
            higscoreHolder.SetActive(true);
        }
        UpdateEconomy();
        // OnDestroy removes this handler, but only while the save manager still exists.
        SaveManager.Data.economy.onCurrencyChanged += OnEconomyChanged;

        Ticker.CreateAndStartTicker(1, OnTick, false);
        // This is read once here, and OnTick compares against it.
        maxScore = SaveManager.Data.GetScoreForLevel(PersistentData.CurrentLevel);
        labelScoreMultiplier.text = "x" + multiplier;

        labelHighScore.text = PersistentSelfGeneratingSingleton<UserProfileManager>.Instance.activeUserProfile.GetCurrentHighScore().ToString();
        highscorepassed = false;
    }

    private void OnDestroy()
    {
        if (SaveManager.InstanceExists)
        {
            SaveManager.Data.economy.onCurrencyChanged -= OnEconomyChanged;
        }
    }

    private void OnEconomyChanged(Currency aCurrency, int aValue)
    {
        UpdateEconomy();
    }

    private void OnTick()
    {
        int score = CurrentScore;

        if (score > maxScore)
        {
            SaveManager.Data.SetScoreForLevel(score, PersistentData.CurrentLevel);
        }
    }

    private void OnEnable()
    {
        // The coroutine is started by its name as a string, so the string must match the ScoreLoop
        // method name.
        StartCoroutine("ScoreLoop");
    }

    IEnumerator ScoreLoop()
    {
        while (true)
        {
            labelScore.text = CurrentScore.ToString();

            // Once the score reaches the profile's high score, the high-score label follows the
            // live score.
            if (CurrentScore >= PersistentSelfGeneratingSingleton<UserProfileManager>.Instance.activeUserProfile.GetCurrentHighScore())
            {
                if (!highscorepassed)
                {
                    highscorepassed = true;
                }
                labelHighScore.text = CurrentScore.ToString();
            }

            yield return new WaitForSeconds(.03f);
        }
    }

}
