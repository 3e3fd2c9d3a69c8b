/*
 * Tracks which trigger colliders carrying Interactive components the character's interactor
 * collider is touching, and runs their enter and exit actions. Colliders with contextual
 * interactives are kept as ColliderInteractive entries. Each frame Update retargets the entry
 * whose bounds center is closest, and bounds checks prune entries that no longer overlap or are
 * flagged as left. A trigger exit that arrives before the controller is initialized, or while this
 * is disabled, is only flagged, and the next prune runs its exit actions. The interactor also
 * points the character's IK look-at at an NPC's head hook.
 */
using System.Collections.Generic;
using UnityEngine;
using MelroTia.UI;

/// <summary>
/// instanceID is cached when the entry is added so lookups match by ID. leftCollision marks the
/// entry for removal at the next prune.
/// </summary>
public class ColliderInteractive {
    public Collider col;
    public int instanceID;
    public bool leftCollision;
}

[RequireComponent(typeof(Rigidbody))]
public class Interactor : MonoBehaviour, IGameEventListener {

    const string TAG_NPC = "NPC";

    /// <summary>
    /// Set once an enter action runs for the current target, so CheckTrigger doesn't repeat enter
    /// actions for the same target unless forced.
    /// </summary>
    bool has_entered = false;

    GameObject _lastInteractive;

    public GameObject CurrentIteractive { get; private set; }

    CharacterBase charBase;

    IkControl ik;

    bool _interactiveEnabled;
    bool _isContextual;

    List<ColliderInteractive> interactingColliders;
    Collider interactorCollider;

    public GenericEvent updateInteractionsEvent;

    void Start() {
        interactorCollider = GetComponent<Collider>();

        interactingColliders = new List<ColliderInteractive>();

        // Needs a parent transform. The IK component is looked up only when that parent has a
        // CharacterBase.
        charBase = transform.parent.GetComponent<CharacterBase>();
        if (charBase != null) {
            ik = charBase.GetComponentInChildren<IkControl>();
        }
    }

    void OnEnable() {
        if (updateInteractionsEvent != null) {
            updateInteractionsEvent.AddListener(this);
        }

        // The first enable comes before Start, so the list is still null and CurrentIteractive is
        // unset, and this call returns without acting.
        CheckTrigger();
    }

    void OnDisable() {
        if (updateInteractionsEvent != null) {
            updateInteractionsEvent.RemoveListener(this);
        }
    }

    public void OnTriggerEnter(Collider other) {
        // Ignored until the controller exists and is initialized, and while this component is
        // disabled.
        if (NorsatixController.Instance == null || !NorsatixController.Instance.IsInitialized || !enabled) {
            return;
        }

        Interactive[] interactives = other.GetComponents<Interactive>();

        if (interactives == null || interactives.Length == 0) {
            return;
        }

        // Prunes stale entries first, so their exit actions run before the new target enters.
        CheckCollidersToExit();

        _interactiveEnabled = false;
        _isContextual = false;
        for (int i = 0; i < interactives.Length; i++) {
            // Only contextual types are tracked. If the collider has contextual components but
            // none is enabled, the whole enter is skipped, even when non-contextual components are
            // present.
            if (typeof(InteractiveContextual).IsAssignableFrom(interactives[i].GetType()) || typeof(InteractiveMultipleContextual).IsAssignableFrom(interactives[i].GetType())) {
                _isContextual = true;
                if (interactives[i].enabled) {
                    _interactiveEnabled = true;
                    ExitLastInteractive();
                    AddColliderInteraction(other);
                }
            }
        }
        if (_isContextual && !_interactiveEnabled) {
            return;
        }

        // Switching to a different object exits the previous one first.
        if (_lastInteractive != null && _lastInteractive != other.gameObject) {
            ExitLastInteractive();
        }

        CurrentIteractive = other.gameObject;

        // Shortcut buttons are cleared only when a new, enabled contextual target replaces the
        // previous one.
        if (_lastInteractive != CurrentIteractive && _interactiveEnabled) {
            UIShortcutsPopup UIButtonsPopup = UIManager.get.popups.GetPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup;
            if (UIButtonsPopup != null) {
                UIButtonsPopup.ClearAll();
            }
        }
        CheckTrigger();
        // The popup is hidden when none of its shortcuts is showing after the enter actions.
        UIShortcutsPopup popup = UIManager.get.popups.GetPopup(PopupType.UIShortcutButtons) as UIShortcutsPopup;
        if (popup != null) {
            if (!popup.IsAnyShortcutShowing()) {
                UIManager.get.popups.HidePopup(PopupType.UIShortcutButtons);
            }
        }
        _lastInteractive = CurrentIteractive;

        // The look-at target is the parent of the NPC's head hook.
        if (other.CompareTag(TAG_NPC) && ik != null) {
            CharacterBase otherCharBase = other.GetComponent<CharacterBase>();
            if (otherCharBase != null && otherCharBase.hooksManager != null && otherCharBase.hooksManager.head != null) {
                ik.SetTargetLookAt(otherCharBase.hooksManager.head.parent);
            }
        }
    }

