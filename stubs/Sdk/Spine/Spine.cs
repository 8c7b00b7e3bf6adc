// Stand-in for the Spine runtime (spine-csharp, namespace Spine): skeleton data, skeleton, bones, animations with
// their event timelines, and the AnimationState that plays them on tracks over the engine's frames, firing
// Start, Event, Complete and End on the state and on each TrackEntry.
// The skeleton files are not shipped, so every skeleton is the blank one of SkeletonData.Blank: it has the bones
// that the game looks up by name, and any animation asked for exists, lasting one second with a "hit" event at its middle.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public delegate void StartEndDelegate(AnimationState state, int trackIndex);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
    public delegate void UpdateBonesDelegate(Spine.Unity.SkeletonAnimation skeletonAnimation);

    public class EventData
    {
        public readonly string name;
        public EventData(string name) { this.name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public interface Timeline { }

    public class EventTimeline : Timeline
    {
        public float[] Frames { get; }   // Frames[i] is the time of Events[i]
        public Event[] Events { get; }
        public EventTimeline(Event[] events)
        {
            Events = events;
            Frames = Array.ConvertAll(events, e => e.Time);
        }
    }

    public class Animation
    {
        public readonly string name;
        public float duration;
        public List<Timeline> Timelines { get; } = new List<Timeline>();
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }

        /// Fires the events whose time lies in [from, to) on the animation's own time line.
        internal void FireEvents(float from, float to, Action<Event> fire)
        {
            foreach (var tl in Timelines)
                if (tl is EventTimeline et)
                    foreach (var e in et.Events)
                        if (e.Time >= from && e.Time < to) fire(e);
        }
    }

    public class Bone
    {
        public readonly string name;
        public readonly Bone parent;
        public readonly List<Bone> children = new List<Bone>();
        public Bone(string name, Bone parent) { this.name = name; this.parent = parent; parent?.children.Add(this); }
    }

    public class SkeletonData
    {
        /// The bones that the game's code asks a character for by name.
        static readonly string[] BlankBones = { "shadow", "center", "hpbar", "hit", "attack" };
        internal const float BlankDuration = 1f;

        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public readonly List<Bone> Bones = new List<Bone>();

        public static SkeletonData Blank()
        {
            var d = new SkeletonData();
            var root = new Bone("root", null);
            d.Bones.Add(root);
            foreach (var n in BlankBones) d.Bones.Add(new Bone(n, root));
            return d;
        }

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            if (!animations.TryGetValue(animationName, out var a))
            {
                a = new Animation(animationName, BlankDuration);
                a.Timelines.Add(new EventTimeline(new[] { new Event(BlankDuration / 2f, new EventData("hit")) }));
                animations.Add(animationName, a);
            }
            return a;
        }
    }

    public class Skeleton
    {
        public readonly SkeletonData data;
        public float R = 1f, G = 1f, B = 1f, A = 1f;
        string skin;

        public Skeleton(SkeletonData data) { this.data = data; }

        public Bone FindBone(string boneName) => data.Bones.Find(b => b.name == boneName);
        public void SetSkin(string skinName) { skin = skinName; }
        public void SetColor(Color c) { R = c.r; G = c.g; B = c.b; A = c.a; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        /// Seconds after the start of the entry before it on the track at which this one starts.
        public float Delay { get; set; }
        public float Time { get; set; }
        public float TimeScale { get; set; } = 1f;
        internal TrackEntry next;

        public event StartEndDelegate Start, End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        internal void OnStart(AnimationState s, int i) => Start?.Invoke(s, i);
        internal void OnEnd(AnimationState s, int i) => End?.Invoke(s, i);
        internal void OnEvent(AnimationState s, int i, Spine.Event e) => Event?.Invoke(s, i, e);
        internal void OnComplete(AnimationState s, int i, int n) => Complete?.Invoke(s, i, n);
    }

    public class AnimationState
    {
        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public float TimeScale { get; set; } = 1f;

        public event StartEndDelegate Start, End;
        public event EventDelegate Event;
        public event CompleteDelegate Complete;

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        void SetCurrent(int i, TrackEntry e)
        {
            while (tracks.Count <= i) tracks.Add(null);
            var old = tracks[i];
            tracks[i] = e;
            if (old != null) { old.OnEnd(this, i); End?.Invoke(this, i); }
            if (e != null) { e.OnStart(this, i); Start?.Invoke(this, i); }
        }

        /// Plays the animation at once on the track, ending what played there and dropping what was queued.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
            SetCurrent(trackIndex, e);
            return e;
        }

        /// Queues the animation after the last one on the track. A delay of zero or less counts from the end of that one.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var e = new TrackEntry { Animation = data.FindAnimation(animationName), Loop = loop };
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                e.Time = -Math.Max(delay, 0f);
                SetCurrent(trackIndex, e);
                return e;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0f) delay += last.Animation.duration;
            e.Delay = delay;
            last.next = e;
            return e;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var cur = tracks[i];
                if (cur == null) continue;
                float last = cur.Time, now = last + delta * cur.TimeScale, dur = cur.Animation.duration;
                cur.Time = now;
                if (dur <= 0f) dur = float.Epsilon;

                if (cur.Loop)
                {
                    int l0 = (int)Math.Floor(last / dur), l1 = (int)Math.Floor(now / dur);
                    for (int k = Math.Max(l0, 0); k <= l1; k++)
                        cur.Animation.FireEvents(last - k * dur, now - k * dur, e => FireEvent(i, cur, e));
                    if (l1 > l0 && now >= dur) FireComplete(i, cur, l1);
                }
                else
                {
                    if (last < dur)
                    {
                        cur.Animation.FireEvents(last, now >= dur ? float.PositiveInfinity : now, e => FireEvent(i, cur, e));
                        if (now >= dur) FireComplete(i, cur, 1);
                    }
                }
                if (tracks[i] != cur) continue; // a handler changed the track

                var next = cur.next;
                if (next != null && now >= next.Delay)
                {
                    next.Time = now - next.Delay;
                    SetCurrent(i, next);
                }
                else if (next == null && !cur.Loop && now >= dur)
                    SetCurrent(i, null); // a one-shot animation that nothing follows ends and leaves the track
            }
        }

        void FireEvent(int i, TrackEntry e, Spine.Event ev) { e.OnEvent(this, i, ev); Event?.Invoke(this, i, ev); }
        void FireComplete(int i, TrackEntry e, int n) { e.OnComplete(this, i, n); Complete?.Invoke(this, i, n); }

        /// The names of the animations playing, track by track.
        public override string ToString()
        {
            var names = new List<string>();
            foreach (var t in tracks) if (t != null) names.Add(t.Animation.name);
            return string.Join(", ", names);
        }
    }
}
