/*
 * Lists saved games as LoadGameSlot copies under slotsAnchor while the main menu's load panel is
 * open. Init clears the old slots and starts a coroutine that adds one slot for each savegame
 * whose data file exists. Selection, loading and deletion arrive through callbacks handed to each
 * slot. Deleting goes through a confirm popup, and IsPopupOpened blocks ClosePanel until the popup
 * is answered. When no slots remain, RefreshSelectable closes the panel and focus returns to the
 * main menu buttons.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using MelroTia.SavedataSystem;
using MelroTia.SavedataSystem.Internal;

namespace MelroTia.UI
{
    public class UIMainMenuLoadGamePanel : MonoBehaviour
    {
        public UIMainMenu mainMenu;

        [Header("Scroll View")] public LoadGameSlot slotTemplate;
        public Transform slotsAnchor;
        public UICommonShortcuts shortcuts;

        private List<LoadGameSlot> gameSlots;
        /// <summary>
        /// Slot last reported through SelectSlot or the keyboard delete callback; OpenDelete acts
        /// on it.
        /// </summary>
        private LoadGameSlot _selectedSlot;

        public bool IsOpened { get; private set; }
        public bool IsPopupOpened { get; private set; }
        /// <summary>
        /// Handle of the running slot-loading coroutine, or null when none is running.
        /// </summary>
        private Coroutine _routineLoadingSlots;


        #region Init Panel

        public void Init()
        {
            IsOpened = true;

            // Created lazily because ClearSlots iterates the list right after.
            if (gameSlots == null)
                gameSlots = new List<LoadGameSlot>();

            ClearSlots();
            LoadSlots();
        }

        void OnDisable()
        {
            // Stops slot creation if the panel is hidden while slots are still loading.
            if (_routineLoadingSlots != null)
            {
                StopCoroutine(_routineLoadingSlots);
                _routineLoadingSlots = null;
            }
        }

        #endregion

        private void ClosePanel_keyboard()
        {
            // The back shortcut is registered for every device; this guard limits it to mouse and
            // keyboard.
            if (InputManager.get != null && !InputManager.get.ControllerActive) 
                ClosePanel();
        }

        public void ClosePanel()
        {
            // Closing is refused while the delete confirmation is open.
            if (IsPopupOpened) return;

            mainMenu.FocusMainButtons();
            ClearSlots();
            shortcuts.ClearAll();
            _selectedSlot = null;
            gameObject.SetActive(false);
            IsOpened = false;
        }

        private void LoadSlots()
        {
            InstantiateSlots();
            ShowShortcuts();
            // RefreshSelectable reads gameSlots only when its deferred call runs, so it sees just
            // the slots the coroutine has added by then; if there are none, it closes the panel.
            RefreshSelectable(false);
        }

        private void InstantiateSlots()
        {
            // A restarted load stops the previous coroutine so two loops never add slots to the
            // same list.
            if (_routineLoadingSlots != null)
            {
                StopCoroutine(_routineLoadingSlots);
                _routineLoadingSlots = null;
            }

            var metas = SaveGamedataManagerBase.get.GetAllSavegamesMeta();
            _routineLoadingSlots = StartCoroutine(LoadingMetaSlots(metas));
        }

        private IEnumerator LoadingMetaSlots(SavegameMeta[] metas)
        {
            if (metas != null)
            {
                var routine = new WaitForSeconds(0.01f);
                // Metas without a data file are skipped. After each created slot the coroutine
                // waits 0.01 seconds, reusing a single WaitForSeconds. For example, three metas
                // with one file missing give two slots and two waits.
                for (int count = metas.Length, index = 0; index < count; index++)
                {
                    if (metas[index].DataFileFound)
                    {
                        var slot = Instantiate<LoadGameSlot>(slotTemplate, slotsAnchor);
                        slot.Init(metas[index], mainMenu.OnClickLoadGame, this.SelectSlot, OpenDelete_keyboard);
                        gameSlots.Add(slot); 
                        yield return routine;
                    }
                }
            }

            _routineLoadingSlots = null;
        }

        private void SelectSlot(LoadGameSlot slot)
        {
            _selectedSlot = slot;
        }

        public void ShowShortcuts()
        {
            if (!IsOpened) return;

            if (!shortcuts.gameObject.activeSelf)
                shortcuts.gameObject.SetActive(true);

            shortcuts.ClearAll();

            shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", ClosePanel_keyboard);

            // Just to prevent mouse showing shortcuts
            if (InputManager.get != null && !InputManager.get.ControllerActive) return;

            var part = LocaleManager.getLiteral("_ui_shortcuts_load_game");
            shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, part);

            part = LocaleManager.getLiteral("_ui_shortcuts_delete_game");
            shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton1, part, OpenDelete);
        }


        private void OpenDelete()
        {
            // Does nothing when no slot is selected.
            if (_selectedSlot == null) return;

            mainMenu.MainMenuNavGroup.ActiveNavigation(false);

            IsPopupOpened = true;
            var popup = UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;

            // If the popup is not a UIAlertPopup, the slot is deleted without asking.
            if (popup != null)
            {
                var msg = LocaleManager.getLiteral("_ui_popup_delete_game");
                var confirmTxt = LocaleManager.getLiteral("_ui_popup_exit_confirm");
                var cancelTxt = LocaleManager.getLiteral("_ui_popup_exit_cancel");
                popup.Init(PopupType.UIConfirm, msg, confirmTxt, cancelTxt, () => DeleteGameSlot(true),
                    () => DeleteGameSlot(false));
            }
            else
                DeleteGameSlot(true);
        }

        private void OpenDelete_keyboard(LoadGameSlot selectedSlot)
        {
            // Mouse and keyboard only; the controller path uses the delete shortcut and the slot
            // reported by SelectSlot.
            if (InputManager.get != null && !InputManager.get.ControllerActive)
            {
                _selectedSlot = selectedSlot; 
                OpenDelete();
            }
        }

        private void DeleteGameSlot(bool delete)
        {
            IsPopupOpened = false;
            mainMenu.MainMenuNavGroup.ActiveNavigation(true);
            mainMenu.navGroup.ActiveNavigation(false);
            if (delete)
            {
                // The slot leaves the list before DeleteSlot runs, so the refresh in its callback
                // selects the new first slot or closes the panel when none remain. Cancelling
                // reselects the slot that was chosen.
                gameSlots.Remove(_selectedSlot);
                _selectedSlot.DeleteSlot(() => RefreshSelectable(false));
            }
            else
                RefreshSelectable(true);
        }

        /// <summary>
        /// With lastSlot true it reselects _selectedSlot; otherwise it selects the first slot, or
        /// closes the panel when the list is empty. The choice is deferred through
        /// Utils.DelayedFunction.
        /// </summary>
        public void RefreshSelectable(bool lastSlot)
        {
            StartCoroutine(Utils.DelayedFunction(() =>
            {
                if (lastSlot)
                    mainMenu.SetFirstSelected(_selectedSlot.gameObject);
                else if (gameSlots.Count > 0)
                    mainMenu.SetFirstSelected(gameSlots[0].gameObject);
                else
                    ClosePanel();
            }, 0f));
        }

        private void ClearSlots()
        {
            foreach (var gameSlot in gameSlots)
            {
                // Destroys every slot object before the list is emptied.
                Destroy(gameSlot.gameObject);
            }

            gameSlots.Clear();
        }
    }
}
