/*
 * Each time the panel is enabled, the cheats button appears when the debug flag is set and the
 * Facebook button hides when Facebook is disabled; nothing here reverses either change. Other
 * handlers open the app shelf or start the first level of the first episode.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class SettingsPanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform FacebookButton;

	[SerializeField]
	private RectTransform CheatsButton;

	void OnEnable()
	{
		if (OperationalManager.Instance.isDebug)
		{
			EnableCheatsButton();
		}

		if (FacebookManager.Instance.isDisabled)
		{
			DisableFacebook();
		}
	}

	private void EnableCheatsButton()
	{
		CheatsButton.gameObject.SetActive(true);
	}

	private void DisableFacebook()
	{
		FacebookButton.gameObject.SetActive(false);
	}

	public void OnButtonMoreGames()
	{
		AdsManager.Instance.ShowAppshelf();
	}

	public void StartTutorial()
	{
		MainMenuModel.LoadLevel(LevelManager.Instance.episodes[0].levels[0]);
	}
}
