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

        public float length { get { return m_length; } }
    }

    public sealed class AudioSource : Behaviour
    {
        bool playing, paused;
        float startTime, pausedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null || !m_enabled || ReferenceEquals(go, null) || !go.ActiveInHierarchy) return false;
                return loop || World.time - startTime < clip.length;
            }
        }

        public void Play()
        {
            playing = true; paused = false;
            startTime = World.time;
        }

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

    public sealed class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        internal List<AudioMixerGroup> groups = new List<AudioMixerGroup>();

        /// <summary>Groups whose name contains subPath (Unity matches on the group path).</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.m_name.Contains(subPath ?? "")).ToArray();
        }

        /// <summary>A mixer from text: one group name a line ('#' lines and blanks skipped).</summary>
        internal static AudioMixer Parse(string name, string text)
        {
            var m = new AudioMixer { m_name = name };
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                m.groups.Add(new AudioMixerGroup { m_name = line });
            }
            return m;
        }
    }

    public class AudioMixerGroup : Object { }
}
