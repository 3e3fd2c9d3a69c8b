/*
 * Holds one radial menu entry. Init shows the option's icon and rebinds the button so that a click
 * reports the option's id through the callback it was given.
 */
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;

public class RadialMenuOption : MonoBehaviour
{
    public UIButtonBase button;
    public Image icon;

    public RadialMenu.MenuOption data;

    private OnButtonClicked callback;

    public void Init(RadialMenu.MenuOption _data, OnButtonClicked _callback)
    {
        data = _data;
        icon.sprite = data.icon;
        callback = _callback;
        // Removing earlier listeners stops a reused instance from also firing the callback from an
        // earlier Init.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(buttonClicked);
    }

    public void buttonClicked()
    {
        if (callback != null)
            callback(data.id);
    }

    public delegate void OnButtonClicked(int id);
}
