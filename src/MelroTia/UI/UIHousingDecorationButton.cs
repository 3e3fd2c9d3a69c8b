/*
 * Drives one entry in the housing decoration list. Init fills in the icon, the localized name and
 * the discounted price, and decides whether the entry is free. The item prefab is loaded the first
 * time OnClick or OnSelect needs it and is then kept in furniture, so later presses reuse it.
 * Results go back to the owner only through the callbacks given to Init: onClick for presses,
 * onSelect for focus changes and onDeselect when focus leaves. Init must run before any handler,
 * because the handlers read data and those callbacks; calling Init again clears the kept prefab.
 */
using System;
using System.Collections.Generic;
using DB;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.UI;


namespace MelroTia.UI
{
    public class UIHousingDecorationButton : MonoBehaviour
    {
        [SerializeField]
        private Image       _itemIcon;
        [SerializeField]
        private Image       _moneyIcon;
        [SerializeField]
        private TextMeshProUGUI _textPrice;
        [SerializeField]
        private TextMeshProUGUI _textName;
        [SerializeField]
        private GameObject      m_lockedobject;
        [SerializeField]
        private GameObject      pricePanel;
        [SerializeField]
        private Color32         normalColor;
        [SerializeField]
        private Color32         redColor;

        [Header("Tooltip")]
        [SerializeField]
        private UICommonItemTooltip m_tooltipInfo = null;
        [SerializeField]
        private UIButtonBase        UIButtonBase  = null;
        [HideInInspector]
        public ItemData             data;
        [HideInInspector]
        public global::Item         furniture;
        
        public bool IsInStorage { get; private set; }
        public bool IsLocked { get; private set; } = false;
        /// <summary>
        /// Arguments are the loaded item (null when loading failed), the free flag and two more
        /// flags; the first of these is true only when OnSelect has just finished loading the
        /// prefab, and the last is false at every call in this class.
        /// </summary>
        private Action<global::Item, bool, bool, bool>          onSelect;
        private Action<UIHousingDecorationButton, global::Item, bool, bool>   onClick;
        private Action                                          onDeselect;
        /// <summary>
        /// Only SetFreeMode sets this and Init does not clear it, so it is passed unchanged to
        /// every later onClick and onSelect call.
        /// </summary>
        private bool                                            isFree = false;
        private UIHousingDecoration                             _uIHousingDecoration;

