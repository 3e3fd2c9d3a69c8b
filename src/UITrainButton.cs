/*
 * Button that reports clicks and hover-enter for a walk point. Init stores the two callbacks and
 * subscribes OnEnter to the button's enter event. OnClick passes the walk point, while OnEnter
 * turns the walk point's scene into a Town for three street scenes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.UI;
using System;

public class UITrainButton : MonoBehaviour
{
    [SerializeField] private WalkPointName wpName;
    [SerializeField] private UIButtonBase UIButtonBase;

    private Action<WalkPointName> callbackOnClick;
    private Action<Town> callbackOnEnter;

    public SceneType Scene
    {
        get { return wpName.WalkPointScene; }
    }

    /// <summary>
    /// OnEnter is added as a listener here, so hover reporting starts only after Init.
    /// </summary>
    public void Init(Action<WalkPointName> callbackOnClick, Action<Town> callbackOnEnter)
    {
        this.callbackOnClick = callbackOnClick;
        this.callbackOnEnter = callbackOnEnter;

        UIButtonBase.onEnter.AddListener(OnEnter);
    }

    public void Disable()
    {
        // Disables the button component rather than the whole object.
        UIButtonBase.enabled = false;
    }

    public void OnClick()
    {
        callbackOnClick?.Invoke(wpName);
    }

    /// <summary>
    /// Scenes other than the three streets listed here invoke no callback.
    /// </summary>
    public void OnEnter()
    {
        if (this.wpName.WalkPointScene == SceneType.Street_CityCenter)
        {
            callbackOnEnter?.Invoke(Town.Center);
        }
        else if (this.wpName.WalkPointScene == SceneType.Street_CityHall)
        {
            callbackOnEnter?.Invoke(Town.CityHall);
        }
        else if (this.wpName.WalkPointScene == SceneType.Street_CityPort)
        {
            callbackOnEnter?.Invoke(Town.Port);
        }
    }
}
