/*
 * Drives one mod slot button: it shows the item's icon with locked and owned overlays and reports
 * hover or selection through the enter and exit callbacks. In store mode it turns a click into a
 * purchase request or an already-owned notice on the parent section. Init stores the data and
 * callbacks, applies the status at once, then loads the item prefab asynchronously. When the
 * prefab arrives, the icon is replaced and the status is applied again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MelroTia.UI
{
    [RequireComponent(typeof(Button))]
    public class UIDronModBox : MonoBehaviour, IPointerEnterHandler, ISelectHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler, IDeselectHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private GameObject _lockedGO;
        [SerializeField] private GameObject _ownedGO;
        [SerializeField] private Image _disabledIcon;

        public DB.ItemData Data { get; private set; }
        public System.Action<DB.ItemData> OnSelectItem { get; private set; }
        public System.Action<DB.ItemData> OnExitItem { get; private set; }
        /// <summary>
        /// Kept as functions and called at each check, so a click is judged by the state at the
        /// moment of the click.
        /// </summary>
        public System.Func<bool> IsLocked { get; private set; }
        public System.Func<bool> IsOwned { get; private set; }
        public Item LoadedAsset { get; private set; }
        public bool IsLockedByMission { get; private set; }

        /// <summary>
        /// Whether the last UpdateStatus showed the locked overlay; entering hides the overlay, and
        /// exit or deselect restores this value.
        /// </summary>
        private bool lockedVisible;
        private bool storeMode;
        private UIDronSectionMod parent;


        public void Init(UIDronSectionMod _parent, DB.ItemData data, System.Func<bool> locked, System.Func<bool> owned, System.Action<DB.ItemData> onSelect, System.Action<DB.ItemData> onExit, bool storemode = false, System.Action onLoad = null)
        {
            Data = data;
            OnSelectItem = onSelect;
            OnExitItem = onExit;
            parent = _parent;
            storeMode = storemode;

            UpdateStatus(locked, owned);

            LoadBox(onLoad);
        }

        #region Enter methods
        public void OnSelect(BaseEventData eventData)
        {
            OnEnterButton();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            OnEnterButton();
        }

        #endregion

        /// <summary>
        /// Acts only in store mode on an unlocked item: it buys the item if not owned and otherwise
        /// reports that it is already bought.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!IsLocked() && storeMode)
            {
                if (!IsOwned())
                {
                    parent.OnBuyItem();
                }
                else
                {
                    parent.AlreadyModBoughtErrorMessageNotification();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        #region Exit methods

        public void OnPointerExit(PointerEventData eventData)
        {
            _lockedGO.SetActive(lockedVisible);
            OnExitItem?.Invoke(Data);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _lockedGO.SetActive(lockedVisible);
            OnExitItem?.Invoke(Data);
        }
        #endregion

        private void OnEnterButton()
        {
            _lockedGO.SetActive(false);
            OnSelectItem?.Invoke(Data);
        }

        private void LoadBox(System.Action onComplete)
        {
            // Skips the reload when the loaded item's id text already matches Data.id, but still
            // reports completion.
            if (LoadedAsset != null && LoadedAsset.id.ToString().CompareTo(Data.id) == 0)
            {
                onComplete?.Invoke();
                return;
            }
            LoadedAsset = null;
            DB.Inventory.LoadItemPrefab(new ItemID(Data.id), (loadedItem) => {
                LoadedAsset = loadedItem;

                if (LoadedAsset == null)
                {
                    Debug.LogError($"Item \"{Data.id ?? "null"}\" cannot be loaded");
                }
                else
                {
                    // Only in store mode for mission-unlocked items: a missing checker counts as
                    // locked, and otherwise the item is locked while it is not available.
                    if (storeMode && loadedItem.UnlockType == UnlockType.Mission)
                    {
                        var item = LoadedAsset.GetComponent<ItemMissionChecker>();
                        if (item != null)
                        {
                            IsLockedByMission = !item.IsAvailable();
                        }
                        else
                        {
                            IsLockedByMission = true;
                        }
                    }
                    _icon.sprite = LoadedAsset.icon;
                    UpdateStatus(IsLocked, IsOwned);
                }
                // Called even when loading failed, so the caller is never left waiting.
                onComplete?.Invoke();
            });
        }

        private void UpdateStatus(System.Func<bool> locked, System.Func<bool> owned)
        {
            IsLocked = locked;
            IsOwned = owned;

            // The disabled sprite is looked up by the current icon's name, so running this again
            // after the icon loads picks the matching one. The locked overlay shows when the item
            // is locked or not owned.
            _disabledIcon.sprite = parent.GetDisabledModSprite(_icon.sprite.name);
            _lockedGO.SetActive(IsLocked() || !IsOwned());
            _ownedGO.SetActive(IsOwned());
            lockedVisible = _lockedGO.activeSelf;
        }
    }
}
