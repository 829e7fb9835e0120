// The AudioManager prefab (music fader with two sources, a recycler, the 2D and 3D one-shot source prefabs that follow
// the sound setting) and the music clips that SoundRefSingleClipResource loads from Resources "BigAssets/<name>".
using UnityEngine;

public static partial class Start
{
    static readonly string[] BigAssetClips = { "MainMenuMusic", "GameMusic", "BossMusic" };

    static void RegisterAudioPrefabs()
    {
        Resources.Register("AudioManager", () =>
        {
            AudioManager audio = B.New<AudioManager>("AudioManager");
            SoundFader fader = B.New<SoundFader>("MusicFader", audio.transform);
            fader.sources = new[] { fader.gameObject.AddComponent<AudioSource>(), fader.gameObject.AddComponent<AudioSource>() };
            fader.currentSource = fader.sources[0];
            B.Set(fader, "volumeType", SoundFader.VolumeType.Music);
            B.Set(audio, "musicFader", fader, "objRecycler", B.New<ObjectRecycler>("AudioRecycler", audio.transform),
                "prefabAudioSource2D", AudioSoundSource("AudioSource2D"),
                "prefabAudioSource3D", AudioSoundSource("AudioSource3D"));
            return audio.gameObject;
        });

        foreach (string clip in BigAssetClips)
        {
            string name = clip;
            Resources.Register("BigAssets/" + name, () => new AudioClip { name = name, length = 60f });
        }
    }

    /// <summary>A one-shot sound's source: off in the prefab; its SoundFXChecker turns it on while the sound setting is on.</summary>
    static GameObject AudioSoundSource(string name)
    {
        AudioSource source = B.New<AudioSource>(name);
        source.enabled = false;
        source.gameObject.AddComponent<SoundFXChecker>().source = source;
        return source.gameObject;
    }
}
