/*
 * Runs the HUD for house editing mode and switches its panels between two layouts, chosen by the
 * tutorial_setup_home_done variable. While enabled, it listens to five HouseEditor events and
 * refreshes the setup rank and the focused item's info as items are placed, grabbed, moved or
 * focused, or as the room changes. The workbench upgrade and setup panels set HasPanelOpen, and
 * the back shortcut unwinds in order: first the contextual menu, then an open panel, and finally,
 * with mouse input, a switch to the idle state. Arrow movement and menu actions are forwarded to
 * the current state, cast to GameStateHouseEdit.
 */
using System;
using DB;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using MelroTia.UI;

public class UIHousingHUD : UIScreen, IGameEventListener
{
    /// <summary>
    /// Set to true by ShowWorkbenchUpgrades and ShowSetupPanel; only Close sets it back to false,
    /// and that tells Exit whether a back press was used up.
    /// </summary>
    public bool HasPanelOpen {get; private set;} = false;
    [SerializeField]
    private UICommonShortcuts m_shorcutsPanel;
    [SerializeField]
    private UICommonMoney m_moneyPanel;
    [SerializeField]
    private UIHousingWorkbench UIHousingWorkbench;
    [SerializeField]
    public UICommonContextualMenu menu;
    [SerializeField]
    private UICommonHomePoints homePoints;
    [SerializeField]
    private UICommonHouseInfo houseInfo;
    [SerializeField]
    private UICommonSetup setupInfo;
    [SerializeField]
    private UIHousingHUDSetupPanel setupPanel;
    
    [SerializeField]
    private GameObject uiAdviceBox;

    [SerializeField]
    public GenericEvent OnUpgradeHouseRank;
    
    public UICommonShortcuts Shortcuts => m_shorcutsPanel;
    
    /// <summary>
    /// The spawned copy stays null until InstantiateMobileArrows runs, and every place that shows
    /// or hides it checks for null first.
    /// </summary>
    [SerializeField]
    private DirectionalArrows mobileArrows;
    // Mobile movement
    private DirectionalArrows spawnedMobileArrows;
    
    /// <summary>
    /// A value of 0, which is also the default when the variable is missing, means the home setup
    /// tutorial is not done; in that case every panel is hidden, including the advice box, while
    /// once the tutorial is done, setup info and the advice box are shown.
    /// </summary>
    void Start()
    {
        menu.SetScreen(this);
        
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 0)
        {
            homePoints.gameObject.SetActive(false);
            setupInfo.gameObject.SetActive(false);
            houseInfo.gameObject.SetActive(false);
            uiAdviceBox.gameObject.SetActive(false);
            
            if (UIHousingWorkbench != null)
                UIHousingWorkbench.gameObject.SetActive(false);
            
            if (menu != null)
                menu.gameObject.SetActive(false);
            
            if (setupPanel != null)
                setupPanel.gameObject.SetActive(false);

        }
        else
        {
            homePoints.gameObject.SetActive(false);
            setupInfo.gameObject.SetActive(true);
            houseInfo.gameObject.SetActive(false);
            uiAdviceBox.SetActive(true);

            if (UIHousingWorkbench != null)
                UIHousingWorkbench.gameObject.SetActive(false);
            
            if (menu != null)
                menu.gameObject.SetActive(false);
            
            if (setupPanel != null)
                setupPanel.gameObject.SetActive(false);
        }
        
        // The money panel follows a separate variable; any nonzero value shows it.
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_interactives_home_exit_enabled", 0) != 0)
        {
            m_moneyPanel.gameObject.SetActive(true);
        }
        else
        {
            m_moneyPanel.gameObject.SetActive(false);
        }
            
