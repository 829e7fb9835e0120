/*
 * Ties an AudioSource to the saved sound setting. The setting is read only on enable, and the
 * source is always switched off on disable.
 */
using UnityEngine;

public class SoundFXChecker : MonoBehaviour
{
    public AudioSource source;

    void OnEnable()
    {
        if (SaveManager.Data.isSoundOn && source != null)
        {
            source.enabled = true;
        }
    }

    void OnDisable()
    {
        if (source != null)
        {
            source.enabled = false;
        }
    }
}
