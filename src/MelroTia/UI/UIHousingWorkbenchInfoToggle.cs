/*
 * Shows one furniture item as a toggle in the housing workbench list and buys or equips it. Init
 * stores the item, its data and the caller's callbacks, shows the locked, price and owned state,
 * and connects the toggle's value change to OnClick. With a controller active, turning the toggle
 * on goes through ActuallyPurchase, which buys or swaps the item and then rebuilds it in the scene
 * through UpdateFurniture. With the mouse, pointer events only raise the focus and click
 * callbacks. The static prevToggle is shared by all instances and records the one selected entry,
 * so selecting one entry deselects the last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DB;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using MelroTia.Manager;


namespace MelroTia.UI
{
    public class UIHousingWorkbenchInfoToggle : MonoBehaviour, ISelectHandler, IDeselectHandler, IComparable<UIHousingWorkbenchInfoToggle>, IEqualityComparer<UIHousingWorkbenchInfoToggle>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] Toggle m_toggle;
        [SerializeField] public Image m_image;
        [SerializeField] GameObject m_usingObject;
        [SerializeField] GameObject m_lockedObject;
        [SerializeField] TextMeshProUGUI _textName;
        [SerializeField] TextMeshProUGUI _textSpecialName;
        [SerializeField] TextMeshProUGUI _textPrice;
        [SerializeField] GameObject _goPrice;
        [SerializeField] Image _moneyIcon;
        [SerializeField] Color32 normalColor;
        [SerializeField] Color32 redColor;

        event Action<InventoryItemType, Sprite> m_onSelectedItem;
        event Action<Item> onFocus;
        event Action<Item> onFocusOut;
        event Action<Item> onClickKeyboard;
        event Action<UIHousingWorkbenchInfoToggle> onFocusSroll;


        Item itemPref;
        DB.ItemData itemData;
        int parent_id;
        bool _itemOwned;
        bool _canSwapItemsOwned = true;
		public bool HasEntered { get; set; } = false;

		public Item ThisItem { get { return itemPref; } }
        public DB.ItemData ThisItemData { get { return itemData; } }
        public Sprite Icon { get { return m_image.sprite; } }
        /// <summary>
        /// True while the "using" marker is shown, which Select keeps in step with the toggle
        /// state.
        /// </summary>
        public bool isSelected

        {
            get { return m_usingObject.gameObject.activeSelf; }
        }

        public event Action<int> OnConfirmSkinVariant;
        public int skinVariant = -1;

        public void CleanConfirmSkinVariant()
        {
            OnConfirmSkinVariant = null;
        }

        public bool IsLocked { get { return m_lockedObject.activeSelf; } }


		/// <summary>
		/// Variant indices outside the item's range are stored as -1; with 3 variants, 0 to 2 are
		/// kept and 3 becomes -1.
		/// </summary>
		public void OnSelectedSkinVariant(int skinVariant)
		{
			if (itemPref.HasCustomVariants)
			{
				int variantCount = itemPref.Customizer.ItemVariants.Length;

				if (skinVariant >= 0 && skinVariant < variantCount)
				{
					this.skinVariant = skinVariant;
				}
				else
				{
					this.skinVariant = -1;
				}

				// In mouse mode the variant is applied at once. In controller mode only the field
				// is set, and it is applied when ActuallyPurchase runs.
				if (InputManager.get && !InputManager.get.ControllerActive)
				{
                    // The local variable hides the itemData field. A record is found only if the
                    // item is already in the inventory.
                    DB.Inventory itemData = DataManager.get.db.Inventory.GetById_Item(itemPref.id.ToString());
                    if (itemData != null)
					{
						// Passing false rebuilds the scene object only if this item is the
						// equipped part of its type. It uses the skinVariant field, so it does not
						// depend on the record being updated first.
						UpdateFurniture(false);
                        itemData.skin_variant = this.skinVariant;
					}

					OnConfirmSkinVariant?.Invoke(this.skinVariant);
				}
			}
		}



		/// <summary>
		/// SetIsOnWithoutNotify keeps onValueChanged silent, so selecting from code never reaches
		/// OnClick or starts a purchase.
		/// </summary>
		public void Select(bool selected)
        {
            m_toggle.SetIsOnWithoutNotify(selected);

            m_usingObject.gameObject.SetActive(selected);

            // Any call, even Select(false), on an entry other than the recorded one also deselects
            // the recorded one. prevToggle is cleared first, so after a deselect no entry is
            // recorded.
            if (prevToggle != null && prevToggle != this)
            {
                UIHousingWorkbenchInfoToggle previousToggle = prevToggle;
                prevToggle = null;
                previousToggle.Select(false);
            }
            if (selected)
            {
                prevToggle = this;
            }
        }

        /// <summary>
        /// Static, so one value is shared by every list of these toggles.
        /// </summary>
        static UIHousingWorkbenchInfoToggle prevToggle = null;

        public void Init(
            ToggleGroup owner,
            Item itemPref,
            DB.ItemData data,
            WorkbenchPartParams workbenchParams,
            bool selected,
            bool locked,
            bool owned,
            bool canBeFocused,
            bool canSwapItemsOwned,
            int pid,
            Action<InventoryItemType, Sprite> onSelectedItem,
            Action<Item> onFocus = null,
            Action<Item> onFocusOut = null,
            Action<Item> onClickKeyboard = null,
            Action<UIHousingWorkbenchInfoToggle> onFocusSroll = null
        )
        {

            this.onFocus = onFocus;
            this.onFocusOut = onFocusOut;
            m_onSelectedItem = onSelectedItem;

            m_toggle.group = owner;

            this.onClickKeyboard = onClickKeyboard;

            this.onFocusSroll = onFocusSroll;


            // Select is called only when the entry is selected, because Select(false) would also
            // clear whatever entry is already recorded.
            if (selected)
            {
                Select(selected);
            }

            m_lockedObject.gameObject.SetActive(locked);

            // Locked entries are removed from controller navigation but stay visible.
            m_toggle.navigation = new Navigation()
            {
                mode = locked ? Navigation.Mode.None : Navigation.Mode.Automatic
            };

            // A false value disables the toggle, but a true value does not re-enable one already
            // disabled.
            if (!canBeFocused)
                m_toggle.interactable = false;

            this.itemPref = itemPref;
            this.itemData = data;
            _itemOwned = owned;
            _canSwapItemsOwned = canSwapItemsOwned;
            m_image.sprite = IconsManager.get.GetWorkbenchIcon(this.itemPref.furnitureType, this.itemPref.itemType);

            _textName.text = LocaleManager.StripTags(this.itemPref.id?.Locale ?? "");

            _textSpecialName.gameObject.SetActive(false);
            _textSpecialName.text = String.Empty;

            // Reads the itemData field set above, so data must not be null.
            _textPrice.text = LocaleManager.formatMoney(itemData.price, 0);

            _goPrice.SetActive(!_itemOwned);
            this.parent_id = pid;


            m_toggle.onValueChanged.AddListener(OnClick);
            CheckCanBuyIt();
        }

        private void OnEnable()
        {
            HasEntered = false;
        }

        /// <summary>
        /// Only turning the toggle on counts. In mouse mode it returns here, so clicking with the
        /// mouse never buys anything.
        /// </summary>
        private void OnClick(bool isOn)
        {
            if (isOn)
            {
                if (InputManager.get && !InputManager.get.ControllerActive)
                    return;

                OnToggleClicked();
            }
        }

        /// <summary>
        /// Colours the price red when money is below the price, so 499 against 500 is red and 500
        /// is normal. Owned items are left as they are.
        /// </summary>
        public void CheckCanBuyIt()
        {
            if (itemData != null && !_itemOwned)
            {
                if (DataManager.get.money.GetMoney() < itemData.price)
                {
                    _textPrice.color = redColor;
                    _moneyIcon.color = redColor;
                }
                else
                {
                    _textPrice.color = normalColor;
                    _moneyIcon.color = normalColor;
                }
            }
        }

        private void OnToggleClicked()
        {
            if (InputManager.get && !InputManager.get.ControllerActive)
            {
                Debug.Log("UNFOCUS: " + this.itemPref.gameObject.name);
                m_onSelectedItem?.Invoke(itemData.type, m_image.sprite);
                return;
            }

            ActuallyPurchase();
        }

        public void UpdateFurnitureInfo()
        {
            UpdateFurniture(true);
        }

        /// <summary>
        /// An owned item is re-equipped only when swapping is allowed. An unowned item is bought
        /// for parent_id, and on success it is marked owned and its price is hidden.
        /// </summary>
        public bool ActuallyPurchase()
        {
            bool done = false;
            if (_itemOwned)
            {
                if (_canSwapItemsOwned)
                {
                    DataManager.get.inventory.SwithEquipWorkbench(this.itemPref);
                    done = true;
                }
            }
            else
            {
                if (DataManager.get.inventory.PurchaseWorkbenchFurniture(this.itemPref, this.parent_id))
                {
                    _itemOwned = true;
                    _goPrice.SetActive(!_itemOwned);
                    done = true;
                }
            }
            // On success the scene object is rebuilt, the chosen variant is saved to the inventory
            // record and listeners are told about it. On failure the selection goes back to the
            // entry selected before.
            if (done)
            {
                UpdateFurniture(true);
                DB.Inventory itemData = DataManager.get.db.Inventory.GetById_Item(itemPref.id.ToString());
                if (itemData != null)
                {
                    itemData.skin_variant = skinVariant;
                }
                OnConfirmSkinVariant?.Invoke(skinVariant);
                Select(true);
            }
            else if (prevToggle != null)
            {
                prevToggle.Select(true);
            }
            return done;
        }

        private void UpdateFurniture(bool forceChange)
        {
            // Passing true always rebuilds. Passing false rebuilds only when the id of the current
            // workbench part of this item type matches this item's id as a string.
            if (forceChange || HouseEditor.Instance.GetCurrentWorkbenchPart(this.itemPref.itemType).id.ToString().CompareTo(this.itemPref.id.ToString()) == 0)
            {

                // The old furniture of this type is removed first, and the result of the removal
                // is handed on to build the new one.
                var deleted = SceneManager.get.houseEditor.DeleteWorkbeckFurniture(this.itemData.type, true);

                SceneManager.get.houseEditor.InstantiateWorkbenchElem(this.itemPref, deleted, skinVariant);

                // In controller mode the selection callback is raised here, with the item's type
                // and icon.
                if (InputManager.get && InputManager.get.ControllerActive)
                {
                    m_onSelectedItem?.Invoke(itemData.type, m_image.sprite);
                }
            }
        }

        /// <summary>
        /// Focus from the event system raises onFocus in any input mode, while pointer enter does
        /// so only in mouse mode.
        /// </summary>
        void ISelectHandler.OnSelect(BaseEventData eventData)
        {
            onFocus?.Invoke(this.itemPref);
        }

        public void UpdateLockedState(bool locked)
        {
            m_lockedObject.gameObject.SetActive(locked);

            m_toggle.navigation = new Navigation()
            {
                mode = locked ? Navigation.Mode.None : Navigation.Mode.Automatic
            };
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {

        }

        public void SetInteractable(bool interactable)
        {
            m_toggle.interactable = interactable;
        }

        public bool IsInteractable()
        {
            return m_toggle.interactable;
        }

        /// <summary>
        /// Sorts by the item's SortingOrder, and a null entry sorts first.
        /// </summary>
        public int CompareTo(UIHousingWorkbenchInfoToggle other)
        {
            if (other == null) return 1;

            return this.itemPref.SortingOrder.CompareTo(other.itemPref.SortingOrder);
        }

        /// <summary>
        /// Two entries with the same SortingOrder count as equal, which matches GetHashCode below.
        /// </summary>
        public bool Equals(UIHousingWorkbenchInfoToggle x, UIHousingWorkbenchInfoToggle y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (ReferenceEquals(x, null) || ReferenceEquals(y, null)) return false;

            return x.itemPref.SortingOrder == y.itemPref.SortingOrder;

        }

        public int GetHashCode(UIHousingWorkbenchInfoToggle obj)
        {
            return obj.itemPref.SortingOrder.GetHashCode();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            HasEntered = true;
            if (InputManager.get && !InputManager.get.ControllerActive)
            {
                onFocus?.Invoke(this.itemPref);
                onFocusSroll?.Invoke(this);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (InputManager.get && !InputManager.get.ControllerActive)
            {
                onFocusOut?.Invoke(this.itemPref);
            }
            HasEntered = false;

        }

        /// <summary>
        /// Only in mouse mode, and it passes the item to the onClickKeyboard callback.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (InputManager.get && !InputManager.get.ControllerActive)
            {
                onClickKeyboard?.Invoke(this.itemPref);
            }
        }
    }
}
