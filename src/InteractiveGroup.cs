/*
 * Tracks member Interactives and an ordered list of active ones, matching them by instance ID.
 * EnabledInteractive exits every active member that is not Out and then appends the new one.
 * DisabledInteractive removes the member and re-enters the first remaining active one if it is not
 * already In, so leaving one zone brings back the earliest zone still active.
 */
using System.Collections.Generic;
using UnityEngine;


public class InteractiveGroup : MonoBehaviour
{

    private readonly List<Interactive> _interactives = new List<Interactive>();
    private readonly List<Interactive> _actives = new List<Interactive>();

    public void AddInteractive(Interactive interactive)
    {
        if (interactive == null)
        {
            return;
        }
        if (!_interactives.Exists((Interactive x) => x.GetInstanceID() == interactive.GetInstanceID()))
        {
            _interactives.Add(interactive);
        }
    }

    public void RemoveInteractive(Interactive interactive)
    {
        if (interactive == null)
        {
            return;
        }
        _interactives.RemoveAll((Interactive x) => x.GetInstanceID() == interactive.GetInstanceID());
    }

    public void EnabledInteractive(Interactive interactive)
    {
        if (interactive == null)
        {
            return;
        }
        for (int i = 0; i < _actives.Count; i++)
        {
            if (_actives[i] != null && _actives[i].State != Interactive.EState.Out)
            {
                _actives[i].ExitAction();
            }
        }
        // Appended after the loop, so the new member is not exited by it; the list is not checked
        // for duplicates.
        _actives.Add(interactive);
    }

    public void DisabledInteractive(Interactive interactive)
    {
        if (interactive == null)
        {
            return;
        }
        if (_actives.Exists((Interactive x) => x.GetInstanceID() == interactive.GetInstanceID()))
        {
            _actives.RemoveAll((Interactive x) => x.GetInstanceID() == interactive.GetInstanceID());
        }
        // Index 0 is the oldest active member still in the list.
        if (_actives.Count > 0 && _actives[0].State != Interactive.EState.In)
        {
            _actives[0].EnterAction();
        }
    }
}
