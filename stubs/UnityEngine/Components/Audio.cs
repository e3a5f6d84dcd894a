// Stand-in for UnityEngine audio: AudioClip, AudioSource (isPlaying timed on unscaled time), AudioListener, AudioMixer (no sound).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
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
        public bool mute;
        public bool playOnAwake = true;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        // Host-visible: how many times Play/PlayDelayed/PlayOneShot ran, and the last clip given to PlayOneShot.
        public int playCount;
        public AudioClip lastOneShot;

        private bool m_Playing;
        private float m_StartTime;
        private float m_OneShotEnd = float.NegativeInfinity;

        private static float Now => Time.unscaledTime;

        public bool isPlaying
        {
            get
            {
                if (Now < m_OneShotEnd) return true;
                if (!m_Playing || clip == null) return false;
                return loop || Now < m_StartTime + clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!m_Playing || clip == null) return 0f;
                float t = Mathf.Max(0f, Now - m_StartTime);
                if (loop && clip.length > 0f) return t % clip.length;
                return Mathf.Min(t, clip.length);
            }
            set { m_StartTime = Now - value; }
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

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            playCount++;
            lastOneShot = oneShot;
            if (oneShot != null) m_OneShotEnd = Mathf.Max(m_OneShotEnd, Now + oneShot.length);
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotEnd = float.NegativeInfinity;
        }

        public void Pause() { m_Playing = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Params = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Params[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) { return m_Params.TryGetValue(name, out value); }

        public bool ClearFloat(string name) { return m_Params.Remove(name); }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
