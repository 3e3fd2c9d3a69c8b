/*
 * A ScriptableObject event channel: listeners register on an event asset, and Broadcast hands the
 * current payload to each of them. Every public entry point except GetListenersNames first asks
 * ScriptableObjectsPool for the instance to use and forwards the call there when it is a different
 * object. Broadcasts do not nest: one requested while listeners are running is queued and replayed
 * after the current pass. Subclasses override data and GetDataType to carry a typed payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///
/// Base Game Event class definition.
/// This is a derivation of ScriptableObject, so whenever it is "broadcasted",
/// all the objects listening to it will get the same message.
///
[System.Serializable]
public class GameEventData
{
    /// <summary>
    /// Back-reference to the event that last broadcast this payload, set just before each listener
    /// call.
    /// </summary>
    private GameEvent _event;
    public GameEvent GetEvent()
    {
        return _event;
    }
    public void SetEvent(GameEvent _ev)
    {
        _event = _ev;
    }
}

public abstract class GameEvent : ScriptableObject, IEquatable<GameEvent>
{
    /// <summary>
    /// Payloads of broadcasts requested during a running pass, replayed in FIFO order.
    /// </summary>
    private readonly Queue<GameEventData> pendingGameEvents = new Queue<GameEventData>() ;
    /// <summary>
    /// True only while InternalBroadcast is running listeners.
    /// </summary>
    private bool beingBroadcasted ;

    public abstract Type GetDataType() ;

    public virtual GameEventData data { get; set; } = null;

    // Collection of listeners that will be waked up when an  event
    // is broadcasted.
    ///
    /// List of all the listeners for this event
    ///
    protected List<IGameEventListener> _listeners =
        new List<IGameEventListener>();

    ///
    /// Removes all the listeners for this event
    ///
    public void RemoveAllListeners()
    {
        // When the pool returns a different instance, the call goes there, so that instance's list
        // is the one cleared.
        var pooledObject = ScriptableObjectsPool.AddScriptableObjectToPool(this);
        if (!pooledObject.Equals(this))
        {
            pooledObject.RemoveAllListeners();
            return;
        }

        _listeners.Clear();
    }

    ///
    /// Adds a listener to this event
    ///
    /// <param name="listener">Listener to be added</param>
    public void AddListener(IGameEventListener listener)
    {
        var pooledObject = ScriptableObjectsPool.AddScriptableObjectToPool(this);
        if (!pooledObject.Equals(this))
        {
            pooledObject.AddListener(listener);
            return;
        }

        // Duplicates are ignored, so a listener registered twice still gets one call per
        // broadcast.
        if (!_listeners.Contains(listener))
            _listeners.Add(listener);
    }

    ///
    /// Removes a listener from this event
    ///
    /// <param name="listener">Listener to be removed</param>
    public void RemoveListener(IGameEventListener listener)
    {
        _listeners.RemoveAll(x => null == x);
        var pooledObject = ScriptableObjectsPool.AddScriptableObjectToPool(this);
        if (!pooledObject.Equals(this))
        {
            pooledObject.RemoveListener(listener);
            return;
        }

        if (_listeners.Contains(listener)) _listeners.Remove(listener);
    }
    ///
    /// Broadcasts the event to all the listeners,
    /// causing every listener to call its own OnBroadcast method
    ///
    private void InternalBroadcast()
    {
        beingBroadcasted = true;

        if (_listeners.Count > 0)
        {
            // Iterates a snapshot, so listeners that add or remove listeners during their callback
            // do not disturb this pass.
            var aux = new List<IGameEventListener>(_listeners);
            for (int i = 0; i < aux.Count; i++)
            {
                if (data == null)
                    data = new GameEventData();

                data.SetEvent(this);
                try
                {
                    // Each listener runs in its own try block, so a throwing listener is logged
                    // with its index and object name and the rest still run.
                    aux[i].OnBroadcast(data);
                }
                catch (Exception exception)
                {
                    var name = "null";
                    if (i < aux.Count)
                    {
                        var gameEventListener = aux[i];
                        if (gameEventListener != null)
                        {
                            var goName = gameEventListener.GetObjectName();
                            name = goName ?? "null";
                        }
                    }
                    
                    Debug.LogError("GameEvent->Broadcast :: Listener[" + i + " of " + aux.Count + "] = " + name + " :: " + exception);
                }
            }
        }

        beingBroadcasted = false;

        // Replays one queued payload, and that broadcast ends by replaying the next, so the queue
        // drains in order.
        if (pendingGameEvents.Count > 0)
        {
            var queuedEvent = pendingGameEvents.Dequeue();
            Broadcast(queuedEvent);
        }
    }
    
    public void Broadcast()
    {
        _listeners.RemoveAll(x => null == x);
        var pooledObject = ScriptableObjectsPool.AddScriptableObjectToPool(this);
        if (!pooledObject.Equals(this))
        {
            pooledObject.Broadcast(data);
            return;
        }

        // A call made from inside a listener queues the current data instead of starting a nested
        // pass.
        if (beingBroadcasted)
        {
            pendingGameEvents.Enqueue(data);
            return;
        }

        InternalBroadcast();
    }

    ///
    /// Broadcasts the event to all the listeners,
    /// causing every listener to call its own OnBroadcast(args) method.
    ///
    public void Broadcast(GameEventData broadcastData)
    {
        var pooledObject = ScriptableObjectsPool.AddScriptableObjectToPool(this);
        if (pooledObject.Equals(this))
        {
            if (beingBroadcasted)
            {
                pendingGameEvents.Enqueue(broadcastData);
            }
            else
            {
                // Goes through the data property, so a subclass setter may reject a payload of the
                // wrong type and keep its previous one.
                data = broadcastData;
                Broadcast();
            }
        }
        else
        {
            pooledObject.Broadcast(broadcastData);
        }
    }
    
    public List<string> GetListenersNames()
    {
        _listeners.RemoveAll(x => null == x);
        var names = new List<string>();
        foreach (var listener in _listeners)
        {
            names.Add(listener.GetObjectName());
        }
        return names;    
    }

    /// <summary>
    /// Compares asset names ordinally, so two distinct assets with the same name are ==. Equals
    /// below instead requires the same type and instance ID.
    /// </summary>
    public static bool operator ==(GameEvent b1, GameEvent b2)
    {
        if ((object) b1 == (object) b2)
        {
            return true;
        }

        if ((object) b1 == null || (object) b2 == null)
        {
            return false;
        }

        return string.CompareOrdinal(b1.name, b2.name) == 0;
    }

    public static bool operator !=(GameEvent b1, GameEvent b2)
    {
        return !(b1 == b2);
    }

    public bool Equals(GameEvent other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        if (base.GetType() != other.GetType()) return false;
        return other.GetInstanceID().Equals(base.GetInstanceID());
    }

    public override bool Equals(object other)
    {
        return Equals(other as GameEvent);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
