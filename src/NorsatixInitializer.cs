/*
 * Defers subclass setup until NorsatixController is initialized. InitImpl runs at Start if the
 * controller is ready; otherwise it waits for OnInitialized. Init and OnDestroy both unsubscribe,
 * so one wait triggers InitImpl at most once.
 */
using UnityEngine;

public abstract class NorsatixInitializer : MonoBehaviour
{
    protected abstract void InitImpl();

    protected virtual void Start()
    {
        // Without a controller instance, InitImpl never runs.
        if (NorsatixController.Instance == null) return;

        if (NorsatixController.Instance.IsInitialized)
        {
            Init();
        }
        else
        {
            NorsatixController.Instance.OnInitialized += Init;
        }
    }

    protected virtual void Init()
    {
        NorsatixController.Instance.OnInitialized -= Init;
        InitImpl();
    }

    protected virtual void OnDestroy()
    {
        if (NorsatixController.Instance != null)
        {
            NorsatixController.Instance.OnInitialized -= Init;
        }
    }
}
