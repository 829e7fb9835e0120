// Stand-in for the publisher SDK's consent and audience services (PSDK): a plain stand-in that keeps the consent and the birth year the game sets, in the device's store (PlayerPrefs).
using System;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
    public enum ConsentType { Unknown, NPA, PA }

    /// <summary>The consent form that the SDK's remote configuration asks for; Unknown means none applies.</summary>
    public enum ConsentFormType { Unknown, Gdpr, Ccpa }

    public interface IPsdkConsent
    {
        void SetConsent(ConsentType consent);
        ConsentType GetConsent();
        void ForgetUser();
        bool ShouldShowPrivacyPolicyOption();
    }

    public interface IPsdkAudience
    {
        void SetBirthYear(int birthYear);
        int GetAge();
    }

    public class PsdkConsent : IPsdkConsent
    {
        const string Key = "psdk.consent";

        /// <summary>The form type comes from the setting PSDK_CONSENT_FORM (a ConsentFormType name); unset or unknown gives Unknown.</summary>
        public ConsentFormType GetConsentFormType()
        {
            string s = Environment.GetEnvironmentVariable("PSDK_CONSENT_FORM");
            ConsentFormType t;
            if (!string.IsNullOrEmpty(s) && Enum.TryParse(s, true, out t)) return t;
            if (!string.IsNullOrEmpty(s)) Debug.LogWarning("PSDK: unknown consent form type " + s);
            return ConsentFormType.Unknown;
        }

        public void SetConsent(ConsentType consent)
        {
            Debug.Log("PSDK: consent " + consent);
            PlayerPrefs.SetInt(Key, (int)consent);
            PsdkEventSystem.Later(PSDKMgr.Instance.ReadyWhenKnown);
        }

        public ConsentType GetConsent() { return (ConsentType)PlayerPrefs.GetInt(Key, (int)ConsentType.Unknown); }

        public void ForgetUser()
        {
            Debug.Log("PSDK: forget user");
            PlayerPrefs.SetInt(Key, (int)ConsentType.Unknown);
        }

        /// <summary>The privacy settings apply where a consent form applies.</summary>
        public bool ShouldShowPrivacyPolicyOption() { return GetConsentFormType() != ConsentFormType.Unknown; }
    }

    public class PsdkAudience : IPsdkAudience
    {
        const string Key = "psdk.birthYear";

        public void SetBirthYear(int birthYear)
        {
            Debug.Log("PSDK: birth year " + birthYear);
            PlayerPrefs.SetInt(Key, birthYear);
            PsdkEventSystem.Later(PSDKMgr.Instance.ReadyWhenKnown);
        }

        /// <summary>-1 until a birth year is set.</summary>
        public int GetAge()
        {
            int year = PlayerPrefs.GetInt(Key, -1);
            return year < 0 ? -1 : DateTime.Now.Year - year;
        }
    }
}