    void Update() {
        // Both closest searches walk the same list with the same test, so they pick the same
        // collider. When it differs from the current target, the enter path reruns for it.
        if (interactingColliders.Count > 0) {
            GameObject interactingColliderGo = GetClosestInteractingColliderGO();
            Collider col = GetClosestInteractingCollider();
            if (interactingColliderGo != CurrentIteractive) {
                CurrentIteractive = interactingColliderGo;
                OnTriggerEnter(col);
            }
        }
    }

    public void OnTriggerExit(Collider other) {
        if (NorsatixController.Instance == null || !NorsatixController.Instance.IsInitialized || !enabled) {
            // Exit is deferred: the collider is added or flagged as left, and the next
            // CheckCollidersToExit runs its exit actions and removes it.
            SetColliderToExitAfterAction(other);
            return;
        }
        // Removes the tracked entry before the exit actions, and also drops any entries whose
        // collider was destroyed.
        ExitColliderInteraction(other);

        Interactive[] interactives = other.GetComponents<Interactive>();
        if (interactives == null || interactives.Length == 0) {
            return;
        }

        for (int i = 0; i < interactives.Length; i++) {
            // Exit actions run only for interactives whose requirements still hold.
            if (interactives[i] != null && interactives[i].CheckRequeriments())
                interactives[i].ExitAction();
        }

        has_entered = false;

        CurrentIteractive = null;

        if (other.CompareTag(TAG_NPC) && ik != null) {
            ik.SetTargetLookAt(null);
        }

        // After leaving, falls back to an overlapping tracked collider that is not flagged as
        // left.
        CheckCollidersToEnter();
    }

    public void ExitCurrentIteractive(bool force = false) {
        // Only an InteractiveMultipleContextual gets OnExit here. has_entered is left as it is,
        // and force bypasses the enabled check.
        if (CurrentIteractive && (enabled || force)) {
            InteractiveMultipleContextual interactiveMultipleContextual = CurrentIteractive.GetComponent<InteractiveMultipleContextual>();
            if (interactiveMultipleContextual) {
                interactiveMultipleContextual.OnExit();
            }
            CurrentIteractive = null;
        }
    }

    /// <summary>
    /// Shared exit path for pruning and ExitLastInteractive. Unlike OnTriggerExit, it leaves the
    /// tracked list alone and doesn't look for another collider to enter.
    /// </summary>
    public void ExitInteractive(Collider other) {
        if (other == null || other.gameObject == null) {
            return;
        }
        Interactive[] interactives = other.GetComponents<Interactive>();
        if (interactives == null || interactives.Length == 0) {
            return;
        }

        for (int i = 0; i < interactives.Length; i++) {
            if (interactives[i].CheckRequeriments())
                interactives[i].ExitAction();
        }

        has_entered = false;

        CurrentIteractive = null;

        if (other.CompareTag(TAG_NPC) && ik != null) {
            ik.SetTargetLookAt(null);
        }
    }

    /// <summary>
    /// Call when a new Interactive has enabled to do the reset action.
    /// </summary>
    /// <param name="force">Init condition and do enter action if it is need.</param>
    public void CheckTrigger(bool force = false) {
        CheckCollidersToExit();
        // Skips when the current target has already been entered and hasn't changed (unless
        // forced), when there is no target, or when disabled.
        if ((has_entered && CurrentIteractive == _lastInteractive && !force) || CurrentIteractive == null || !enabled) {
            return;
        }

        Interactive[] interactives = CurrentIteractive.GetComponents<Interactive>();
        if (interactives == null || interactives.Length == 0) {
            return;
        }

        for (int i = 0; i < interactives.Length; i++) {
            // Only components on active objects whose requirements pass get EnterAction, and
            // has_entered becomes true only if at least one does. force also runs Init before each
            // enter action.
            if (interactives[i].CheckRequeriments() && interactives[i].gameObject.activeInHierarchy) {
                has_entered = true;
                if (force) {
                    interactives[i].Init();
                }
                interactives[i].EnterAction();
            }
        }
    }

