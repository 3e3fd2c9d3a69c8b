/*
 * Runs the character registration screen: the player name (prefilled from
 * SteamHelper.VisualPlayerName), the channel name, a birthday day and season, and a random
 * generator for each name. Start wires the buttons and pauses input. OnEnable waits for the
 * opening animation, then restores input and registers the confirm shortcut and the tap action,
 * which OnDisable removes. Both names are edited either through a UIInputHandle opened by a button
 * or directly in the field, and ending an edit trims the text and moves selection back to a
 * button. ConfirmChanges writes the values into DataManager's youtuber and channel, then leaves
 * for exitState or hides the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

using MelroTia.UI;
using UnityEngine.InputSystem;

using CustomAction = System.Action;
using MelroTia;
public class UICharRegister : UIScreen
{
    [SerializeField] private UICommonShortcuts shortcuts;

    [SerializeField] private UIButtonBase inputNameButton;
    [SerializeField] private UIButtonBase randomNameButton;
    [SerializeField] private TMP_InputField inputName;

    [SerializeField] private UIButtonBase inputChannelButton;
    [SerializeField] private UIButtonBase randomChannelButton;
    [SerializeField] private TMP_InputField inputChannel;

    [SerializeField] private UICommonDropdownList birthday_day;
    [SerializeField] private UICommonDropdownList birthday_season;

    /// <summary>
    /// The literal "None" makes ConfirmChanges hide the screen instead of changing the game state.
    /// </summary>
    [SerializeField, GameStateName] string exitState;

    [SerializeField] TextMeshProUGUI platformText;
    [SerializeField] Image platformIcon;
    /// <summary>
    /// Read in parallel with platormNames, through the same index.
    /// </summary>
    [SerializeField] List<Sprite> platormIcons;
    [SerializeField] List<LocaleKey> platormNames;
    /// <summary>
    /// Its length sets how long OnEnable waits before input is usable; it must be assigned.
    /// </summary>
    [SerializeField] private AnimationClip openingAnimation;

    /// <summary>
    /// These stay null when the input fields have no UIInputHandle, and every use checks for that.
    /// </summary>
    private UIInputHandle _playerNameHandle;
    private UIInputHandle _channelNameHandle;

    private void Awake()
    {
        if (inputName != null)
            _playerNameHandle = inputName.GetComponent<UIInputHandle>();
        if (inputChannel != null)
            _channelNameHandle = inputChannel.GetComponent<UIInputHandle>();
    }

    private void Start()
    {
        ShowCharCreationData();
    }

    /// <summary>
    /// The delay lets the opening animation finish before the input paused in ShowCharCreationData
    /// is restored and the actions are registered.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine(Utils.DelayedFunction(() =>
        {
            ManagerSingleton<InputManager>.get.RestoreInputs();
            AddInputs();
        }, openingAnimation.length));
    }
    /// <summary>
    /// Mouse and keyboard use Click, while a controller, or a missing InputManager, uses TapClick.
    /// GetConfirmEditInput pairs these the other way, with TapClick for the mouse.
    /// </summary>
    private InputAction GetTapClickAction()
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            return InputManager.inputs.UI.Click;
        else
            return InputManager.inputs.UI.TapClick;
    }
    void AddInputs()
    {
        // Hiding first clears any shortcut already bound to that input before the confirm-edit one
        // is shown.
        shortcuts.HideShortcut(GetConfirmEditInput());
        shortcuts.ShowShortcut(GetConfirmEditInput(), "_ui_shortcuts_confirm_edit", () => ConfirmChanges());

        // OnDisable removes this action through the same getter, so the controller state at that
        // moment decides which action is removed.
        ManagerSingleton<InputManager>.get.RegisterInputAction(GetTapClickAction(), OnTapClick);

        SetFirstSelected(GetFirstSelected());
    }

    void ShowCharCreationData()
    {
        // Input stays paused until the delayed callback in OnEnable restores it.
        ManagerSingleton<InputManager>.get.PauseInputs();
        string steamName = string.Empty;
        steamName = SteamHelper.VisualPlayerName;

        inputName.text = steamName;

        // Index 0 of these lists maps to day 1 and to Spring in the getters below.
        birthday_day.Init(0);
        birthday_season.Init(0);
        
        // Each listener list is cleared before it is refilled, so running this setup again does
        // not stack handlers.
        inputNameButton.onClick.RemoveAllListeners();
        inputNameButton.onClick.AddListener(() =>
        {
            if (_playerNameHandle != null)
            {
                // The handle's callback writes trimmed text only when the text is not blank. It
                // then always runs the end-edit step, which trims the raw text into the field
                // again.
                _playerNameHandle.Init(text =>
                {
                    if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                    {
                        inputName.text = LocaleManager.TrimString(text);
                    }
                    OnEndEditPlayerName(text);
                });
            }
            // The handle is prepared before the field is clicked, so its callback is ready when
            // editing starts.
            Utils.ItemClick(inputName.gameObject);
        });

        randomNameButton.onClick.RemoveAllListeners();
        randomNameButton.onClick.AddListener(OnRandomNameButton);

        inputName.onEndEdit.RemoveAllListeners();
        inputName.onEndEdit.AddListener(OnEndEditPlayerName);

        inputChannelButton.onClick.RemoveAllListeners();
        inputChannelButton.onClick.AddListener(() =>
        {
           if (_channelNameHandle != null)
            {
                _channelNameHandle.Init(text =>
                {
                    if (!string.IsNullOrEmpty(text) && !string.IsNullOrWhiteSpace(text))
                    {
                        inputChannel.text = LocaleManager.TrimString(text);
                    }
                    OnEndEditChannelName(text);
                });
            }
            Utils.ItemClick(inputChannel.gameObject);
        });

        randomChannelButton.onClick.RemoveAllListeners();
        randomChannelButton.onClick.AddListener(OnRandomChannelButton);

        inputChannel.onEndEdit.RemoveAllListeners();
        inputChannel.onEndEdit.AddListener(OnEndEditChannelName);
        
        int pre = GetPreferredContent();
        pre = Mathf.Clamp(pre, 0, platormIcons.Count - 1);
        pre = 2;
        // The icon and the name come from the same index, so both lists need at least three
        // entries.
        platformIcon.sprite = platormIcons[pre];
        platformText.text = platormNames[pre].locale;
    }

    private void OnRandomChannelButton()
    {
        // Range with int arguments excludes its upper bound, so v is 0 or 1 and picks the order of
        // the two name parts. For example, v = 1 puts part 2 before part 1.
        int v = UnityEngine.Random.Range(0, 2);
        if (v == 0)
            inputChannel.text = ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.ChannelName, 1) +
                                ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.ChannelName, 2);
        else
            inputChannel.text = ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.ChannelName, 2) +
                                ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(GeneratedNameType.ChannelName, 1);
    }

    private void OnRandomNameButton()
    {
        // A female character draws from the female name pool; any other sex draws male names.
        inputName.text = ManagerSingleton<DataManager>.get.db.RandomNameGenerator.GetRandomName(ManagerSingleton<DataManager>.get.youtuber.sex == ESex.Female ? GeneratedNameType.CharacterNameFemale : GeneratedNameType.CharacterNameMale);
    }

    /// <summary>
    /// Trims the text and returns selection to the name button.
    /// </summary>
    void OnEndEditPlayerName(string content)
    {
        inputName.text = LocaleManager.TrimString(content);
        SetFirstSelected(GetFirstSelected());
    }

    /// <summary>
    /// Same as for the player name, but selection returns to the channel button.
    /// </summary>
    void OnEndEditChannelName(string content)
    {
        inputChannel.text = LocaleManager.TrimString(content);
        SetFirstSelected(inputChannelButton.gameObject);
    }

    public GameObject GetFirstSelected()
    {
        return inputNameButton.gameObject;
    }

    public string GetName()
    {
        return inputName.text;
    }

    public string GetChannelName()
    {
        return inputChannel.text;
    }

    public int GetBirthDateDay()
    {
        // Converts the zero-based list index to a day number; index 0 gives day 1 and index 27
        // gives day 28.
        return birthday_day.SelectedIndex + 1;
    }

    public int GetPreferredContent()
    {
        // Reads the stored intro choice and falls back to 0 when it is not set.
        return ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_main_platform_selected", 0);
    }

    public ESeasonOfYear GetBirthdateSeason()
    {
        // Indexes 0 to 3 map to the four seasons in order, and any other index falls back to
        // Spring.
        if (birthday_season.SelectedIndex == 0)
            return ESeasonOfYear.Spring;

        if (birthday_season.SelectedIndex == 1)
            return ESeasonOfYear.Summer;

        if (birthday_season.SelectedIndex == 2)
            return ESeasonOfYear.Autumn;

        if (birthday_season.SelectedIndex == 3)
            return ESeasonOfYear.Winter;
        return ESeasonOfYear.Spring;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Undoes the shortcut and the tap action that AddInputs registered.
        shortcuts.HideShortcut(GetConfirmEditInput());
        ManagerSingleton<InputManager>.get.RemoveInputAction(GetTapClickAction(), OnTapClick);
    }

    void ConfirmChanges()
    {
        // Confirming is ignored while either field still has focus, so a half-typed value is not
        // committed.
        if (inputName.isFocused)
            return;

        if (inputChannel.isFocused)
            return;

        // Both names are stored before they are checked, so an empty name is also written before
        // the method stops.
        ManagerSingleton<DataManager>.get.youtuber.name = GetName();
        ManagerSingleton<DataManager>.get.utubeChannel.name = GetChannelName();
        if (string.IsNullOrEmpty(ManagerSingleton<DataManager>.get.youtuber.name))
        {
            // An empty name only moves selection to the button that opens editing; nothing else is
            // saved.
            SetFirstSelected(inputNameButton.gameObject);
            return;
        }

        if (string.IsNullOrEmpty(ManagerSingleton<DataManager>.get.utubeChannel.name))
        {
            SetFirstSelected(inputChannelButton.gameObject);
            return;
        }

        // The birthday and the "player" game variable are set only after both names pass the
        // checks.
        LocaleManager.SetGameVar("player", ManagerSingleton<DataManager>.get.youtuber.name);
        ManagerSingleton<DataManager>.get.youtuber.birthday_day = GetBirthDateDay();
        ManagerSingleton<DataManager>.get.youtuber.birthday_season = GetBirthdateSeason();

        if (exitState == "None")
            ManagerSingleton<UIManager>.get.HideScreen();
        else
            ManagerSingleton<GameStateManager>.get.ChangeGameState(exitState);
    }

    /// <summary>
    /// Acts only on press, when the value reads as pressed. It commits whichever field has focus or
    /// is being edited through its handle.
    /// </summary>
    void OnTapClick(InputAction.CallbackContext context)
    {
        if (!context.ReadValueAsButton())
            return;

        if (inputName.isFocused || (_playerNameHandle != null && _playerNameHandle.IsUsing))
            OnEndEditPlayerName(inputName.text);

        if (inputChannel.isFocused || (_channelNameHandle != null && _channelNameHandle.IsUsing))
            OnEndEditChannelName(inputChannel.text);
    }

    protected override void OnCancel(InputAction.CallbackContext context)
    {
        // After the base cancel handling, an open edit is committed the same way as on a tap.
        base.OnCancel(context);

        if (inputName.isFocused || (_playerNameHandle != null && _playerNameHandle.IsUsing))
            OnEndEditPlayerName(inputName.text);

        if (inputChannel.isFocused || (_channelNameHandle != null && _channelNameHandle.IsUsing))
            OnEndEditChannelName(inputChannel.text);
    }

    /// <summary>
    /// Chooses the input that both shows and triggers the confirm-edit shortcut.
    /// </summary>
    InputAction GetConfirmEditInput()
    {
        if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive)
            return InputManager.inputs.UI.TapClick;
        else
            return InputManager.inputs.UI.AlternateButton1;
    }
}
