/*
 * One menu entry: Init sets its image, title and pose, stores an optional click action and hooks
 * its focus helper to OnFocusEventRaise. OnClickButton runs the action only when the item was
 * initialised as interactable, which defaults to false. Remove destroys the whole entry object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public class UICommonRadialMenuItem : MonoBehaviour
{
    [SerializeField]
    private Image img;
    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private TextMeshProUGUI m_energyCost;

    /// <summary>
    /// Public so menus can select the button and set its interactable state directly.
    /// </summary>
    [SerializeField]
    public Button button;
    [SerializeField]
    private UICommonSelectableEvent buttonEvents;
    [SerializeField]
    public TextMeshProUGUI requerimentsText;
    public GameObject energyBox;
    public GameObject lockedImage;

    [HideInInspector]
    public Pose pose;
    private Action action;
    private bool interactable;

    public void Init(Sprite _img, string _text, Pose _pose, Action _action = null, bool _interactable = false)
    {
        img.sprite = _img;
        title.text = _text;
        pose = _pose;
        action = _action;
        interactable = _interactable;
        buttonEvents.Init(OnFocusEventRaise);
    }

    public void OnClickButton()
    {
        if (interactable && action != null)
        {
            action();
        }
    }

    public void Remove()
    {
        Destroy(gameObject);
    }

    private void OnFocusEventRaise()
    {

    }
}
