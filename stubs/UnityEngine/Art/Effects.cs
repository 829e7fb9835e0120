// Stand-in for UnityEngine.Light and ParticleSystem (Unity engine): a light keeps its settings; a particle system knows it is playing after Play until Stop, or until its duration has passed in game time when not looping. Nothing is drawn.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float shadowStrength = 1f, shadowBias = 0.05f, shadowNormalBias = 0.4f;
    }

    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float startedAt;

        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public bool isPlaying
        {
            get { return playing && gameObject.activeInHierarchy && (loop || Time.time - startedAt < duration); }
        }
    }
}
