/*
 * Action node that opens a UI popup and continues to 'next' only once the player answers. Execute
 * and ExecuteAction both start cShowPopup on the NorsatixController instance. That coroutine waits
 * a frame, shows an alert/confirm or text-input popup, switches input to the UI action map, and
 * routes every button to a handler that follows 'next'. For the input popup, the entered text is
 * broadcast through TextEvent and the popup is hidden before continuing. Any other popup type
 * moves straight on.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using XNode;
using MelroTia.UI;

[CreateNodeMenu("Actions/Tooltips/Show alert popup")]
[NodeWidth(300)]
public class ShowPopupAlertAction : ActionNode
{
    public PopupType Type = PopupType.UIAlert;

    public LocaleKey Message;
    public LocaleKey Label_Ok;
    public StringEvent TextEvent;

    public LocaleKey Label_Cancel;
    
    public bool canConfirmWhenInputTextIsFocused = false;
    
    private UIPopup _popup = null;

    /// <summary>
    /// Returns true for every type except UIAlert, UIConfirm and UIAlertInputText.
    /// </summary>
    public bool IsPopupTypeInValid()
    {
        return Type != PopupType.UIAlert && Type != PopupType.UIConfirm && Type != PopupType.UIAlertInputText;
    }

    /// <summary>
    /// Calls only ExecuteAction, so 'next' is reached solely through the popup handlers or the
    /// fallback branch of cShowPopup.
    /// </summary>
    protected override void Execute()
    {
        ExecuteAction();
    }

    public override void ExecuteAction()
    {
        NorsatixController.Instance.StartCoroutine(cShowPopup());
    }

    IEnumerator cShowPopup()
    {
        // Showing the popup waits one frame after the node runs.
        yield return null;
        // The previous reference is cleared, so a popup from an earlier run is not hidden by a
        // later callback.
        _popup = null;
        if (Type == PopupType.UIAlert || Type == PopupType.UIConfirm || Type == PopupType.UIConfirmDisconection)
        {
            UIAlertPopup popup = ManagerSingleton<UIManager>.get.popups.ShowPopup(Type) as UIAlertPopup;

            // && binds tighter than ||, and an empty key already satisfies IsNullOrWhiteSpace. So
            // the cancel label counts as absent only when it is null or its key is empty. A key of
            // " " still produces a cancel button.
            if (Label_Cancel==null || String.IsNullOrEmpty(Label_Cancel.key) && String.IsNullOrWhiteSpace(Label_Cancel.key))
            {
                // Single-button form. In the two-button form below, both buttons call
                // OnAlertComplete, so either answer continues the same way.
                popup.Init(Type, Message.locale, Label_Ok.locale, OnAlertComplete);
            }
            else
            {
                popup.Init(Type, Message.locale, Label_Ok.locale, Label_Cancel.locale, OnAlertComplete, OnAlertComplete);
            }
            this._popup = popup;

            ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI); // Go back to the UI control type
        }
        else if (Type == PopupType.UIAlertInputText)
        {
            UIAlertInputTextPopup popup = ManagerSingleton<UIManager>.get.popups.ShowPopup(Type) as UIAlertInputTextPopup;

            if (Label_Cancel == null || String.IsNullOrEmpty(Label_Cancel.key) && String.IsNullOrWhiteSpace(Label_Cancel.key))
            {
                popup.Init(Message.locale, Label_Ok.locale, OnAlertInputComplete, canConfirmWhenInputTextIsFocused);
            }
            else
            {                
                // Cancel calls OnAlertInputComplete with null, so TextEvent then broadcasts null
                // data.
                popup.Init(Message.locale, Label_Ok.locale, Label_Cancel.locale, "_ui_shortcuts_install", OnAlertInputComplete, () => OnAlertInputComplete(null), canConfirmWhenInputTextIsFocused, "");
            }

            this._popup = popup;

            ManagerSingleton<InputManager>.get.EnableActionMap(InputManager.inputs.UI); // Go back to the UI control type
        }
        else
        {
            // Unhandled types show nothing and continue, still one frame after the node ran.
            ExecuteNextPort();
        }
    }

    void OnAlertComplete()
    {
        ExecuteNextPort();
    }

    void OnAlertInputComplete(string inputText)
    {
        if (TextEvent != null)
        {
            TextEvent.data = new StringEventData(inputText);
            TextEvent.Broadcast();
        }

        // Hiding happens only when a popup was stored by cShowPopup; HidePopup is given the node's
        // Type.
        if (_popup != null)
        {
            ManagerSingleton<UIManager>.get.popups.HidePopup(Type);
        }

        ExecuteNextPort();
    }

    private void ExecuteNextPort()
    {
        ExecutePort(GetOutputPort("next"));
    }
}
