/*
 * Base for game states, which are ScriptableObject assets that GameStateManager drives through
 * OnEnter, OnUpdate and OnExit. Subclasses supply the three Impl methods. Subclasses can also
 * attach GameEventListener components to the manager's GameObject and later remove them by event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class GameStateBase : ScriptableObject
{
    public bool activatePresence = false;
    public PresenceID presenceId;

    public bool showTooltipsWhenNoHUD = false;

    private List<GameEventListener> listeners;
    protected GameObject manager;

    public abstract void OnEnterImpl();
    public abstract void OnUpdateImpl();
    public abstract void OnExitImpl();

    public void OnEnter()
    {
        // The subclass entry logic runs first, then presence is activated if the asset asks for
        // it.
        OnEnterImpl();

        if (activatePresence)
        {
            PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(presenceId);
        }
    }

    public void OnUpdate()
    {
        // RegisterListener adds components to this object, and also assigns it when still
        // unset.
        manager = ManagerSingleton<GameStateManager>.get.gameObject;

        OnUpdateImpl();
    }

    public void OnExit()
    {
        OnExitImpl();
    }

    protected void RegisterListener(GameEvent _event, UnityAction<GameEventData> _callback)
    {
        if(_event == null)
        {
            return;
        }

        if(manager == null)
        {
            manager = ManagerSingleton<GameStateManager>.get.gameObject;
        }

        GameEventListener listener = manager.AddComponent<GameEventListener>();
        listener.SetEvent(_event, _callback);

        if(listeners == null)
        {
            listeners = new List<GameEventListener>();
        }

        listeners.Add(listener);
    }

    protected void RemoveListener(GameEvent _event)
    {
        if(listeners != null)
        {
            // Removes only the first listener registered for this event. Destroy removes that
            // component from the manager object.
            GameEventListener eventListener = listeners.Find(o => o != null && o.Event == _event);
            if(eventListener != null)
            {
                listeners.Remove(eventListener);
                Destroy(eventListener);
            }
        }
    }
}
