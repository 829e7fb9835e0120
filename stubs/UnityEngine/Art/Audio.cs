// Stand-in for UnityEngine.AudioClip and AudioSource (Unity engine): silent; a source knows it is playing after Play until Stop or Pause, or until its clip's length has passed in unscaled time when not looping.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; a blank clip lasts one second unless the start sets another length.</summary>
        public float length = 1f;
        public int frequency = 44100;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f, pitch = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float startedAt, offset;   // unscaled time of the last start, clip position at that time
        [NonSerialized] float oneShotsUntil;

        float Rate { get { return Math.Abs(pitch); } }
        float Position { get { return playing ? offset + (Time.unscaledTime - startedAt) * Rate : offset; } }
        bool Finished { get { return clip == null || !loop && Position >= clip.length; } }

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                return playing && !Finished || Time.unscaledTime < oneShotsUntil;
            }
        }

        /// <summary>Playback position in seconds; 0 after a clip that does not loop has ended.</summary>
        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0f) return 0f;
                float p = Position;
                if (loop) return p % clip.length;
                return p >= clip.length ? 0f : p;
            }
            set { offset = Math.Max(0f, value); startedAt = Time.unscaledTime; }
        }

        public int timeSamples
        {
            get { return clip == null ? 0 : (int)(time * clip.frequency); }
            set { time = clip == null ? 0f : value / (float)clip.frequency; }
        }

        /// <summary>Starts from the position set or paused at; from the start when playing already or after the end.</summary>
        public void Play()
        {
            offset = playing || Finished ? 0f : time;
            startedAt = Time.unscaledTime;
            playing = clip != null;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || Rate <= 0f) return;
            oneShotsUntil = Math.Max(oneShotsUntil, Time.unscaledTime + clip.length / Rate);
        }

        public void Pause()
        {
            if (!playing) return;
            offset = time;
            playing = false;
        }

        public void Stop() { playing = false; offset = 0f; oneShotsUntil = 0f; }
    }
}