        if (HouseEditor.Instance.FocusItem == null)
        {
            houseInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// These five subscriptions match the five removals in OnDisable, so the HouseEditor singleton
    /// holds no reference to a disabled HUD.
    /// </summary>
    protected override void OnEnable()
    {
        ShowShortcuts();
        HouseEditor.Instance.itemPlacedHome.AddListener(this);
        HouseEditor.Instance.itemGrabbedEvent.AddListener(this);
        HouseEditor.Instance.changedFocusItem.AddListener(this);
        HouseEditor.Instance.changedRoom.AddListener(this);
        HouseEditor.Instance.movedItem.AddListener(this);
        
        CheckIfHomeInfoHasToShow();
    }

    protected override void OnDisable()
    {
        HideShortcuts();
        HouseEditor.Instance.itemPlacedHome.RemoveListener(this);
        HouseEditor.Instance.itemGrabbedEvent.RemoveListener(this);
        HouseEditor.Instance.changedFocusItem.RemoveListener(this);
        HouseEditor.Instance.changedRoom.RemoveListener(this);
        HouseEditor.Instance.movedItem.RemoveListener(this);
        ManagerSingleton<InputManager>.get.RemoveInputAction(InputManager.inputs.UI.Submit,
            CloseContextualMenu);
       // Every time the HUD is disabled, the unclamped home points are written into the save data.
       ManagerSingleton<DataManager>.get.saveGame.current_home_points = ManagerSingleton<DataManager>.get.homeSetupManager.GetUnclampedHomePoints();
    }

    /// <summary>
    /// Returns true only when a panel was open and has been closed; it brings back the mobile
    /// arrows and reapplies the normal panel layout through CheckIfHomeInfoHasToShow.
    /// </summary>
    private bool Close()
    {
        if (HasPanelOpen)
        {
            HasPanelOpen = false;
            UIHousingWorkbench.Close();
           
            if (spawnedMobileArrows != null)
            {
                spawnedMobileArrows.gameObject.SetActive(true);
            }
            setupPanel.gameObject.SetActive(false);
            
            CheckIfHomeInfoHasToShow();
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// The order matters: an open contextual menu is closed first and takes the whole press, and
    /// only then does an open panel get closed.
    /// </summary>
    public bool Exit()
    {
        if(menu.IsOpened)
        {
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).CloseContextualMenu(menu);
            return true;
        }

        if (Close())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The menu opens only when it is closed and the current state really is GameStateHouseEdit;
    /// the as-cast returns null for any other state, and then nothing happens.
    /// </summary>
    public void Edit()
    {
        if (menu != null && !menu.IsOpened)
        {
            GameStateHouseEdit gameStateHouseEdit = ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit;
            if (gameStateHouseEdit != null)
            {
                gameStateHouseEdit.OpenContextualMenuIdle(menu);
            }
        }
    }

    /// <summary>
    /// Submit presses over a UI object are ignored, so a press on a button inside the menu does not
    /// close that menu.
    /// </summary>
    private void CloseContextualMenu(InputAction.CallbackContext obj)
    {
        if (!ManagerSingleton<UIManager>.get.EventSystem.IsPointerOverGameObject())
        {
            if (menu.IsOpened)
            {
                (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).CloseContextualMenu(menu);   
            }
        }
    }
    
    /// <summary>
    /// The workbench panel is activated first, and the upgrade list is then filled in through a
    /// coroutine with a delay argument of 0; SetSelected is passed so the panel can pick the first
    /// selected object.
    /// </summary>
    public void ShowWorkbenchUpgrades(global::Item workbench, Func<global::Item, global::Item> onFocus, Action<global::Item> onPurchase)
    {
        HasPanelOpen = true;
        if (spawnedMobileArrows != null)
        {
            spawnedMobileArrows.gameObject.SetActive(false);
        }
        houseInfo.gameObject.SetActive(false);
        UIHousingWorkbench.gameObject.SetActive(true);

        StartCoroutine(Utils.DelayedFunction(() =>
        {
            UIHousingWorkbench.ShowUpgrades(workbench, SetSelected, onFocus, onPurchase);
        }, 0));
    }

    /// <summary>
    /// HasPanelOpen is set even when the tutorial is not done and the panel stays hidden, so the
    /// next back press is still used up by Close.
    /// </summary>
    public void ShowSetupPanel()
    {
        HasPanelOpen = true;
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 1)
        {
            setupPanel.gameObject.SetActive(true);
        }
    }

    private void SetSelected(GameObject obj)
    {
        SetFirstSelected(obj, true);
    }

    /// <summary>
    /// If Exit uses up nothing and mouse input is active, the back shortcut leaves to
    /// GameStateIdle, named by its type name; with a controller, such a press does nothing here.
    /// </summary>
    private void ShowShortcuts()
    {
        m_shorcutsPanel.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", () =>
        {
            if (!Exit() && ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            {
                ManagerSingleton<GameStateManager>.get.ChangeGameState(typeof(GameStateIdle).Name);
            }
        });
    }

    private void HideShortcuts()
    {
        m_shorcutsPanel.HideShortcut(InputManager.inputs.UI.CancelClick);
    }

    /// <summary>
    /// Place and grab events refresh the rank only once the tutorial is done; focus, room and move
    /// events refresh the item info panel.
    /// </summary>
    public void OnBroadcast(GameEventData data)
    {
        if (data.GetEvent() == HouseEditor.Instance.itemPlacedHome)
        {
            if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 1)
            {
                UpdateSetupInfo();
            }
        }
        else if (data.GetEvent() == HouseEditor.Instance.itemGrabbedEvent)
        {
            if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 1)
            {
                UpdateSetupInfo();
            }
        }
        else if (data.GetEvent() == HouseEditor.Instance.changedFocusItem ||  data.GetEvent() == HouseEditor.Instance.changedRoom || data.GetEvent() == HouseEditor.Instance.movedItem)
        {
            CheckIfHomeInfoHasToShow();
        }
        
        // This check stands apart from the chain above, so a room change both refreshes the info
        // panel and, while an item is held, moves that item's record from lastRoom to currentRoom.
        if (data.GetEvent() == HouseEditor.Instance.changedRoom && HouseEditor.Instance.SelectItem != null)
        {
            ManagerSingleton<DataManager>.get.homeSetupManager.ChangeItemRoom(HouseEditor.Instance.SelectItem.id,HouseEditor.Instance.lastRoom, HouseEditor.Instance.currentRoom);
         
        }
    }

