/*
 * Rating popup actions. Rating and the explicit never-show button mark the prompt as never shown
 * again. A plain close does so only when the toggle is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class RatePopUp : MonoBehaviour
{
	public Toggle neverShowToggle;


	public void Rate()
	{
		PersistentSelfGeneratingSingleton<RateMgr>.Instance.RateUs();
		PersistentSelfGeneratingSingleton<RateMgr>.Instance.SetNeverShow();
		ClosePanel();
	}

	public void SetNeverShow()
	{
		PersistentSelfGeneratingSingleton<RateMgr>.Instance.SetNeverShow();
		gameObject.SetActive(false);
	}

	public void ClosePanel()
	{
		if(neverShowToggle.isOn)
			PersistentSelfGeneratingSingleton<RateMgr>.Instance.SetNeverShow();
		
		this.gameObject.SetActive(false);
	}
}
