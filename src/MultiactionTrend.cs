/*
 * Tracks which events in a configured list have fired since streaming last started. The component
 * listens to every non-null event in actions and to onStreamingStartedEvent. The streaming event
 * resets completedActions so that every entry is false. Any other broadcast marks the matching
 * entries that are still pending as true, and then CheckCompletedActions runs.
 */
using System.Collections.Generic;
using UnityEngine;
using static TimeEvent;

[System.Serializable]
public class TriggerActionByEvent
{
    public GameEvent gameEvent;
}

public class MultiactionTrend : MonoBehaviour, IGameEventListener
{
    [SerializeField]
    TrendName trend;

    [SerializeField]
    List<TriggerActionByEvent> actions;

    [SerializeField]
    private GameEvent onStreamingStartedEvent;

    /// <summary>
    /// Holds one flag per entry of actions, at the same index. It is rebuilt in Start and on each
    /// streaming-start broadcast.
    /// </summary>
    List<bool> completedActions;

    private void OnEnable()
    {
        if (onStreamingStartedEvent != null)
        {
            onStreamingStartedEvent.AddListener(this);
        }

        // Entries that have no event are not subscribed.
        actions.ForEach((ac) =>
        {
            if(ac.gameEvent != null)
                ac.gameEvent.AddListener(this);
        });
    }

    private void OnDisable()
    {
        if (onStreamingStartedEvent != null)
        {
            onStreamingStartedEvent.RemoveListener(this);
        }

        actions.ForEach((ac) =>
        {
            if(ac.gameEvent != null)
                ac.gameEvent.RemoveListener(this);
        });
    }

    public string GetObjectName()
    {
        return this.name;
    }

    public void OnBroadcast(GameEventData data)
    {
        if(data.GetEvent() == onStreamingStartedEvent)
        {
            completedActions = new List<bool>();

            // For example, three actions give [false, false, false].
            for(int i = 0; i < actions.Count; ++i)
            {
                completedActions.Add(false);
            }
            return;
        }

        // Every pending entry that references the broadcast event is marked, so if one event
        // appears twice in actions, both entries complete together.
        for(int i = 0; i < actions.Count; ++i)
        {
            if (completedActions[i] == false)
            {
                var ev = actions[i].gameEvent;
                if(data.GetEvent() == ev)
                {
                    completedActions[i] = true;
                }
            }
        }

        CheckCompletedActions();
    }

    void CheckCompletedActions()
    {
        var remainActions = completedActions.FindAll((ca) => { return ca == false; });
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start sets up the same all-false state as the streaming-start reset, so the list already
        // matches actions in length before streaming has ever started.
        completedActions = new List<bool>();

        for (int i = 0; i < actions.Count; ++i)
        {
            completedActions.Add(false);
        }
    }
}
