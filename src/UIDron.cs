/*
 * Drone screen built on UIDronStore. It switches between a main menu holding the store sections
 * and a memory list of video projects, and hosts a popup for renaming the drone. OnEnable hides
 * both panels, then shows the main menu if one is assigned, or else the memory list; OnDisable
 * tears both down. Renaming runs OpenChangeName, then the popup, then ChangeName, then
 * CloseChangename, and the main navigation group stays off while the popup's group is on.
 * _showingPopupDronName lets the cancel handlers close the popup instead of leaving the screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia;
using MelroTia.APP.UI.Store;
using MelroTia.UI;

public class UIDron : UIDronStore
{
    [SerializeField] private UIDronMemorySelection UIMemory = default;
    [SerializeField] private UIDronSectionSkin UISkin = default;
    [SerializeField] private GameObject UImainMenu = default;

    [SerializeField] private TextMeshProUGUI dronName = default;
    [SerializeField] private UIAlertInputTextPopup changeNamePopUp = default;

    [SerializeField] private UINavigableGroup UINavigableMain = default;
    [SerializeField] private UINavigableGroup UINavigableName = default;

    private GameObject lastGoSelected;

    private string changeNameTxt;

    private bool _showingPopupDronName;

    protected override void OnEnable()
    {
        if (UIMemory)
            UIMemory.gameObject.SetActive(false);

        if (UImainMenu)
            UImainMenu.SetActive(false);

        if (UImainMenu)
        {
            ShowMain(true);
        }
        else if (UIMemory)
        {
            ShowMemory(true);
        }
        // The base OnEnable runs after the panels have been chosen.
        base.OnEnable();
    }
    protected override void OnDisable()
    {
        ShowMain(false);
        ShowMemory(false);
        base.OnDisable();
    }

    protected override void Init()
    {
        base.Init();
        // The popup title literal is loaded only when a rename popup is assigned.
        if (changeNamePopUp)
        {
            changeNameTxt = LocaleManager.getLiteral("_ui_dron_creation_name");
        }
    }

    private void ChangeName(string newName)
    {
        dronName.text = newName;
        ManagerSingleton<DataManager>.get.drone.DroneName = newName;
        // The title literal is reloaded after a rename, before the popup is closed with the
        // shortcut shown again.
        changeNameTxt = LocaleManager.getLiteral("_ui_dron_creation_name");
        CloseChangename(true);
    }

    public void ShowMemory(bool b)
    {
        if (UIMemory)
        {
            if (b)
            {
                // A selection in the memory list becomes the screen's first selected object, and
                // picking a project goes to OpenProject.
                UIMemory.Setup(delegate (GameObject go) { SetFirstSelected(go); }, OpenProject, "_ui_common_edit");
            }
            else
            {
                UIMemory.Unsetup();
            }
        }
    }

    public void ShowMain(bool b)
    {
        // Sections are toggled only outside prefab mode and once the store sections exist; in the
        // loop the second argument is true only for the Feature section.
        if (UImainMenu != null && _storeSections != null && !ThisIsInPrefabMode())
        {
            UImainMenu.SetActive(b);
            foreach (DroneStoreSection section in _storeSections)
            {
                section.Behaviour.SetActive(b, section.Section == EDroneStoreSection.Feature);
            }

            if (changeNamePopUp)
            {
                if (b)
                {
                    dronName.text = ManagerSingleton<DataManager>.get.drone.DroneName;
                }
                // Showing the menu closes the popup and offers the rename shortcut; hiding it
                // closes the popup and hides the shortcut.
                CloseChangename(b);
            }
        }
    }

    void OpenProject(UICommonProject UIvideo)
    {
        if (UIvideo != null)
        {
            GameStateUIGeneric gameState =
                (GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateVideoEditor");
            // If the editor state is missing or holds other data, no video is set, but the state
            // still changes.
            if (gameState != null)
            {
                if (gameState.Data is UIVideoEditorData gameStateData)
                {
                    gameStateData.Video = UIvideo.Video;
                }
            }

            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateVideoEditor");
        }
    }

    void OpenChangeName()
    {
        _showingPopupDronName = true;
        if (changeNamePopUp)
        {
            // The rename shortcut is hidden while the popup is open.
            Shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton1);

            // The current selection is kept so CloseChangename can restore it.
            lastGoSelected = ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject;

            changeNamePopUp.gameObject.SetActive(true);

            changeNamePopUp.Init(changeNameTxt,
                string.Empty,
                string.Empty,
                "_common_accept",
                (newName) =>
                {
                    _showingPopupDronName = false;
                    ChangeName(newName);
                },
                () => { _showingPopupDronName = false; },
                true, ManagerSingleton<DataManager>.get.drone.DroneName);

            UINavigableMain.ActiveNavigation(false);
            // Navigation in the name group turns on after 0.1 seconds rather than at once.
            StartCoroutine(EnableChangeNameNav());

            UISkin?.EnableControlPreview(false);
        }
    }

    private IEnumerator EnableChangeNameNav()
    {
        yield return Yielder.Seconds(0.1f, nameof(UIDron));
        UINavigableName.ActiveNavigation(true);
    }

    private void CloseChangename(bool showShortcut)
    {
        if (changeNamePopUp)
        {
            UINavigableMain.ActiveNavigation(true);
            UINavigableName.ActiveNavigation(false);
            
            changeNamePopUp.gameObject.SetActive(false);
            // Focus returns to what was selected before the popup opened.
            SetFirstSelected(lastGoSelected);

            UISkin?.EnableControlPreview(true);
            if (showShortcut)
            {
                Shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1,
                    LocaleManager.getLiteral("_ui_dron_creation_name"),
                    OpenChangeName);
            }
            else
            {
                Shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton1);
            }
        }
    }

    protected override void OnCancel(InputAction.CallbackContext context)
    {
        // Acts only on a press whose value is not zero.
        if (context.ReadValueAsButton() && Mathf.Abs(context.ReadValue<float>()) > Mathf.Epsilon)
        {
            // The flag also covers the case where the popup object is already inactive but the
            // popup is still treated as open.
            if ((changeNamePopUp != null && changeNamePopUp.gameObject.activeSelf) || _showingPopupDronName)
            {
                CloseChangename(true);
                StartCoroutine(Utils.DelayedFunction(() => { _showingPopupDronName = false; }, 0f));
            }
            else
            {
                base.OnCancel(context);
            }
        }
    }

    /// <summary>
    /// Keyboard cancel follows the same rules as the input-action path.
    /// </summary>
    protected override void OnCancel_Keyboard()
    {
        if ((changeNamePopUp != null && changeNamePopUp.gameObject.activeSelf) || _showingPopupDronName)
        {
            CloseChangename(true);
            StartCoroutine(Utils.DelayedFunction(() => { _showingPopupDronName = false; }, 0f));
        }
        else
        {
            base.OnCancel_Keyboard();
        }
    }
}
