// Stand-in for the Unity engine: playables and the PlayableDirector, which plays a timeline's clips on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine
{
    public struct PropertyName : IEquatable<PropertyName>
    {
        private readonly string id;
        public PropertyName(string name) { id = name ?? string.Empty; }
        public static implicit operator PropertyName(string name) => new PropertyName(name);
        public bool Equals(PropertyName other) => (id ?? string.Empty) == (other.id ?? string.Empty);
        public override bool Equals(object obj) => obj is PropertyName p && Equals(p);
        public override int GetHashCode() => (id ?? string.Empty).GetHashCode();
        public override string ToString() => id ?? string.Empty;
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }
    public struct FrameData { }

    public interface IExposedPropertyTable
    {
        Object GetReferenceValue(PropertyName id, out bool idValid);
    }

    public struct ExposedReference<T> where T : Object
    {
        public PropertyName exposedName;
        public Object defaultValue;

        public T Resolve(IExposedPropertyTable resolver)
        {
            if (resolver != null)
            {
                Object value = resolver.GetReferenceValue(exposedName, out bool valid);
                if (valid) return value as T;
            }
            return defaultValue as T;
        }
    }

    public class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }

    internal class PlayableNode
    {
        internal PlayableBehaviour behaviour;
        internal PlayState state = PlayState.Playing;
    }

    public struct Playable
    {
        internal PlayableNode node;
        public static Playable Null => default;
        public bool IsNull() => node == null;
        public void Play() { if (node != null) node.state = PlayState.Playing; }
        public void Pause() { if (node != null) node.state = PlayState.Paused; }
        public PlayState GetPlayState() => node?.state ?? PlayState.Paused;
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        private PlayableNode node;

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0)
        {
            var playable = new ScriptPlayable<T> { node = new PlayableNode { behaviour = new T() } };
            graph.data?.nodes.Add(playable.node);
            return playable;
        }

        public T GetBehaviour() => node?.behaviour as T;
        public static implicit operator Playable(ScriptPlayable<T> p) => new Playable { node = p.node };
    }

    internal class GraphData
    {
        internal PlayableDirector director;
        internal PlayableNode root = new PlayableNode();
        internal readonly List<PlayableNode> nodes = new List<PlayableNode>();
        internal readonly List<(TimelineClip clip, TrackAsset track, Playable playable)> clips = new List<(TimelineClip, TrackAsset, Playable)>();
        internal double notified = -1d;
    }

    public struct PlayableGraph
    {
        internal GraphData data;
        public bool IsValid() => data != null;
        public IExposedPropertyTable GetResolver() => data?.director;
        public Playable GetRootPlayable(int index) => index == 0 && data != null ? new Playable { node = data.root } : Playable.Null;
    }

    public class PlayableDirector : MonoBehaviour, IExposedPropertyTable
    {
        public PlayableAsset playableAsset;
        public double time, initialTime;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
        public DirectorUpdateMode timeUpdateMode = DirectorUpdateMode.GameTime;
        public bool playOnAwake = true;
        public event Action<PlayableDirector> stopped;
        private readonly Dictionary<Object, Object> bindings = new Dictionary<Object, Object>();
        private readonly Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();

        public PlayableGraph playableGraph { get; private set; }
        public double duration => playableAsset is TimelineAsset timeline ? timeline.duration : 0d;
        public PlayState state => playableGraph.IsValid() ? playableGraph.GetRootPlayable(0).GetPlayState() : PlayState.Paused;

        public void SetGenericBinding(Object key, Object value) => bindings[key] = value;
        public Object GetGenericBinding(Object key) => key != null && bindings.TryGetValue(key, out Object value) ? value : null;
        public Object GetReferenceValue(PropertyName id, out bool idValid) => (idValid = references.TryGetValue(id, out Object value)) ? value : null;
        public void SetReferenceValue(PropertyName id, Object value) => references[id] = value;

        private void Start() { if (playOnAwake && playableAsset != null && !playableGraph.IsValid()) Play(); }

        public void Play()
        {
            if (!playableGraph.IsValid())
            {
                var data = new GraphData { director = this };
                playableGraph = new PlayableGraph { data = data };
                time = initialTime;
                if (playableAsset is TimelineAsset timeline)
                    foreach (TrackAsset track in timeline.GetOutputTracks())
                        foreach (TimelineClip clip in track.GetClips())
                            if (clip.asset is PlayableAsset asset)
                                data.clips.Add((clip, track, asset.CreatePlayable(playableGraph, gameObject)));
                foreach (PlayableNode node in data.nodes.ToArray()) node.behaviour?.OnGraphStart(new Playable { node = node });
            }
            playableGraph.GetRootPlayable(0).Play();
        }

        public void Stop()
        {
            if (!playableGraph.IsValid()) return;
            playableGraph = default;
            time = initialTime;
            stopped?.Invoke(this);
        }

        private void Update()
        {
            if (state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual) return;
            time += timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            double length = duration;
            if (time >= length)
            {
                if (extrapolationMode == DirectorWrapMode.None) { time = length; Evaluate(); Stop(); return; }
                time = extrapolationMode == DirectorWrapMode.Loop && length > 0d ? time % length : length;
            }
            Evaluate();
        }

        private void Evaluate()
        {
            GraphData data = playableGraph.data;
            foreach (var (clip, track, playable) in data.clips.ToArray())
            {
                if (playableGraph.data != data || state != PlayState.Playing) return;
                if (!playable.IsNull() && playable.GetPlayState() == PlayState.Playing && time >= clip.start && time <= clip.end)
                    playable.node.behaviour?.ProcessFrame(playable, new FrameData(), GetGenericBinding(track));
            }
            if (playableAsset is TimelineAsset timeline) // the markers passed since the last frame notify the track's bound object
                foreach (TrackAsset track in timeline.GetOutputTracks())
                    for (int i = 0; i < track.GetMarkerCount(); i++)
                        if (track.GetMarker(i) is INotification n && track.GetMarker(i).time > data.notified && track.GetMarker(i).time <= time)
                            foreach (var receiver in Receivers(GetGenericBinding(track))) receiver.OnNotify(new Playable { node = data.root }, n, null);
            data.notified = time;
        }

        private static IEnumerable<INotificationReceiver> Receivers(Object bound) =>
            bound is GameObject go ? go.GetComponents<INotificationReceiver>() : bound is Component c ? c.GetComponents<INotificationReceiver>() : new INotificationReceiver[0];
    }
}
