/*
 * Fires onActivate or onDeactivate whenever the filter's verdict changes for the current scene,
 * this object and the game time. Awake always fires onDeactivate first, and InitImpl then fires
 * whichever event matches the current verdict. EvaluateTime fires only on changes, which wasActive
 * tracks.
 */
using UnityEngine;
using UnityEngine.Events;

public class TimeFrameEventListener : NorsatixInitializer
{
    [SerializeField] CustomFilter filters;
    [SerializeField] public UnityEvent onActivate;
    [SerializeField] public UnityEvent onDeactivate;

    /// <summary>
    /// Remembers the last verdict so EvaluateTime fires each event only once per transition.
    /// </summary>
    bool wasActive = false;

    void Awake()
    {
        // Start deactivating 
        onDeactivate.Invoke();        
    }

    public void EvaluateTime()
    {
        if (filters.IsValid(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene, gameObject, ManagerSingleton<TimeManager>.get.Time))
        {
            if (!wasActive)
            {
                wasActive = true;
                onActivate.Invoke();
            }
        }
        else
        {
            if (wasActive)
            {
                wasActive = false;
                onDeactivate.Invoke();
            }
        }
    }

    /// <summary>
    /// Unlike EvaluateTime, this fires an event whatever the previous state was, so listeners start
    /// in step with the filter.
    /// </summary>
    protected override void InitImpl()
    {
        if (filters.IsValid(ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene, gameObject, ManagerSingleton<TimeManager>.get.Time))
        {
            wasActive = true;
            onActivate.Invoke();
        }
        else
        {
            wasActive = false;
            onDeactivate.Invoke();
        }
    }
}
