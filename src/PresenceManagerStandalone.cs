/*
 * Concrete presence manager type that keeps the base view-counting behavior unchanged.
 */
using UnityEngine;
using DB;

public class PresenceManagerStandalone : PresenceManagerBase<PresenceManagerStandalone>
{
    public override bool ActivatePresence(PresenceID id) {
        return base.ActivatePresence(id);
    }
}
