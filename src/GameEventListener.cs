/*
 * MonoBehaviour bridge from a GameEvent to a UnityEvent. While enabled it is registered on its
 * event, and each broadcast forwards the payload to the configured response. SetEvent binds an
 * event and a callback at runtime.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;

[System.Serializable] public class UnityEventWithData : UnityEngine.Events.UnityEvent<GameEventData> { }

///
/// Definition of a behaviour that will be listening to
/// a certain GameEvent
///
public class GameEventListener : MonoBehaviour, IGameEventListener
{
    [Space]
    [SerializeField] protected GameEvent _event;
    [SerializeField] protected UnityEventWithData _response;
    public UnityEventWithData Response { get => _response; }
    public GameEvent Event { get => _event; }

    // Method to be called in the OnBroadcast method
    public void OnBroadcast(GameEventData data)
    {
        _response?.Invoke(data);
    }

    private void OnEnable()
    {
        // Registration follows the component's enabled state, and OnDisable removes it.
        if (_event != null)
            _event.AddListener(this);
    }

    private void OnDisable()
    {
        if (_event != null)
            _event.RemoveListener(this);
    }

    public void SetEvent(GameEvent gameEvent, UnityAction<GameEventData> callback)
    {
        _event = gameEvent;
        if (_response == null)
            _response = new UnityEventWithData();

        bool exists = false;
        // Only persistent entries are compared. A match needs the same method name and the same
        // target hash code, with a missing target counted as -1. Listeners added at runtime are
        // not seen by this check.
        for (int i = 0, c = _response.GetPersistentEventCount(); i < c; i++)
        {
            string method = _response.GetPersistentMethodName(i);
            var target = _response.GetPersistentTarget(i);
            if ((callback.Method?.Name ?? string.Empty) == method)
            {
                if ((target?.GetHashCode() ?? -1) == (callback.Target?.GetHashCode() ?? -1))
                {
                    Debug.LogWarning("Action " + (method ?? "null") + " already exists in event " + (gameEvent?.name ?? "null"));
                    exists = true;
                }
            }
        }

        if (!exists)
            _response.AddListener(callback);

        _event.AddListener(this);
    }

    public string GetObjectName() {
        return gameObject.name;
    }
}
