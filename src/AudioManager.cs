/*
 * Plays game audio: music through a crossfading SoundFader, and one-shot effects on pooled 2D or
 * 3D AudioSource objects that an ObjectRecycler supplies and takes back once the clip has played.
 * The music and sound on/off flags are stored in SaveManager.Data, and the volume properties turn
 * each flag into either a fixed cap or zero. Muting saves both flags, switches them off and
 * replays the current music through the fader so the new volume applies. Restoring puts the saved
 * flags back the same way. The AMPlay extension lets any AudioSource play a SoundReference at the
 * current sound volume.
 */
using UnityEngine;
public static class AudioExtensions
{
    /// <summary>
    /// Goes through the AudioManager singleton, so a scene's own source still gets the global sound
    /// volume.
    /// </summary>
    public static void AMPlay(this AudioSource aSource, SoundReference aClip, bool aLoop = false)
    {
        SingletonMonoPrefab<AudioManager>.Instance.PlaySource(aClip, aSource, aLoop);
    }
}
public class AudioManager : SingletonMonoPrefab<AudioManager>
{
    #region Fields

    /// <summary>
    /// These caps apply when the matching flag is on; the volume getters never report anything
    /// between zero and these values.
    /// </summary>
    float maxMusicVolume = 0.3f;
    float maxSoundVolume = 0.4f;

    bool soundOnBeforeMute = false;
    bool musicOnBeforeMute = false;
    /// <summary>
    /// Guards MuteAudio and RestoreAudio, so repeated calls do not overwrite the flags saved before
    /// muting.
    /// </summary>
    bool muteState = false;

    [SerializeField]
    SoundFader musicFader;

    [SerializeField]
    ObjectRecycler objRecycler;
    
    [SerializeField]
    GameObject prefabAudioSource2D;
    [SerializeField]
    GameObject prefabAudioSource3D;

    #endregion

    #region Properties
    public float MusicVolume
    {
        get { return musicOn ? maxMusicVolume : 0; }
        // Only exactly 1 turns music on; any other value, 0.5 included, turns it off. The source
        // takes the capped volume the getter reports, except during a crossfade, because the fade
        // coroutine sets it every frame.
        set { musicOn = value == 1 ? true : false; if (!musicFader.IsCrossfading) musicFader.currentSource.volume = MusicVolume; }
    }


    public float SoundVolume
    {
        get { return soundOn ? maxSoundVolume : 0; }
        // Follows the same exact-1 rule as MusicVolume but changes no playing source; effect
        // sources read SoundVolume only when they start.
        set { soundOn = value == 1 ? true : false; }
    }

    #endregion

    #region Getters & Setters

    bool musicOn
    {
        get { return SaveManager.Data.isMusicOn; }
        set { SaveManager.Data.isMusicOn = value; }
    }

    bool soundOn
    {
        get { return SaveManager.Data.isSoundOn; }
        set { SaveManager.Data.isSoundOn = value; }
    }
    #endregion

    #region Public Methods
    public void DestroySource(GameObject gameObject)
    {
        objRecycler.Recycle(gameObject);
    }
    public void PauseMusic()
    {
        musicFader.Pause();
    }

    public void PlayMusic(SoundReference aClip, bool aLoop = true)
    {
        musicFader.Play(aClip, aLoop, false);
    }

    public AudioSource PlaySound2D(SoundReference aClip, float aPitch = 1)
    {
        if (aClip == null)
        {
            UnityEngine.Debug.LogWarning("Sound not assigned!");
            return null;
        }
        return PlayClipFromPrefabedSource(prefabAudioSource2D, aClip, Vector3.zero, aPitch);
    }

    public AudioSource PlaySound2DClip(AudioClip aClip, float aPitch = 1)
    {
        return PlayClipFromPrefabedSource(prefabAudioSource2D, aClip, Vector3.zero, aPitch);
    }

    public AudioSource PlaySound3D(SoundReference aClip, Vector3 position, float aPitch = 1)
    {
        if (aClip == null)
        {
            UnityEngine.Debug.LogWarning("Sound not assigned!");
            return null;
        }
        return PlayClipFromPrefabedSource(prefabAudioSource3D, aClip, position, aPitch);
    }

    public void PlaySource(SoundReference aClip, AudioSource aSource, bool aLoop)
    {
        aSource.volume = SoundVolume;
        aSource.loop = aLoop;
        // Assigning the SoundReference uses its implicit conversion, so a multiple-clip reference
        // picks a fresh random clip on each call.
        aSource.clip = aClip;
        aSource.Play();
    }

    public void StopSource(AudioSource aSource)
    {
        aSource.Stop();
    }
    public void MuteAudio()
    {
        if (muteState)
            return;
        muteState = true;


        soundOnBeforeMute = soundOn;
        musicOnBeforeMute = musicOn;
        // muteState is true at this point, so both flags become false.
        soundOn = !muteState;
        musicOn = !muteState;

        UpdateMusicVolume();
    }

    public void RestoreAudio()
    {
        if (!muteState)
            return;

        muteState = false;
        soundOn = soundOnBeforeMute;
        musicOn = musicOnBeforeMute;

        UpdateMusicVolume();
    }

    /// <summary>
    /// Forces a crossfade to the clip already on the current source, which restarts it from time 0
    /// on the other source at the newly computed volume. Nothing happens if no clip is loaded.
    /// </summary>
    public void UpdateMusicVolume()
    {
        musicFader.Play(musicFader.currentSource.clip, musicFader.currentSource.loop, true);
    }
    #endregion

    #region Private Methods

    protected override void OnCreation()
    {
        objRecycler.PreInstantiate();
    }

    /// <summary>
    /// Returns null when the recycler gives no object. The object goes back to the pool after the
    /// clip's length in seconds at the given pitch.
    /// </summary>
    AudioSource PlayClipFromPrefabedSource(GameObject aPrefab, AudioClip aClip, Vector3 position, float aPitch)
    {
        GameObject go = objRecycler.InstantiateObject(aPrefab, position, Quaternion.identity);
        if (go)
        {
            AudioSource aSource = go.GetComponent<AudioSource>();
            aSource.gameObject.name = aClip.name;
            aSource.clip = aClip;
            aSource.pitch = aPitch;
            aSource.volume = SoundVolume;
            aSource.PlayOneShot(aClip);


            // Example: a 3 s clip at pitch 1.5 goes back to the pool after 2 s.
            objRecycler.Recycle(aSource.gameObject, aClip.length / aPitch);

            return aSource;
        }

        return null;


    }
    #endregion
}
