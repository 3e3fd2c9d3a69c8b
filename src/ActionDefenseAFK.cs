/*
 * Defense action. When the delay in BaseActionAFK runs out, it passes the defense effect data
 * stored at construction to the supplied callback.
 */
using System;

public class ActionDefenseAFK : BaseActionAFK
{
    public DefenseDataAFK ActionData { get; private set; }

    private Action<DefenseEffectDataAFK> actionCallback;
    private DefenseEffectDataAFK effectData;

    public ActionDefenseAFK(DefenseDataAFK actionData, Action<DefenseEffectDataAFK> actionCallback) : base(actionData)
    {
        this.actionCallback = actionCallback;

        ActionData = actionData;
        this.effectData = actionData.effectData;
    }

    protected override void PerformActionCallback()
    {
        // This runs inside PerformAction, before the completion event fires.
        actionCallback(effectData);
    }
}
