/*
 * An interactive that only shows a localized title and message in a world tooltip, at its position
 * plus the offset, when entered, and hides it on exit. Executing does nothing.
 */
using UnityEngine;
using System;
using MelroTia;

public class InteractiveTooltipMessage : Interactive {
    [SerializeField] Vector3 offset = Vector3.zero;

    [Space]

    [SerializeField] LocaleKey title;
    [SerializeField] LocaleKey message;

    UIWorldTooltipsMessage messageTooltip;

    public override void Init() {

    }

    public override void OnEnter(System.Action completed = null) {
        // The tooltip is keyed by this component's instance ID.
        messageTooltip = UIManager.get.WorldTooltips.GetWorldMessage(GetInstanceID(), transform.position + offset);
        messageTooltip.ShowMessage(title.locale, message.locale);
    }

    public override void OnExecute(System.Action completed = null) {
    }

    public override void OnExit(System.Action completed = null) {
        if (messageTooltip != null) {
            messageTooltip.Hide();
        }
    }
}
