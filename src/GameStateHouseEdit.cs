/*
 * Runs the house-editing mode as a ScriptableObject game state. On entry it sets the time scale,
 * hides the player and the drone cosmetic, starts the editor and points the follow camera at the
 * marker it returns; a delayed callback then shows the housing HUD and subscribes CheckMode to the
 * editor's selection changes. Each frame OnUpdateImpl turns navigate input into marker steps with
 * an initial wait and a faster repeat, and mouse clicks are raycast to move the marker or select
 * the focused item. CheckMode chooses an edit mode from the editor's select and focus items, and
 * each SetMode method clears the shortcut bar and rebuilds it for that mode. OnExitImpl undoes the
 * entry steps and returns the player to the home exit anchor.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Timeline;
using MelroTia.UI;
using XNode;

[CreateAssetMenu(menuName = "Game States/House Edit")]
public class GameStateHouseEdit : GameStateBase
{
    [SerializeField] UIInventoryData inventoryData;
    /// <summary>
    /// Its selection is reset when the state exits.
    /// </summary>
    [SerializeField] UIInventorySelectionData inventorySelectionData;
    /// <summary>
    /// Item id of the storage workbench. The contextual menu offers to place it only while no
    /// HomeSpace inventory row holds it, and OnPlaceStorage adds it to WorkbenchUnused when no row
    /// there exists.
    /// </summary>
    [SerializeField] ItemID storageWorkbench;
    /// <summary>
    /// Its ToString value is the database variable key for the house lights; a stored value of 1
    /// picks the _ui_change_house_lights label.
    /// </summary>
    [SerializeField] GlobalVars HouseLightsVariable;
    /// <summary>
    /// Broadcast whenever the lights shortcut is pressed, in every mode that shows that shortcut.
    /// </summary>
    [SerializeField] GameEvent onChangeHouseLights;
    [Space]
    public ETimeScale timeScale;
    public UIHousingHUD UIHousingHUDPrefab;
    /// <summary>
    /// Instance taken from UIManager.currentScreen inside the delayed entry callback; OnUpdateImpl
    /// checks it for null because it is assigned only when that callback runs.
    /// </summary>
    UIHousingHUD housingHUD;
    HouseEditor editor;
    /// <summary>
    /// Its cosmetic is hidden on entry and it is teleported to its nest on exit, both only when one
    /// was found.
    /// </summary>
    Dron dron;
    /// <summary>
    /// Hold-to-repeat state for navigation: 0 means the current direction has not moved yet, 1
    /// means it is in the repeat phase.
    /// </summary>
    int moveStage;
    /// <summary>
    /// Last direction encoded as x*10+y, so a new direction can be detected and restarts the
    /// repeat.
    /// </summary>
    int lastMove;
    float delay;
    /// <summary>
    /// Starts as None, which matches none of the modes CheckMode switches to, so its first call
    /// always builds a shortcut set.
    /// </summary>
    EditMode editMode = EditMode.None;
    /// <summary>
    /// Time.time of the last accepted OnClick, used to ignore a second call in the same frame.
    /// </summary>
    float lastClick;
    /// <summary>
    /// Whether the focused item was a workbench when Focus mode was built; CheckMode rebuilds Focus
    /// when this no longer matches, so the upgrade shortcut appears or disappears.
    /// </summary>
    bool isFocusWorkbench = false;
    /// <summary>
    /// Last result of CanChangeMarkerLayer; the layer shortcut is only added or removed when this
    /// value flips.
    /// </summary>
    bool canChangeLayer = false;
    /// <summary>
    /// Floor seen on the previous update; a floor change stops the held-direction repeat for that
    /// frame.
    /// </summary>
    bool isPrevSecondFloor = false;

    /// <summary>
    /// Instantiated workbench part previews, created lazily by onFocusWorkBenchPart and looked up
    /// by item id so each part is instantiated at most once until they are destroyed.
    /// </summary>
    private List<Item> previewPartsWB;


    /// <summary>
    /// Decides which shortcut set is on screen; Contextual also blocks navigation in OnUpdateImpl
    /// and stops the contextual menu from being opened again.
    /// </summary>
    enum EditMode
    {
        None = 0,
        Empty = 1,
        Select = 2,
        UpgradingWorkbench = 3,
        Focus = 4,
        Contextual = 5,
        SetupPanel = 6
    }
    /// <summary>
    /// Holding a direction moves once at once, again after maxDelay (0.4 s), then every minDelay
    /// (0.06 s). Example: holding right for 0.52 s gives moves at 0, 0.4, 0.46 and 0.52 s.
    /// </summary>
    const float maxDelay = .4f;
    const float minDelay = .06f;
    /// <summary>
    /// Transform returned by StartEdition; the follow camera tracks it and the contextual menu is
    /// pivoted at its position.
    /// </summary>
    Transform marker;

    /// <summary>
    /// Picks TapClick when a non-controller device is active and Submit otherwise, which includes
    /// when no InputManager exists, so the confirm shortcut binds to the action of the device in
    /// use.
    /// </summary>
    private InputAction GetInpuConfirmation()
    {
        if (ManagerSingleton<InputManager>.Instance != null && !ManagerSingleton<InputManager>.Instance.ControllerActive)
            return InputManager.inputs.UI.TapClick;
        else
            return InputManager.inputs.UI.Submit;
    }

    /// <summary>
    /// Mouse handler, registered only for keyboard and mouse. It acts only when the pointer is not
    /// over UI, the mode is Empty, Focus or Select, no HUD panel is open and the UI action map is
    /// enabled.
    /// </summary>
    private void OnClick_keyboard(InputAction.CallbackContext obj)
    {
        if(!ManagerSingleton<UIManager>.Instance.EventSystem.IsPointerOverGameObject() && ManagerSingleton<InputManager>.Instance != null && !ManagerSingleton<InputManager>.Instance.ControllerActive)
        {
            if(editMode == EditMode.Empty || editMode == EditMode.Focus || editMode == EditMode.Select)
            {
                if (!housingHUD.HasPanelOpen)
                {
                        // Cast a ray from the mouse position into the scene
                        if (InputManager.inputs.UI.enabled)
                        {

                            Camera cam = Camera.main;
                            // RaycastAll returns every hit in no set order, so GetFirstHit chooses
                            // the nearest eligible one.
                            RaycastHit[] hits = Physics.RaycastAll(cam.ScreenPointToRay(Input.mousePosition));
                            (bool hitSuccessful, Vector3 hitPoint, Item item) = GetFirstHit(hits, cam.transform.position);
                            if (hitSuccessful)
                            {
                                // Clicking the item that already has focus selects it and returns
                                // early, which leaves the contextual menu as it is.
                                if (editor.FocusItem != null && item == editor.FocusItem)
                                {
                                    editor.Select();
                                    return;
                                }
                                else
                                {
                                    // Move the focus object to the hit point
                                    if (item == null || editor.SelectItem != null)
                                    {
                                        editor.MoveMarkerToWorldPosition_keyboard(hitPoint);
                                    }
                                    else
                                    {
                                        editor.MoveMarkerToItemPosition_keyboard(item);
                                    }
                                }
                              
                                // Any other successful hit closes the contextual menu after the
                                // marker has moved.
                                if (housingHUD != null)
                                {
                                    housingHUD.CloseContextualMenu();
                                }


                            }
                        }
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest eligible hit to the camera. Hits tagged as house are always eligible;
    /// hits tagged as house items count only in Empty or Focus mode. Example: in Select mode, a ray
    /// through an item-tagged object 3 m away and a house surface 5 m away returns the surface
    /// point with no item; in Focus mode it returns the object's point and its Item component.
    /// </summary>
    private (bool, Vector3, Item) GetFirstHit(RaycastHit[] hits, Vector3 cameraPos)
    {
        Transform hitTransform = null;
        Item item = null;
        Vector3 hitPoint = Vector3.zero;
        float minDist = float.MaxValue;
        bool isHouseItem = false;
        bool filter = false;
        if (editMode == EditMode.Empty || editMode == EditMode.Focus)
        {
            filter = true;
        }

        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            bool hitIsHouseItem = false;
            bool hitIsHouse = false;
            if (hit.transform.tag == HouseEditor.TagHouseItem_keyboard)
            {
                hitIsHouseItem = true;
            }
            else if (hit.transform.tag == HouseEditor.TagHouse_keyboard)
            {
                hitIsHouse = true;
            }


            if ((filter && hitIsHouseItem) || hitIsHouse)
            {
                float dist = Vector3.Distance(hit.point, cameraPos);
                if (dist < minDist)
                {
                    minDist = dist;
                    isHouseItem = hitIsHouseItem;
                    hitPoint = hit.point;
                    hitTransform = hit.transform;
                }
            }
        }

        // The Item is looked up only when the nearest eligible hit is a house item and item hits
        // are allowed; GetComponent can still give null if the object has no Item.
        if(hitTransform != null && isHouseItem && filter)
        {
            item = hitTransform.GetComponent<Item>();

        }

        // Success means any eligible hit was found, whether or not an item came with it.
        return (hitTransform != null, hitPoint, item);
    }

    public override void OnEnterImpl()
    {
        if (ManagerSingleton<TimeManager>.Instance != null)
            ManagerSingleton<TimeManager>.Instance.TimeScale = timeScale;

        // The editor is cached across entries; with no HouseEditor instance the state switches
        // straight back to idle, and OnExitImpl then only restores the time scale.
        if (editor == null)
            editor = HouseEditor.Instance;

        if (editor == null)
        {
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState(Constants.GameStateIdle);
            return;
        }

        dron = ManagerSingleton<DataManager>.Instance.drone.GetDrone();
        if (dron != null)
        {
            dron.ShowCosmetic(false);
        }

        ManagerSingleton<InputManager>.Instance.EnableActionMap(InputManager.inputs.UI);
        ManagerSingleton<PlayerManager>.Instance.Interactor.ExitCurrentIteractive(force: false);
        ManagerSingleton<SpawnerManager>.Instance.Player.SetActive(false);
        // StartEdition receives true only when the previous state was the idle state.
        marker = editor.StartEdition(ManagerSingleton<GameStateManager>.Instance.previousState is GameStateIdle);
        CameraManager.Instance.EnableCamera(CameraType.FollowCam, marker, marker);

        // HUD creation, the mode reset and the selection subscription run in this delayed
        // callback, so CheckMode and the click handler never run before housingHUD is set.
        ManagerSingleton<TimeManager>.Instance.StartCoroutine(Utils.DelayedFunction(delegate
        {
            ManagerSingleton<UIManager>.Instance.HideHUD();
            ManagerSingleton<UIManager>.Instance.ShowScreen(UIHousingHUDPrefab);
            housingHUD = ManagerSingleton<UIManager>.Instance.currentScreen as UIHousingHUD;
            // Reset to None so CheckMode rebuilds the shortcuts whatever mode was left over from a
            // previous session.
            editMode = EditMode.None;
            CheckMode();
            editor.onSelectionChange += CheckMode;

            // The click handler is registered only if keyboard and mouse are active at entry,
            // while exit removes it in every case.
            if (ManagerSingleton<InputManager>.Instance != null && !ManagerSingleton<InputManager>.Instance.ControllerActive)
            {
                ManagerSingleton<InputManager>.Instance.RegisterInputAction(InputManager.inputs.UI.Click, OnClick_keyboard);
            }
        }));
    }

    /// <summary>
    /// Reverses OnEnterImpl. The selection subscription is dropped before FinishEdit, so CheckMode
    /// does not run for selection changes during teardown.
    /// </summary>
    public override void OnExitImpl()
    {
        if (editor == null)
        {
            if (ManagerSingleton<TimeManager>.Instance != null)
                ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X1;
            return;
        }

        editor.onSelectionChange -= CheckMode;


        if (ManagerSingleton<InputManager>.Instance != null)
        {
            ManagerSingleton<InputManager>.Instance.RemoveInputAction(InputManager.inputs.UI.Click, OnClick_keyboard);
        }


        if (ManagerSingleton<TimeManager>.Instance != null)
            ManagerSingleton<TimeManager>.Instance.TimeScale = ETimeScale.X1;

        editor.FinishEdit();

        CameraManager.Instance.ClearTempCameras();
        // Besides clearing the shortcut bar, this resets the mode to None and clears the layer and
        // workbench flags.
        HideShortcuts();
        ManagerSingleton<UIManager>.Instance.HideScreen();

        // The anchor is set before the player is moved and reactivated, so the player reappears at
        // the home exit.
        ManagerSingleton<SpawnerManager>.Instance.PreferredAnchor = Constants.Home_Basic_Exit;
        ManagerSingleton<SpawnerManager>.Instance.MovePlayerToDefAnchor();
        ManagerSingleton<SpawnerManager>.Instance.Player.SetActive(true);
        inventorySelectionData.ResetSelected();
        if (dron != null)
        {
            dron.TeleportToNest();
        }
    }

    /// <summary>
    /// Drives held-direction marker movement, but not while the contextual menu or a HUD panel is
    /// open. Each axis is truncated toward zero, so right encodes as 10, down as -1 and up-right as
    /// 11.
    /// </summary>
    public override void OnUpdateImpl()
    {
        if (housingHUD != null
            && editMode != EditMode.Contextual
            && !housingHUD.HasPanelOpen)
        {

            if(InputManager.inputs.UI.enabled)
            {
                Vector2 dir = InputManager.inputs.UI.Navigate.ReadValue<Vector2>();
                int moveKey = (int)dir.x * 10 + (int)dir.y;

                bool isSecondFloor = editor.IsSecondFloor();

                // A changed direction restarts the sequence, so the new direction moves at once
                // instead of waiting for the old countdown.
                if (lastMove != moveKey)
                {
                    moveStage = 0;
                    lastMove = moveKey;
                }

                // Releasing the stick or changing floor resets the stage; on a floor change no
                // move happens that frame, and the next held frame counts as a fresh press.
                if (dir == Vector2.zero || isSecondFloor != isPrevSecondFloor)
                {
                    moveStage = 0;
                }
                else
                {
                    // First held frame: move once and arm the long wait.
                    if (moveStage == 0)
                    {
                        delay = maxDelay;
                        editor.MoveMarker((int)dir.x, (int)dir.y, maxDelay);
                        moveStage = 1;
                    }
                    else
                    {
                        // Later frames count down and repeat at the short interval each time the
                        // countdown runs out.
                        delay -= Time.deltaTime;
                        if (delay <= 0)
                        {
                            delay = minDelay;
                            editor.MoveMarker((int)dir.x, (int)dir.y, delay);
                        }
                    }
                }

                // Runs every frame while the UI map is enabled, even with no input.
                editor.UpdateSelectedPos();

                isPrevSecondFloor = isSecondFloor;
            }
        }
    }

    /// <summary>
    /// Chooses the mode by priority: a selected item gives Select, otherwise a focused item gives
    /// Focus, otherwise Empty. Each switch fires only when the mode would change, or for Focus when
    /// the workbench flag no longer matches, so repeated selection events do not rebuild the bar.
    /// Nothing happens while a HUD panel is open.
    /// </summary>
    public void CheckMode()
    {
        if (!housingHUD.HasPanelOpen)
        {
            if (editor.SelectItem != null && editMode != EditMode.Select)
            {
                SetModeSelected();
            }
            else if (editor.SelectItem == null && editor.FocusItem != null && (editMode != EditMode.Focus || (editMode == EditMode.Focus && isFocusWorkbench != editor.IsFocusWorkbench())))
            {
                SetModeFocus();
            }
            else if (editor.FocusItem == null && editor.SelectItem == null && editMode != EditMode.Empty)
            {
                SetModeIdle();
            }

            // Every SetMode call clears canChangeLayer through HideShortcuts, so this re-adds the
            // layer shortcut after a rebuild when the marker can change layer.
            if (editMode == EditMode.Focus || editMode == EditMode.Empty)
            {
                CheckShortcutChangeLayer();
            }
        }
    }

    /// <summary>
    /// Single-step move for UI buttons, with no hold repeat. The floor is read before the move, as
    /// OnUpdateImpl does.
    /// </summary>
    public void MoveAction(Vector2 direction)
    {
        {
            bool isSecondFloor = editor.IsSecondFloor();

            editor.MoveMarker((int)direction.x, (int)direction.y, maxDelay);

            editor.UpdateSelectedPos();

            isPrevSecondFloor = isSecondFloor;
        }

    }

    /// <summary>
    /// Called first by every SetMode method, so each mode starts from an empty bar with the flags
    /// cleared.
    /// </summary>
    private void HideShortcuts()
    {
        if (housingHUD != null && housingHUD.Shortcuts != null)
        {
            housingHUD.Shortcuts.ClearAll();
        }
        canChangeLayer = false;
        isFocusWorkbench = false;
        editMode = EditMode.None;
    }

    private void HideConfirmAction()
    {
        housingHUD.Shortcuts.HideShortcut(GetInpuConfirmation());
    }

    /// <summary>
    /// Binds the confirm shortcut to the device-specific action from GetInpuConfirmation.
    /// </summary>
    private void ShowConfirmAction(string text, Action onClick)
    {
        housingHUD.Shortcuts.ShowShortcut(GetInpuConfirmation(), text, onClick, true);
    }

    /// <summary>
    /// Builds the Focus bar: select, back, the workbench upgrade only when the focused item is a
    /// workbench, and the lights toggle.
    /// </summary>
    private void SetModeFocus()
    {
        HideShortcuts();
        isFocusWorkbench = editor.IsFocusWorkbench();
        ShowConfirmAction(LocaleManager.getLiteral("_ui_shortcuts_select"), OnClick);
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, Constants._ui_shortcuts_back, OnCancel, true);
        if (isFocusWorkbench)
            housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral("_ui_shortcuts_workbench_upgrade"), OnUpgradeWorkbench, true);

        // The label key is chosen once here; the callback then broadcasts the event, reads the
        // variable again with the test reversed (any value other than 1 picks
        // _ui_change_house_lights) and passes that key to ChangeShortcutTxt.
        string key = ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0) == 1 ? Constants._ui_change_house_lights : Constants._ui_change_house_lights_off;
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.ChangeHouseLights, LocaleManager.getLiteral(key), delegate
        {
            onChangeHouseLights.Broadcast();
            key = ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0) != 1 ? Constants._ui_change_house_lights : Constants._ui_change_house_lights_off;
            housingHUD.Shortcuts.ChangeShortcutTxt(InputManager.inputs.UI.ChangeHouseLights, key);
        }, true);

        // The mode is set first; if intro_house_edit_enabled is still 0, SetModeIdle replaces
        // everything, leaving the mode at Empty, and a later selection change tries Focus again.
        editMode = EditMode.Focus;

        // Make sure we did enable the workbench and, if not, disable the focus menu when applicable
        if (ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(Constants.intro_house_edit_enabled, 0) == 0)
        {
            SetModeIdle();
        }
    }

    /// <summary>
    /// Shows or hides the layer shortcut only when CanChangeMarkerLayer changes value.
    /// </summary>
    private void CheckShortcutChangeLayer()
    {
        bool prevCanChangeLayer = canChangeLayer;
        canChangeLayer = editor.CanChangeMarkerLayer();
        if (!prevCanChangeLayer && canChangeLayer)
        {
            housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, LocaleManager.getLiteral("_ui_shortcuts_change_layer"), OnChangeLayer, true);
        }
        else if (prevCanChangeLayer && !canChangeLayer)
        {
            housingHUD.Shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton1);
        }
    }

    /// <summary>
    /// While upgrades are shown only the back shortcut is offered.
    /// </summary>
    private void SetModeWorkbench()
    {
        HideShortcuts();
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, Constants._ui_shortcuts_back, OnCancel, true);
        editMode = EditMode.UpgradingWorkbench;
    }

    /// <summary>
    /// Opens the HUD setup panel; cancel is the only shortcut while it is shown.
    /// </summary>
    private void SetModeSeeSetupPanel()
    {
        HideShortcuts();
        housingHUD.ShowSetupPanel();
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, Constants._ui_shortcuts_cancel, OnCancel, true);
        editMode = EditMode.SetupPanel;
    }

    /// <summary>
    /// Builds the Empty bar. The add-furniture shortcut, bound to housingHUD.Edit, appears only
    /// after onboarding; back and the lights toggle are always shown.
    /// </summary>
    private void SetModeIdle()
    {
        HideShortcuts();

        if (IsOnboardingComplete())
            housingHUD.Shortcuts.ShowShortcut(GetInpuConfirmation(), Constants._ui_shorcuts_housing_add_furniture, housingHUD.Edit, true);

        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, Constants._ui_shortcuts_back, OnCancel, true);

        string key = ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0) == 1 ? Constants._ui_change_house_lights : Constants._ui_change_house_lights_off;
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.ChangeHouseLights, LocaleManager.getLiteral(key), delegate
        {
            onChangeHouseLights.Broadcast();
            key = ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0) != 1 ? Constants._ui_change_house_lights : Constants._ui_change_house_lights_off;
            housingHUD.Shortcuts.ChangeShortcutTxt(InputManager.inputs.UI.ChangeHouseLights, key);
        }, true);
        editMode = EditMode.Empty;
    }

    /// <summary>
    /// Builds the Select bar with place, rotate, cancel and the lights toggle. After onboarding the
    /// store shortcut is added too.
    /// </summary>
    private void SetModeSelected()
    {
        HideShortcuts();
        ShowConfirmAction(LocaleManager.getLiteral("_ui_shortcuts_place_furniture_home"), OnClick);

        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.LeftShoulder, LocaleManager.getLiteral("_ui_shortcuts_rotate_left"), OnRotateLeft, true);
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.RightShoulder, LocaleManager.getLiteral("_ui_shortcuts_rotate_right"), OnRotateRight, true);
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, Constants._ui_shortcuts_cancel, OnCancel, true);


        string key = ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0) == 1 ? Constants._ui_change_house_lights : Constants._ui_change_house_lights_off;
        housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.ChangeHouseLights, LocaleManager.getLiteral(key), delegate
        {
            onChangeHouseLights.Broadcast();
            key = ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(HouseLightsVariable.ToString(), 0) != 1 ? Constants._ui_change_house_lights : Constants._ui_change_house_lights_off;
            housingHUD.Shortcuts.ChangeShortcutTxt(InputManager.inputs.UI.ChangeHouseLights, key);
        }, true);

        // Furniture and workbenches show store only when CanStoreIt is true, labelled for the
        // catalogue if the item is in it and for storage otherwise; any other selection always
        // gets the storage label.
        if (IsOnboardingComplete())
        {
            if (editor.IsSelectedFurniture() || editor.IsSelectedWorkbench())
            {
                if (editor.SelectItem.CanStoreIt())
                {
                    string storeShortcutKey =  "";
                    if (HouseEditor.Instance.IsItemInCatalogue(editor.SelectItem.id.ToString(), editor.SelectItem.UnlockType, editor.SelectItem.furnitureType))
                    {
                        storeShortcutKey = Constants._ui_shortcuts_item_return_catalogue;
                    }
                    else
                    {
                        storeShortcutKey = Constants._ui_shortcuts_item_return_storage;
                    }

                    housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral(storeShortcutKey), OnStore, true);
                }
            }
            else
            {
                housingHUD.Shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, LocaleManager.getLiteral(Constants._ui_shortcuts_item_return_storage), OnStore, true);
            }
        }

        editMode = EditMode.Select;
    }

    /// <summary>
    /// Closing the menu always returns to Empty mode.
    /// </summary>
    public void CloseContextualMenu(UICommonContextualMenu menu)
    {
        menu.CloseMenu();
        SetModeIdle();
    }

    /// <summary>
    /// Ignored if the menu is already open or the mode is Contextual. Before onboarding the menu
    /// opens with no actions. The storage workbench entry is added only while no HomeSpace
    /// inventory row holds it.
    /// </summary>
    public void OpenContextualMenuIdle(UICommonContextualMenu menu)
    {
        if (menu.IsOpened || editMode == EditMode.Contextual)
            return;
        List<ContextualMenuAction> menuActions = new List<ContextualMenuAction>();
        if(IsOnboardingComplete())
        {
            menuActions.Add(new ContextualMenuAction(Constants._name_bag, OnOpenBag, 3, null, isSell: false, null, interactable: true));
            menuActions.Add(new ContextualMenuAction(Constants._name_storage, OnOpenStorage, 4, null, isSell: false, null, interactable: true));
            menuActions.Add(new ContextualMenuAction(Constants._ui_shortcuts_furniture_purchase, OnPurchaseFurniture, 1, null, isSell: false, null, interactable: true));

            if (ManagerSingleton<DataManager>.Instance.db.Inventory.GetData((DB.Inventory x) => x.space == InventorySpace.HomeSpace && x.id_item == storageWorkbench.ToString()) == null)
                menuActions.Add(new ContextualMenuAction(storageWorkbench.LocaleKey, OnPlaceStorage, 5, null, isSell: false, null, interactable: true));
        }
        menu.ActualOpenMenu(menuActions);
        // The menu is pivoted at the marker's world position, and Contextual mode then pauses
        // navigation.
        menu.Position.PivotWorldPoint = marker.position;
        editMode = EditMode.Contextual;
    }

    /// <summary>
    /// Selects the focused item when the editor allows interaction; otherwise it posts an error
    /// notification that expires at the current game time plus 1.
    /// </summary>
    void OnClick()
    {
        // Avoid multiple clicks in the same frame
        if (lastClick != Time.time)
        {
            if (editor.CanInteractFocusWorkbench())
            {
                editor.Select();
            }
            else
            {
                ManagerSingleton<NotificationManager>.Instance.AddNotification(new DB.Notification()
                {
                    expiry_date = ManagerSingleton<TimeManager>.Instance.Time.Value + 1,
                    extra_data = Constants.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_error_cant_interact_editing_workbench")
                }, true);
            }

            lastClick = Time.time;
        }
    }

    /// <summary>
    /// When housingHUD.Exit returns true the state stays and the mode is re-evaluated; otherwise it
    /// returns to idle. Workbench previews are closed in both cases.
    /// </summary>
    void OnCancel()
    {
        if (housingHUD.Exit())
        {
            ClosePreviewWB();
            CheckMode();
        }
        else
        {
            ClosePreviewWB();
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState(Constants.GameStateIdle);
        }
    }

    void OnRotateLeft() { RotateSelected(false); }
    void OnRotateRight() { RotateSelected(true); }

    /// <summary>
    /// true rotates right (right shoulder), false rotates left.
    /// </summary>
    void RotateSelected(bool rRight)
    {
        editor.RotateSelected(rRight);
    }

    public void OnMoveUp()
    {
        // Use this function to assign Button or EventTrigger onClick
        Vector2 direction = new Vector2(0, 1);
        MoveAction(direction);
    }

    public void OnMoveDown()
    {
        // Use this function to assign Button or EventTrigger onClick
        Vector2 direction = new Vector2(0, -1);
        MoveAction(direction);
    }

    public void OnMoveLeft()
    {
        // Use this function to assign Button or EventTrigger onClick
        Vector2 direction = new Vector2(-1, 0);
        MoveAction(direction);
    }

    public void OnMoveRight()
    {
        // Use this function to assign Button or EventTrigger onClick
        Vector2 direction = new Vector2(1, 0);
        MoveAction(direction);
    }

    /// <summary>
    /// Does nothing without a focus item. The mode is switched before the upgrades open, so only
    /// back is shown, and both callbacks go to the HUD.
    /// </summary>
    void OnUpgradeWorkbench()
    {
        if (editor.FocusItem)
        {
            if (editor.CanInteractFocusWorkbench())
            {
                SetModeWorkbench();
                housingHUD.ShowWorkbenchUpgrades(editor.FocusItem, onFocusWorkBenchPart, onPurchaseWorkBenchPart);
            }
            else
                ManagerSingleton<NotificationManager>.Instance.AddNotification(new DB.Notification()
                {
                    expiry_date = ManagerSingleton<TimeManager>.Instance.Time.Value + 1,
                    extra_data = Constants.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_error_cant_interact_editing_workbench")
                }, true);
        }
    }

    /// <summary>
    /// The variable defaults to 0 when unset, so onboarding counts as incomplete until it is set to
    /// any nonzero value.
    /// </summary>
    bool IsOnboardingComplete()
    {
        return ManagerSingleton<DataManager>.Instance.db.Variable.GetVariable(Constants.intro_interactives_home_exit_enabled, 0) != 0;
    }

    /// <summary>
    /// Each menu action below returns without changing state until onboarding is complete.
    /// </summary>
    void OnOpenStorage()
    {
        if (!IsOnboardingComplete())
            return;
        ManagerSingleton<GameStateManager>.Instance.ChangeGameState(Constants.GameStateUIInventoryStorageSelect);
    }

    void OnOpenBag()
    {
        if (!IsOnboardingComplete())
            return;
        ManagerSingleton<GameStateManager>.Instance.ChangeGameState(Constants.GameStateUIInventoryHousingSelect);
    }

    void OnPurchaseFurniture()
    {
        if (!IsOnboardingComplete())
            return;
        ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateUIHousingDecoration");
    }

    /// <summary>
    /// Moves to the workbench purchase state if another workbench can be added; otherwise it posts
    /// a limit notification and falls back to Empty mode.
    /// </summary>
    void OnPurchaseWorkbench()
    {
        if (editor.CanAddWorkbench())
        {
            ManagerSingleton<GameStateManager>.Instance.ChangeGameState("GameStateUIHousingWorkbenches");
        }
        else
        {
            ManagerSingleton<NotificationManager>.Instance.AddNotification(new DB.Notification()
            {
                expiry_date = ManagerSingleton<TimeManager>.Instance.Time.Value + 1,
                extra_data = Constants.Empty,
                notification_queue = NotificationQueueType.GameError,
                text = LocaleManager.getLiteral("_ui_housing_workbench_limit")
            }, true);
            SetModeIdle();
        }
    }

    /// <summary>
    /// What happens to the item is up to the editor's StoreSelected.
    /// </summary>
    void OnStore()
    {
        editor.StoreSelected();
    }

    /// <summary>
    /// Makes sure a WorkbenchUnused inventory row exists, adding one if none is found; a failed add
    /// is only logged and placement still goes on. The skin variant comes from an existing row, or
    /// -1 when the row was just added.
    /// </summary>
    void OnPlaceStorage()
    {
        DB.Inventory storage = ManagerSingleton<DataManager>.Instance.db.Inventory.GetData((DB.Inventory x) => x.space == InventorySpace.WorkbenchUnused && x.id_item == storageWorkbench.ToString());

        if (storage == null)
        {
            // Add to Inventory to be equipped afterwards
            bool success = ManagerSingleton<DataManager>.Instance.db.Inventory.AddItem(
                storageWorkbench, 1, InventorySpace.WorkbenchUnused
            );

            if (!success)
            {
                Debug.LogError($"{storageWorkbench} cannot be added into {InventorySpace.WorkbenchUnused}");
            }
        }

        ManagerSingleton<InputManager>.Instance.PauseInputs();
        // Avoid spawning the idle edit menu by pausing the inputs

        DB.Inventory.LoadItemPrefab(storageWorkbench, (Item item) =>
        {
            // Inputs are restored only inside this completion callback, after the item has been
            // moved into the home space.
            ManagerSingleton<DataManager>.Instance.inventory.MoveFurnitureToHomeSpace(item, InventorySpace.WorkbenchUnused, storage != null ? storage.skin_variant : -1, delegate
            {
                ManagerSingleton<InputManager>.Instance.RestoreInputs();
            });
        });
    }

    void OnChangeLayer()
    {
        editor.MoveCellLayer();
    }

    /// <summary>
    /// Destroys every live preview and empties the list, keeping the list object so later previews
    /// reuse it.
    /// </summary>
    public void DeletePrevieweWorkBenchParts()
    {
        if (previewPartsWB != null)
        {
            foreach (var item in previewPartsWB)
            {
                if (item != null && item.gameObject != null)
                {
                    GameObject.Destroy(item.gameObject);
                }
            }
            previewPartsWB.Clear();
        }
    }

    /// <summary>
    /// Hides only previews whose id matches the given part; they stay in the list and can be
    /// reactivated.
    /// </summary>
    public void HidePrevieweWorkBenchParts(Item partItem)
    {
        if (previewPartsWB != null)
        {
            foreach (var item in previewPartsWB)
            {
                if (item != null && item.gameObject != null && partItem.id == item.id)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Hides all previews without destroying them.
    /// </summary>
    public void HidePreviewsWorkBenchParts()
    {
        if (previewPartsWB != null)
        {
            foreach (var item in previewPartsWB)
            {
                if (item != null && item.gameObject != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// After a purchase, hides the editor's current element of the same type and shows the matching
    /// cached preview, if any; nothing happens before any preview exists.
    /// </summary>
    void onPurchaseWorkBenchPart(Item itemPref)
    {
        if (previewPartsWB != null)
        {
            // Hide the element bought
            editor.HideWorkbenchElemSameType(itemPref);

            // Show the preview eleme
            Item item = previewPartsWB.Find(item => item.id == itemPref.id);
            if (item)
                item.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the original workbench elements, drops destroyed previews and hides the rest, then
    /// tries to hide the editor's element of the focused part's type. Only when that succeeds is a
    /// preview shown: the cached one with the same id is reactivated, or a new one is instantiated
    /// and cached. Returns that preview, or null when nothing was hidden.
    /// </summary>
    Item onFocusWorkBenchPart(Item wbPartPref)
    {
        // Show original Elments
        editor.ShowWorkbenchElems();

        // Remove Childs from preview list if some one has been destroyed
        if (previewPartsWB != null)
        {
            // Unity's null comparison is also true for destroyed objects, so entries destroyed
            // elsewhere are removed before the list is searched.
            previewPartsWB.RemoveAll(x => x == null || x.gameObject == null);
            foreach (var item in previewPartsWB)
            {
                if (item != null && item.gameObject != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }

        // Hide all element of Model
        if (editor.HideWorkbenchElemSameType(wbPartPref))
        {
            Item newElemPreview = null;
            if (previewPartsWB == null)
                previewPartsWB = new List<Item>();
            else
                // See if it has been done a new element
                newElemPreview = previewPartsWB.Find(item => item.id == wbPartPref.id);


            // If not, new instance on scene
            if (newElemPreview == null)
            {
                newElemPreview = editor.InstantiatePreviewWBElem(wbPartPref);
                previewPartsWB.Add(newElemPreview);
            }
            // Avtive if already in scene
            else
                newElemPreview.gameObject.SetActive(true);

            return newElemPreview;
        }
        else
            return null;
    }

    /// <summary>
    /// Destroys the previews and restores the original elements, but only once a preview list has
    /// been created.
    /// </summary>
    void ClosePreviewWB()
    {
        if (previewPartsWB != null)
        {
            DeletePrevieweWorkBenchParts();
            editor.ShowWorkbenchElems();
        }
    }
}
