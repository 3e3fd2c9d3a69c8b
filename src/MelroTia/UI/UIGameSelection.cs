/*
 * Builds a screen where the user picks a game item from storage, grouped by the console item each
 * game requires. Enabling the screen rebuilds the genre markers and the list of item ids wanted by
 * open order missions. Then, inside a zero-delay coroutine, it rebuilds console groups from
 * alternate storage and waits for every console item to load before filling the top carousel. Next
 * it loads each stored game and places its button under the matching consoles or under a
 * no-console group created when first needed. After the last game loads, buttons are reordered by
 * popularity and panel 0 is shown; focusing a button updates the info panel and genre highlight,
 * and clicking one stores the selection and proceeds by the inventory's channel type.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace MelroTia.UI {
    public class UIGameSelection : UIScreen {
        [SerializeField]
        UICommonHorizontalCarousel m_carousel;
        [SerializeField]
        UIGameSelectionSnap m_prefabCarouselChild;

        [SerializeField]
        UICommonShortcuts m_shortcuts;

        [SerializeField]
        UIInventoryData m_inventoryData;
        [SerializeField]
        UIInventorySelectionData m_selectionData;

        [SerializeField]
        Sprite m_iconNoConsole;
        [SerializeField]
        UIGameSelectionButton m_prefabButton;
        [SerializeField]
        RectTransform m_anchorButtons;
        [SerializeField]
        UIItemInfoPanel m_infoPanel;

        [SerializeField]
        UIGameSelectionGenreDomain m_genrePrefab;
        [SerializeField]
        Transform m_genreParentTransform;

        /// <summary>
        /// Holds one entry per distinct console item id from AltStorage, plus at most one entry
        /// with a null Console for games without console requirements. Its order matches the
        /// carousel children, because UpdateTopNavigationContent indexes it by panel.
        /// </summary>
        readonly List<ConsoleData> _consoles = new List<ConsoleData>();
        /// <summary>
        /// Carousel entries in creation order; UpdateSelectedConsole scans them to set each one's
        /// focus animation.
        /// </summary>
        readonly List<UIGameSelectionSnap> _snapInstances = new List<UIGameSelectionSnap>();
        readonly List<UIGameSelectionGenreDomain> _domainsInstances = new List<UIGameSelectionGenreDomain>();

        /// <summary>
        /// Groups the buttons shown under one carousel entry. Built with no console, it stands for
        /// the no-console group and its itemData stays null.
        /// </summary>
        public class ConsoleData {
            public DB.Inventory Console;
            public List<UIGameSelectionButton> Buttons;
            public DB.ItemData itemData;
            public UIGameSelectionSnap CarouselButton;

            public ConsoleData(DB.Inventory console = null) {
                Console = console;
                Buttons = new List<UIGameSelectionButton>();
                if (console != null) {
                    itemData = DataManager.get.db.ItemData.GetByID(console.id_item);
                } else {
                    itemData = null;
                }
            }
        }

        /// <summary>
        /// Item ids matched from the trends that open order missions require; each button shows its
        /// marker when its item id is in this list. It is filled in InitScreen before any button is
        /// created.
        /// </summary>
        List<string> orderItems;

        protected override void OnEnable() {
            base.OnEnable();

            ClearShortcuts();

            // This callback runs only after InitButtons completes, so selecting panel 0 shows the
            // first group's buttons once they exist.
            InitScreen(() => {
                UpdateTopNavigationContent(0);
            });
        }

        protected override void OnDisable() {
            base.OnDisable();

            ClearShortcuts();

            m_carousel.SetActiveCarousel(false);
        }

        protected override void OnStartingInputEnabled() {
            UpdateShortcuts();
            // Shortcuts and carousel input are set up only once input starts being enabled;
            // OnDisable turns the carousel off again.
            m_carousel.SetActiveCarousel(true);
        }

        private void UpdateShortcuts() {
            ClearShortcuts();

            // The cancel handler acts only when an InputManager exists and no controller is
            // active.
            m_shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_cancel", delegate {
                if (InputManager.get != null && !InputManager.get.ControllerActive)
                    OnDoCancelAction();
            });
        }

        private void ClearShortcuts() {
            m_shortcuts.ClearAll();
        }

        private void InitScreen(Action onComplete) {
            // Genre markers from a previous enable are destroyed first, so repeated enables don't
            // stack duplicates under m_genreParentTransform.
            foreach (var d in _domainsInstances) {
                if (d != null && d.gameObject != null)
                    Destroy(d.gameObject);
            }
            _domainsInstances.Clear();

            foreach (var t in DataManager.get.db.TrendInvestigation.Fill()) {
                var instance = Instantiate(m_genrePrefab, m_genreParentTransform);
                instance.Show(t);

                _domainsInstances.Add(instance);
            }

            orderItems = new List<string>();
            // Non-order missions and orders without required trends are skipped, and a trend with
            // no matching item adds nothing. An item required by two orders is added twice, which
            // the Contains check in the buttons tolerates.
            foreach (var mission in MissionManager.get.GetOpenedMissions(MissionType.Order)) {
                var order = mission as OrderLogic;

                if (order == null || order.TrendsRequired == null)
                    continue;

                foreach (var trendName in order.TrendsRequired) {
                    var item = DataManager.get.db.ItemData.GetByTrend(trendName);
                    if (item != null) {
                        orderItems.Add(item.id);
                    }
                }
            }

            // The chain order matters: _consoles must be filled before InitTopNavigation loads the
            // console items, and InitButtons looks consoles up in _consoles to attach buttons.
            StartCoroutine(Utils.DelayedFunction(() => {
                m_infoPanel.Hide();
                InitConsoles();
                InitTopNavigation(() => {
                    InitButtons(onComplete);
                });
            }, 0.0f));
        }

        #region CONSOLE_TOP_NAVIGATION
        /// <summary>
        /// Loads every console item and counts the callbacks; only when the count reaches
        /// _consoles.Count are the toggles built and onComplete invoked, so each toggle can read
        /// its loaded console item. With two consoles, the second callback brings index to 2 and
        /// triggers the build.
        /// </summary>
        private void InitTopNavigation(Action onComplete) {
            int index = 0;
            var consoles = new List<ConsoleData>(_consoles);
            foreach (var c in consoles) {
                c.Console.LoadItem(delegate (Item consoleItem) {
                    index++;
                    if (index >= _consoles.Count) {
                        InitTopNavigationToggles();
                        onComplete?.Invoke();
                    }
                });
            }

            // With no consoles no callback ever fires, so the build and completion happen directly
            // here.
            if (_consoles.Count <= 0) {
                InitTopNavigationToggles();
                onComplete?.Invoke();
            }
        }

        private void InitTopNavigationToggles() {
            m_carousel.ClearAllChildren();

            // The carousel stays visible when there are no consoles but storage holds games, since
            // those games can still fill a no-console entry.
            m_carousel.gameObject.SetActive(_consoles.Count > 0 || m_inventoryData.storage.Count > 0);

            _snapInstances.Clear();
            foreach (var c in _consoles) {
                AddTopNavigationToggle(c);
            }
        }

        private void AddTopNavigationToggle(ConsoleData data) {
            UIGameSelectionSnap go = Instantiate(m_prefabCarouselChild);
            if (data != null) {
                go.Init(data);
                data.CarouselButton = go;
            } else {
                go.Init(m_iconNoConsole, "_ui_gameselection_noconsole", true);
            }
            m_carousel.AddChild(go.gameObject);

            _snapInstances.Add(go);
        }

        public void UpdateTopNavigationContent(int panelIndex) {
            // Out-of-range indexes, including 0 when there are no groups, hide every button and
            // leave nothing selected.
            if (0 <= panelIndex && panelIndex < _consoles.Count) {
                ShowButtonsForConsole(_consoles[panelIndex]);

                if (_consoles[panelIndex].CarouselButton != null && _consoles[panelIndex].CarouselButton.gameObject != null) {
                    UpdateSelectedConsole(_consoles[panelIndex].CarouselButton.gameObject);
                }
            } else {
                ShowButtonsForConsole(null);
            }
        }

        public void UpdateSelectedConsole(GameObject console) {
            if (console != null) {
                for (int i = 0; i < _snapInstances.Count; i++) {
                    var animator = _snapInstances[i].GetComponent<Animator>();
                    if (animator != null) {
                        // Only the snap whose GameObject matches the given one gets focus set to
                        // true; all the others get false.
                        animator.SetBool("focus", _snapInstances[i].gameObject.GetInstanceID() == console.GetInstanceID());
                    }
                }
            }
        }

        /// <summary>
        /// Each genre marker receives the item data and decides its own selected state.
        /// </summary>
        private void SelectDomain(DB.ItemData itemData) {
            _domainsInstances.ForEach(di => {
                di.SetSelected(itemData);
            });
        }
        #endregion

        #region BUTTON_INFO
        private void OnFocusButton(DB.Inventory target) {
            // The info panel and genre highlight update when the item finishes loading, which may
            // be after the shortcut logic below has run.
            target.LoadItem(delegate (Item loadedItem) {
                m_infoPanel.SetItem(loadedItem);

                var itemData = DataManager.get.db.ItemData.GetByID(loadedItem.id.ToString());
                if (itemData != null) {
                    SelectDomain(itemData);
                }
            });

            // With an InputManager present and no controller active, the select shortcut is not
            // shown. With a controller, it is shown unless the focused game is in the no-console
            // group, which OnClickButton ignores.
            if (InputManager.get != null && !InputManager.get.ControllerActive)
                return;

            // We check to see if no console button has been focused
            var noItemsConsoleData = _consoles.Find(x => x.Console == null);
            if (noItemsConsoleData == null || !noItemsConsoleData.Buttons.Exists(x => x.Inventory == target)) {
                m_shortcuts.ShowShortcut(InputManager.inputs.UI.TapClick, "_ui_shortcuts_select", delegate { });
            }
        }
        #endregion

        #region BUTTON_CLICK
        private void OnClickButton(DB.Inventory target) {
            // Games in the no-console group can't be chosen, so the click is dropped before the
            // selection data is touched.
            var noItemsConsoleData = _consoles.Find(x => x.Console == null);
            if (noItemsConsoleData != null && noItemsConsoleData.Buttons.Exists(x => x.Inventory == target)) {
                return;
            }

            // The selection is reset to hold only this game before the state change, so the next
            // game state sees a single selected item.
            m_selectionData.ResetSelectedAndEvents();
            m_selectionData.AddSelectedItem(target);

            // Housing moves the item into its home space without changing game state; any other
            // channel type returns to the idle state.
            if (m_inventoryData.channelType == ChannelType.utube) {
                GameStateManager.get.ChangeGameState("GameStateCaptureVideoPrepare");
            } else if (m_inventoryData.channelType == ChannelType.ulive) {
                GameStateManager.get.ChangeGameState("GameStatePrepareStream");
            } else if (m_inventoryData.channelType == ChannelType.housing) {
                DataManager.get.inventory.MoveFurnitureToHomeSpace(target.item, target.space);
            } else {
                GameStateManager.get.ChangeGameState("GameStateIdle");
            }
        }
        #endregion

        private void InitConsoles() {
            ResetConsoles();

            _consoles.Clear();

            // A console item id enters _consoles once even if AltStorage holds several copies; the
            // first inventory entry of each id is kept.
            foreach (DB.Inventory invItem in m_inventoryData.AltStorage) {
                if (!_consoles.Exists(x => x.Console.id_item.CompareTo(invItem.id_item) == 0)) {
                    _consoles.Add(new ConsoleData(invItem));
                }
            }
        }

        /// <summary>
        /// Destroys the buttons from the previous build; carousel toggles are cleared separately by
        /// InitTopNavigationToggles.
        /// </summary>
        private void ResetConsoles() {
            foreach (var c in _consoles) {
                foreach (var b in c.Buttons) {
                    if (b != null && b.gameObject != null)
                        Destroy(b.gameObject);
                }
            }
            _consoles.Clear();
        }

        private void InitButtons(Action onComplete) {
            // The time value is truncated to a whole day once, so every popularity comparison in
            // the sort uses the same day.
            var currentDay = (int)TimeManager.get.Time.Value;

            var allButtons = new List<UIGameSelectionButton>();

            int index = 0;
            foreach (DB.Inventory inv in m_inventoryData.storage) {
                inv.LoadItem(delegate (Item gameItem) {

                    var itemRequeriments = gameItem.GetComponent<ItemRequeriments>();
                    // A game needing workbench console items gets one button under each required
                    // console present in _consoles, so a game needing two owned consoles appears
                    // under both, and one whose consoles are all missing gets no button. The
                    // Exists check stops a second storage copy of the same game from adding
                    // another button to the same console.
                    if (itemRequeriments.HasRequiredItems(InventorySpace.WorkbenchConsole)) {
                        foreach (var requiredItem in itemRequeriments.requiredItems) {
                            if (requiredItem != null) {
                                var consoleData = _consoles.Find(x => x.Console != null && x.Console.id_item.CompareTo(requiredItem.ToString()) == 0);

                                if (consoleData != null && !consoleData.Buttons.Exists(x => x.Inventory.id_item.CompareTo(inv.id_item) == 0)) {
                                    var go = Instantiate(m_prefabButton, m_anchorButtons);
                                    go.Init(inv, OnFocusButton, OnClickButton, orderItems);

                                    consoleData.Buttons.Add(go);
                                    allButtons.Add(go);
                                }
                            }
                        }
                    } else {
                        // Games with no console requirement share one group created on first need.
                        // Its toggle is appended after the console toggles already built, keeping
                        // the carousel order in line with _consoles.
                        var noItemsConsoleData = _consoles.Find(x => x.Console == null);
                        if (noItemsConsoleData == null) {
                            noItemsConsoleData = new ConsoleData();
                            _consoles.Add(noItemsConsoleData);
                            AddTopNavigationToggle(null);
                        }

                        if (!noItemsConsoleData.Buttons.Exists(x => x.Inventory.id_item.CompareTo(inv.id_item) == 0)) {
                            var go = Instantiate(m_prefabButton, m_anchorButtons);
                            go.Init(inv, OnFocusButton, OnClickButton, orderItems);

                            noItemsConsoleData.Buttons.Add(go);
                            allButtons.Add(go);
                        }
                    }

                    // Sorting buttons by popularity
                    if (++index >= m_inventoryData.storage.Count) {
                        // This runs when the last load callback arrives, and the sort is
                        // descending: popularities 5, 9 and 2 give the order 9, 5, 2. Sibling
                        // indexes 0, 1 and 2 then put the most popular button first under
                        // m_anchorButtons, which is where ShowButtonsForConsole picks its first
                        // selection.
                        allButtons.Sort(delegate (UIGameSelectionButton a, UIGameSelectionButton b) {
                            return b.GetPopularity(currentDay).CompareTo(a.GetPopularity(currentDay));
                        });

                        for (int i = 0; i < allButtons.Count; i++) {
                            allButtons[i].transform.SetSiblingIndex(i);
                        }

                        onComplete?.Invoke();
                    }
                });
            }

            // Empty storage gives no load callbacks, so completion is signalled here instead.
            if (m_inventoryData.storage.Count <= 0) {
                onComplete?.Invoke();
            }
        }

        private void HideAllButtons() {
            foreach (var c in _consoles) {
                foreach (var b in c.Buttons) {
                    if (b != null && b.gameObject != null) {
                        b.gameObject.SetActive(false);
                    }
                }
            }
        }

        private void ShowButtonsForConsole(ConsoleData consoleData) {
            HideAllButtons();

            // The select shortcut is hidden on every switch; OnFocusButton shows it again when a
            // button gains focus under controller input.
            m_shortcuts.HideShortcut(InputManager.inputs.UI.TapClick);

            if (consoleData == null)
                return;

            foreach (var b in consoleData.Buttons) {
                if (b.gameObject != null) {
                    b.gameObject.SetActive(true);
                }
            }

            // An empty group clears the first selection and hides the info panel. Otherwise the
            // first active child in sibling order, which after sorting is the most popular visible
            // game, becomes the first selected object.
            if (consoleData.Buttons.Count <= 0) {
                SetFirstSelected(null);
                m_infoPanel.Hide();
            } else {
                for (int i = 0; i < m_anchorButtons.childCount; i++) {
                    if (m_anchorButtons.GetChild(i).gameObject.activeInHierarchy) {
                        SetFirstSelected(m_anchorButtons.GetChild(i).gameObject.gameObject);
                        break;
                    }
                }
            }
        }
    }
}