    public string GetObjectName()
    {
        return name;
    }
    
    /// <summary>
    /// Takes the rank for the current setup points, adds the Homely badge value if the player owns
    /// one, and clamps the sum to 0 to 6: rank 5 with a badge value of 3 gives 8, which is clamped
    /// to 6. The resulting quality is applied at once with a duration of -1.
    /// </summary>
    private void UpdateHomeTrend()
    {
        int trendPoints = ManagerSingleton<DataManager>.get.homeSetupManager.GetCurrentRank(ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupPoints());
        var skill = ManagerSingleton<DataManager>.get.tubiTicketsManager.GetOwnedBadge(BadgeType.Homely);
        if (skill != null)
        {
            trendPoints += skill.value;
        }
        trendPoints = Mathf.Clamp(trendPoints, 0, 6);
        TrendQuality trend = new TrendQuality {
            trend = TrendName.Home,
            qualityLevel = trendPoints,
            startTime = TrendQuality.StartQualityChange.Now,
            duration = -1,
            post = null
        };
        
        trend.ApplyQuality();
    }

    /// <summary>
    /// While an item is held, the rank is computed as if that item were not in the current room;
    /// OnUpgradeHouseRank is broadcast on every refresh, even when the rank has not changed.
    /// </summary>
    private void UpdateSetupInfo()
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 1)
        {
            if (HouseEditor.Instance.SelectItem != null)
            {
                setupInfo.UpdateRank(ManagerSingleton<DataManager>.get.homeSetupManager.CalculateScoreWithoutItem(
                    HouseEditor.Instance.SelectItem.id, HouseEditor.Instance.currentRoom, true));
            }
            else
            {
                setupInfo.UpdateRank(ManagerSingleton<DataManager>.get.homeSetupManager.GetSetupPoints());
            }

            if (OnUpgradeHouseRank != null)
            {
                OnUpgradeHouseRank.Broadcast();
            }
        }
    }
    
    /// <summary>
    /// Once the tutorial is done, this also hides the workbench panel, the contextual menu and the
    /// setup panel, so every focus, room or move event closes them. The money panel is only turned
    /// on here and is never turned off.
    /// </summary>
    private void CheckIfHomeInfoHasToShow()
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("tutorial_setup_home_done", 0) == 1)
        {
            if (HouseEditor.Instance.FocusItem == null)
            {
                houseInfo.gameObject.SetActive(false);
            }
            else
            {
                houseInfo.gameObject.SetActive(true);
                houseInfo.ShowItemStats(HouseEditor.Instance.FocusItem, HouseEditor.Instance.currentRoom);
            }

            homePoints.gameObject.SetActive(false);
            setupInfo.gameObject.SetActive(true);
            uiAdviceBox.SetActive(true);

            if (UIHousingWorkbench != null)
                UIHousingWorkbench.gameObject.SetActive(false);
            
            if (menu != null)
                menu.gameObject.SetActive(false);

            if (setupPanel != null)
                setupPanel.gameObject.SetActive(false);
        }
        else
        {
            homePoints.gameObject.SetActive(false);
            houseInfo.gameObject.SetActive(false);
            uiAdviceBox.gameObject.SetActive(false);
        }

        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_interactives_home_exit_enabled", 0) != 0)
        {
            m_moneyPanel.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// The arrows are created as children of this HUD, and each arrow is wired to the Move method
    /// for its direction.
    /// </summary>
    private void InstantiateMobileArrows()
    {
        if (mobileArrows != null)
        {
            spawnedMobileArrows = Instantiate(mobileArrows, transform);
            spawnedMobileArrows.SetUpArrowCallback(MoveUp);
            spawnedMobileArrows.SetDownArrowCallback(MoveDown);
            spawnedMobileArrows.SetLeftArrowCallback(MoveLeft);
            spawnedMobileArrows.SetRightArrowCallback(MoveRight);
        }
    }
    
    /// <summary>
    /// Movement is ignored while the contextual menu is open; the same check is used in all four
    /// Move methods.
    /// </summary>
    public void MoveUp()
    {
        if (!menu.IsOpened)
        {
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).OnMoveUp();
        }
    }

    public void MoveDown()
    {
        if (!menu.IsOpened)
        {
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).OnMoveDown();
        }
    }

    public void MoveLeft()
    {
        if (!menu.IsOpened)
        {
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).OnMoveLeft();
        }
    }

    public void MoveRight()
    {
        if (!menu.IsOpened)
        {
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).OnMoveRight();
        }
    }

    /// <summary>
    /// This version takes no input context, so buttons and other callers without an input callback
    /// can close the menu.
    /// </summary>
    public void CloseContextualMenu()
    {
        if(menu.IsOpened)
        {
            (ManagerSingleton<GameStateManager>.get.currentState as GameStateHouseEdit).CloseContextualMenu(menu);
        }
    }

}
