/*
 * Base for one cheat row: it stores the row's template and title, and hands input-field focus to
 * the current UICheats screen.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;


using CustomAction = System.Action;

public class UICheatsBoxBase : MonoBehaviour
{
    protected CheatTemplate template;
    public TextMeshProUGUI textName;

    public virtual void InitCheat(CheatTemplate newTemplate, string sectionName)
    {
        template = newTemplate;
        textName.text = sectionName;
    }

    /// <summary>
    /// The current screen must be a UICheats; otherwise the cast yields null and the call throws.
    /// </summary>
    public void FocusInputText(TMP_InputField field)
    {
        (ManagerSingleton<UIManager>.get.currentScreen as UICheats).SelectInputField(field);
    }
}
