/*
 * App button on the phone screen. Setup wires the click and hover listeners and shows a
 * notification dot when the queue holds one for this app. For an app not yet marked installed,
 * Setup plays the install animation if it is the app being installed. Selecting the button clears
 * its notifications and reports the app's game state to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using MelroTia.UI;

[Serializable]
public class MobileButtonData {
    public UIButtonBase Button;
    public UIMobileButton UIMobileButton;
    [GameStateName] public string GameStateUI;
    public LocaleKey appName;
    public GlobalVarCondition varCondition;
}

public class UIMobileButton : MonoBehaviour
{
    [SerializeField] public UIButtonBase bttn;
    [SerializeField] private GameObject notificationIcon;
    [SerializeField] public Animator installAnimator;

    [SerializeField] private bool removeNotification = true;
    [SerializeField] private UIMobile mobileScreen;

    static NotificationQueueType TYPE = NotificationQueueType.NotificationApp;

    Action<string> onSelect;
    Coroutine waitInstall;

    MobileButtonData data;

    bool hasNotifications;

    public void InstalledOK()
    {
        // Marks the app as installed by setting its condition variable to 1.
        data.varCondition.ChangeValue(1);
    }

    public bool Setup(MobileButtonData data, Action<string> onSelect, Action<string> onFocus, string currentInstallApp)
    {

        bttn.interactable = true;
        

        this.data = data;

        this.onSelect = onSelect;
        // Listeners are removed first so that repeated Setup calls don't stack handlers.
        bttn.onClick.RemoveAllListeners();
        bttn.onClick.AddListener(OnSelect);

        bttn.onEnter.RemoveAllListeners();
        bttn.onEnter.AddListener(() => onFocus(data.appName.locale));

        // Hover focus is wired only if no controller is active when Setup runs.
        if (InputManager.get != null && !InputManager.get.ControllerActive)
            bttn.onEnter.AddListener(FocusButton);

        hasNotifications = NotificationManager.get.ContainsNotification(TYPE, n => n.param1 == data.GameStateUI);
        notificationIcon.SetActive(hasNotifications);

        // Returns true only when this uninstalled app is the current install; it then clears
        // current_install_mobile_app.
        if (!data.varCondition.CheckConditionFlag())
        {
            if (currentInstallApp == data.GameStateUI)
            {
                installAnimator.enabled = true;
                waitInstall = StartCoroutine(WaitInstalFinished());

                DataManager.get.db.VariableString.SetVariable("current_install_mobile_app", "");
                return true;

            } else {

                // Other uninstalled apps hide their install animator; installed apps return false
                // and leave it as it is.
                installAnimator.gameObject.SetActive(false);
                return false;
            }

        }

        return false;
    }

    private void OnDisable()
    {
        if(waitInstall != null)
        {
            StopCoroutine(waitInstall);
            waitInstall = null;
        }
    }

    IEnumerator WaitInstalFinished()
    {
        // Waits until layer 0's state reaches normalizedTime 1, meaning it has played through
        // once, then selects this button.
        while (installAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            yield return null;
        }

        UIManager.get.currentScreen.SetFirstSelected(this.gameObject);
    }

    public Sprite GetIcon()
    {
        var img = GetComponent<Image>();
        if(img != null)
        {
            return img.sprite;
        }

        return null;
    }

    public void Unsetup()
    {
        bttn.onClick.RemoveAllListeners();
        bttn.onEnter.RemoveAllListeners();
    }

    private void OnSelect()
    {
        // Notifications are removed only if some existed at Setup and removeNotification is set.
        if (hasNotifications && removeNotification)
            NotificationManager.get.RemoveNotificationQueue(TYPE, i => i.param1 == data.GameStateUI);

        onSelect(data.GameStateUI);
    }

    public void FocusButton()
    {
        // Skips when this button is already the event system's first selected object.
        if (mobileScreen != null && UIManager.get.EventSystem.firstSelectedGameObject != this.gameObject)
        {
            mobileScreen.SetFirstSelected(this.gameObject);
        }
        
    }
}
