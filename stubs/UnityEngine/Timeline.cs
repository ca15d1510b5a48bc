// Stand-in for UnityEngine.Playables and UnityEngine.Timeline (the engine is not on this
// machine): PlayableAsset, PlayableDirector (plays on simulated time and drives the control clip's
// ITimeControl calls), TimelineAsset with group and child tracks.
using System.Collections.Generic;
using StandIn;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : Object { }

    /// <summary>Plays its asset on simulated time. A TimelineAsset's control clip makes the calls a
    /// control track makes on the ITimeControl components of this object: OnControlTimeStart at the
    /// clip's start, SetTime each frame inside it, OnControlTimeStop at its end.</summary>
    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        bool playing;
        double time;
        float lastTick;
        bool inClip;

        public void Play()
        {
            if (playing) return;
            playing = true;
            time = 0;
            inClip = false;
            lastTick = World.time;
            if (!World.directors.Contains(this)) World.directors.Add(this);
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            World.directors.Remove(this);
            if (inClip) { inClip = false; Each(c => c.OnControlTimeStop()); }
            time = 0;
        }

        internal void Tick()
        {
            if (!playing || !m_enabled || ReferenceEquals(go, null) || !go.ActiveInHierarchy) { lastTick = World.time; return; }
            time += World.time - lastTick;
            lastTick = World.time;
            var tl = (TimelineAsset)playableAsset;
            if (!inClip && time >= tl.controlStart && time < tl.controlEnd)
            {
                inClip = true;
                Each(c => c.OnControlTimeStart());
            }
            if (inClip && playing)
            {
                Each(c => c.SetTime(System.Math.Min(time, tl.controlEnd) - tl.controlStart));
                if (time >= tl.controlEnd - 1e-4)
                {
                    inClip = false;
                    Each(c => c.OnControlTimeStop());
                }
            }
            if (playing && time >= tl.length)
            {
                playing = false;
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
    }

    public class GroupTrack : TrackAsset
    {
        internal void Add(string name) { children.Add(new TrackAsset { m_name = name, parent = this }); }
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> roots = new List<TrackAsset>();
        internal double length, controlStart, controlEnd;

        /// <summary>Every track that has no child tracks (groups are not output tracks).</summary>
        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            var list = new List<TrackAsset>();
            foreach (var r in roots) Leaves(r, list);
            return list;
        }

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
            title.Add("TitleJpn");
            title.Add("TitleEng");
            title.Add("TitleSpa");
            var text = tl.Root<GroupTrack>("Message");
            text.Add("MessageJpn");
            text.Add("MessageEng");
            text.Add("MessageSpa");
            var voice = tl.Root<GroupTrack>("Voice");
            voice.Add("VoiceJpn");
            voice.Add("VoiceEng");
            tl.Root<TrackAsset>("Control");
            return tl;
        }
    }
}
