/*
 * Holds two serializable helpers used by UIManager. UIManagerMonitorScreens shows one UIScreen at
 * a time inside a monitor render object, rendered by that object's child camera, and broadcasts
 * start and end events that carry the screen ids. UIManagerPopups keeps at most one live instance
 * per popup type. It creates that instance from a prefab table on first show, picking a
 * keyboard-specific prefab when no controller is active, and afterwards toggles the same instance
 * active or inactive until it is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using MelroTia.UI;
using URandom = UnityEngine.Random;

using DG.Tweening;
using UnityEngine.InputSystem.Utilities;


[Serializable]
public class UIManagerMonitorScreens
{
    public MonitorScreenEvent startScreenMonitorEvent;
    public MonitorScreenEvent endScreenMonitorEvent;
    public RenderTexture screenTexture;
    public GameObject monitorRender;
    public Material screenContentMaterial;
    


    UIScreen currentScreen;
    private MonitorScreenID currentScreenID;

    /// <summary>
    /// Any screen already shown is hidden first, so its end event comes before the start event of
    /// the new screen. A null uiScreen returns null after that hide.
    /// </summary>
    public UIScreen ShowScreen(UIScreen uiScreen, MonitorScreenID screenID, int extraID, float delayHide = -1.0f)
    {
        if (currentScreen != null)
        {
            HideScreen();
        }

        if (uiScreen != null)
        {
            Camera monitorCamera = monitorRender.GetComponentInChildren<Camera>();
            currentScreen = MonoBehaviour.Instantiate(uiScreen, monitorRender.transform);
            currentScreenID = screenID;
            Canvas canvas = currentScreen.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.worldCamera = monitorCamera;
            }

            currentScreen.SetExtraID(extraID);
            monitorRender.SetActive(true);

            startScreenMonitorEvent.data = new MonitorScreenEventData() { screenID = screenID, extraID = extraID };
            startScreenMonitorEvent.Broadcast();

            // A positive delayHide schedules a hide after that delay. The captured shownScreen
            // makes the timer do nothing if another screen replaced this one in the meantime: a
            // 3-second hide started for screen A is ignored once B is shown at 1 second.
            if (delayHide > 0)
            {
                UIScreen shownScreen = currentScreen;
                NorsatixController.Instance.StartCoroutine(Utils.DelayedFunction(() =>
                {
                    if (currentScreen != null && currentScreen == shownScreen)
                    {
                        HideScreen();
                    }
                }, delayHide));
            }
            return currentScreen;
        }
        
        return null;
    }

    /// <summary>
    /// Expects a screen to be shown, because it destroys currentScreen's object directly; the end
    /// event carries the id stored by ShowScreen and no extra id.
    /// </summary>
    public void HideScreen()
    {
        endScreenMonitorEvent.data = new MonitorScreenEventData() { screenID = currentScreenID};
        endScreenMonitorEvent.Broadcast();
        GameObject.Destroy(currentScreen.gameObject);
        currentScreen = null;
        monitorRender.SetActive(false);
    }
}


// Same as PopupsDictionary, but to be used for the prefabs
[Serializable]
public class PopupPrefabsDictionary : SerializableDictionary<PopupType, UIPopup>
{}

[Serializable]
public class UIManagerPopups
{
    [SerializeField]
    private PopupPrefabsDictionary popupsList;

    [SerializeField]
    private PopupPrefabsDictionary popupsListOverwriteForKeyboard;

    private readonly PopupPrefabsDictionary popupsInstances = new PopupPrefabsDictionary();

    /// <summary>
    /// An existing instance is reactivated and returned with whatever state it had. A type with no
    /// prefab entry returns null.
    /// </summary>
    public UIPopup ShowPopup(PopupType popupType)
    {
        if (popupsInstances.ContainsKey(popupType))
        {
            if (!popupsInstances[popupType].gameObject.activeSelf)
            {
                popupsInstances[popupType].gameObject.SetActive(true);
            }
        
            return popupsInstances[popupType];
        }
        
        if (popupsList.Contains(popupType))
        {
            // The prefab is chosen only when the instance is first created, so switching between
            // controller and keyboard later does not swap an existing instance until it is
            // removed.
            UIPopup instance = MonoBehaviour.Instantiate(GetPopupPref(popupType), Vector3.zero, Quaternion.identity);
            instance.Init (popupType);
            instance.GetComponent<Canvas> ().worldCamera = UIManager.get.uiCamera;
            popupsInstances[popupType] = instance;
            return instance;
        }
        return null;
    }

    private UIPopup GetPopupPref(PopupType popupType)
    {
        // Without an active controller, a keyboard override for the type takes precedence over the
        // default entry.
        if (!InputManager.get.ControllerActive)
        {
            if (popupsListOverwriteForKeyboard.Contains(popupType))
            {
                return popupsListOverwriteForKeyboard[popupType];
            }
        }

        return popupsList[popupType];
    }

    public UIPopup GetPopup(PopupType popupType)
    {
        if (popupsInstances.ContainsKey(popupType))
        {
            return popupsInstances[popupType];
        }

        return null;
    }

    public void HidePopup(PopupType popupType)
    {
        if (popupsInstances.ContainsKey(popupType))
        {
            UIPopup instance = popupsInstances[popupType];
            if ((instance != null) && (instance.gameObject != null) &&  instance.gameObject.activeSelf)
            {
                popupsInstances[popupType].gameObject.SetActive(false);
            }
        }
    }

    public bool IsAnyPopupActive()
    {
        foreach (UIPopup popup in popupsInstances.Values)
        {
            if ((popup != null) && (popup.gameObject != null) && popup.gameObject.activeSelf)
            {
                return true;
            }
        }
        

        return false;
    }
    
    public bool IsPopupActive(PopupType type)
    {
        if (popupsInstances.TryGetValue(type, out var popup))
        {
            if ((popup != null) && (popup.gameObject != null) && popup.gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    public void HideAllPopups()
    {
        // HidePopup only toggles the active state and leaves the dictionary unchanged, so
        // iterating its keys here is allowed.
        foreach (var instance in popupsInstances.Keys)
        {
            HidePopup(instance);
        }
    }
    
    public void RemovePopup(PopupType popupType)
    {
        if (popupsInstances.ContainsKey(popupType))
        {
            // Persistent popups keep their object alive but are still dropped from the table, so
            // the next ShowPopup builds a new instance.
            if (popupsInstances[popupType] != null && popupsInstances[popupType].IsPersistent == false && popupsInstances[popupType].gameObject != null)
            {
                UnityEngine.Object.Destroy(popupsInstances[popupType].gameObject);
            }
            
            popupsInstances.Remove(popupType);
        }
    }

    /// <summary>
    /// Unlike RemovePopup, this destroys persistent popups too.
    /// </summary>
    public void RemoveAllPopups()
    {
        foreach (var popup in popupsInstances)
        {
            if (popup.Value != null && popup.Value.gameObject != null)
            {
                UnityEngine.Object.Destroy(popup.Value.gameObject);
            }
        }
        popupsInstances.Clear();
    }
}
