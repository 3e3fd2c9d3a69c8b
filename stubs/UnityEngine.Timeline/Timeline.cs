// Stand-in for the Unity Timeline package: timeline assets, their tracks, clips and markers.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags] public enum ClipCaps { None = 0 }
    public interface ITimelineClipAsset { ClipCaps clipCaps { get; } }
    public interface IMarker { double time { get; } }

    public class TrackColorAttribute : Attribute { public TrackColorAttribute(float r, float g, float b) { } }
    public class TrackClipTypeAttribute : Attribute { public TrackClipTypeAttribute(Type clipClass) { } }
    public class TrackBindingTypeAttribute : Attribute { public TrackBindingTypeAttribute(Type type) { } }

    public class TimelineClip
    {
        public Object asset;
        public double start, duration = 5d;
        public double end => start + duration;
    }

    public abstract class TrackAsset : PlayableAsset
    {
        private readonly List<TimelineClip> clips = new List<TimelineClip>();
        private readonly List<IMarker> markers = new List<IMarker>();

        public IEnumerable<TimelineClip> GetClips() => clips;
        public int GetMarkerCount() => markers.Count;
        public IMarker GetMarker(int idx) => markers[idx];
        internal double end => Math.Max(clips.Count > 0 ? clips.Max(c => c.end) : 0d, markers.Count > 0 ? markers.Max(m => m.time) : 0d);

        public T CreateMarker<T>(double time) where T : Marker
        {
            var marker = CreateInstance<T>();
            marker.time = time;
            markers.Add(marker);
            return marker;
        }

        public TimelineClip CreateClip<T>() where T : PlayableAsset
        {
            var clip = new TimelineClip { asset = CreateInstance<T>(), start = end };
            clips.Add(clip);
            return clip;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }

    public class ControlTrack : TrackAsset { }

    public class ControlPlayableAsset : PlayableAsset
    {
        public ExposedReference<GameObject> sourceGameObject;
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }

    public class TimelineAsset : PlayableAsset
    {
        private readonly List<TrackAsset> tracks = new List<TrackAsset>();

        public double duration => tracks.Count > 0 ? tracks.Max(t => t.end) : 0d;
        public IEnumerable<TrackAsset> GetOutputTracks() => tracks;

        public T CreateTrack<T>(string name) where T : TrackAsset
        {
            var track = CreateInstance<T>();
            track.name = name;
            tracks.Add(track);
            return track;
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => Playable.Null;
    }
}
