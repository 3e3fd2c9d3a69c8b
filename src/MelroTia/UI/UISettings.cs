/*
 * Drives a settings screen whose panels are switched by a top tab bar, with one tab per entry in
 * m_panels. Panels report pending edits through SetChanges. Whenever the screen goes from no
 * pending edits to some, or back, the shortcut bar is rebuilt to show either back alone or back
 * plus save and reset. Saving asks for confirmation, then saves every panel and the preferences
 * store before running the cancel action; resetting, or disabling the screen, discards edits and
 * rebuilds the panels. The two controller methods re-sync keyboard options, focus, input actions
 * and icons when a controller drops or returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI
{
    public class UISettings : UIScreen
    {
        public enum EPanel { Gameplay, Sounds, Graphics}

        [Serializable]
        public class PanelData
        {
            public EPanel Type;
            public UISettingsPanel Panel;
            public Sprite IconNormal;
            public Sprite IconSelected;
            public LocaleKey Locale;
        }

        /// <summary>
        /// The list order sets both the tab order and the index used by SetActivePanel and
        /// GetSelectedPanelIndex.
        /// </summary>
        [SerializeField] private List<PanelData> m_panels = new List<PanelData>();
        [SerializeField] private UICommonTopNavigation m_topNavigation;
        [SerializeField] private UICommonShortcuts m_shortcuts;
        [SerializeField] private UINavigableGroup m_navGroup;
        /// <summary>
        /// Pending-edit flag per id passed to SetChanges; an id stays in the map with false once
        /// its edits are undone, until ClearChanges empties it.
        /// </summary>
        private readonly Dictionary<string, bool> _changes = new Dictionary<string, bool>();
        [SerializeField] private UISettingsOption_keyborard[] uISlidersOnKeyboard;
        [SerializeField] private UICommonTopNavigation uICommonTopNavigation;
        [SerializeField] private UISettingsGameplay UISettingsGameplay;
        private GameObject _prevSelectedGO;

        private bool wantToSave;
        /// <summary>
        /// Cached by UpdateShortcuts and passed to the gameplay panel when the controller state
        /// changes.
        /// </summary>
        private bool hasChanges;

        private void GetUISlidersOnKeyboard()
        {
        }

        private void Awake()
        {
            InitPanels();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // Subscribed here and removed in OnDisable, so each enable adds exactly one handler.
            m_topNavigation.selectedToggleChanged += this.SetActivePanel;
            m_topNavigation.SetSelectedIndex(0);

            UpdateShortcuts();

            wantToSave = false;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            m_topNavigation.selectedToggleChanged -= this.SetActivePanel;

            // Leaving the screen without saving reverts every panel.
            OnDiscardChanges();

            ClearShortcuts();

            IconsManager.get.SetIconPack();
        }


        public void OnPcControllerLost()
        {
            // PASAR A TECLADO
            uICommonTopNavigation.ResetOnKeyboard();

            foreach (UISettingsOption_keyborard ui_slider in uISlidersOnKeyboard)
            {
                if (ui_slider != null)
                    ui_slider.CheckKeyboard();
            }

            // Only the first active panel takes focus.
            foreach (PanelData panelData in m_panels)
            {
                if (panelData.Panel.isActiveAndEnabled)
                {
                    panelData.Panel.SetFirstSelected();
                    break;
                }
            }

            // Removing before registering keeps the actions from being registered twice.
            RemoveInputActions();
            RegisterInputsActions();

            UISettingsGameplay.CheckControllerOptions_keyboard(hasChanges);

            IconsManager.get.SetIconPack();
            UpdateShortcuts();
        }

        public void OnPcControllerReconected()
        {
            uICommonTopNavigation.ResetOnKeyboard();

            foreach (UISettingsOption_keyborard ui_slider in uISlidersOnKeyboard)
            {
                if (ui_slider != null)
                    ui_slider.CheckKeyboard();
            }


            foreach (PanelData panelData in m_panels)
            {
                if (panelData.Panel.isActiveAndEnabled)
                {
                    panelData.Panel.SetFirstSelected();
                    break;
                }
            }

            RemoveInputActions();
            RegisterInputsActions();

            UISettingsGameplay.CheckControllerOptions_keyboard(hasChanges);

            IconsManager.get.SetIconPack();
            UpdateShortcuts();
        }

        #region Panels

        private void InitPanels()
        {            
            GameStateBase previousState = GameStateManager.get.previousState;

            // Coming from GameStateUIMobileMenu drops the Graphics panel from m_panels itself, so
            // later InitPanels calls during a discard do not bring it back.
            if (previousState != null && "GameStateUIMobileMenu".CompareTo(previousState.name) == 0)
            {
                RemovePanels((x) => x.Type == EPanel.Graphics);
            }

            // Toggles are cleared first because InitPanels also runs on every discard, and each
            // panel is again given a callback that adds its tab.
            m_topNavigation.ResetToggles();

            for (int i = 0; i < m_panels.Count; i++)
            {
                m_panels[i].Panel.Init(this, () =>
                {
                    m_topNavigation.AddToggle(m_panels[i].IconNormal, m_panels[i].IconSelected, m_panels[i].Locale.key);
                });
            }
        }

        private void SetActivePanel(int index)
        {
            for (int i = 0; i < m_panels.Count; i++)
            {
                // An index outside the list hides every panel.
                m_panels[i].Panel.gameObject.SetActive(i == index);
            }
        }

        private void RemovePanels(Predicate<PanelData> predicate)
        {
            // FindAll returns a separate list, so removing from m_panels inside the loop does not
            // disturb the iteration.
            foreach (PanelData panelData in m_panels.FindAll(predicate))
            {
                panelData.Panel.gameObject.SetActive(false);
                m_panels.Remove(panelData);
            }
        }
        #endregion

        #region Shortcuts

        public void SetChanges(string id, bool hasChanges)
        {
            int changedCountBefore = 0;
            // Example: with {a: true}, SetChanges("b", true) keeps the count above zero and
            // rebuilds nothing, while SetChanges("a", false) on {a: true} drops it to zero and
            // rebuilds the shortcuts.
            foreach (var change in _changes) if (change.Value) changedCountBefore++;
            bool anyChangeBefore = (changedCountBefore > 0);

            if (_changes.ContainsKey(id))
            {
                _changes[id] = hasChanges;
            }
            else
            {
                _changes.Add(id, hasChanges);
            }

            int changedCount = 0;
            foreach (var change in _changes) if (change.Value) changedCount++;
            bool anyChange = changedCount > 0;

            if (anyChangeBefore != anyChange)
            {
                UpdateShortcuts();
            }
        }

        private void ClearShortcuts()
        {
            m_shortcuts.ClearAll();
        }

        private void UpdateShortcuts()
        {
            ClearShortcuts();

            m_shortcuts.ShowShortcut(
                InputManager.inputs.UI.CancelClick,
                "_ui_shortcuts_back",
                () =>
                {
                    // The back shortcut only acts when an InputManager exists and no controller is
                    // active.
                    if (InputManager.get != null && !InputManager.get.ControllerActive)
                    {
                        OnDoCancelAction();
                    }          
                },
                true
            );

            // Stored here so hasChanges matches the shortcuts being shown.
            hasChanges = HasChanges();
            if (hasChanges)
            {
                ShowSaveChanges();

                m_shortcuts.ShowShortcut(
                    InputManager.inputs.UI.AlternateButton2,
                    "_ui_shortcuts_reset_values",
                    OnDiscardChanges,
                    true
                );
            }
        }

        private void ShowSaveChanges()
        {
            // Keyboard and mouse save with TapClick; controllers, or a missing InputManager, save
            // with Submit.
            if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
                m_shortcuts.ShowShortcut(
                    InputManager.inputs.UI.TapClick,
                    "_ui_shortcuts_save",
                    OnSaveChanges,
                    true
                );
            }
            else
            {
                m_shortcuts.ShowShortcut(
                    InputManager.inputs.UI.Submit,
                    "_ui_shortcuts_save",
                    OnSaveChanges,
                    true
                );
            }
        }

        private void OnSaveChanges()
        {
            _prevSelectedGO = UIManager.get.EventSystem.currentSelectedGameObject;
            // Navigation stays off while the popup is open; cancelling the popup turns it back on
            // through RestoreFocusInPanel.
            m_navGroup.ActiveNavigation(false);
            {
                var alert = UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
                string text = LocaleManager.getLiteral("_ui_popup_settings_save_question");
                string okText = LocaleManager.getLiteral("_ui_popup_settings_confirm");
                string cancelText = LocaleManager.getLiteral("_ui_popup_settings_cancel");
                // Yes saves, no restores focus.
                alert.Init(PopupType.UIConfirm, text, okText, cancelText, this.SaveChanges, this.RestoreFocusInPanel);
            }
        }

        private void OnDiscardChanges()
        {
            DiscardChanges();

            // Panels are rebuilt after discarding, and then the tab matching the still-active
            // panel is selected again.
            InitPanels();

            RestoreFocusInPanel();
            // Shortcuts are rebuilt against the change map that DiscardChanges just emptied.
            UpdateShortcuts();
            m_topNavigation.SetSelectedIndex(GetSelectedPanelIndex());
        }
        #endregion

        #region Changes

        private void DiscardChanges()
        {
            // Remembers the focus so RestoreFocusInPanel can put it back after the panels are
            // rebuilt.
            _prevSelectedGO = UIManager.get.EventSystem.currentSelectedGameObject;
            for (int i = 0; i < m_panels.Count; i++)
            {
                m_panels[i].Panel.GetComponent<UISettingsPanel>().DiscardChanges();
            }

            ClearChanges();
        }

        private void SaveChanges()
        {
            for (int i = 0; i < m_panels.Count; i++)
            {
                m_panels[i].Panel.GetComponent<UISettingsPanel>().SaveChanges();
            }
            // The panels save first, then the preferences store is written once for all of them.
            PlayerPrefsCustom.Save();

            // Runs the cancel action 0.05 s later instead of inline.
            StartCoroutine(Utils.DelayedFunction(OnDoCancelAction, 0.05f));
        }

        private void RestoreFocusInPanel()
        {
            m_navGroup.ActiveNavigation(true);
            SetFirstSelected(_prevSelectedGO);
        }

        private int GetSelectedPanelIndex()
        {
            for (int i = 0; i < m_panels.Count; i++)
            {
                if (m_panels[i].Panel.gameObject.activeInHierarchy)
                    return i;
            }

            // Falls back to the first tab when no panel is active.
            return 0;
        }

        private bool HasChanges()
        {
            return (_changes.ContainsValue(true));
        }

        private void ClearChanges()
        {
            _changes.Clear();
        }

        #endregion
    }
}
