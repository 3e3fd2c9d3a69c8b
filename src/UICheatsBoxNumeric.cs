/*
 * One numeric cheat row. Each button parses the input field's text as a float and passes it to its
 * callback. The right button is always wired, and the left one only when the template's
 * showChangeButton is set; otherwise the left button is hidden. OnEnable and OnDisable add and
 * remove the listeners so that each button holds at most one.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


using CustomAction = System.Action;

public class UICheatsBoxNumeric : UICheatsBoxBase
{
    public GameObject inputFieldButton;
    public TMP_InputField inputField;
    public Button leftButton;
    public Button rightButton;

    private Action<float> leftCallback;
    private Action<float> rightCallback;

    /// <summary>
    /// Stores the template first, because the check below reads its showChangeButton flag.
    /// </summary>
    public void InitCheat(CheatTemplate newTemplate, string sectionName, Action<float> newLeftCallback, Action<float> newRightCallback)
    {
        base.InitCheat(newTemplate, sectionName);

        if (template.showChangeButton)
        {
            leftCallback = newLeftCallback;
            leftButton.onClick.AddListener(LeftAction);
        }
        else
        {
            leftButton.gameObject.SetActive(false);
        }

        rightCallback = newRightCallback;
        rightButton.onClick.AddListener(RightAction);
    }

    private void OnEnable()
    {
        // Removing before adding leaves exactly one listener, and only buttons that got a callback
        // are rewired.
        if (leftCallback != null)
        {
            leftButton.onClick.RemoveListener(LeftAction);
            leftButton.onClick.AddListener(LeftAction);
        }

        if (rightCallback != null)
        {
            rightButton.onClick.RemoveListener(RightAction);
            rightButton.onClick.AddListener(RightAction);
        }
    }

    private void OnDisable()
    {
        leftButton.onClick.RemoveListener(LeftAction);
        rightButton.onClick.RemoveListener(RightAction);
    }

    void LeftAction()
    {
        float val;
        // float.TryParse uses the current culture. Text that does not parse, such as "abc", skips
        // the callback, while "12.5" passes 12.5 in a culture that uses dot decimals.
        if (leftCallback != null && float.TryParse(inputField.text, out val))
        {
            leftCallback?.Invoke(val);
        }
    }

    void RightAction()
    {
        // Same parsing as LeftAction, passed to the right callback.
        float val;
        if (rightCallback != null && float.TryParse(inputField.text, out val))
        {
            rightCallback?.Invoke(val);
        }
    }
}
