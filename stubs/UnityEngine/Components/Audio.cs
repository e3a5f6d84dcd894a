// Stand-in for UnityEngine audio: AudioClip, AudioSource (isPlaying timed on unscaled time), AudioListener, AudioMixer (no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            // The channels and stream arguments are dropped, while Unity's clip keeps its channel
            // count.
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.frequency = frequency;
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        // Host-visible: how many times Play/PlayDelayed ran.
        public int playCount;

        private bool m_Playing;
        private float m_StartTime;

        private static float Now => Time.unscaledTime;

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || clip == null) return false;
                // The end of playback ignores pitch here, while in Unity a pitch of 2 finishes a
                // clip in half its length.
                return loop || Now < m_StartTime + clip.length;
            }
        }

        public void Play()
        {
            playCount++;
            m_Playing = true;
            m_StartTime = Now;
        }

        public void PlayDelayed(float delay)
        {
            playCount++;
            m_Playing = true;
            m_StartTime = Now + delay;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}