    private void AddColliderInteraction(Collider col) {
        // Duplicates are skipped by instance ID.
        if (!IscolliderInteracting(col)) {
            ColliderInteractive interactive = new ColliderInteractive();
            interactive.col = col;
            interactive.instanceID = col.GetInstanceID();
            interactive.leftCollision = false;
            interactingColliders.Add(interactive);
        }
    }
    private bool IscolliderInteracting(Collider col) {
        if (col != null) {
            int colInstanceID = col.GetInstanceID();
            for (int i = 0; i < interactingColliders.Count; i++) {
                if (colInstanceID == interactingColliders[i].instanceID) {
                    return true;
                }
            }
        }
        return false;
    }

    private void ExitColliderInteraction(Collider col) {
        if (col != null) {
            int colInstanceID = col.GetInstanceID();
            for (int i = interactingColliders.Count - 1; i >= 0; i--) {
                // Entries whose collider was destroyed are removed in the same pass.
                if (interactingColliders[i].instanceID == colInstanceID || interactingColliders[i].col == null) {
                    interactingColliders.RemoveAt(i);
                }
            }
        }
    }

    private void SetColliderToExitAfterAction(Collider col) {
        // Adds the collider when it is missing so the flag has an entry to land on; this can also
        // track a non-contextual collider.
        if (!IscolliderInteracting(col)) {
            AddColliderInteraction(col);
        }

        if (col != null) {
            int colInstanceID = col.GetInstanceID();
            for (int i = 0; i < interactingColliders.Count; i++) {
                if (interactingColliders[i].instanceID == colInstanceID) {
                    interactingColliders[i].leftCollision = true;
                }
            }
        }
    }

    private void CheckCollidersToExit(bool exitActions = true) {
        if (interactingColliders == null) {
            return;
        }
        var bounds = interactorCollider.bounds;
        for (int i = interactingColliders.Count - 1; i >= 0; i--) {
            // An entry goes when it is flagged as left, destroyed, or its world axis-aligned
            // bounds no longer intersect this collider's bounds. A destroyed collider gets no exit
            // actions, because ExitInteractive returns on null.
            if (interactingColliders[i].leftCollision || interactingColliders[i].col == null || (interactingColliders[i].col != null && !bounds.Intersects(interactingColliders[i].col.bounds))) {
                if (exitActions) {
                    ExitInteractive(interactingColliders[i].col);
                }
                interactingColliders.RemoveAt(i);
            }
        }
    }

    private void CheckCollidersToEnter() {
        for (int i = interactingColliders.Count - 1; i >= 0; i--) {
            if (interactingColliders[i].col != null) {
                // Scanning from the end, enters the first overlapping, unflagged collider and
                // stops. Entries passed over that no longer overlap are flagged for the next
                // prune.
                if (interactorCollider.bounds.Intersects(interactingColliders[i].col.bounds) && !interactingColliders[i].leftCollision) {
                    OnTriggerEnter(interactingColliders[i].col);
                    return;
                } else {
                    interactingColliders[i].leftCollision = true;
                }
            }
        }
    }

    private GameObject GetClosestInteractingColliderGO() {
        GameObject col = null;
        // Starting at positive infinity means any finite offset wins. On ties, the earlier entry
        // is kept.
        Vector3 lastInteractive = Vector3.positiveInfinity;
        for (int i = 0; i < interactingColliders.Count; i++) {
            if (interactingColliders[i].col != null) {
                Vector3 newInteractuveCenter = interactingColliders[i].col.bounds.center - interactorCollider.bounds.center;
                if (newInteractuveCenter.sqrMagnitude < lastInteractive.sqrMagnitude) {
                    col = interactingColliders[i].col.gameObject;
                    lastInteractive = newInteractuveCenter;
                }
            }
        }
        return col;
    }

    private Collider GetClosestInteractingCollider() {
        Collider col = null;
        Vector3 lastInteractive = Vector3.positiveInfinity;
        for (int i = 0; i < interactingColliders.Count; i++) {
            if (interactingColliders[i].col != null) {
                Vector3 newInteractuveCenter = interactingColliders[i].col.bounds.center - interactorCollider.bounds.center;
                if (newInteractuveCenter.sqrMagnitude < lastInteractive.sqrMagnitude) {
                    col = interactingColliders[i].col;
                    lastInteractive = newInteractuveCenter;
                }
            }
        }
        return col;
    }

    private void ExitLastInteractive() {
        for (int i = interactingColliders.Count - 1; i >= 0; i--) {
            // Exits only the newest tracked entry that belongs to the previous target.
            if (interactingColliders[i].col.gameObject == _lastInteractive) {
                ExitInteractive(interactingColliders[i].col);
                break;
            }
        }
    }

    public void OnBroadcast(GameEventData data) {
        // The update-interactions event reruns the enter scan over the tracked colliders.
        if (data.GetEvent() == updateInteractionsEvent) {
            CheckCollidersToEnter();
        }
    }

    public string GetObjectName() {
        return name;
    }
}
