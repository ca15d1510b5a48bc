// Stand-in for UnityEngine.Playables and UnityEngine.Timeline (the engine is not on this
// machine): ScriptableObject, PlayableAsset, PlayableDirector (plays on simulated time and drives
// the control clip's ITimeControl calls), TimelineAsset with group and child tracks.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1 }

    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration { get { return 0; } }
    }

    /// <summary>Plays its asset on simulated time. A TimelineAsset's control clip makes the calls a
    /// control track makes on the ITimeControl components of this object: OnControlTimeStart at the
    /// clip's start, SetTime each frame inside it, OnControlTimeStop at its end.</summary>
    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.None;
        public bool playOnAwake { get; set; } = true;
        public PlayState state { get; private set; } = PlayState.Paused;
        public double time { get; set; }
        public double duration { get { return playableAsset != null ? playableAsset.duration : 0; } }
        float lastTick;
        bool inClip;

        public void Play()
        {
            if (state == PlayState.Playing) return;
            state = PlayState.Playing;
            time = 0;
            inClip = false;
            lastTick = World.time;
            if (!World.directors.Contains(this)) World.directors.Add(this);
        }

        public void Stop()
        {
            if (state != PlayState.Playing) return;
            state = PlayState.Paused;
            World.directors.Remove(this);
            if (inClip) { inClip = false; Each(c => c.OnControlTimeStop()); }
            time = 0;
        }

        public void Pause() { state = PlayState.Paused; }

        public void Resume() { if (World.directors.Contains(this)) { state = PlayState.Playing; lastTick = World.time; } }

        internal void Tick()
        {
            if (state != PlayState.Playing || !m_enabled || ReferenceEquals(go, null) || !go.ActiveInHierarchy) { lastTick = World.time; return; }
            time += World.time - lastTick;
            lastTick = World.time;
            var tl = playableAsset as TimelineAsset;
            if (tl != null && tl.controlEnd > tl.controlStart)
            {
                if (!inClip && time >= tl.controlStart && time < tl.controlEnd)
                {
                    inClip = true;
                    Each(c => c.OnControlTimeStart());
                }
                if (inClip && state == PlayState.Playing)
                {
                    Each(c => c.SetTime(System.Math.Min(time, tl.controlEnd) - tl.controlStart));
                    if (time >= tl.controlEnd - 1e-4)
                    {
                        inClip = false;
                        Each(c => c.OnControlTimeStop());
                    }
                }
            }
            if (state == PlayState.Playing && time >= duration && extrapolationMode == DirectorWrapMode.None)
            {
                state = PlayState.Paused;
                World.directors.Remove(this);
            }
        }

        void Each(System.Action<ITimeControl> call)
        {
            foreach (var c in go.components.ToArray())
                if (c is ITimeControl tc && !c.destroyed)
                {
                    try { call(tc); }
                    catch (System.Exception e) { Debug.LogException(e); }
                }
        }
    }
}

namespace UnityEngine.Timeline
{
    public interface ITimeControl
    {
        void SetTime(double time);
        void OnControlTimeStart();
        void OnControlTimeStop();
    }

    public class TrackAsset : PlayableAsset
    {
        internal GroupTrack parent;
        internal readonly List<TrackAsset> children = new List<TrackAsset>();

        public bool muted { get; set; }
        public GroupTrack GetGroup() { return parent; }
        public IEnumerable<TrackAsset> GetChildTracks() { return children.ToArray(); }

        internal T Add<T>(string name) where T : TrackAsset, new()
        {
            var t = new T { m_name = name, parent = this as GroupTrack };
            children.Add(t);
            return t;
        }
    }

    public class GroupTrack : TrackAsset { }

    public class ActivationTrack : TrackAsset { }

    public class AudioTrack : TrackAsset { }

    public class ControlTrack : TrackAsset { }

    public class TimelineAsset : PlayableAsset
    {
        internal readonly List<TrackAsset> roots = new List<TrackAsset>();
        internal double length, controlStart, controlEnd;

        public override double duration { get { return length; } }

        /// <summary>Every track that has no child tracks (groups are not output tracks).</summary>
        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            var list = new List<TrackAsset>();
            foreach (var r in roots) Leaves(r, list);
            return list;
        }

        public IEnumerable<TrackAsset> GetRootTracks() { return roots.ToArray(); }

        static void Leaves(TrackAsset t, List<TrackAsset> list)
        {
            if (t.children.Count == 0) { if (!(t is GroupTrack)) list.Add(t); return; }
            foreach (var c in t.children) Leaves(c, list);
        }

        T Root<T>(string name) where T : TrackAsset, new()
        {
            var t = new T { m_name = name };
            roots.Add(t);
            return t;
        }

        /// <summary>The character intro: per-language group tracks (Japanese, English[, Spanish] in that
        /// order, as CharacterIntroScript expects) and a control track whose clip runs 0.5 s to 6 s.</summary>
        internal static TimelineAsset CharacterIntro()
        {
            var tl = new TimelineAsset { m_name = "CharacterIntro", length = 6.5, controlStart = 0.5, controlEnd = 6.0 };
            var title = tl.Root<GroupTrack>("Title");
            title.Add<ActivationTrack>("TitleJpn");
            title.Add<ActivationTrack>("TitleEng");
            title.Add<ActivationTrack>("TitleSpa");
            var text = tl.Root<GroupTrack>("Message");
            text.Add<ActivationTrack>("MessageJpn");
            text.Add<ActivationTrack>("MessageEng");
            text.Add<ActivationTrack>("MessageSpa");
            var voice = tl.Root<GroupTrack>("Voice");
            voice.Add<AudioTrack>("VoiceJpn");
            voice.Add<AudioTrack>("VoiceEng");
            tl.Root<ControlTrack>("Control");
            return tl;
        }
    }
}
