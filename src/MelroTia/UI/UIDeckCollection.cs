/*
 * Collection screen with a deck tab (panel 0) that shows the player's unlocked reaction cards, and
 * trend tabs (1 to 5) that show album trend sections. Every tab change goes LoadPanel, then
 * ShowPanel. ShowPanel disables inputs, tears down the previous content through UnloadAssets, and
 * starts a coroutine that fills the new tab. Those loaders call EnableInputs once content starts
 * to appear. Every loading coroutine is recorded in _loadingRoutines so the next teardown can stop
 * it. A card close-up or a photo view overlays the tab behind a blocker. The back shortcut closes
 * such an overlay first and leaves the game state only when nothing is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace MelroTia.UI
{
    public class UIDeckCollection : UIScreen
    {
        /// <summary>
        /// Locale key for the label of the submit shortcut shown while an unlocked card has focus.
        /// </summary>
        private const string KEY_DECK_CARD_PREVIEW = "_ui_deckcollection_card_preview";

        [SerializeField]
        UIDeckCard UIDeckCardPref;
        [SerializeField]
        RectTransform deckArea;
        [SerializeField]
        List<UIAlbumTrendSection> trendSections;
        [SerializeField]
        UICommonTopNavigation topNavigation;
        [SerializeField] UICommonShortcuts m_shortcuts;

        [SerializeField]
        List<GameObject> panels;

        [SerializeField]
        UIAlbumTrend photoView;

        [SerializeField]
        GameObject photoViewBlocker;

        [SerializeField]
        GameObject cardCloseUpGO;

        [SerializeField]
        UIDeckCard closeUpCard;

        [SerializeField]
        GameObject closeUpCardEffectGO;
        [SerializeField]
        TextMeshProUGUI closeUpCardEffectDesc;

        UIAlbumTrend currentPhotoSelected;
        UIDeckCard currentCardSelected;
        int _currentPanel;
        /// <summary>
        /// Cards created for the deck tab; UnloadAssets destroys them and empties this list.
        /// </summary>
        readonly List<UIDeckCard> _deckCards = new List<UIDeckCard>();
        /// <summary>
        /// Every coroutine started for loading, kept so a tab change in mid-load can stop them
        /// before clearing content.
        /// </summary>
        readonly List<Coroutine> _loadingRoutines = new List<Coroutine>();
        bool _isActiveInputs;

        #region startReactionOrdering
        /// <summary>
        /// Buffers reused by GetReactionsOrdered. The ordered list is returned by reference, so the
        /// next call overwrites what an earlier caller received.
        /// </summary>
        readonly List<Reaction> startReactions = new List<Reaction>();
        readonly List<Reaction> midReactions = new List<Reaction>();
        readonly List<Reaction> endReactions = new List<Reaction>();
        readonly List<Reaction> orderedReactions = new List<Reaction>();
        #endregion

        #region events
        /// <summary>
        /// Each enable resets overlays and reloads the deck tab before subscribing to tab changes.
        /// </summary>
        protected override void OnEnable()
        {
            photoView.gameObject.SetActive(false);
            photoViewBlocker.SetActive(false);
            cardCloseUpGO.SetActive(false);
            LoadPanel(0);

            topNavigation.selectedToggleChanged += OnSelectedPanel;
            base.OnEnable();
        }

        protected override void OnDisable()
        {
            topNavigation.selectedToggleChanged -= OnSelectedPanel;

            base.OnDisable();
        }

        /// <summary>
        /// If UnloadAssets tore anything down, a global unload of unused assets is also requested.
        /// </summary>
        void OnDestroy()
        {
            if (UnloadAssets())
            {
                AssetsManager.UnloadUnusedAssets();
            }
        }
        /// <summary>
        /// Reselecting the tab already shown is ignored, so its content is not rebuilt.
        /// </summary>
        void OnSelectedPanel(int panel)
        {
            if (panel != _currentPanel)
            {
                LoadPanel(panel);
            }
        }

        /// <summary>
        /// Overlays are hidden first so a close-up opened on the previous tab does not stay over
        /// the new one.
        /// </summary>
        void LoadPanel(int panel)
        {
            photoView.gameObject.SetActive(false);
            photoViewBlocker.SetActive(false);
            cardCloseUpGO.SetActive(false);

            _currentPanel = panel;
            ShowPanel(null);
        }

        /// <summary>
        /// The two checks are independent. Each open overlay is closed, and focus goes back to the
        /// card or photo that opened it if one was recorded.
        /// </summary>
        public void OnClosePhoto()
        {
            if (cardCloseUpGO.gameObject.activeSelf)
            {
                cardCloseUpGO.SetActive(false);
                photoViewBlocker.SetActive(false);
                if (currentCardSelected != null) SetFirstSelected(currentCardSelected.gameObject);
            }
            if (photoView.gameObject.activeSelf)
            {
                photoView.gameObject.SetActive(false);
                photoViewBlocker.SetActive(false);
                if (currentPhotoSelected != null) SetFirstSelected(currentPhotoSelected.gameObject);
            }
        }
        #endregion

        #region Inputs
        void EnableInputs()
        {
            topNavigation.SetTogglesInteractable(true);
            // The back action only responds while the current state is named
            // GameStateUIReactionsDeck. A press with an overlay open closes it; otherwise the
            // state returns to the previous one.
            m_shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back", new System.Action(() =>
            {
                if (ManagerSingleton<GameStateManager>.get != null && 
                ManagerSingleton<GameStateManager>.get.currentState != null && 
                ManagerSingleton<GameStateManager>.get.currentState.name.CompareTo("GameStateUIReactionsDeck") == 0)
                {
                    if (photoView.gameObject.activeSelf || cardCloseUpGO.activeSelf)
                    {
                        OnClosePhoto();
                    }
                    else
                    {
                        ManagerSingleton<GameStateManager>.get.ChangeGameState(ManagerSingleton<GameStateManager>.get.previousState.name);
                    }
                }
            }), true);
        }

        /// <summary>
        /// Used while content is rebuilt: locks the tabs and removes the back and card-preview
        /// shortcuts.
        /// </summary>
        void DisableInputs()
        {
            topNavigation.SetTogglesInteractable(false);
            m_shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
            HideCardCloseUpShortcut();
        }
        #endregion

        #region CardsInitialization
        /// <summary>
        /// Only reached through ShowPanel, which has just run UnloadAssets and emptied _deckCards,
        /// so the build branch normally runs. It can wait for an asset unload, waits one frame,
        /// enables inputs, then creates one card per reaction in Start, Mid, End order.
        /// </summary>
        IEnumerator InitCards(bool cleanMemory, Action onComplete)
        {
            YieldInstruction waitYield = new WaitForEndOfFrame();
            if (_deckCards.Count <= 0)
            {
                if (cleanMemory)
                {
                    yield return AssetsManager.UnloadUnusedAssets();
                }
                yield return waitYield;
                EnableInputs();

                var reactions = GetReactionsOrdered();

                for (int i = 0; i < reactions.Count; i++)
                {
                    // The card is declared inside the loop, so each callback captures its own card
                    // rather than the last one created.
                    UIDeckCard card = Instantiate(UIDeckCardPref, deckArea);
                    card.Setup(reactions[i],
                               onClick: () => ShowReactionCloseUp(card),
                               onCardEntered: () => ShowCardCloseUpShortCut(card),
                               onCardExitted: () => HideCardCloseUpShortcut());

                    _deckCards.Add(card);

                    // The first card gets selection so keyboard or controller navigation has a
                    // starting point.
                    if (i == 0)
                    {
                        SetFirstSelected(card.gameObject);
                    }
                }
            }
            else
            {
                EnableInputs();
            }

            // One more frame passes before onComplete so the new layout can settle first.
            yield return waitYield;
            onComplete?.Invoke();
        }

        /// <summary>
        /// The close-up copies the focused card's reaction. The effect area and its text appear
        /// only when the reaction has an effect. The selection is cleared, and OnClosePhoto
        /// restores it from currentCardSelected.
        /// </summary>
        void ShowReactionCloseUp(UIDeckCard card)
        {
            HideCardCloseUpShortcut();

            photoViewBlocker.SetActive(true);
            cardCloseUpGO.SetActive(true);
            closeUpCard.Setup(card.Reaction);
            closeUpCardEffectGO.SetActive(card.Reaction.effect != null);
            if (card.Reaction.effect != null)
            {
                closeUpCardEffectDesc.text = card.Reaction.effect.GetDescription();
            }

            currentCardSelected = card;
            SetFirstSelected(null, true);
        }
        #endregion

        #region ShowPhoto
        /// <summary>
        /// Same overlay pattern as the card close-up; the trend shown is stored in
        /// currentPhotoSelected so focus can return to it.
        /// </summary>
        void ShowPhoto(UIAlbumTrend trendPhoto)
        {
            photoView.ShowTrend(trendPhoto);
            photoView.gameObject.SetActive(true);
            photoViewBlocker.SetActive(true);
            currentPhotoSelected = trendPhoto;
            SetFirstSelected(null, true);
        }
        #endregion

        #region PanelInitialization
        /// <summary>
        /// Maps the tab index to trend sections. Tabs 1 to 4 use section index tab minus 1 (tab 3
        /// uses section 2). Tab 5 shows sections 4 and 5 together, and fills the second with false
        /// as the first argument. Any other index only re-enables inputs.
        /// </summary>
        IEnumerator InitTrendsBasedOnPanel(bool cleanMemory, Action onComplete)
        {
            List<Coroutine> newRoutines = new List<Coroutine>();
            switch (_currentPanel)
            {
                case 1:
                    trendSections[0].gameObject.SetActive(true);
                    newRoutines.Add(StartCoroutine(trendSections[0].FillAlbum(true, cleanMemory, EnableInputs, (t) => ShowPhoto(t))));
                    break;
                case 2:
                    trendSections[1].gameObject.SetActive(true);
                    newRoutines.Add(StartCoroutine(trendSections[1].FillAlbum(true, cleanMemory, EnableInputs, (t) => ShowPhoto(t))));
                    break;
                case 3:
                    trendSections[2].gameObject.SetActive(true);
                    newRoutines.Add(StartCoroutine(trendSections[2].FillAlbum(true, cleanMemory, EnableInputs, (t) => ShowPhoto(t))));
                    break;
                case 4:
                    trendSections[3].gameObject.SetActive(true);
                    newRoutines.Add(StartCoroutine(trendSections[3].FillAlbum(true, cleanMemory, EnableInputs, (t) => ShowPhoto(t))));
                    break;
                case 5:
                    trendSections[4].gameObject.SetActive(true);
                    trendSections[5].gameObject.SetActive(true);
                    newRoutines.Add(StartCoroutine(trendSections[4].FillAlbum(true, cleanMemory, EnableInputs, (t) => ShowPhoto(t))));
                    newRoutines.Add(StartCoroutine(trendSections[5].FillAlbum(false, cleanMemory, EnableInputs, (t) => ShowPhoto(t))));
                    break;
                default:
                    EnableInputs();
                    break;
            }
            // The routines are registered before waiting on them, so a tab change during loading
            // can still stop them. They are awaited in order, and onComplete runs after the last
            // one.
            if (newRoutines.Count > 0)
            {
                _loadingRoutines.AddRange(newRoutines);
                for (int i = 0; i < newRoutines.Count; i++)
                {
                    yield return newRoutines[i];
                }
            }
            onComplete?.Invoke();
        }
        #endregion

        #region Util
        /// <summary>
        /// panels[0] holds the deck and panels[1] is shared by every trend tab. Whether
        /// UnloadAssets tore anything down is passed to the loader as its memory-cleaning flag.
        /// </summary>
        void ShowPanel(Action onComplete)
        {
            DisableInputs();
            bool unloaded = UnloadAssets();

            panels[0].SetActive(_currentPanel == 0);
            panels[1].SetActive(_currentPanel != 0);

            if (_currentPanel == 0)
            {
                _loadingRoutines.Add(StartCoroutine(InitCards(unloaded, onComplete)));
            }
            else if (_currentPanel >= 1)
            {
                _loadingRoutines.Add(StartCoroutine(InitTrendsBasedOnPanel(unloaded, onComplete)));
            }
        }

        /// <summary>
        /// Groups the deck reactions as Start, then Mid, then every other type, keeping their order
        /// inside each group. Example: [Mid A, Start B, End C, Mid D] becomes [B, A, D, C].
        /// </summary>
        List<Reaction> GetReactionsOrdered()
        {
            var unlockedReactions = ManagerSingleton<DataManager>.get.db.ReactionUnlocked.GetDeckReactions();

            startReactions.Clear();
            midReactions.Clear();
            endReactions.Clear();

            for (int i = 0; i < unlockedReactions.Count; i++)
            {
                if (unlockedReactions[i].reactionType == ReactionType.Start)
                    startReactions.Add(unlockedReactions[i]);
                else if (unlockedReactions[i].reactionType == ReactionType.Mid)
                    midReactions.Add(unlockedReactions[i]);
                else
                    endReactions.Add(unlockedReactions[i]);
            }

            orderedReactions.Clear();

            orderedReactions.AddRange(startReactions);
            orderedReactions.AddRange(midReactions);
            orderedReactions.AddRange(endReactions);

            return orderedReactions;
        }

        /// <summary>
        /// The preview shortcut is offered only for unlocked reactions. Clicking a card opens the
        /// close-up whatever the result of this check.
        /// </summary>
        void ShowCardCloseUpShortCut(UIDeckCard card)
        {
            if (ManagerSingleton<DataManager>.get.db.ReactionUnlocked.IsUnlocked(card.Reaction.name))
            {
                m_shortcuts.ShowShortcut(InputManager.inputs.UI.Submit, LocaleManager.getLiteral(KEY_DECK_CARD_PREVIEW), new System.Action(() =>
                {
                    ShowReactionCloseUp(card);
                }), true);
            }
        }

        void HideCardCloseUpShortcut()
        {
            m_shortcuts.HideShortcut(InputManager.inputs.UI.Submit);
        }
        
        /// <summary>
        /// Null handles are skipped, and the list is emptied so stopped routines are not stopped
        /// again.
        /// </summary>
        void StopActiveRoutines()
        {
            for (int i = 0; i < _loadingRoutines.Count; i++)
            {
                if (_loadingRoutines[i] != null)
                {
                    StopCoroutine(_loadingRoutines[i]);
                }
            }
            _loadingRoutines.Clear();
        }

        /// <summary>
        /// Routines are stopped before clearing so no loader keeps filling a section being emptied.
        /// Returns true if any trend section reported loaded content or any card was destroyed.
        /// </summary>
        bool UnloadAssets()
        {
            StopActiveRoutines();

            bool unloadedAssets = HideEveryTrendPanel();

            #region DestroyCards
            if (_deckCards.Count > 0)
            {
                for (int i = 0; i < _deckCards.Count; i++)
                {
                    if (_deckCards[i] != null && _deckCards[i].gameObject != null)
                    {
                        Destroy(_deckCards[i].gameObject);
                    }
                }
                _deckCards.Clear();
                unloadedAssets = true;
            }
            #endregion

            return unloadedAssets;
        }

        /// <summary>
        /// ClearTrends runs on every section even after one has returned true; the result is true
        /// if any section returned true.
        /// </summary>
        bool HideEveryTrendPanel()
        {
            bool unloadedAssets = false;
            for (int i = 0; i < trendSections.Count; i++)
            {
                var loaded = trendSections[i].ClearTrends();
                trendSections[i].gameObject.SetActive(false);
                if (!unloadedAssets)
                {
                    unloadedAssets = loaded;
                }
            }
            return unloadedAssets;
        }
        #endregion
    }
}
