/*
 * Attack action. When the delay in BaseActionAFK runs out, it passes the attack effect data to the
 * callback given at construction.
 */
using System;

public class ActionAttackAFK : BaseActionAFK
{
    public AttackDataAFK ActionData { get; private set; }

    private AttackEffectDataAFK effectData;
    private Action<AttackEffectDataAFK> actionCallback;

    public ActionAttackAFK(AttackDataAFK actionData, Action<AttackEffectDataAFK> actionCallback) : base(actionData)
    {
        this.actionCallback = actionCallback;

        ActionData = actionData;
        // The effect is read once here, and every completion passes this same reference.
        this.effectData = actionData.effectData;
    }

    protected override void PerformActionCallback()
    {
        actionCallback(effectData);
    }
}
