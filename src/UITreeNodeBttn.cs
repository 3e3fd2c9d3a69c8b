/*
 * Base behaviour for a skill-tree node button. Init routes the button's enter event to selection
 * handling and, for non-controller input with something left to buy, routes its click to the
 * purchase flow. TryPurchase asks the subclass whether the next purchase is affordable, then opens
 * a confirm popup or posts an error notification. While the "intro_block_skills_app" variable is
 * 1, only the tutorial focus object, or buttons a subclass gives Explicit navigation, respond.
 * Subclasses supply the data and purchase rules through the four abstract members.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MelroTia.UI;

public abstract class UITreeNodeBttn : UIUnlockablePanel
{
    #region SERIALIZED_FIELDS

    [SerializeField] private UIButtonBase bttn = null;

    #endregion
    #region FIELDS

    /// <summary>
    /// Set by Init. The popup handlers in TryPurchase invoke it without a null check, so Init must
    /// run before a purchase is attempted.
    /// </summary>
    Action<UITreeNodeBttn> onTreeNodeSelected = null;

    #endregion
    #region PROPERTIES

    protected UIButtonBase Bttn => bttn;

    #endregion
    #region METHODS

    public virtual void Init(Action<UITreeNodeBttn> onTreeNodeSelected)
    {
        this.onTreeNodeSelected = onTreeNodeSelected;
        // Clearing first keeps repeated Init calls from stacking duplicate OnSelected handlers.
        bttn.onEnter.RemoveAllListeners();
        bttn.onEnter.AddListener(OnSelected);

        // Click-to-buy is wired only for non-controller input. If InputManager is missing or a
        // controller is active, this block adds no click handler.
        if (ManagerSingleton<InputManager>.get != null &&
            !ManagerSingleton<InputManager>.get.ControllerActive && IsAnyPurchaseLeft())
        {
            bttn.onClick.RemoveAllListeners();
            bttn.onClick.AddListener(TryPurchase);
        }

        // While the intro flag is 1, mode None removes the button from automatic navigation.
        // Subclasses may set it back to Explicit after calling base.Init, which also lets
        // OnSelected react.
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_block_skills_app") == 1)
            bttn.navigation = new Navigation() { mode = Navigation.Mode.None };
    }

    public void TryPurchase()
    {
        // The flag is checked first, so the current screen is cast to UISkills only when the flag
        // is not 0. In that case only the tutorial focus object may buy.
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_block_skills_app") == 0 ||
            (ManagerSingleton<UIManager>.get.currentScreen as UISkills).focusTutorialGO == gameObject)
        {
            UnlockableTrees.ResultCanBuySmth afford = CanAffortNextPurchase();

            switch (afford)
            {
                case UnlockableTrees.ResultCanBuySmth.CanBuyIt:

                    var popup = ManagerSingleton<UIManager>.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
                    string desc = LocaleManager.getLiteral("_drone_dialogue_buy_confirmation");
                    string yes = LocaleManager.getLiteral("_common_yes");
                    string no = LocaleManager.getLiteral("_common_no");

                    // On confirm, the node is bought and the click listener is re-added only if
                    // purchases remain, so a fully bought node stops opening the popup. Focus is
                    // then restored to this object and the listener is notified so it can refresh.
                    // Cancel only restores focus and notifies.
                    popup.Init(PopupType.UIConfirm, desc, yes, no, () =>
                    {
                        Purchase();

                        bttn.onClick.RemoveAllListeners();

                        if (IsAnyPurchaseLeft())
                            bttn.onClick.AddListener(TryPurchase);

                        ManagerSingleton<UIManager>.get.currentScreen.SetFirstSelected(gameObject, true);

                        onTreeNodeSelected.Invoke(this);
                    }, () =>
                    {
                        ManagerSingleton<UIManager>.get.currentScreen.SetFirstSelected(gameObject, true);

                        onTreeNodeSelected.Invoke(this);
                    });
                    break;

                case UnlockableTrees.ResultCanBuySmth.NoTalenPoints:
                    // Each notification expires one TimeManager time unit after now. Any other
                    // result, such as Unknown, matches no case and gives no feedback.
                    ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
                    {
                        expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                        extra_data = string.Empty,
                        notification_queue = NotificationQueueType.GameError,
                        text = LocaleManager.getLiteral("_error_no_enough_talent_points"),
                    });
                    break;

                case UnlockableTrees.ResultCanBuySmth.NoMoney:
                    ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification()
                    {
                        expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                        extra_data = string.Empty,
                        notification_queue = NotificationQueueType.GameError,
                        text = LocaleManager.getLiteral("_error_not_enough_money"),
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// During the intro, this reacts only for Explicit-navigation buttons or the tutorial focus
    /// object. With mouse input it also makes this the selected object, so hovering and selection
    /// stay in step.
    /// </summary>
    void OnSelected()
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_block_skills_app") == 0 ||
            (bttn.navigation.mode == Navigation.Mode.Explicit || gameObject == (ManagerSingleton<UIManager>.get.currentScreen as UISkills).focusTutorialGO))
        {
            onTreeNodeSelected?.Invoke(this);

            if (ManagerSingleton<InputManager>.get != null &&
               !ManagerSingleton<InputManager>.get.ControllerActive && EventSystem.current.currentSelectedGameObject != gameObject)
            {
                ManagerSingleton<UIManager>.get.currentScreen.SetFirstSelected(gameObject, true);
            }
        }
    }

    public abstract void Purchase();
    public abstract UnlockableTrees.ResultCanBuySmth CanAffortNextPurchase();
    public abstract bool IsAnyPurchaseLeft();
    public abstract ScriptableObject GetData();

    #endregion
}
