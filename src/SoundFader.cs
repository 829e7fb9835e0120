/*
 * Switches music or sound clips by crossfading around a ring of AudioSources. Each new clip starts
 * at zero volume on the next source while the current one fades out over crossFadeTime seconds.
 * The target volume, chosen by volumeType, is read from AudioManager on every frame of the fade,
 * so volume changes during a fade take effect at once.
 */
using System.Collections;
using UnityEngine;

public class SoundFader : MonoBehaviour
{
    #region Enums
    public enum VolumeType
    {
        Music,
        Sound,
    };
    #endregion
    #region Public Fields

    public AudioSource[] sources;
    public AudioSource currentSource;
    public float crossFadeTime = 1.5f;

    bool crossfading;
    int currentSourceIndex = 0;

    [SerializeField]
    VolumeType volumeType;

    #endregion

    #region Properties
    public bool IsCrossfading { get { return crossfading; } }
    float Volume
    {
        get
        {
            if (volumeType == VolumeType.Music)
                return SingletonMonoPrefab<AudioManager>.Instance.MusicVolume;

            else
                return SingletonMonoPrefab<AudioManager>.Instance.SoundVolume;
        }
    }
    #endregion

    #region Public Methods
    public void Pause()
    {
        currentSource.Pause();
    }
    public void Play(AudioClip aClip, bool aLoop, bool forceChangeClip)
    {
        if (aClip != null)
        {
            if (currentSource.clip != aClip || forceChangeClip)
            {
                // Cancels any fade in progress so that only one coroutine writes source volumes.
                StopAllCoroutines();
                StartCoroutine(Crossfade(aClip, aLoop));
            }
        }
    }
    #endregion
    #region Private Methods
    IEnumerator Crossfade(AudioClip aNewClip, bool aLoop)
    {
        crossfading = true;

        // The index is incremented and then wrapped; with two sources, starting from 0, it
        // alternates 1, 0, 1 and so on.
        AudioSource emergingSource = sources[++currentSourceIndex % sources.Length];
        AudioSource fadingSource = currentSource;
        currentSource = emergingSource;

        emergingSource.time = 0;
        emergingSource.volume = 0;
        emergingSource.clip = aNewClip;
        emergingSource.Stop();
        emergingSource.loop = aLoop;
        emergingSource.Play();


        // Unscaled real time keeps the fade running while Time.timeScale is zero. Example: 0.75 s
        // into a 1.5 s fade at volume 0.3, blend is 0.5 and both sources sit at 0.15.
        var startTime = Time.realtimeSinceStartup;
        var endTime = startTime + crossFadeTime;
        for (; Time.realtimeSinceStartup < endTime; )
        {
            float blend = (Time.realtimeSinceStartup - startTime) / crossFadeTime;
            fadingSource.volume = Mathf.Lerp(Volume, 0, blend);
            emergingSource.volume = Mathf.Lerp(0, Volume, blend);
            yield return null;
        }

        emergingSource.volume = Volume;
        fadingSource.Stop();
        fadingSource.volume = 0;

        crossfading = false;
    }
    #endregion
}
