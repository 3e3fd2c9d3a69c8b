/*
 * Activates the presence with the configured id each time the player enters, or only on the first
 * entry when activatePresenceOnce is set; that once flag is held only in this component instance.
 */
using System;
using UnityEngine;

public class InteractivePresence : Interactive
{
    [SerializeField, Space] private PresenceID id;
    [SerializeField] private bool activatePresenceOnce;
    private bool presenceActivated;

    public override void Init()
    {
    }
    public override void OnEnter(Action completed = null)
    {
        if (activatePresenceOnce)
        {
            if (!presenceActivated)
            {
                PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(id);
                presenceActivated = true;
            }
        }
        else
            PresenceManagerBase<PresenceManagerStandalone>.Get.ActivatePresence(id);

    }

    public override void OnExecute(Action completed = null)
    {
    }

    public override void OnExit(Action completed = null)
    {
    }
}
