/*
 * Drives the privacy settings panel. Awake syncs the consent toggle with the stored consent and
 * wires up every button. The toggle writes PA or NPA consent. The privacy-settings button either
 * opens the nested settings panel or, when the consent service says not to show the privacy policy
 * option, opens the privacy page instead. Forget-me goes through a confirm sub-panel, and
 * confirming calls ForgetUser, clears the toggle and closes the sub-panel.
 */
using TabTale.Plugins.PSDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrivacyMenu : MonoBehaviour
{
    [SerializeField] private Button buttonConfirm;
    [SerializeField] private Button buttonCancel;
    [SerializeField] private Button buttonForgetMe;
    [SerializeField] private Button buttonPrivacyPolicy;
    [SerializeField] private Button buttonTermsOfUse;
    [SerializeField] private Button buttonPrivacySettings;
    [SerializeField] private Button buttonExit;
    [SerializeField] private Button buttonTermsOfUseNEA;
    [SerializeField] private GameObject parentPrivacySettings;
    [SerializeField] private GameObject parentConfirm;
    [SerializeField] private TextMeshProUGUI PPText;
    [SerializeField] private BetterToggle togglePrivacy;

    private void Awake()
    {
        // The toggle is on only when the stored consent is PA. It is set before OnTogglePrivacy is
        // attached below, so this initial sync does not reach that handler.
        togglePrivacy.isOn = UnitySingleton<OperationalManager>.Instance.GetConsent() == ConsentType.PA;
        buttonExit.onClick.AddListener(OnExit);
        buttonPrivacySettings.onClick.AddListener(OnPrivacySettings);
        buttonConfirm.onClick.AddListener(OnConfirmForget);
        buttonCancel.onClick.AddListener(OnCancelForget);
        // BetterToggle exposes onValueChanged as a C# event, so it is subscribed with += rather
        // than AddListener.
        togglePrivacy.onValueChanged += OnTogglePrivacy;
        buttonForgetMe.onClick.AddListener(OnForgetMe);
        buttonPrivacyPolicy.onClick.AddListener(OnPrivacyPolicy);
        buttonTermsOfUse.onClick.AddListener(OnTermsOfUse);
        // Both terms-of-use buttons open the same page.
        buttonTermsOfUseNEA.onClick.AddListener(OnTermsOfUse);
        // The parent of the NEA terms button is shown only when the privacy policy option should
        // not be shown.
        buttonTermsOfUseNEA.transform.parent.gameObject.SetActive(!PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption());
        // The same consent-service check chooses which localized text the label shows.
        PPText.text = PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption() ? Loc.Get(175) : Loc.Get(147);
    }

    private void OnTogglePrivacy(bool isOn)
    {
        UnitySingleton<OperationalManager>.Instance.SetConsent(isOn ? ConsentType.PA : ConsentType.NPA);
    }

    private void OnExit()
    {
        parentPrivacySettings.SetActive(false);
    }

    private void OnPrivacySettings()
    {
        OperationalManager.Log("Should show ppo: " + PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption());
        // The check is made again on every click, so the choice follows the consent service's
        // current answer.
        if (PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption())
            parentPrivacySettings.SetActive(true);
        else
            Application.OpenURL("http://studio.example/privacy");
    }

    private void OnPrivacyPolicy()
    {
        Application.OpenURL("http://studio.example/privacy");
    }

    private void OnTermsOfUse()
    {
        Application.OpenURL("https://studio.example/terms_of_use_none_multiview.html");
    }

    private void OnForgetMe()
    {
        parentConfirm.SetActive(true);
    }

    private void OnCancelForget()
    {
        parentConfirm.SetActive(false);
    }

    private void OnConfirmForget()
    {
        UnitySingleton<OperationalManager>.Instance.ForgetUser();
        // If BetterToggle raises onValueChanged when isOn is assigned, this also stores NPA
        // through OnTogglePrivacy.
        togglePrivacy.isOn = false;
        parentConfirm.SetActive(false);
    }
}
