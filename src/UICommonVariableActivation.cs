/*
 * Shows or hides a list of GameObjects to match a global variable condition. While enabled, it
 * listens to DataManager's modified variable event and rechecks the condition on every broadcast.
 * It also checks once on enable, so the objects are correct before any change arrives.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICommonVariableActivation : MonoBehaviour, IGameEventListener
{
    [SerializeField]
    private GlobalVarCondition varCondition;

    [SerializeField]
    private List<GameObject> dependentGOs;
    private void OnDisable()
    {
        // Unsubscribes only if a DataManager instance still exists.
        if (ManagerSingleton<DataManager>.get != null)
        {
            ManagerSingleton<DataManager>.get.modifiedVariableEvent.RemoveListener(this);
        }
    }

    private void OnEnable()
    {
        ManagerSingleton<DataManager>.get.modifiedVariableEvent.AddListener(this);
        CheckVar();
    }

    private void CheckVar()
    {
        if (varCondition.CheckConditionFlag())
        {
            SetActiveDependentGOs(true);
        }
        else
        {
            SetActiveDependentGOs(false);
        }
    }

    /// <summary>
    /// Null entries in the list are skipped.
    /// </summary>
    private void SetActiveDependentGOs(bool active)
    {
        for (int i = 0; i < dependentGOs.Count; i++)
        {
            if (dependentGOs[i] != null)
            {
                dependentGOs[i].SetActive(active);
            }
        }
    }

    public string GetObjectName()
    {
        return name;
    }

    /// <summary>
    /// Any broadcast triggers a recheck; the event data is ignored.
    /// </summary>
    public void OnBroadcast(GameEventData data)
    {
        CheckVar();
    }
}
