/*
 * Runs a timed action. TryPerformAction starts a delay and loads a cooldown together. UpdateAction
 * counts the delay down while the action is active, and counts the cooldown down only after that.
 * When the delay reaches zero, the subclass callback runs and the completion event fires.
 * Cancelling clears the delay without running the callback, but the cooldown still runs. Nothing
 * advances unless a caller drives UpdateAction every frame.
 */
using System;

public abstract class BaseActionAFK
{
    private float coldDownDuration;
    private float delayDuration;

    private bool active;

    public float CurrentColdDownTime { get; private set; }
    public float CurrentDelayTime { get; private set; }

    public event Action onStartPerformAction;
    public event Action onPerformActionCompleted;
    public event Action onPerformActionCanceled;
    public BaseActionAFK(ActionDataAFK actionData)
    {
        coldDownDuration = actionData.coldDownDuration;
        delayDuration = actionData.delayDuration;
    }

    public bool CanPerformAction()
    {
        return !active && CurrentColdDownTime <= 0;
    }

    public float ColdDownPercent()
    {
        // The cooldown is set at the start but only counts down once the action is inactive, so
        // this stays at 1 during the whole delay.
        return (CurrentColdDownTime / coldDownDuration);
    }

    public bool TryPerformAction()
    {
        if (CanPerformAction())
        {
            active = true;
            // The cooldown is loaded now but only ticks after the delay ends or is cancelled, so
            // it follows the delay. For example, a delay of 0.5 and a cooldown of 1 give 1.5
            // before CanPerformAction is true again.
            CurrentColdDownTime = coldDownDuration;
            CurrentDelayTime = delayDuration;

            onStartPerformAction?.Invoke();
            return true;
        }
        else
        {
            return false;
        }
    }

    public void TryCancelAction()
    {
        if (active)
        {
            CurrentDelayTime = 0;
            active = false;
            // The cooldown is left as it is, so a cancelled action still waits out its cooldown.
            onPerformActionCanceled?.Invoke();
        }
    }

    public void ResetColdDown()
    {
        // This also clears active, without firing the cancel event or zeroing the delay.
        CurrentColdDownTime = 0;
        active = false;
    }

    public void UpdateAction(float deltaTime)
    {
        if (!active)
        {
            UpdateColddown(deltaTime);
        }
        else
        {
            UpdateDelay(deltaTime);
        }
    }

    void PerformAction()
    {
        PerformActionCallback();
        // The callback runs while active is still true, so CanPerformAction returns false inside
        // it.
        CurrentDelayTime = 0;
        active = false;
        onPerformActionCompleted?.Invoke();
    }

    void UpdateDelay(float deltaTime)
    {
        CurrentDelayTime -= deltaTime;

        if (CurrentDelayTime <= 0)
        {
            PerformAction();
        }
    }

    void UpdateColddown(float deltaTime)
    {
        if (CurrentColdDownTime > 0)
        {
            CurrentColdDownTime -= deltaTime;

            if (CurrentColdDownTime <= 0)
            {
                CurrentColdDownTime = 0;
            }
        }
    }

    protected abstract void PerformActionCallback();
}
