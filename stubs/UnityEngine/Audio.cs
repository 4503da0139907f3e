// Stand-in for the Unity engine: AudioSource and AudioClip keep play state; a clip plays until its length has
// passed (for ever when it loops). No sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        float startedAt;
        float pausedAt = -1f;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get
            {
                if (!playing || pausedAt >= 0f) return false;
                if (!loop && clip != null && Time.time - startedAt >= clip.length) playing = false;
                return playing && clip != null;
            }
        }

        public float time
        {
            get
            {
                if (!playing || clip == null) return 0f;
                float t = (pausedAt >= 0f ? pausedAt : Time.time) - startedAt;
                return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
            }
            set { startedAt = Time.time - value; }
        }

        public void Play()
        {
            playing = true;
            pausedAt = -1f;
            startedAt = Time.time;
        }

        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }

        public void PlayDelayed(float delay)
        {
            Play();
            startedAt = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            playing = false;
            pausedAt = -1f;
        }

        public void Pause()
        {
            if (playing && pausedAt < 0f) pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (pausedAt < 0f) return;
            startedAt += Time.time - pausedAt;
            pausedAt = -1f;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
