/*
 * Opens the privacy policy and terms of use pages in the device's browser from UI handlers.
 */
using UnityEngine;

public class Links : MonoBehaviour
{
    public void GoToPrivacyPolicy()
    {
        Application.OpenURL("http://publisher.example/privacy");
    }
    public void GoToTermsOfUse()
    {
        Application.OpenURL("https://publisher.example/terms_of_use_none_multiview.html");
    }
}
