/*
 * Debug menu actions that rewrite save data: clearing it, awarding three stars to levels, marking
 * the main menu tutorial done, granting a subscription or currency, and switching ads. The clear
 * and unlock actions save locally and then reload the active scene behind the loading screen, so
 * the game restarts from the saved state.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheatController : MonoBehaviour
{
    [SerializeField] private GameObject panelCheatMenu;

    public void OnButtonClearAllSaveData()
    {
        SaveManager.Instance.ClearSaveData();
        // Saved straight after clearing so the reload below reads the emptied data.
        SaveManager.Instance.SaveLocally();
        
        // Force restart ;)
        SingletonMonoPrefab<LoadingScreen>.Instance.Show(()=>
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });
    }

    public void OnButtonCloseCheatMenu()
    {
        panelCheatMenu.SetActive(false);
    }

    public void OnUnlockLeveXl(int levelIndex)
    {
        // levelNumber is the 1-based position of a level across all episodes, and only the first
        // levelIndex levels get three stars. For example, with levelIndex 2 and three-level
        // episodes, levels 1 and 2 of episode 0 are awarded, then level 3 stops both loops;
        // levelIndex 0 awards none.
        int levelNumber = 0;
        for (int j = 0; j < SingletonMonoPrefab<LevelManager>.Instance.episodes.Length; j++)
        {
            for (int k = 0; k < SingletonMonoPrefab<LevelManager>.Instance.episodes[j].levels.Length; k++)
            {
                levelNumber++;
                // levelNumber counts the current level. The check below also leaves the episode loop.
                if (levelNumber > levelIndex)
                {
                    // break out of both
                    break;
                }

                SaveManager.Data.SetStarsForLevel(3, SingletonMonoPrefab<LevelManager>.Instance.episodes[j].levels[k]);
                
            }
            if (levelNumber > levelIndex)
            {
                break;
            }
        }
        
        SaveManager.Data.isMainMenuTutorialDone = true;
        SaveManager.Instance.SaveLocally();
        
        // Force restart ;)
        SingletonMonoPrefab<LoadingScreen>.Instance.Show(()=>
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });
    }

    public void OnButtonUnlockAllLevels()
    {
        for(int i = 0; i < SingletonMonoPrefab<LevelManager>.Instance.episodes.Length; i++)
        {
            for(int j = 0; j < SingletonMonoPrefab<LevelManager>.Instance.episodes[i].levels.Length; j++)
            {
                SaveManager.Data.SetStarsForLevel(3, SingletonMonoPrefab<LevelManager>.Instance.episodes[i].levels[j]);
            }
        }
        SaveManager.Data.isMainMenuTutorialDone = true;
        SaveManager.Instance.SaveLocally();
        
        // Force restart ;)
        SingletonMonoPrefab<LoadingScreen>.Instance.Show(()=>
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });
    }
    
    public void OnButtonSubscribe()
    {
        // Sets the expiry five days after TimeKeeper's server time; nothing is saved here.
        SaveManager.Data.SubscriptionExpirationDate = TimeKeeper.Instance.GetLegitServerNowTime().AddDays(5);
    }

    public void OnAddABillionButterflies()
    {
        // Adds 1000 butterflies; nothing is saved here.
        SaveManager.Data.economy.Add(Currency.Butterflies, 1000);
    }

    private static Action cheatAction1;

    public void OnDoubleTappedCheatMenu()
    {
        panelCheatMenu.SetActive(true);
    }

    public void ToggleAds()
    {
        // Flips interstitials for this session only; nothing is saved.
        AdsManager.Instance.areInterstitialsEnabled = !AdsManager.Instance.areInterstitialsEnabled;
    }

    public void ReEnableAds()
    {
        AdsManager.Instance.areInterstitialsEnabled = true;
        // Setting the date to now ends any ad-free period still running.
        SaveManager.Data.adsDisabledUntilThisDate = DateTime.Now;
        SaveManager.Instance.SaveLocally();
    }

    public void ResetStarterPack()
    {
        // Makes the starter pack offer show again.
        SaveManager.Data.shouldShowStarterPack = true;
        SaveManager.Instance.SaveLocally();

    }


    private static Action cheatAction2;
    private static Action cheatAction3;

    void Start ()
    {
    	
    }
}
