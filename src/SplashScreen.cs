/*
 * Holds the splash screen until two independent signals have arrived, in either order: assets
 * ready and operational init complete. Each handler sets its own flag, unsubscribes, and starts
 * ProceedToGame only if the other flag is already set. As a result, the coroutine starts once,
 * from whichever signal arrives second. ProceedToGame saves, shows the session-start ad location
 * and waits 0.3 s. It then shows the loading screen, whose callback loads either the map scene or
 * the first level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using TabTale.Plugins.PSDK;

public class SplashScreen : MonoBehaviour
{
	bool isOpsReady;
	bool isAssetsReady;

	void Awake ()
	{
		SingletonMonoPrefab<LoadingScreen>.Instance.Hide ();

		SingletonMonoPersistent<AssetManager>.Instance.OnAssetsReady += OnAssetsReady;
		UnitySingleton<OperationalManager>.Instance.OnInitComplete += OnOpsReady;
		// Both events are subscribed before Init, so a completion raised during Init is not
		// missed.
		UnitySingleton<OperationalManager>.Instance.Init ();
	}

	void OnAssetsReady ()
	{
		
		print ("================= ASSETSREADYHANDLER");
		isAssetsReady = true;
		// Unsubscribing here means a later repeat of the event cannot start a second coroutine.
		SingletonMonoPersistent<AssetManager>.Instance.OnAssetsReady -= OnAssetsReady;
		if (isOpsReady)
		{
			StartCoroutine (ProceedToGame());
		}
	}

	void OnOpsReady ()
	{
        Anl.Log(Anl.Event.uiInteraction, new object[]
            { Anl.Params.UIAction, "initLoad",
                Anl.Params.UILocation, "abTestOk",
                Anl.Params.UIName, "N/A", 
                Anl.Params.UIType,"N/A",
                Anl.Params.missionID,"N/A",
                Anl.Params.missionType,"N/A"});
        print ("================= OPSREADY");
        isOpsReady = true;
        // Unsubscribing here likewise stops a repeated init event from starting the coroutine
        // again.
        UnitySingleton<OperationalManager>.Instance.OnInitComplete -= OnOpsReady;
        if (isAssetsReady)
        {
            StartCoroutine(ProceedToGame());
        }

	}

	private IEnumerator ProceedToGame ()
	{
		OperationalManager.Log("ProceedToGame call");
		SaveManager.Instance.SaveLocally();
		PersistentSelfGeneratingSingleton<AdsManager>.Instance.ShowSessionStartLocation(3f);
		// A real-time wait, so Time.timeScale does not stretch or freeze it.
		yield return new WaitForSecondsRealtime (0.3f);

		SingletonMonoPrefab<LoadingScreen>.Instance.Show (() =>
		{
			// Once the tutorial is done, the game goes to the scene at build index 2. Otherwise it
			// loads level 0 of episode 0.
			if (SaveManager.Data.IsGameplayTutorialDone())
			{
				Anl.LogEventForLoadingScreen("loadMap");
				SceneManager.LoadScene(2);
			}
			else
			{
				MainMenuModel.LoadLevel(SingletonMonoPrefab<LevelManager>.Instance.episodes[0].levels[0]);
			}
		});
	}

}
