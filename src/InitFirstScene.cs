/*
 * Runs first-scene startup. It swaps TextMeshPro labels under the UI for legacy Text, counts the
 * session, initializes the SDK and shows the age picker when no age is known. The next scene loads
 * from PsdkReadyHandler when an age is already known, or from OnButtonAcceptCoppa when the SDK is
 * already ready. A remote consent event opens the GDPR panel, whose buttons record the chosen
 * consent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Picker;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TabTale.Plugins.PSDK;
using TabTale;
using TMPro;

public class InitFirstScene : MonoBehaviour 
{
	[SerializeField]
	GameObject parentCoppaMenu;
	[SerializeField]
	GameObject parentGDPR;

	[SerializeField]
	MassivePickerScrollRect agePicker;
	[SerializeField]
	Button buttonAccept;

	[SerializeField]
	GameObject parentUI;

	bool isPsdkLoaded;

	void Awake()
	{
		StartCoroutine(InitCoro());
	}

    IEnumerator InitCoro()
    {
		// Subscribed before the SDK is initialized below, so a consent event raised during
		// initialization reaches the handler.
		PsdkEventSystem.Instance.OnRemoteConsentModeReadyEvent += OnRemoteConsentModeReady;

		TextMeshProUGUI[] tmpros = parentUI.GetComponentsInChildren<TextMeshProUGUI>(true);
		Text[] simpleTexts = parentUI.GetComponentsInChildren<Text>(true);
		
		// Destroys TextMeshPro objects under parentUI and switches on every legacy Text, inactive
		// ones included.
		foreach (TextMeshProUGUI t in tmpros)
			Destroy(t.gameObject);

		foreach (Text t in simpleTexts)
			t.gameObject.SetActive(true);


		// Waits one frame, so the destroyed objects are gone before logging is registered and the
		// SDK initializes.
		yield return null;
		IosLogger.RegisterLogger();

		Debug.Log("==Initializing initScene with TABTALE_ON");
		
		SaveManager.Data.sessionCount ++;
        SaveManager.Instance.SaveLocally();

        // If the SDK is not ready yet, PsdkReadyHandler waits for onSdkReady; otherwise it is
        // called directly after Initialize.
        if (TabTaleManager.Instance.IsPsdkLoaded == false)
		{
            TabTaleManager.Instance.onSdkReady += PsdkReadyHandler;

			TabTaleManager.Instance.Initialize();
		}
        else
        {
			TabTaleManager.Instance.Initialize();
            PsdkReadyHandler();
		}

		Debug.Log("Get Age: " + TabTaleManager.Instance.GetAge());

		// A negative age shows the picker.
		if(TabTaleManager.Instance.GetAge()<0)
		{
			Debug.Log("==Showing coppa menu");
			ShowCoppaMenu();
		}
        else
        {
            Debug.Log("Coppa already set from previous run");
		}
    }

	void ShowCoppaMenu()
	{
		// Accept stays disabled until OnChangedAge sees a numeric selection.
		buttonAccept.interactable = false;
		
		parentCoppaMenu.SetActive(true);
	}

	void OnRemoteConsentModeReady(ConsentFormType aConsentType)
	{
		Debug.Log("OnRemoteConsentModeReady " + aConsentType);
		// Any form type other than Unknown opens the GDPR panel.
		if(aConsentType != ConsentFormType.Unknown)
		{
			parentGDPR.SetActive(true);
		}
	}

	void PsdkReadyHandler()
	{
		isPsdkLoaded = true;
        print("================= PSDKREADYHANDLER");
        PsdkEventSystem.Instance.onPsdkReady -= PsdkReadyHandler;

        // Loads the next scene once the SDK is ready if the age is known; otherwise
        // OnButtonAcceptCoppa loads it, as isPsdkLoaded is now set.
        if (TabTaleManager.Instance.GetAge() >= 0)
            SceneManager.LoadScene(1);
    }

	public void OnButtonAcceptCoppa()
	{
		// int.Parse throws if the selected text is not a number. OnChangedAge keeps Accept
		// disabled in that case.
		SaveManager.Data.age = int.Parse(agePicker.selectedItem.GetComponent<Text>().text);

		TabTaleManager.Instance.SetCoppa(SaveManager.Data.age);

		parentCoppaMenu.SetActive(false);
		SaveManager.Data.isCoppaSet = true;

        SaveManager.Instance.SaveLocally();

		if (isPsdkLoaded)
		{
			PsdkEventSystem.Instance.onPsdkReady -= PsdkReadyHandler;

			SceneManager.LoadScene(1);

		}
	}

	public void OnButtonAcceptGDPR()
	{
		Debug.Log("Consent selected: PA");
		PSDKMgr.Instance.GetConsentService().SetConsent(ConsentType.PA);

		parentGDPR.SetActive(false);

	}

	public void OnButtonNoThanksGDPR()
	{
		PSDKMgr.Instance.GetConsentService().SetConsent(ConsentType.NPA);
								
		parentGDPR.SetActive(false);
	}
	
	public void OnChangedAge()
	{
		if (agePicker.selectedItem)
		{
			int selectedAge;
			// Accept is enabled only when the selected label parses as an integer. With no
			// selection, the button keeps its previous state.
			buttonAccept.interactable = int.TryParse(agePicker.selectedItem.GetComponent<Text>().text, out selectedAge);
		}
	}

	public void OnButtonLink(string aURL)
	{
		// Opens whatever URL the UI event passes as its string argument.
		Application.OpenURL(aURL);
	}
}
