// Stand-in for the Unity Timeline package: markers and signals (a signal emitter on a track notifies the receivers on the track's bound
// object as the director passes it), and the activation track (its clip shows the bound object while it plays).
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Playables;

namespace UnityEngine.Playables
{
    public interface INotification { PropertyName id { get; } }
    public interface INotificationReceiver { void OnNotify(Playable origin, INotification notification, object context); }
}

namespace UnityEngine.Timeline
{
    public abstract class Marker : ScriptableObject, IMarker
    {
        public double time { get; set; }
    }

    public class SignalAsset : ScriptableObject { }

    public class SignalEmitter : Marker, INotification
    {
        public SignalAsset asset;
        public PropertyName id => new PropertyName(asset != null ? asset.name : name);
    }

    public class SignalReceiver : MonoBehaviour, INotificationReceiver
    {
        [SerializeField] private List<SignalAsset> signals = new List<SignalAsset>();
        [SerializeField] private List<UnityEvent> reactions = new List<UnityEvent>();

        public void AddReaction(SignalAsset asset, UnityEvent reaction)
        {
            signals.Add(asset);
            reactions.Add(reaction);
        }

        public void OnNotify(Playable origin, INotification notification, object context)
        {
            if (notification is SignalEmitter emitter && emitter.asset != null)
                for (int i = 0; i < signals.Count; i++)
                    if (signals[i] == emitter.asset) reactions[i].Invoke();
        }
    }

    public class SignalTrack : TrackAsset { }

    public class ActivationTrack : TrackAsset { }

    public class ActivationPlayableAsset : PlayableAsset
    {
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner) => ScriptPlayable<ActivationBehaviour>.Create(graph);
    }

    public class ActivationBehaviour : PlayableBehaviour
    {
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (playerData is GameObject bound && !bound.activeSelf) bound.SetActive(true);
        }
    }
}
