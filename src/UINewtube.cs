/*
 * Drives a three-tab channel screen. The top navigation toggle selects the main, ranking or videos
 * panel, and each Init method activates exactly one panel and rebuilds the shortcut bar for it. On
 * the ranking tab, controller navigation runs a coroutine that jumps the selection several rows at
 * a time and repeats faster the longer the stick is held. Renaming the channel goes through the
 * stats box input field, optionally with a UIInputHandle found in Awake. Back leaves to the mobile
 * game state unless the name field is focused, in which case it reverts the name.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using System.Collections.Generic;
using MelroTia;
using MelroTia.UI;

public class UINewtube : UIScreen
{
    [Header("Panel Scripts")]
    [SerializeField]
    private UINewTubeMainPanel mainPanel;
    [SerializeField]
    private UINewtubeRankList rankPanel;
    [SerializeField]
    private UINewtubeVideoList videosPanel;

    [SerializeField]
    private UICommonTopNavigation m_topNavigation; //Nav Buttons
    [SerializeField]
    private UICommonShortcuts shortcuts;
    [SerializeField]
    private UICommonScrollRect_keyboard keyboardScroll;
    
    /// <summary>
    /// Non-null while HorizontalMovement is running; OnNavigate checks it so that only one such
    /// coroutine runs at a time.
    /// </summary>
    private Coroutine horizonalCoroutine;
    private UIInputHandle _inputHandle;

    /// <summary>
    /// Caches the input handle from the stats box's input field. If the panel, the stats box, the
    /// field or the component is missing, _inputHandle stays null and renaming only clicks the
    /// field.
    /// </summary>
    private void Awake()
    {
        if (mainPanel != null && mainPanel.statsBox!= null)
        {
            var tmpInput = mainPanel.statsBox.GetInputText();
            if (tmpInput != null)
            {
                _inputHandle = tmpInput.GetComponent<UIInputHandle>();
            }
        }
    }
    
    /// <summary>
    /// Opens on the main tab (toggle index 0) and has the channel data recalculate its rankings.
    /// </summary>
    private void Start()
    {
        InitMainPanel();
        m_topNavigation.SetSelectedIndex(0);
        ManagerSingleton<DataManager>.get.db.Channel.RecalculateRanking();
    }

    /// <summary>
    /// Paired with the unsubscribe in OnDisable, so a screen that is enabled again still holds only
    /// one handler.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        m_topNavigation.selectedToggleChanged += OnToggleChange;
    }

    private void OnToggleChange(int toggleValue)
    {
        // Values outside the enum fall through to the main panel together with MAIN_PANEL.
        switch ((INEWTUBETAB)toggleValue)
        {
            case INEWTUBETAB.MAIN_PANEL:
            default:
                InitMainPanel();
                break;
            case INEWTUBETAB.RANK_PANEL:
                InitRankingPanel();
                break;
            case INEWTUBETAB.PREVIEW_THE_YOUTUBERS_PANEL:
                InitVideosPanel();
                break;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        m_topNavigation.selectedToggleChanged -= OnToggleChange;
    }

    public void InitMainPanel()
    {
        mainPanel.gameObject.SetActive(true);
        rankPanel.gameObject.SetActive(false);
        videosPanel.gameObject.SetActive(false);
        mainPanel.InitVideoList();
        ShowMainShortcuts();
    }

    public void InitRankingPanel()
    {
        mainPanel.gameObject.SetActive(false);
        rankPanel.gameObject.SetActive(true);
        videosPanel.gameObject.SetActive(false);
        ShowRankingShortcuts();
        // Scrolls toward the player's row; GetPlayerRank returns null when no row belongs to the
        // player.
        UICommonScrollRect.EnableAutoMove_keyboard(this, rankPanel.GetPlayerRank());
    }

    public void InitVideosPanel()
    {
        mainPanel.gameObject.SetActive(false);
        rankPanel.gameObject.SetActive(false);
        videosPanel.gameObject.SetActive(true);
        videosPanel.Init();
        ShowVideosShortcuts();
    }

    private void ShowMainShortcuts()
    {
        shortcuts.ClearAll();
        // This shortcut closes the screen only when no controller is active; OnCancel calls
        // CloseScreen without that check.
        shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, LocaleManager.getLiteral("_ui_shortcuts_back"), () => {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                CloseScreen();
        });
        shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, LocaleManager.getLiteral("_ui_shortcuts_edit_channel_name"), OnChannelNameClicked);
        ShowMoreInfoShortcut();
    }

    private void ShowMoreInfoShortcut()
    {
        // The more-info hint needs an active controller and at least one video. It is also shown
        // on the videos tab, but it always counts the main panel's list.
        if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive && mainPanel.videoList.NumVideos > 0) {
            shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, LocaleManager.getLiteral("_ui_shortcuts_more_info"));
        }
    }

    private void ShowRankingShortcuts()
    {
        shortcuts.ClearAll();
        StartCoroutine(Utils.DelayedFunction(()=> {
            FocusPlayerRankWithKeyboard();
        }, 0f));
        shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, LocaleManager.getLiteral("_ui_shortcuts_focus_your_rank"), () => {
            // Clears the selection first, then in a deferred call scrolls to the player's row and
            // focuses it for keyboard users.
            SetFirstSelected(null, true);
            StartCoroutine(Utils.DelayedFunction(() => {
                UICommonScrollRect.EnableAutoMove_keyboard(this, rankPanel.GetPlayerRank());
                FocusPlayerRankWithKeyboard();
            }, 0f));

        });
        shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, LocaleManager.getLiteral("_ui_shortcuts_back"), () => {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                CloseScreen();
        });
    }

    private void ShowVideosShortcuts()
    {
        shortcuts.ClearAll();
        shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, LocaleManager.getLiteral("_ui_shortcuts_back"), () => {
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
                CloseScreen();
        });
        ShowMoreInfoShortcut();
    }

    /// <summary>
    /// Returns early unless a controller is active. On the ranking tab it starts HorizontalMovement
    /// only if none is running; on any other tab it stops a running one.
    /// </summary>
    protected override void OnNavigate(InputAction.CallbackContext context)
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            return;

        if (rankPanel.gameObject.activeInHierarchy)
        {
            if (horizonalCoroutine == null)
                horizonalCoroutine = StartCoroutine(HorizontalMovement(context.action));
        }
        else
        {
            StopHorizontalCoroutine();
        }
    }

    /// <summary>
    /// Repeats row jumps while the stick is held sideways. The held time, capped at 1 second, is
    /// passed through Remap from the range 0–1 to 0.3–0.2, so the delay goes from 0.3 s at the
    /// start to 0.2 s after a second. The coroutine exits once the ranking panel is no longer
    /// active.
    /// </summary>
    private IEnumerator HorizontalMovement(InputAction horizontalAction)
    {
        float startTime = Time.unscaledTime;
        while (true)
        {
            if (rankPanel.gameObject.activeInHierarchy)
            {
                var inputVector2 = horizontalAction.ReadValue<Vector2>();
                // A jump needs non-zero horizontal input that outweighs the vertical input, so
                // vertical and mostly vertical pushes are ignored here.
                if (Mathf.Abs(inputVector2.x) > Mathf.Epsilon && (Mathf.Abs(inputVector2.y) < Mathf.Abs(inputVector2.x)))
                {
                    // Negative x (left) moves toward earlier list entries and positive x toward
                    // later ones.
                    GameObject newGO = rankPanel.MoveSelectedRankHorizontal(inputVector2.x < 0);
                    // Selects only when the target differs from the current selection, so at
                    // either end of the list the same row is not selected again.
                    if (newGO != ManagerSingleton<UIManager>.get.EventSystem.currentSelectedGameObject)
                        SetFirstSelected(newGO);
                    
                    //Aceleración
                    float waitingTime = Mathf.Min(Time.unscaledTime - startTime, 1F).Remap(0, 1, 0.3f, 0.2f);
                    yield return Yielder.RealSeconds(waitingTime * 0.5f, nameof(UINewtube));
                    if (horizonalCoroutine != null && Mathf.Abs(inputVector2.x) < Mathf.Epsilon)
                    {
                        StopCoroutine(horizonalCoroutine);
                        horizonalCoroutine = null;
                    }
                    yield return Yielder.RealSeconds(waitingTime * 0.5f, nameof(UINewtube));
                } else if (horizonalCoroutine != null && Mathf.Abs(inputVector2.x) < Mathf.Epsilon)
                {
                    // Releasing the stick stops the coroutine and clears its handle. The next
                    // navigation event then starts a new one, which resets the acceleration.
                    StopHorizontalCoroutine();
                }
            }
            else
            {
                StopHorizontalCoroutine();
                yield break;
            }
            yield return Yielder.EndOfFrame;
        }
    }

    /// <summary>
    /// Does nothing when no coroutine is running. Clearing the field lets OnNavigate start a new
    /// one.
    /// </summary>
    private void StopHorizontalCoroutine()
    {
        if (horizonalCoroutine != null)
        {
            StopCoroutine(horizonalCoroutine);
            horizonalCoroutine = null;
        }
    }

    /// <summary>
    /// Commits whatever text the name field currently holds, through the same path as a finished
    /// edit.
    /// </summary>
    private void OnKeyboardClosed()
    {
        OnEndEditText(mainPanel.statsBox.GetInputText().text);
    }

    /// <summary>
    /// Toggles renaming. Without a controller, a press is ignored while the system keyboard is in
    /// use. If the field is not focused, it becomes interactable and then is clicked to start
    /// editing. When an input handle exists, the edit and submit shortcuts are hidden first and a
    /// callback is registered that stores any non-blank, space-trimmed text as the channel name. If
    /// the field is already focused, onEndEdit is fired with its current text to finish the edit.
    /// </summary>
    private void OnChannelNameClicked()
    {
        if ((ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive) && _inputHandle!= null && _inputHandle.IsUsing)
        {
            return; //System Keyboard is Active
        }
        if (!mainPanel.statsBox.GetInputText().isFocused)
        {
            mainPanel.statsBox.GetInputText().interactable = true;
            if(_inputHandle!=null)
            {
                shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton1);
                shortcuts.HideShortcut(InputManager.inputs.UI.Submit);
                _inputHandle.Init((text) => {
                    // Blank or whitespace-only text leaves the name unchanged; Trim(' ') strips
                    // only spaces, not tabs or newlines.
                    if (!String.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                    {
                        mainPanel.statsBox.GetInputText().text = text.Trim(' ');
                        mainPanel.statsBox.ChangeChannelName();
                        mainPanel.statsBox.GetInputText().interactable = false;
                    }
                });
            }
            Utils.ItemClick(mainPanel.statsBox.GetInputText().gameObject);
        }
        else
        {
            mainPanel.statsBox.GetInputText().onEndEdit.Invoke(mainPanel.statsBox.GetInputText().text);
            mainPanel.statsBox.GetInputText().interactable = false;
        }
    }

    /// <summary>
    /// Ends an edit: it restores the edit and more-info shortcuts, normalizes the field text with
    /// LocaleManager.TrimString and moves the selection to the first video. Making the field
    /// non-interactable again is deferred through a zero-delay coroutine instead of done at once.
    /// </summary>
    public void OnEndEditText(string content)
    {
        UIInputHandle.FinishEdit();
        shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, LocaleManager.getLiteral("_ui_shortcuts_edit_channel_name"), OnChannelNameClicked);
        ShowMoreInfoShortcut();
        mainPanel.statsBox.GetInputText().text = LocaleManager.TrimString(content);
        SetFirstSelected(mainPanel.videoList.GetFirstVideo());
        
        StartCoroutine(Utils.DelayedFunction(() => {
            mainPanel.statsBox.GetInputText().interactable = false;
        }, 0f));
    }

    /// <summary>
    /// Ignored while the system keyboard is in use. If the name field is focused, Back cancels the
    /// edit by restoring the stored channel name and moving the selection off the field. Otherwise
    /// it leaves the screen by changing the game state.
    /// </summary>
    private void CloseScreen()
    {
        if (_inputHandle != null && _inputHandle.IsUsing)
        {
            return; //System Keyboard is Active
        }
        
        if (mainPanel.statsBox.GetInputText().isFocused)
        {
            mainPanel.statsBox.GetInputText().text = ManagerSingleton<DataManager>.get.utubeChannel.name;
            SetFirstSelected(mainPanel.videoList.GetFirstVideo());
        }
        else
        {
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIMobile");
        }
    }

    protected override void OnCancel(InputAction.CallbackContext context)
    {
        CloseScreen();
    }

    /// <summary>
    /// Applies only without a controller. It focuses the keyboard scroll on the player's row index,
    /// which is 0 when the player has no row.
    /// </summary>
    private void FocusPlayerRankWithKeyboard()
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
        {
            int playerIndex = rankPanel.GetPlayerRankIndex();
            keyboardScroll.SetElementtoFocus(playerIndex);
        }
    }
}
