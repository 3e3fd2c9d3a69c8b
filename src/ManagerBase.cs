/*
 * Defines a manager lifecycle in which Initialize hands off to InitializeImpl, and Reinit and
 * FinishInit report completion through callbacks. OnUpdate and EndManager are per-frame and
 * teardown hooks.
 */
using System;
using UnityEngine;

public abstract class ManagerBase : MonoBehaviour
{
    public abstract void Initialize(Action _onFinished);

    protected virtual void InitializeImpl(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    public virtual void Reinit(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    public virtual void FinishInit(Action _onFinished)
    {
        _onFinished?.Invoke();
    }

    public virtual void OnUpdate(float deltaTime)
    {

    }

    public virtual void EndManager()
    {
    }
}