        public void Init(ItemData furnitureData, Action<UIHousingDecorationButton, global::Item, bool, bool> onClick, Action<global::Item, bool, bool, bool> onSelect,
            Action onDeselect, UnityAction buyItem, bool isInStorage, UIHousingDecoration uIHousingDecoration)
        {
            this.onClick = onClick;
            this.onSelect = onSelect;
            this.onDeselect = onDeselect;

            this.IsInStorage = isInStorage;

            this.data = furnitureData;
            _uIHousingDecoration = uIHousingDecoration;

            // Workbench icons are chosen by sub_type as well as type, so different workbenches can
            // get different icons; every other type gets one icon per type.
            _itemIcon.sprite = furnitureData.type != InventoryItemType.Workbench ? ManagerSingleton<IconsManager>.get.GetInventoryItemTypeIcon(furnitureData.type)
                : ManagerSingleton<IconsManager>.get.GetWorkbenchIcon(furnitureData.sub_type, furnitureData.type);

            m_lockedobject.gameObject.SetActive(false);

            _textName.text = new ItemID(data.id).Locale;

            // The buy action is wired only when an InputManager exists, no controller is active
            // when Init runs, and a button is assigned; clearing the listeners first keeps buy
            // handlers from piling up when the entry is set up again.
            if (ManagerSingleton<InputManager>.get != null && !ManagerSingleton<InputManager>.get.ControllerActive &&
                UIButtonBase != null)
            {
                UIButtonBase.onClick.RemoveAllListeners();
                UIButtonBase.onClick.AddListener(buyItem);
            }

            if (!isInStorage)
            {
                // If the discount returns a fraction, the cast truncates it, so 99.6 becomes 99;
                // this truncated value is both shown and compared with the player's money.
                var finalPrice = (int)ManagerSingleton<DataManager>.get.db.ItemDiscounts.CalculateItemDiscount(data.price, data.ItemID.ToString(), data.type, data.badge_type);
                pricePanel.SetActive(true);
                _textPrice.text = LocaleManager.formatNumber(finalPrice);

                // The price counts as affordable when money is at least the price: with a price of
                // 500, money of 500 gives the normal colour and 499 gives red.
                if (ManagerSingleton<DataManager>.get.money.GetMoney() >= finalPrice)
                {
                    _textPrice.color = normalColor;
                    _moneyIcon.color = normalColor;
                }
                else
                {
                    _textPrice.color = redColor;
                    _moneyIcon.color = redColor;
                }

                // A workbench the player already owns in the unused workbench space, matched by
                // id, becomes free; SetFreeMode runs after the price panel was shown here, so it
                // hides the panel again, and the loop stops at the first match.
                if (data.type == InventoryItemType.Workbench)
                {
                    List<DB.Inventory> ownedItems = ManagerSingleton<DataManager>.get.db.Inventory.FillBySpace(InventorySpace.WorkbenchUnused);

                    for (int i = 0; i < ownedItems.Count; i++)
                    {
                        if (ownedItems[i].id_item.CompareTo(furnitureData.id) == 0)
                        {
                            SetFreeMode();
                            break;
                        }
                    }
                }
            }
            else
            {
                // Entries that come from storage are always free, and their price panel is never
                // shown.
                SetFreeMode();
            }

            // Clearing the kept prefab makes the next press load the prefab that matches the new
            // data.
            furniture = null;
        }

        /// <summary>
        /// When the prefab fails to load, the failure is reported through onSelect with a null
        /// item, not through onClick.
        /// </summary>
        public void OnClick()
        {
            if (furniture == null)
            {
                DB.Inventory.LoadItemPrefab(new ItemID(data.id), delegate(global::Item item)
                {
                    if (item != null)
                    {
                        furniture = item;
                        onClick(this, furniture, IsInStorage, isFree);
                    }
                    else
                    {
                        onSelect?.Invoke(null, isFree, false, false);
                    }
                });
            }
            else
            {
                onClick(this, furniture, IsInStorage, isFree);
            }
        }

        public void OnSelect()
        {
            // With a prefab already kept, the owner stays marked as selected; otherwise the mark
            // is set and then cleared at once before loading starts.
            _uIHousingDecoration.ButtonSelected(data.id, true);

            if (furniture == null)
            {
                _uIHousingDecoration.ButtonSelected(data.id, false);
                DB.Inventory.LoadItemPrefab(new ItemID(data.id), delegate(global::Item item)
                {
                    // The load finishes later, so its result is dropped if this button has been
                    // deactivated in the meantime.
                    if (gameObject != null && gameObject.activeInHierarchy)
                    {
                        if (item != null)
                        {
                            furniture = item;
                            onSelect?.Invoke(furniture, isFree, true, false);
                        }
                        else
                        {
                            onSelect?.Invoke(null, isFree, false, false);
                        }
                    }
                });
            }
            else
            {
                onSelect?.Invoke(furniture, isFree, false, false);
            }
        }

        public void OnDeselect()
        {
            onDeselect?.Invoke();
        }

        /// <summary>
        /// Unlike Init, this does not check UIButtonBase for null; locking turns off that
        /// component, shows the lock overlay and records the state in IsLocked.
        /// </summary>
        public void LockItem(bool lockActive)
        {
            m_lockedobject.gameObject.SetActive(lockActive);
            UIButtonBase.enabled = !lockActive;

            IsLocked = lockActive;
        }

        public void SetFreeMode()
        {
            isFree = true;
            pricePanel.SetActive(false);
        }
    }
}
