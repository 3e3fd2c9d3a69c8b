/*
 * Rebinds this object's button so that a click passes this component to the given action, after
 * dropping earlier listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class UIDronMemoryFiltersPanelButton : MonoBehaviour
{
    public void init(System.Action<UIDronMemoryFiltersPanelButton> a)
    {
        var button = GetComponent<UIButtonBase>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { a(this); });
    }
}
