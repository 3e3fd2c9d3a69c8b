/*
 * Runs a character customization screen. The player picks a section (a clothing type, skin or a
 * tattoo area), and the screen builds toggle buttons for that section's items the first time it is
 * opened. Each choice is previewed on a rendered character. On confirmation the outfit is saved, a
 * portrait and a filtered copy are captured, and the game state or scene changes. The outfit for
 * each sex is kept in currentCustomization, which is reassigned from the preview customizer's
 * EquippedParts after loads and changes. Buttons are cached per item type and filled by the
 * Loading coroutine once the assets for the section's key are listed. Tattoo sections take off
 * covering clothes for the preview and put them back before saving or leaving a section.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;
using MelroTia.SavedataSystem.Internal;
using MelroTia.UI;
using UnityEngine.InputSystem;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using Sirenix.Utilities;
using DB;


/// <summary>
/// Start must run before any section interaction, because it creates the button caches and the
/// per-sex customization map that nearly every other method indexes.
/// </summary>
public class UICharCreation : UIScreen
{
    /// <summary>
    /// One inspector entry per section button. Type keys both the button cache and the
    /// customization map. AssetsKey is the key passed to GetAllAssetsWithKey when the section's
    /// items are loaded. IsCloseUp picks the camera framing shown when the button gains focus.
    /// </summary>
    [Serializable]
    private class CharCreationButtonData
    {
        public InventoryItemType Type;
        public string AssetsKey = "";
        public UIButtonBase Button;
        public bool IsCloseUp;
        /// <summary>
        /// When true, the section's buttons survive a sex switch, and picking an item made for the
        /// other sex switches the preview to that sex.
        /// </summary>
        public bool AllowBothSex;
        /// <summary>
        /// Played by PlayChangeAnim only when its animation name is non-empty, and no more often
        /// than timeNextAnimDelay allows.
        /// </summary>
        public AnimationDefinition animChangeClothes;
        /// <summary>
        /// RefreshNewClothIcon shows this when any current-dressing inventory entry of the
        /// section's Type is flagged isNewCloth.
        /// </summary>
        public GameObject newClothIcon;
    }

    /// <summary>
    /// Pairs a tattoo section with a body part for each sex. ShowCharacterForTatto loads that part
    /// onto the preview after it has stored the covering clothes.
    /// </summary>
    [Serializable]
    private class TattoPreviewClothes
    {
        public InventoryItemType tattoType;
        public ItemID malePart;
        public ItemID famelePart;
    }

    /// <summary>
    /// True makes OnSectionClick use LoadClothesAssets (every database item of the type); false
    /// makes it use LoadClothesInv. The flag also gates the analytics event in ConfirmChanges and
    /// the Mission/NotForSale filter in Loading.
    /// </summary>
    [SerializeField]
    [Header("Loads the clothes from the data base (false = load from inv)")]
    private bool loadDefaultClothes = true;

    [SerializeField] private GenericEvent _eventNewLook;

    /// <summary>
    /// When true, Start does not copy the player's equipped parts, so the preview begins from the
    /// startup dressing. The Back shortcut is then offered only inside a section, not on the
    /// top-level panel.
    /// </summary>
    [SerializeField]
    [Header("Loads the init player´s clothes as the options selected")]
    private bool loadDefaultCustomization = false;

    [SerializeField] private GenericEvent _changedClothes;

    /// <summary>
    /// Only read when loadDefaultClothes is true; if false, Loading drops items whose unlock type
    /// is Mission or NotForSale.
    /// </summary>
    [SerializeField]
    [Header("Loads all the clothes available in the data base (false = only startup clothes)")]
    private bool loadAllClothes = false;

    /// <summary>
    /// Passed to SaveCurrentCustom on confirmation; when true, CheckNewLook is skipped.
    /// </summary>
    [SerializeField]
    [Header("Delete all your prev clothes after confirmation, use only for init screen")]
    private bool deletePrevClothes = false;

    /// <summary>
    /// The value "None" is special: GetDestinationState and OnPortraitFinish resolve it from the
    /// previous state or the object's name.
    /// </summary>
    [SerializeField]
    [GameStateName]
    private string destinationState = string.Empty;

    /// <summary>
    /// At the top-level panel, cancelling leaves the screen only when this is true; otherwise
    /// cancel does nothing there.
    /// </summary>
    [SerializeField] [Header("Allows you to cancel the customization")]
    private bool enableCancel = false;
    [SerializeField]
    private GameObject charCreationCustomizePanel;

    [SerializeField] private CharCreationButtonData[] charCreationButtons;
    [SerializeField] private UICharacterRawImage characterRawImage;

    [SerializeField] private GameObject mainPanel;
    [SerializeField] private GameObject secondaryPanel;
    [SerializeField] private GameObject colorsPanel;
    [SerializeField] private GameObject secondaryPanelItems;
    [SerializeField] private UICommonScrollRect_keyboard colorsPanelScroll;
    [SerializeField] private UICommonShortcuts shortcuts;

    /// <summary>
    /// Store mode shows prices and the Buy shortcut. Loading then receives the full database list
    /// plus the owned list, and leaving a section reloads previousCloth if the previewed item is
    /// not owned.
    /// </summary>
    [SerializeField] private bool storeMode = false;
    
    [SerializeField] private UICharCreationItemToggle itemButton_prefab;
    [SerializeField] private UICharCreationVariantColorToggle itemButtonVariation_prefab;
    [SerializeField] private Transform itemButton_container;
    [SerializeField] private Transform variationButton_container;

    [SerializeField] [Header("What to set when selection is a tatto")]
    private TattoPreviewClothes[] tattoPreview;

    /// <summary>
    /// Minimum number of seconds between two clothes-change animations.
    /// </summary>
    [SerializeField] private float timeNextAnimDelay = 5;

    /// <summary>
    /// The skin section reuses these two scene toggles instead of instantiating prefabs.
    /// CreateOption hands out the male one first and the female one for any later skin entry.
    /// </summary>
    [SerializeField] private UICharCreationItemToggle itemButtonMale;
    [SerializeField] private UICharCreationItemToggle itemButtonFemale;
    [SerializeField] private ToggleGroup skinToggleGroup;
    /// <summary>
    /// Null while the top-level panel is shown; set by OnSectionClick. Loading copies it at its
    /// start because it can change while the coroutine waits on asset loads.
    /// </summary>
    private CharCreationButtonData currentSelectedSection;

    /// <summary>
    /// Buttons per item type, in the order CreateOption created them, which is the sorted order
    /// from Loading. A key exists as soon as a section starts loading, even before its buttons are
    /// filled.
    /// </summary>
    private Dictionary<InventoryItemType, List<UICharCreationItemToggle>> instantiatedButtons;
    /// <summary>
    /// Buttons of both-sex sections, so SetNewSex knows which ones to keep when it destroys
    /// sex-specific lists.
    /// </summary>
    private List<UICharCreationItemToggle> instantiatedButtonsBothSex;

    /// <summary>
    /// Item whose variant toggles are shown by ShowSelectedItemVariants; variant listeners read it
    /// when they fire.
    /// </summary>
    private Item lastSelectedItem;
    private ESex currentSex = ESex.Female;

    private GameObject selected;

    /// <summary>
    /// Outfit per sex. A null or empty entry makes UpdateCharRawImage load that sex's startup
    /// dressing instead. Each entry is reassigned from the customizer's EquippedParts after every
    /// load or selection.
    /// </summary>
    private Dictionary<ESex, Dictionary<InventoryItemType, BodyPart>> currentCustomization;
    /// <summary>
    /// Player's equipped parts as read in Start, compared against the new outfit by CheckNewLook.
    /// </summary>
    private Dictionary<InventoryItemType, BodyPart> _previousCustomization;
    /// <summary>
    /// Filled once, on the first LoadClothesInv call. Unlike currentDressingInventory, it is not
    /// re-read after a purchase.
    /// </summary>
    private List<Inventory> ownedClothes;

    /// <summary>
    /// Part worn in the open section when it was opened, or just after a purchase. Leaving a
    /// section in store mode reloads it when the previewed item is not owned.
    /// </summary>
    private BodyPart previousCloth;

    /// <summary>
    /// Covering clothes taken off for a tattoo preview. ResetPlayerAfterTatto loads them back and
    /// empties the list.
    /// </summary>
    private List<BodyPart> saveBeforeTattoParts = new List<BodyPart>();

    /// <summary>
    /// Set on confirmation so the section buttons' focus and click listeners ignore input while
    /// saving and capturing the portrait.
    /// </summary>
    private bool isOnPortrait;

    /// <summary>
    /// Time.time after which PlayChangeAnim may play again.
    /// </summary>
    private float timeNextAnim = 0;

    /// <summary>
    /// Current-dressing inventory. Re-read at Start and after each purchase, and searched by string
    /// item id to find ownership and new-cloth flags.
    /// </summary>
    private List<Inventory> currentDressingInventory;

    /// <summary>
    /// The order matters here. The dressing inventory must be loaded before ShowCharCustomizePanel
    /// calls RefreshNewClothIcon. The per-sex map must hold both keys before UpdateCharRawImage
    /// indexes it. The button listeners read isOnPortrait each time they fire, not when they are
    /// added.
    /// </summary>
    private new void Start()
    {
        UpdateCurrentDressing();
        isOnPortrait = false;
        timeNextAnim = Time.time + timeNextAnimDelay;

        mainPanel.SetActive(true);
        secondaryPanel.SetActive(false);
        colorsPanel.gameObject.SetActive(false);

        skinToggleGroup.gameObject.SetActive(false);

        charCreationButtons.ForEach(cb =>
        {
            cb.Button.onEnter.AddListener(() => { if (!isOnPortrait) OnSectionFocus(cb); });
            cb.Button.onClick.AddListener(() => { if (!isOnPortrait) OnSectionClick(cb); });
        });

        instantiatedButtons = new Dictionary<InventoryItemType, List<UICharCreationItemToggle>>();
        instantiatedButtonsBothSex = new List<UICharCreationItemToggle>();

        // The sex comes from the stored character data; ShowCharCustomizePanel reads the same
        // value to build the first preview.
        currentSex = DataManager.get.youtuber.sex;
        currentCustomization = new Dictionary<ESex, Dictionary<InventoryItemType, BodyPart>>();
        currentCustomization[ESex.Female] = null;
        currentCustomization[ESex.Male] = null;

        if (!loadDefaultCustomization)
        {
            // Only the current sex starts from the player's equipped parts. The other sex stays
            // null, so switching to it shows its startup dressing.
            if (PlayerManager.get != null && PlayerManager.get.PlayerCustomizer != null)
            {
                currentCustomization[currentSex] = PlayerManager.get.PlayerCustomizer.EquippedParts;
                _previousCustomization = PlayerManager.get.PlayerCustomizer.EquippedParts;
            }
        }

        ShowCharCustomizePanel();
    }

    private void UpdateCurrentDressing()
    {
        currentDressingInventory = DataManager.get.inventory.GetInventory(InventorySpace.CurrentDressing);
    }

    /// <summary>
    /// The Confirm shortcut is always shown. Back is added at this level only without
    /// loadDefaultCustomization, and its callback acts only for keyboard and mouse, because
    /// controller cancel arrives through OnCancel. The rotate hint is shown only when a controller
    /// is active.
    /// </summary>
    protected override void OnStartingInputEnabled()
    {
        shortcuts.ShowShortcut(GetConfirmEditInput(), "_ui_shortcuts_confirm_edit", ConfirmPopup);

        if (!loadDefaultCustomization)
        {
            shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back",
            () =>
            {
                if (InputManager.get != null && !InputManager.get.ControllerActive)
                {
                    OnCancelAction(OnDoCancelAction);
                }
            });
        }

        if (InputManager.get != null && !InputManager.get.ControllerActive)
        {
            return;
        }

        shortcuts.ShowShortcut(InputManager.inputs.UI.RightStick, "_ui_shortcuts_rotate");
    }

    /// <summary>
    /// Returns to the top-level state with no section selected, and focuses the first section
    /// button that is active in the hierarchy, so hidden buttons are skipped.
    /// </summary>
    private void ShowCharCustomizePanel()
    {
        UpdateCharRawImage(DataManager.get.youtuber.sex);

        currentSelectedSection = null;
        shortcuts.HideShortcut(GetConfirmEditInput());

        if (loadDefaultCustomization)
        {
            shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
        }

        charCreationCustomizePanel.SetActive(true);

        foreach (CharCreationButtonData cButton in charCreationButtons)
        {
            // activeInHierarchy also skips buttons whose parents are inactive, not only buttons
            // disabled on their own.
            if (cButton.Button.gameObject.activeInHierarchy)
            {
                SetFirstSelected(cButton.Button.gameObject);
                break;
            }
        }

        RefreshNewClothIcon();

        if (InputManager.get != null && !InputManager.get.ControllerActive)
        {
            return;
        }

        shortcuts.HideShortcut(InputManager.inputs.UI.RightStick);
    }

    /// <summary>
    /// Assets are released before the changed-clothes event is broadcast, and the broadcast happens
    /// on every disable, whether or not the player confirmed.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        UnloadAssets();

        AssetsManager.UnloadUnusedAssets();

        if(_changedClothes != null) _changedClothes.Broadcast();
    }

    private void UnloadAssets()
    {
    }

    /// <summary>
    /// Sets currentSex and reinitializes the preview for that sex. The image stays hidden until
    /// OnRawImageLoaded runs. The map is reassigned from EquippedParts straight after
    /// LoadCustomization is called, which can be before its load callback has fired.
    /// </summary>
    private void UpdateCharRawImage(ESex sex)
    {
        currentSex = sex;

        characterRawImage.ActiveImage(false);
        characterRawImage.Init(YoutuberID.you, currentSex);

        // Null or empty counts as no outfit, so the startup dressing for the sex is used; for
        // example, the first switch to the other sex goes this way.
        if (currentCustomization[currentSex] == null || currentCustomization[currentSex].Count == 0)
        {
            if (currentSex == ESex.Female)
            {
                characterRawImage.customizer.LoadCustomization(DataManager.get.startupDressingFemale, true,
                    OnRawImageLoaded);
            }
            else
            {
                characterRawImage.customizer.LoadCustomization(DataManager.get.startupDressingMale, true,
                    OnRawImageLoaded);
            }
        }
        else
        {
            characterRawImage.customizer.LoadCustomization(currentCustomization[currentSex], true, OnRawImageLoaded);
        }

        currentCustomization[currentSex] = characterRawImage.customizer.EquippedParts;
    }

    /// <summary>
    /// Completion callback of LoadCustomization: shows the image, and applies full-body framing
    /// only for keyboard and mouse.
    /// </summary>
    private void OnRawImageLoaded()
    {
        characterRawImage.ActiveImage(true);

        if (InputManager.get != null && !InputManager.get.ControllerActive)
        {
            characterRawImage.SetFullBodyCreation();
        }
    }

    /// <summary>
    /// A real sex change destroys the cached buttons of sex-specific sections and removes their
    /// keys, so the next click on those sections rebuilds them for the new sex. Buttons that are
    /// also in the both-sex list are kept. The preview is reloaded even when the sex is unchanged.
    /// </summary>
    private void SetNewSex(ESex newSex)
    {
        if (newSex != currentSex)
        {
            charCreationButtons.ForEach(cb =>
            {
                if (!cb.AllowBothSex && instantiatedButtons.ContainsKey(cb.Type))
                {
                    instantiatedButtons[cb.Type].ForEach(button =>
                    {
                        if (!instantiatedButtonsBothSex.Contains(button))
                        {
                            // Destroy takes effect at the end of the frame, so the button is
                            // unparented first to take it out of the container's layout straight
                            // away.
                            button.transform.SetParent(null);
                            Destroy(button.gameObject);
                        }
                    });

                    instantiatedButtons.Remove(cb.Type);
                }
            });

            // Hides the TattooHead section button when the tattoo unlock variable is zero.
            CheckTattoosUnlocked();
        }

        UpdateCharRawImage(newSex);
        characterRawImage.SetFullBodyCreation();
    }

    /// <summary>
    /// Blocks input on this screen and remembers the focused object while the confirmation popup is
    /// shown. Yes runs ConfirmChanges; No restores interaction and focus through EnableFocusAgain.
    /// </summary>
    private void ConfirmPopup()
    {
        CanvasGroup thisCanvas;
        if (TryGetComponent(out thisCanvas))
        {
            thisCanvas.interactable = false;
        }

        selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        UIAlertPopup alertPopup = UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
        string confirmString = LocaleManager.getLiteral("_ui_popup_style_save_question");
        string yesString = LocaleManager.getLiteral("_common_yes");
        string noString = LocaleManager.getLiteral("_common_no");
        alertPopup.Init(PopupType.UIConfirm, confirmString, yesString, noString, ConfirmChanges, () =>
        {
            EnableFocusAgain();
        });
    }

    /// <summary>
    /// Undoes the blocking done before a popup and puts focus back on the object stored in
    /// selected, if there is one.
    /// </summary>
    private void EnableFocusAgain()
    {
        CanvasGroup thisCanvas;

        if (TryGetComponent(out thisCanvas))
        {
            thisCanvas.interactable = true;
        }

        if (selected != null)
        {
            SetFirstSelected(selected);
        }
    }

    /// <summary>
    /// isOnPortrait is set first so section buttons ignore input during the asynchronous save. A
    /// changed sex is written to the character data, and the spawned players are reset, before
    /// ApplyToPlayer saves the outfit.
    /// </summary>
    private void ConfirmChanges()
    {
        isOnPortrait = true;
        shortcuts.HideShortcut(GetConfirmEditInput());

        characterRawImage.customizer.DeleteDisableBodyParts();
        if (DataManager.get.youtuber.sex != currentSex)
        {
            DataManager.get.youtuber.sex = currentSex;
            SpawnerManager.get.ResetSpawnedPlayer();
            PlayerManager.get.ResetSpawnedPlayer();
        }

        if (loadDefaultClothes)
        {
            AnalyticsTracker.TrackEvent(AnalyticsCategoty.GameSettings, "Sex",
                    currentSex.ToString());
        }

        ApplyToPlayer();
    }

    /// <summary>
    /// Tattoo-hidden clothes are restored first, so the saved outfit includes them. Once the last
    /// restored part has loaded, the callback saves the customization, checks for a new look,
    /// reloads the player's customization and captures the portrait. Without a PlayerCustomizer no
    /// portrait is taken, so OnPortraitFinish never runs.
    /// </summary>
    private void ApplyToPlayer()
    {
        Action<Item> callbackOnFinishLoad = (item) =>
        {
            characterRawImage.customizer.SaveCurrentCustom(deletePrevClothes);

            if (!deletePrevClothes)
            {
                CheckNewLook();
            }

            if (PlayerManager.get.PlayerCustomizer != null)
            {
                PlayerManager.get.PlayerCustomizer.LoadDBCustomization(CreatePortrait);
            }
        };

        ResetPlayerAfterTatto(callbackOnFinishLoad);
    }

    /// <summary>
    /// Fires the new-look trend at most once, in two passes. The first pass finds types that were
    /// added or changed (by ID and variant). The second finds types that were removed. Example:
    /// previous {Hat: A v0}, current {Hat: A v1} makes the first pass fire. Nothing happens when
    /// either map is null.
    /// </summary>
    private void CheckNewLook()
    {
        if (currentCustomization[currentSex] != null && _previousCustomization != null)
        {
            foreach (KeyValuePair<InventoryItemType, BodyPart> keyValue in currentCustomization[currentSex])
            {
                if (!_previousCustomization.ContainsKey(keyValue.Key))
                {
                    ActiveNewLook();
                    return;
                }

                if (!EqualsBodyParts(keyValue.Value, _previousCustomization[keyValue.Key]))
                {
                    ActiveNewLook();
                    return;
                }
            }

            foreach (KeyValuePair<InventoryItemType, BodyPart> keyValue in _previousCustomization)
            {
                if (!currentCustomization[currentSex].ContainsKey(keyValue.Key))
                {
                    ActiveNewLook();
                    return;
                }
            }
        }
    }

    private void ActiveNewLook()
    {
        DataManager.get.trends.ShowTrendActivePoint(TrendName.NewLook);

        if (_eventNewLook != null) _eventNewLook.Broadcast();
    }

    /// <summary>
    /// Two nulls count as equal, a single null as different; otherwise ID and Variant must both
    /// match.
    /// </summary>
    private static bool EqualsBodyParts(BodyPart a, BodyPart b)
    {
        if (a == null && b == null)
        {
            return true;
        }

        if (a == null || b == null)
        {
            return false;
        }

        return a.ID == b.ID && a.Variant == b.Variant;
    }

    private void CreatePortrait()
    {
        characterRawImage.CapturePortrait(OnPortraitFinish);
    }

    /// <summary>
    /// The value "None" sends the player back to GameStateUIMobile when that was the previous
    /// state, and to GameStateIdle otherwise; any other value is returned as it is.
    /// </summary>
    private string GetDestinationState()
    {
        if (destinationState == "None")
        {
            if (GameStateManager.get.previousState.name == "GameStateUIMobile")
                return "GameStateUIMobile";
            else
                return "GameStateIdle";
        }
        else
        {
            return destinationState;
        }
    }

    /// <summary>
    /// Material that Graphics.Blit uses in ApplyPortraitFilter to produce the filtered portrait.
    /// </summary>
    [SerializeField] Material m_oilPaintingFilter;
    
   

    /// <summary>
    /// Renders the portrait through the filter material into a render texture four times larger on
    /// each side, reads it back into a mipmapped RGBA32 texture and saves it as portrait_oil.
    /// Example: a 256x256 portrait becomes 1024x1024, with a 32-bit depth buffer and 8x MSAA.
    /// </summary>
    private void ApplyPortraitFilter(Texture2D portrait)
    {
        //Aplicar el filtro
        
        RenderTexture temp = new RenderTexture((portrait.width * 4), (portrait.height *4 ), 32);
        // antiAliasing is set before the first Blit, which is when the render texture is actually
        // created.
        temp.antiAliasing = 8;
        TextureFormat tf = TextureFormat.RGBA32;
        
        Graphics.Blit(portrait, temp, m_oilPaintingFilter);
        Texture2D customTexture = new Texture2D(temp.width, temp.height, tf, true);
        customTexture.filterMode = FilterMode.Bilinear;
        // ReadPixels copies from RenderTexture.active, so the temporary texture must be active
        // during the read. It is cleared afterwards so later rendering does not target it.
        RenderTexture.active = temp;
        customTexture.ReadPixels(new Rect(0, 0, temp.width, temp.height), 0, 0);
        customTexture.Apply();
        RenderTexture.active = null;

        Destroy(temp);

        SaveGamedataManagerBase.get.SaveTexture(GameManager.GameId, "portrait", "portrait_oil", customTexture);
    }

    /// <summary>
    /// Saves the raw capture, then the filtered one, then navigates. With "None", an object whose
    /// name contains UICharCreation loads the tram welcome scene, and any other object uses
    /// GetDestinationState. Any other value is passed straight to ChangeGameState.
    /// </summary>
    private void OnPortraitFinish(Texture2D texture)
    {
        SaveGamedataManagerBase.get.SaveTexture(GameManager.GameId, "portrait", "portrait", texture);
        ApplyPortraitFilter(texture);
        if (destinationState == "None")
        {
            if (name.Contains("UICharCreation"))
            {
                SceneManager.get.LoadScene(SceneType.TramWelcomeScene);
            }
            else
            {
                GameStateManager.get.ChangeGameState(GetDestinationState());
            }
        }
        else
        {
            GameStateManager.get.ChangeGameState(destinationState);
        }
    }

    /// <summary>
    /// Runs when a section button gains focus, before any click, so the framing follows the focused
    /// section.
    /// </summary>
    private void OnSectionFocus(CharCreationButtonData cb)
    {
        if (cb.IsCloseUp)
        {
            characterRawImage.SetCloseUp();
        }
        else
        {
            characterRawImage.SetFullBodyCreation();
        }
    }

    /// <summary>
    /// Hides the previous section's buttons and opens the new section. Skin uses its own toggle
    /// group instead of the secondary panel. For the other sections, tattoo types first swap
    /// clothes for the preview, and previousCloth records what was worn. Cached buttons are shown
    /// again, reordered and focused. Otherwise an empty list is registered and the items are loaded
    /// asynchronously, and Loading sets the focus once they are ready.
    /// </summary>
    private void OnSectionClick(CharCreationButtonData cb)
    {
        if (currentSelectedSection != null && instantiatedButtons.ContainsKey(currentSelectedSection.Type))
        {
            foreach (UICharCreationItemToggle charCreation in instantiatedButtons[currentSelectedSection.Type])
            {
                charCreation.gameObject.SetActive(false);
            }
        }

        currentSelectedSection = cb;
        mainPanel.SetActive(false);
        
        if (currentSelectedSection.Type == InventoryItemType.Skin)
        {
            skinToggleGroup.gameObject.SetActive(true);
        }
        else
        {
            if (currentSelectedSection.Type == InventoryItemType.TattooHead ||
                currentSelectedSection.Type == InventoryItemType.TattooLegs ||
                currentSelectedSection.Type == InventoryItemType.TattooTorso)
            {
                ShowCharacterForTatto();
            }

            previousCloth = currentCustomization[currentSex][currentSelectedSection.Type];
            secondaryPanel.SetActive(true);
        }

        colorsPanel.SetActive(true);

        // With loadDefaultCustomization the top level hides Back, so it is offered here only while
        // inside a section.
        if (loadDefaultCustomization)
        {
            shortcuts.ShowShortcut(InputManager.inputs.UI.Cancel, "_ui_shortcuts_back",
                () =>
                {
                    if (InputManager.get != null && !InputManager.get.ControllerActive)
                    {
                        OnCancelAction(OnDoCancelAction);
                    }
                });
        }

        shortcuts.HideShortcut(GetConfirmEditInput());

        ToggleGroup toggleGroup = itemButton_container.GetComponent<ToggleGroup>();
        if (instantiatedButtons.ContainsKey(currentSelectedSection.Type))
        {
            foreach (UICharCreationItemToggle charCreation in instantiatedButtons[currentSelectedSection.Type])
            {
                charCreation.gameObject.SetActive(true);
            }

            UpdateSortedButtons(instantiatedButtons[cb.Type]);

            SetFirstSelectedSection();
        }
        else
        {
            // The key is registered before loading starts. A second click during loading therefore
            // takes the cached branch and shows whatever buttons exist so far.
            instantiatedButtons[currentSelectedSection.Type] = new List<UICharCreationItemToggle>();

            if (loadDefaultClothes)
            {
                LoadClothesAssets(toggleGroup);
            }
            else
            {
                LoadClothesInv(toggleGroup);
            }
        }
    }

    /// <summary>
    /// Stores the worn parts of the types that cover this tattoo area, leaving out any whose ID
    /// contains "none" or "nude". It then loads the per-sex preview part with variant -1. Each call
    /// adds to saveBeforeTattoParts; only ResetPlayerAfterTatto empties it.
    /// </summary>
    private void ShowCharacterForTatto()
    {
        List<InventoryItemType> itemTypes = TattoTypeToBodyType(currentSelectedSection.Type);

        for (int i = 0; i < itemTypes.Count; i++)
        {
            InventoryItemType itemType = itemTypes[i];
            if (currentCustomization[currentSex].ContainsKey(itemType))
            {
                BodyPart b = currentCustomization[currentSex][itemType];
                if (b != null && !b.ID.ToString().Contains("none") && !b.ID.ToString().Contains("nude")) saveBeforeTattoParts.Add(b);
            }
        }

        for (int i = 0; i < tattoPreview.Length; i++)
        {
            if (tattoPreview[i].tattoType == currentSelectedSection.Type)
            {
                characterRawImage.customizer.LoadBodyPart(currentSex == ESex.Male ? tattoPreview[i].malePart : tattoPreview[i].famelePart, -1);
            }
        }
    }

    /// <summary>
    /// Types that cover each tattoo area. Dress appears for both torso and legs; any non-tattoo
    /// type gives an empty list.
    /// </summary>
    private List<InventoryItemType> TattoTypeToBodyType(InventoryItemType type)
    {
        List<InventoryItemType> reSet = new List<InventoryItemType>();

        switch (type)
        {
            case InventoryItemType.TattooTorso:
                reSet.Add(InventoryItemType.Torso);
                reSet.Add(InventoryItemType.Dress);
                break;
            case InventoryItemType.TattooLegs:
                reSet.Add(InventoryItemType.Legs);
                reSet.Add(InventoryItemType.Dress);
                break;
            case InventoryItemType.TattooHead:
                reSet.Add(InventoryItemType.Headphones);
                reSet.Add(InventoryItemType.Mask);
                reSet.Add(InventoryItemType.Glasses);
                reSet.Add(InventoryItemType.Hat);
                break;

        }

        return reSet;
    }

    /// <summary>
    /// Loads each stored part back and counts down its completions, so the callback runs once, with
    /// the item from the last completion. Example: two parts set pendingParts to 2, and the second
    /// completion brings it to 0 and calls back. The list is emptied right after the loads are
    /// issued; the countdown holds its own count. With nothing stored, the callback runs at once
    /// with null.
    /// </summary>
    private void ResetPlayerAfterTatto(Action<Item> callbackOnFinishLoad = null)
    {
        if (saveBeforeTattoParts.Count > 0)
        {
            int pendingParts = saveBeforeTattoParts.Count;
            Action<Item> onPartLoaded = (item) =>
            {
                pendingParts--;
                if (pendingParts == 0 && callbackOnFinishLoad != null) callbackOnFinishLoad(item);
            };

            for (int i = 0; i < saveBeforeTattoParts.Count; i++)
            {
                characterRawImage.customizer.LoadBodyPart(saveBeforeTattoParts[i].ID, saveBeforeTattoParts[i].Variant, onPartLoaded);
            }

            saveBeforeTattoParts.Clear();
        }
        else
        {
            if (callbackOnFinishLoad != null) callbackOnFinishLoad(null);
        }
    }

    /// <summary>
    /// Handles both item toggles and variant toggles. For a both-sex section, picking an item of
    /// the other sex switches sex first. If the same item and variant are already worn, the part is
    /// reloaded only when canSelectActive is true (item toggles pass true, variant toggles false).
    /// Otherwise the toggle is refreshed, the part loaded, the variant stored, the variants shown
    /// on request and the map resynced.
    /// </summary>
    private void ItemToggleValueChanged(Item itemSelected, int variant, bool showVariants = true,
        bool canSelectActive = false)
    {
        PlayChangeAnim();
        if (itemSelected != null && currentSelectedSection.AllowBothSex)
        {
            ItemActionClothes itemActionParent = itemSelected.GetComponent<ItemActionClothes>();
            if (itemActionParent != null && itemActionParent.sex != currentSex)
            {
                SetNewSex(itemActionParent.sex);
            }
        }

        if (currentCustomization[currentSex].ContainsKey(itemSelected.itemType) && itemSelected != null &&
            currentCustomization[currentSex][itemSelected.itemType].ID == itemSelected.id &&
            currentCustomization[currentSex][itemSelected.itemType].Variant == variant)
        {
            if (canSelectActive)
                characterRawImage.customizer.LoadBodyPart(itemSelected.id, variant);
            return;
        }

        lastSelectedItem = itemSelected;
        if (lastSelectedItem == null)
        {
            currentCustomization[currentSex].Remove(itemSelected.itemType);
            characterRawImage.customizer.ActiveBodyPart(itemSelected.itemType, false);
        }
        else
        {
            UpdateCreationItemToggle(itemSelected, variant, showVariants, canSelectActive);

            characterRawImage.customizer.LoadBodyPart(itemSelected.id, variant);

            if (currentCustomization[currentSex].ContainsKey(itemSelected.itemType))
            {
                // Writes the chosen variant into the stored part for this type.
                currentCustomization[currentSex][itemSelected.itemType].Variant = variant;
            }

            if (showVariants)
            {
                ShowSelectedItemVariants();
            }
        }

        // Resyncs with what the customizer actually wears after the load.
        currentCustomization[currentSex] = characterRawImage.customizer.EquippedParts;
    }

    /// <summary>
    /// Finds the inventory entry by comparing the item id as a string, then re-initializes the open
    /// section's button for that item. In store mode a TattooHead item is shown locked while
    /// tattoos are locked. It finally refreshes the Buy shortcut for that button.
    /// </summary>
    private void UpdateCreationItemToggle(Item itemSelected, int variant, bool showVariants = true, bool canSelectActive = false)
    {
        ItemID currentSelectedItemID = itemSelected.id;

        Inventory itemInv = null;
        for (int j = 0; j < currentDressingInventory.Count; j++)
        {
            if (itemSelected.id.ToString() == currentDressingInventory[j].id_item)
            {
                itemInv = currentDressingInventory[j];
                break;
            }
        }

        bool tattosUnlocked = AreTattoosUnlocked();
        UICharCreationItemToggle itemButton = instantiatedButtons[currentSelectedSection.Type].Find(ibut => ibut.item != null && ibut.item.id == currentSelectedItemID);

        if (!storeMode)
        {
            itemButton.Init(itemSelected, itemInv, SelectToggle, null,variant, storeMode);
        }
        else
        {
            if (itemSelected.itemType == InventoryItemType.TattooHead)
            {
                itemButton.Init(itemSelected, itemInv, SelectToggle, null, variant, storeMode, !tattosUnlocked, storeMode);
            }
            else
            {
                itemButton.Init(itemSelected, itemInv, SelectToggle, null, variant, storeMode, false ,storeMode);
            }
        }

        UpdateShortcuts(itemButton);
    }

    /// <summary>
    /// Passed to each toggle's Init; moves focus to the toggle only when the controller is not
    /// active.
    /// </summary>
    private void SelectToggle(GameObject newToggle)
    {
        if (InputManager.get != null && !InputManager.get.ControllerActive)
        {
            SetFirstSelected(newToggle, true);
        }
    }

    /// <summary>
    /// Buy is offered only for an item that is unlocked, not owned and CanBuyItem. Hiding the
    /// shortcut first replaces any callback still bound to an earlier item. After a purchase,
    /// previousCloth is updated so that leaving the section no longer reverts the bought item, and
    /// every toggle in the section refreshes its price color.
    /// </summary>
    private void UpdateShortcuts(UICharCreationItemToggle itemToggle)
    {
        if (itemToggle.IsItemUnlocked() && !itemToggle.IsItemOwned() && itemToggle.CanBuyItem())
        {
            shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
            shortcuts.ShowShortcut(InputManager.inputs.UI.AlternateButton2, "_ui_shortcuts_buy",
                () =>
                {
                    string confirmString = LocaleManager.getLiteral("_ui_popup_style_buy_question");
                    string yesString = LocaleManager.getLiteral("_ui_popup_exit_confirm");
                    string noString = LocaleManager.getLiteral("_ui_popup_exit_cancel");

                    UIAlertPopup alertPopup = UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
                    if (alertPopup != null)
                    {
                        alertPopup.Init(PopupType.UIConfirm, confirmString, yesString, noString,
                            () =>
                            {
                                DataManager.get.inventory.BuyItem(itemToggle.item, InventorySpace.CurrentDressing,
                                    1);
                                UpdateCurrentDressing();

                                Inventory inv = DataManager.get.inventory.GetItemInventory(itemToggle.item.id,
                                    InventorySpace.CurrentDressing);
                                inv.isNewCloth = false;
                                UpdateCreationItemToggle(itemToggle.item, itemToggle.variant, true, true);
                                previousCloth = currentCustomization[currentSex][currentSelectedSection.Type];

                                EnableFocusAgain();

                                for (int i = 0; i < instantiatedButtons[currentSelectedSection.Type].Count; i++)
                                {
                                    instantiatedButtons[currentSelectedSection.Type][i].UpdatePriceColor();
                                }
                            }, EnableFocusAgain);
                    }
                }, true);
        }
        else
        {
            shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);
        }
    }

    /// <summary>
    /// Throttled by time. Example: with a delay of 5 and a play at t=10, changes before t=15 are
    /// not animated. The animation cross-fades over 0.5 seconds on the default layer and starts at
    /// startTime seconds into the clip.
    /// </summary>
    private void PlayChangeAnim()
    {
        if (timeNextAnim < Time.time && currentSelectedSection != null && !string.IsNullOrEmpty(currentSelectedSection.animChangeClothes.animation))
        {
            timeNextAnim = Time.time + timeNextAnimDelay;
            AnimationDefinition animDef = currentSelectedSection.animChangeClothes;
            characterRawImage.PlayerAnimator.CrossFadeInFixedTime(animDef.animation, 0.5f, -1, animDef.startTime);
        }
    }

    /// <summary>
    /// Controller path only; for keyboard and mouse, cancel is handled by the Back shortcut's
    /// callback. Base cancel is passed in as an action, so it runs only after the popup check
    /// inside OnCancelAction.
    /// </summary>
    protected override void OnCancel(InputAction.CallbackContext context)
    {
        if (InputManager.get != null && !InputManager.get.ControllerActive)
        {
            return;
        }

        OnCancelAction(() => base.OnCancel(context));
    }

    /// <summary>
    /// An open popup takes priority: it is closed and focus restored. Otherwise baseCancel runs.
    /// Inside a section, the screen returns to the top level: tattoo clothes restored, an unowned
    /// store preview reverted, panels reset, the section button focused. At the top level, with
    /// enableCancel, a discard prompt is shown before leaving, or the screen leaves directly when
    /// no popup can be shown.
    /// </summary>
    private void OnCancelAction(Action baseCancel)
    {
        shortcuts.HideShortcut(InputManager.inputs.UI.AlternateButton2);

        if (UIManager.get != null && UIManager.get.popups != null && UIManager.get.popups.IsAnyPopupActive())
        {
            UIManager.get.popups.HideAllPopups();
            EnableFocusAgain();
            return;
        }

        baseCancel?.Invoke();

        if (secondaryPanel.activeSelf || skinToggleGroup.gameObject.activeSelf)
        {
            if (currentSelectedSection.Type == InventoryItemType.TattooHead ||
                currentSelectedSection.Type == InventoryItemType.TattooLegs ||
                currentSelectedSection.Type == InventoryItemType.TattooTorso)
            {
                ResetPlayerAfterTatto();
            }

            if (storeMode)
            {
                Dictionary<InventoryItemType, BodyPart> currentClothes =
                    currentCustomization[DataManager.get.youtuber.sex];
                Inventory currentItemInInventory = currentDressingInventory.Find(x =>
                    x.id_item == currentClothes[currentSelectedSection.Type].ID.ToString());
                // Reverts only when the item now worn in this section has no dressing inventory
                // entry, meaning it was previewed but not bought, and a previous part was
                // recorded.
                if (currentItemInInventory == null && previousCloth != null)
                {
                    characterRawImage.customizer.LoadBodyPart(previousCloth.ID, previousCloth.Variant);
                }
            }

            mainPanel.SetActive(true);

            skinToggleGroup.gameObject.SetActive(false);
            secondaryPanel.SetActive(false);
            variationButton_container.gameObject.SetActive(false);
            colorsPanel.SetActive(false);

            SetFirstSelected(currentSelectedSection.Button.gameObject, true);

            RefreshNewClothIcon();

            shortcuts.ShowShortcut(GetConfirmEditInput(), "_ui_shortcuts_confirm_edit", ConfirmPopup);

            if (loadDefaultCustomization)
            {
                shortcuts.HideShortcut(InputManager.inputs.UI.Cancel);
            }
        }
        else
        {
            if (enableCancel)
            {
                if (UIManager.get != null && UIManager.get.popups != null)
                {
                    CanvasGroup thisCanvas;
                    if (TryGetComponent(out thisCanvas))
                    {
                        thisCanvas.interactable = false;
                    }

                    selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                    UIAlertPopup alertPopup =
                        UIManager.get.popups.ShowPopup(PopupType.UIConfirm) as UIAlertPopup;
                    if (alertPopup != null)
                    {
                        string confirmString = LocaleManager.getLiteral("_ui_popup_discard_changes");
                        string yesString = LocaleManager.getLiteral("_ui_popup_exit_confirm");
                        string noString = LocaleManager.getLiteral("_ui_popup_exit_cancel");

                        alertPopup.Init(PopupType.UIConfirm, confirmString, yesString, noString,
                            () =>
                            {
                                GameStateManager.get.ChangeGameState(GetDestinationState());
                            },
                            EnableFocusAgain);
                    }
                    else
                    {
                        GameStateManager.get.ChangeGameState(GetDestinationState());
                    }
                }
                else
                {
                    GameStateManager.get.ChangeGameState(GetDestinationState());
                }
            }
        }
    }

    /// <summary>
    /// Returns -1 when nothing of that type is worn, which is also the variant given to the base
    /// (no variant) toggle.
    /// </summary>
    private int GetCurrentVariant(Item item, ESex sex)
    {
        return currentCustomization[sex].ContainsKey(item.itemType)
            ? currentCustomization[sex][item.itemType].Variant
            : -1;
    }

    /// <summary>
    /// Rebuilds the variant toggles when the item has an ItemCustomizer: one base toggle with
    /// variant -1, then one per ItemVariants entry. Example: three variants give four toggles, for
    /// -1, 0, 1 and 2. Turning the matching toggle on calls ItemToggleValueChanged, which returns
    /// early because that variant is already worn. If no toggle matches, the base toggle is chosen.
    /// </summary>
    private void ShowSelectedItemVariants()
    {
        ItemCustomizer st = lastSelectedItem != null ? lastSelectedItem.GetComponent<ItemCustomizer>() : null;
        if (st != null)
        {
            ItemAutoCustomizer customizer = st as ItemAutoCustomizer;
            if (customizer != null)
                customizer.LoadingAutoCustomizer();
            variationButton_container.gameObject.SetActive(true);
            colorsPanel.SetActive(true);
            Extensions.RemoveAllChildren(variationButton_container);
            List<UICharCreationVariantColorToggle> variantButtons = new List<UICharCreationVariantColorToggle>();

            ToggleGroup toggleGroup = variationButton_container.GetComponent<ToggleGroup>();

            UICharCreationVariantColorToggle newVariantColorToggle = Instantiate(itemButtonVariation_prefab, variationButton_container);
            newVariantColorToggle.Init(lastSelectedItem, null, -1);
            newVariantColorToggle.m_Toggle.group = toggleGroup;

            newVariantColorToggle.m_Toggle.onValueChanged
                .AddListener(delegate(bool isOn)
                {
                    if (isOn)
                    {
                        ItemToggleValueChanged(lastSelectedItem, -1, false);
                    }
                });

            variantButtons.Add(newVariantColorToggle);

            for (int i = 0; i < st.ItemVariants.Length; i++)
            {
                // A for-loop variable is shared by all iterations, so each listener needs its own
                // copy of the index.
                int current_i = i;
                UICharCreationVariantColorToggle variantColorToggle =
                    Instantiate(itemButtonVariation_prefab, variationButton_container);
                variantColorToggle.Init(lastSelectedItem, st, current_i);
                variantColorToggle.m_Toggle.group = toggleGroup;

                variantColorToggle.m_Toggle.onValueChanged
                    .AddListener(delegate(bool isOn)
                    {
                        if (isOn)
                        {
                            ItemToggleValueChanged(lastSelectedItem, current_i, false);
                            if (colorsPanelScroll != null && colorsPanelScroll.enabled)
                            {
                                // After a variant click, scrolls to the toggle whose variant
                                // equals the one now stored in the map.
                                int buttonIndex = variantButtons.FindIndex(x =>
                                    x.variant == currentCustomization[currentSex][lastSelectedItem.itemType].Variant);
                                colorsPanelScroll.SetElementtoFocus(buttonIndex);
                            }
                        }
                    });

                variantButtons.Add(variantColorToggle);
            }

            if (currentCustomization[currentSex].ContainsKey(lastSelectedItem.itemType))
            {
                int lastVariant = currentCustomization[currentSex][lastSelectedItem.itemType].Variant;

                newVariantColorToggle = variantButtons.Find(ibut => ibut.variant == lastVariant);
                if (newVariantColorToggle != null)
                {
                    newVariantColorToggle.m_Toggle.isOn = true;
                }
                else
                {
                    variantButtons[0].m_Toggle.isOn = true;
                }
            }
        }
        else
        {
            variationButton_container.gameObject.SetActive(false);
            colorsPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Collects database entries for the owned items of the section's type. Outside store mode only
    /// those are shown; in store mode every database item of the type is shown, and the owned list
    /// only marks ownership.
    /// </summary>
    private void LoadClothesInv(ToggleGroup toggleGroup)
    {
        if (ownedClothes == null)
        {
            ownedClothes = DataManager.get.inventory.GetInventory(InventorySpace.CurrentDressing);
        }

        List<ItemData> items = new List<ItemData>();
        for (int i = 0; i < ownedClothes.Count; i++)
        {
            if (ownedClothes[i].type == currentSelectedSection.Type)
            {
                items.Add(DataManager.get.db.ItemData.GetByID(ownedClothes[i].id_item));
            }
        }

        AssetsManager.get.GetAllAssetsWithKey(currentSelectedSection.AssetsKey,
            list =>
            {
                if (!storeMode)
                {
                    StartCoroutine(
                        Loading(list, toggleGroup, items));
                }
                else
                {
                    StartCoroutine(
                        Loading(list, toggleGroup, DataManager.get.db.ItemData.FillByType(currentSelectedSection.Type), items));
                }
            });
    }

    /// <summary>
    /// Shows every database item of the section's type once the asset paths for the section key are
    /// listed.
    /// </summary>
    private void LoadClothesAssets(ToggleGroup toggleGroup)
    {
        AssetsManager.get.GetAllAssetsWithKey(currentSelectedSection.AssetsKey,
            list =>
            {
                StartCoroutine(
                    Loading(list, toggleGroup, DataManager.get.db.ItemData.FillByType(currentSelectedSection.Type)));
            });
    }

    /// <summary>
    /// Looks up the item's dressing inventory entry, initializes the toggle with the item's
    /// currently worn variant, and adds a listener that calls ItemToggleValueChanged with
    /// canSelectActive true when the toggle turns on.
    /// </summary>
    private void InitToggleItem(Item item, UICharCreationItemToggle toggle, ESex sex, bool isItemOwned)
    {
        Inventory itemInv = null;
        for (int j = 0; j < currentDressingInventory.Count; j++)
        {
            if (item.id.ToString() == currentDressingInventory[j].id_item)
            {
                itemInv = currentDressingInventory[j];
                break;
            }
        }

        bool tattosUnlocked = AreTattoosUnlocked();
        if (!storeMode)
        {
            toggle.Init(item, itemInv, SelectToggle, null, GetCurrentVariant(item, sex), storeMode);
        }
        else
        {
            if (item.itemType == InventoryItemType.TattooHead)
            {
                toggle.Init(item, itemInv, SelectToggle, null, GetCurrentVariant(item, sex), storeMode, !tattosUnlocked, storeMode);
            }
            else
            {
                toggle.Init(item, itemInv, SelectToggle, null, GetCurrentVariant(item, sex), storeMode, false ,storeMode);
            }
        }

        toggle.m_Toggle.onValueChanged.AddListener(delegate(bool isOn)
        {
            if (isOn)
            {
                ItemToggleValueChanged(toggle.item, toggle.variant, true, true);
            }
        });
    }

    // This code populates the UI buttons so that the user can choose between the different items shown to change their appearance
    private IEnumerator Loading(List<string> list, ToggleGroup toggleGroup, List<ItemData> fullInventory,
        List<ItemData> fullItems = null)
    {
        CharCreationButtonData itemType = currentSelectedSection;
        ESex sex = currentSex;

        ItemID currentSelectedItemID = null;
        if (currentCustomization[sex].ContainsKey(itemType.Type))
        {
            currentSelectedItemID = currentCustomization[sex][itemType.Type].ID;
        }

        //Aqui eliminamos los que son de distinto sexo, raros, etc..
        if (currentSelectedSection.Type != InventoryItemType.Skin)
        {
            // The skin section is not filtered. Other items are dropped if deprecated, if they are
            // of the wrong sex for a sex-specific section, or if they are not available in the
            // store at the current game time in store mode.
            fullInventory = fullInventory.FindAll(item =>
            {
                if (item.unlock == UnlockType.Deprecated)
                {
                    return false;
                }

                if (loadDefaultClothes && !loadAllClothes)
                {
                    if (item.unlock == UnlockType.Mission || item.unlock == UnlockType.NotForSale)
                    {
                        return false;
                    }
                }

                // item.sex is read as ESex flags and must include the captured sex.
                if (!itemType.AllowBothSex && !((ESex) item.sex).HasFlag(sex))
                {
                    return false;
                }

                if (storeMode)
                {
                    if (!item.IsAvailableInStore(TimeManager.get.Time))
                    {
                        return false;
                    }
                }

                return true;
            });
        }

        //Eliminamos los duplicados de items para que no salgan repetidos
        List<ItemData> itemToDelete = new List<ItemData>();
        // Despite its name, itemToDelete collects the first occurrence of each ItemID, in order.
        // Example: [A, B, A] becomes [A, B].
        List<ItemID> itemDone = new List<ItemID>();
        for (int i = 0; i < fullInventory.Count; i++)
        {
            if (!itemDone.Contains( fullInventory[i].ItemID))
            {
                itemDone.Add(fullInventory[i].ItemID);
                itemToDelete.Add(fullInventory[i]);
            }
        }

        fullInventory.Clear();
        for (int i = 0; i < itemToDelete.Count; i++)
        {
            fullInventory.Add(itemToDelete[i]);
        }
        itemToDelete.Clear();
        
        // Sorts ascending by sorting_order, with ties broken by ascending price. Example: (0,
        // 100), (0, 50), (-1, 200) becomes (-1, 200), (0, 50), (0, 100).
        fullInventory.Sort((item1, item2) =>
        {
            if (item1.sorting_order == item2.sorting_order)
                return item1.price.CompareTo(item2.price);
            return item1.sorting_order.CompareTo(item2.sorting_order);
        });

        // Creates every placeholder before any asset loads, so the layout reaches its final size
        // at once. Each placeholder is filled by index through togglesAdded.
        fullInventory.ForEach(item => CreateOption(toggleGroup));

        int togglesAdded = 0;

        List<ItemID> addedItem = new List<ItemID>();
        for (int i = 0; i < fullInventory.Count; i++)
        {
            // Negative-order items are loaded first. Each is removed from fullInventory so the
            // final loop does not load it again, and the i-- keeps the index on the element that
            // moved into its place.
            if (fullInventory[i].sorting_order < 0)
            {
                bool finished = false;
                Item item = null;
                // The asset path is the first listed path that contains the item's id string.
                AssetsManager.get.LoadGameAsset<GameObject>(list.Find(path => path.Contains(fullInventory[i].id)),
                    obj =>
                    {
                        if (obj != null)
                        {
                            item = obj.GetComponent<Item>();
                        }

                        finished = true;
                    }, null);

                yield return new WaitUntil(() => finished);

                if (item != null)
                {
                    addedItem.Add(item.id);
                    if (!storeMode)
                    {
                        InitToggleItem(item, instantiatedButtons[itemType.Type][togglesAdded], sex, true);
                    }
                    else
                    {
                        ItemData itemData = fullItems.Find(x => x.ItemID == item.id);
                        InitToggleItem(item, instantiatedButtons[itemType.Type][togglesAdded], sex, itemData != null);
                    }

                    togglesAdded++;
                }

                fullInventory.RemoveAt(i);
                i--;
            }
        }

        

        // Makes sure the worn item gets a toggle. If the filter removed it, an extra placeholder
        // is created; currentSelectedSection is swapped for a moment because CreateOption reads
        // it. Otherwise the item is removed from fullInventory to avoid a duplicate. Its toggle
        // fills the next slot, right after the negative-order items.
        if (currentSelectedItemID != null &&  !addedItem.Contains(currentSelectedItemID))
        {
            bool startLoadingOthersItems = false;
            DB.Inventory.LoadItemPrefab(currentSelectedItemID, (item) =>
            {
                if (!fullInventory.Exists(a => a.ItemID == currentSelectedItemID))
                {
                    CharCreationButtonData activeSection = currentSelectedSection;
                    currentSelectedSection = itemType;
                    CreateOption(toggleGroup);
                    currentSelectedSection = activeSection;
                }
                else
                {
                    for (int i = 0; i < fullInventory.Count; i++)
                    {
                        if (fullInventory[i].ItemID == currentSelectedItemID)
                        {
                            fullInventory.RemoveAt(i);
                            break;
                        }
                    }
                }

                if (!storeMode)
                {
                    InitToggleItem(item, instantiatedButtons[itemType.Type][togglesAdded], sex, true);
                }
                else
                {
                    ItemData itemData = fullItems.Find(a => true == (a.ItemID == item.id));
                    InitToggleItem(item, instantiatedButtons[itemType.Type][togglesAdded], sex, itemData != null);
                }

                togglesAdded++;

                startLoadingOthersItems = true;
            });

            yield return new WaitUntil(() => startLoadingOthersItems);
        }

        // Focus is set only if the player is still inside the same section with the same sex as
        // when loading began.
        if (!mainPanel.gameObject.activeInHierarchy && itemType.Type == currentSelectedSection.Type && currentSex == sex)
        {
            SetFirstSelectedSection();
        }

        for (int i = 0; i < fullInventory.Count; i++)
        {
            bool finished = false;
            Item item = null;
            AssetsManager.get.LoadGameAsset<GameObject>(list.Find(path => path.Contains(fullInventory[i].id)),
                obj =>
                {
                    if (obj != null)
                    {
                        item = obj.GetComponent<Item>();
                    }

                    finished = true;
                }, null);

            yield return new WaitUntil(() => finished);

            if (item != null)
            {
                if (!storeMode)
                {
                    InitToggleItem(item, instantiatedButtons[itemType.Type][togglesAdded], sex, true);
                }
                else
                {
                    ItemData itemData = fullItems.Find(x => x.ItemID == item.id);
                    InitToggleItem(item, instantiatedButtons[itemType.Type][togglesAdded], sex, itemData != null);
                }

                togglesAdded++;
            }
        }
    }

    /// <summary>
    /// Creates an empty, non-interactable toggle with its icon hidden, and adds it to the open
    /// section's cache. For skin, the first entry uses the male scene toggle and any later entry
    /// the female one; both are placed in the skin group. Both-sex sections also record the button
    /// so SetNewSex keeps it.
    /// </summary>
    private void CreateOption(ToggleGroup toggleGroup)
    {
        UICharCreationItemToggle itemButton = null;

        if (currentSelectedSection.Type == InventoryItemType.Skin)
        {
            itemButton = instantiatedButtons[currentSelectedSection.Type].Count == 0 ? itemButtonMale : itemButtonFemale;
            itemButton.m_Toggle.group = skinToggleGroup;
        }
        else
        {
            itemButton = Instantiate(itemButton_prefab, itemButton_container);
            itemButton.m_Toggle.group = toggleGroup;
        }

        itemButton.m_itemIcon.enabled = false;
        itemButton.m_Toggle.interactable = false;
        instantiatedButtons[currentSelectedSection.Type].Add(itemButton);

        if (currentSelectedSection.AllowBothSex)
        {
            instantiatedButtonsBothSex.Add(itemButton);
        }
    }

    /// <summary>
    /// Focuses and marks the toggle of the worn item without firing listeners, then shows its
    /// variants. Skin focuses the toggle for the current sex. Other sections reorder the buttons to
    /// match the cache, move the worn item's button to the front when its part is active or has no
    /// GameObj, and otherwise fall back to the first button.
    /// </summary>
    private void SetFirstSelectedSection()
    {
        if (currentSelectedSection != null && currentSelectedSection.Type == InventoryItemType.Skin)
        {
            if (currentSex == ESex.Male)
            {
                itemButtonMale.m_Toggle.SetIsOnWithoutNotify(true);
                SetFirstSelected(itemButtonMale.gameObject, true);
            }
            else
            {
                itemButtonFemale.m_Toggle.SetIsOnWithoutNotify(true);
                SetFirstSelected(itemButtonFemale.gameObject, true);
            }

            // For skin, the variants shown are those of the button whose item matches the worn
            // skin ID, not necessarily the focused sex toggle.
            ItemID currentSelectedItemID = currentCustomization[currentSex][currentSelectedSection.Type].ID;
            UICharCreationItemToggle itemButton =
                instantiatedButtons[currentSelectedSection.Type].Find(ibut =>
                    ibut.item != null && ibut.item.id == currentSelectedItemID);

            if (itemButton != null)
            {
                lastSelectedItem = itemButton.item;
                ShowSelectedItemVariants();
            }
        }
        else if (currentSelectedSection != null && instantiatedButtons != null &&
                 instantiatedButtons[currentSelectedSection.Type] != null && instantiatedButtons[currentSelectedSection.Type].Count > 0)
        {
            UpdateSortedButtons(instantiatedButtons[currentSelectedSection.Type]);

            if (currentCustomization[currentSex].ContainsKey(currentSelectedSection.Type))
            {
                BodyPart customization =
                    currentCustomization[currentSex][currentSelectedSection.Type];
                ItemID currentSelectedItemID = customization.ID;
                UICharCreationItemToggle itemButton =
                    instantiatedButtons[currentSelectedSection.Type].Find(ibut =>
                        ibut.item != null && ibut.item.id == currentSelectedItemID);

                if (itemButton != null &&
                    (customization.GameObj == null || customization.GameObj.activeSelf == true))
                {
                    // The worn item goes to index 0, or to index 1 when the current first child
                    // holds an item with a negative SortingOrder, so that pinned item stays first.
                    Transform a = itemButton.transform.parent.GetChild(0);
                    UICharCreationItemToggle c;
                    if (a != null && a != itemButton.transform &&
                        a.TryGetComponent<UICharCreationItemToggle>(out c))
                    {
                        itemButton.transform
                            .SetSiblingIndex(c.item.SortingOrder < 0 ? 1 : 0);
                    }

                    SetFirstSelected(itemButton.gameObject, true);
                    itemButton.m_Toggle.SetIsOnWithoutNotify(true);
                    lastSelectedItem = itemButton.item;
                    ShowSelectedItemVariants();
                }
                else
                {
                    lastSelectedItem = instantiatedButtons[currentSelectedSection.Type][0].item;
                    SetFirstSelected(instantiatedButtons[currentSelectedSection.Type][0].gameObject, true);
                    ShowSelectedItemVariants();

                    if (itemButton)
                    {
                        itemButton.m_Toggle.gameObject.SetActive(false);
                        itemButton.m_Toggle.SetIsOnWithoutNotify(false);
                        itemButton.m_Toggle.gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                // When nothing of this type is worn, the first button in the cache gets focus and
                // its variants are shown.
                lastSelectedItem = instantiatedButtons[currentSelectedSection.Type][0].item;
                SetFirstSelected(instantiatedButtons[currentSelectedSection.Type][0].gameObject, true);
                ShowSelectedItemVariants();
            }
        }
    }

    /// <summary>
    /// The database variable unlock_customization_tattoo defaults to 0; while it is zero, only the
    /// TattooHead section button is hidden.
    /// </summary>
    private void CheckTattoosUnlocked()
    {
        if (DataManager.get.db.Variable.GetVariable("unlock_customization_tattoo", 0) == 0)
        {
            for (int i = 0; i < charCreationButtons.Length; i++)
            {
                CharCreationButtonData cb = charCreationButtons[i];
                if (cb != null && cb.Button != null && cb.Type == InventoryItemType.TattooHead)
                {
                    cb.Button.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// True when unlock_customization_tattoo is non-zero. Store-mode toggles use it to lock
    /// TattooHead items.
    /// </summary>
    private bool AreTattoosUnlocked()
    {
        return DataManager.get.db.Variable.GetVariable("unlock_customization_tattoo", 0) != 0;
    }

    /// <summary>
    /// Gives each button the sibling index of its position in the list. Example: [X, Y, Z] places X
    /// at 0, Y at 1 and Z at 2 under their parent.
    /// </summary>
    private static void UpdateSortedButtons(List<UICharCreationItemToggle> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].GetComponent<RectTransform>().SetSiblingIndex(i);
        }
    }

    /// <summary>
    /// TapClick is returned for keyboard and mouse; AlternateButton1 when a controller is active,
    /// and also when InputManager.get is null.
    /// </summary>
    private InputAction GetConfirmEditInput()
    {
        if (InputManager.get != null && !InputManager.get.ControllerActive)
        {
            return InputManager.inputs.UI.TapClick;
        }

        return InputManager.inputs.UI.AlternateButton1;
    }

    /// <summary>
    /// For each section, the new-cloth icon is shown when any current-dressing entry of that
    /// section's type has isNewCloth set. The flag is reset for every section, so an earlier
    /// section's result never carries over to the next one.
    /// </summary>
    private void RefreshNewClothIcon()
    {
        bool newclothitem = false;

        for (int i = 0; i < charCreationButtons.Length; i++)
        {
            List<Inventory> itemsOfType = currentDressingInventory.FindAll(x => x.type == charCreationButtons[i].Type);
            newclothitem = false;
            for (int j = 0; j < itemsOfType.Count; j++)
            {
                if (itemsOfType[j].isNewCloth)
                {
                    newclothitem = true;
                    break;
                }
            }

            charCreationButtons[i].newClothIcon.SetActive(newclothitem);
            itemsOfType.Clear();
        }
    }

}
