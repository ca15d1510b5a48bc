// Stand-in for UnityEngine's audio (the engine is not on this machine): AudioClip (name, length),
// AudioSource (play/stop/pause over the clip's length on simulated time), AudioListener, and
// UnityEngine.Audio's AudioMixer (group names from a .mixer text file) and AudioMixerGroup.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float m_length;
        internal int m_frequency = 8000, m_channels = 1, m_samples;

        public float length { get { return m_length; } }
        public int frequency { get { return m_frequency; } }
        public int channels { get { return m_channels; } }
        public int samples { get { return m_samples; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { m_name = name, m_samples = lengthSamples, m_channels = channels, m_frequency = frequency, m_length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip m_clip;
        bool playing, paused;
        float startTime, pausedAt;

        public AudioClip clip { get { return m_clip; } set { m_clip = value; } }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Elapsed { get { return paused ? pausedAt : World.time - startTime; } }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || m_clip == null || !m_enabled || ReferenceEquals(go, null) || !go.ActiveInHierarchy) return false;
                return loop || Elapsed < m_clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!playing || m_clip == null) return 0f;
                float e = Elapsed;
                if (loop && m_clip.length > 0) return e % m_clip.length;
                return Mathf.Min(e, m_clip.length);
            }
            set
            {
                if (paused) pausedAt = value; else startTime = World.time - value;
            }
        }

        public void Play()
        {
            playing = true; paused = false;
            startTime = World.time;
        }

        public void Play(ulong delay) { Play(); }

        public void PlayOneShot(AudioClip clip) { }

        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop() { playing = false; paused = false; }

        public void Pause()
        {
            if (!playing || paused) return;
            pausedAt = World.time - startTime;
            paused = true;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime = World.time - pausedAt;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Groups whose name contains subPath (Unity matches on the group path).</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.m_name.Contains(subPath ?? "")).ToArray();
        }

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }

        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }

        public bool ClearFloat(string name) { return parameters.Remove(name); }

        /// <summary>A mixer from text: one group name a line ('#' lines and blanks skipped).</summary>
        internal static AudioMixer Parse(string name, string text)
        {
            var m = new AudioMixer { m_name = name };
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                m.groups.Add(new AudioMixerGroup { m_name = line, audioMixer = m });
            }
            return m;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; internal set; }
    }
}
