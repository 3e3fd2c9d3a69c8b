using System.Collections.Generic;

using UnityEngine;

public class VisualLogicListener : NorsatixInitializer
{
    public VisualLogic logic;

    /// <summary>
    /// If true, the visual logic will continue listening for events when the component is disabled
    /// </summary>
    public bool listenWhileDisabled = false;

    public StringGameObjectDictionary gameObjectsBinding;

    List<GameEventListener> listeners;

    private bool isInitialized = false;

    protected override void InitImpl()
    {
        if( isInitialized )
        {
            return;
        }

        if (logic != null)
        {
            Debug.Log("Started Visual Logic="+ logic.name + "(" + this.name +")");
            logic.SetGameObject(this.gameObject);
            logic.SetBindedGameObjects(gameObjectsBinding);

            logic.Run();
        }

        OnInitComplete();
        isInitialized = true;
    }

    virtual protected void OnInitComplete()
    {

    }

    /// <summary>
    /// Sets a new logic for this gameobject
    /// This method is called by the friend game object to change the logic that will manage the neighbor.
    /// </summary>
    /// <param name="_logic"> The new logic to assign to the gameobject</param>
    public void SetLogic(VisualLogic _logic)
    {
        // Clean up last logic
        if (logic != null)
        {
            logic.StopListeningEvents();
        }

        logic = _logic;

        if (this.enabled && logic != null)
        {
            logic.SetGameObject(this.gameObject);
            logic.StartListeningEvents();
        }
    }

    public void OnEnable()
    {
        if (logic != null)
        {
            logic.StartListeningEvents();   
        }
    }

    public void OnDisable()
    {
        // Avoid StopListeningEvents to be called when component is not awake yet
        if (isInitialized && !listenWhileDisabled && logic != null)
        {
            logic.StopListeningEvents();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (isInitialized && logic != null)
        {
            logic.StopListeningEvents();
        }
    }
}
