/*
 * Shows one item cell in a character-creation item grid. Init binds the cell either to an empty
 * slot of a given type or to an item, with its inventory entry, selection callback and store
 * flags. The inventory entry drives the new-item badge and the store overlay, and the store
 * overlay shows either a lock image or a discounted price tinted by affordability. Turning the
 * toggle on passes this GameObject to the callback and clears the new flag. Cells compare by their
 * item's SortingOrder, so lists of them can be sorted or matched by that value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CustomAction = System.Action;
using UnityEngine.Events;
using System.Numerics;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;
using DB;
using TMPro;

public class UICharCreationItemToggle : MonoBehaviour , IEqualityComparer<UICharCreationItemToggle>, IComparable<UICharCreationItemToggle>
{
    [SerializeField] public Image m_itemIcon;
    [SerializeField] public Toggle m_Toggle;
    [SerializeField] public GameObject m_newItemIcon;
    /// <summary>
    /// Set either by the type-only Init or copied from the bound item's type.
    /// </summary>
    public InventoryItemType itemType;

    public Item item;
    /// <summary>
    /// -1 means no variant; both Init overloads start from -1 unless a variant is passed.
    /// </summary>
    public int variant;
    [SerializeField] GameObject LockedItem;
    [SerializeField] GameObject lockedImage;

    [SerializeField] GameObject itemPrice;
    [SerializeField] TextMeshProUGUI priceText;
    [SerializeField] Color buyableColor;
    [SerializeField] Color notBuyableColor;

    /// <summary>
    /// Only read when the cell is in store mode and has no inventory entry, where it picks the lock
    /// image over the price.
    /// </summary>
    bool isItemLocked = false;

    /// <summary>
    /// Taken from the last Init argument, _isStoreMode; it gates the overlay, IsItemOwned and every
    /// price-colour update.
    /// </summary>
    private bool storeMode = false;

    private ItemCustomizer itemCustomizer;
    /// <summary>
    /// A null entry means the item is not in the inventory; this drives the badge, the store
    /// overlay and IsItemOwned.
    /// </summary>
    private Inventory inv;

    UnityAction<GameObject> onToggleClicked;

    /// <summary>
    /// Resets the cell to an empty slot of the given type: no item, no customizer, variant -1, a
    /// visible but blank icon. The lock overlay and the new badge are left as they were.
    /// </summary>
    public void Init(InventoryItemType _itemType)
    {
        itemType = _itemType;
        item = null;
        itemCustomizer = null;
        variant = -1;

        if (m_itemIcon)
        {
            m_itemIcon.enabled = true;
            m_itemIcon.sprite = null;
        }

        m_Toggle.interactable = true;
    }

    /// <summary>
    /// Binds the cell to an item. The order matters: the fields are stored first, because the
    /// badge, the listener and the overlay below all read them.
    /// </summary>
    public void Init(Item _item,Inventory _inv,UnityAction<GameObject> onClickToggle, ItemCustomizer _itemCustomizer = null , int _variant = -1, bool storemode = false, bool _isItemLocked = false, bool _isStoreMode = false)
    {
        itemType = _item.itemType;
        item = _item;
        itemCustomizer = _itemCustomizer;
        variant = _variant;
        inv = _inv;
        isItemLocked = _isItemLocked;
        storeMode = _isStoreMode;
        onToggleClicked = onClickToggle;

        if (m_itemIcon)
        {
            m_itemIcon.enabled = true;

            // Skin items keep whatever sprite the icon already holds and do not take item.icon.
            if (itemType != InventoryItemType.Skin)
                m_itemIcon.sprite = item.icon;

        }

        // NEW Cloth Icon 
        if (m_newItemIcon != null)
        {
            if (inv != null)
            {
                // The badge mirrors the inventory entry's isNewCloth flag, and it is always hidden
                // when there is no entry.
                if (inv.isNewCloth == true)
                    m_newItemIcon.SetActive(true);
                else
                    m_newItemIcon.SetActive(false);

            }
            else
                m_newItemIcon.SetActive(false);
        }

        m_Toggle.interactable = true;

        // The bool argument is ignored, and OnChangeToggleValue reads m_Toggle.isOn itself.
        m_Toggle.onValueChanged.AddListener(a => {

            OnChangeToggleValue(m_Toggle);
        });

        // In store mode an item with no inventory entry gets the overlay and a half-transparent
        // icon. The icon needs a CanvasGroup for this.
        if (inv == null && storeMode == true)
        {
            LockedItem.SetActive(true);
            m_itemIcon.GetComponent<CanvasGroup>().alpha = 0.5f;

            // A locked item shows only the lock image; an unlocked one shows its price instead.
            if (isItemLocked == true)
            {
                lockedImage.SetActive(true);
                itemPrice.SetActive(false);
            }
            else
            {
                lockedImage.SetActive(false);
                itemPrice.SetActive(true);
                // The label shows the value that ItemDiscounts.CalculateItemDiscount returns for
                // the item's price. CanBuyItem and UpdatePriceColor use the same value.
                priceText.text = LocaleManager.formatNumber(ManagerSingleton<DataManager>.get.db.ItemDiscounts.CalculateItemDiscount(item.price, item));
                UpdatePriceColor();
            }
        }
        else
        {
            // Owned items, and every item outside store mode, get a fully opaque icon and no
            // overlay, but only when LockedItem is assigned.
            if (LockedItem != null)
            {
                m_itemIcon.GetComponent<CanvasGroup>().alpha = 1;
                LockedItem.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Refreshes the price tint on activation, so a change in money while the cell was hidden shows
    /// up.
    /// </summary>
    private void OnEnable()
    {
        if (storeMode == true)
            UpdatePriceColor();
    }
    /// <summary>
    /// Two cells are equal when their items have the same SortingOrder, even if they are different
    /// objects. Two nulls, or the same reference, are equal without reading any item. Both cells
    /// need a non-null item.
    /// </summary>
    public bool Equals(UICharCreationItemToggle x, UICharCreationItemToggle y)
    {
        if (ReferenceEquals(x, y))
            return true;

        if (x is null || y is null)
            return false;

        return x.item.SortingOrder == y.item.SortingOrder;
    }

    /// <summary>
    /// The hash comes from the same SortingOrder, so it stays consistent with Equals.
    /// </summary>
    public int GetHashCode(UICharCreationItemToggle obj)
    {
        return obj.item.SortingOrder.GetHashCode();
    }

    /// <summary>
    /// Orders cells by ascending SortingOrder, and a null other always sorts first. For example,
    /// orders 3 and 5 give a negative result, so the cell with 3 comes first.
    /// </summary>
    public int CompareTo(UICharCreationItemToggle other)
    {
        if (other == null)
            return 1;

        return item.SortingOrder.CompareTo(other.item.SortingOrder);
    }

    /// <summary>
    /// Only the switch to on acts; turning the toggle off does nothing. The callback runs first,
    /// then the new flag and the badge are cleared.
    /// </summary>
    public void OnChangeToggleValue(Toggle change)
    {
        if (change.isOn == true)
        {
            onToggleClicked?.Invoke(gameObject);
            
            // Disable the new Icon and is NEW flag
            if(inv!=null)
                inv.isNewCloth = false;
            if(m_newItemIcon!=null)
                m_newItemIcon.SetActive(false);
        }
    }
    /// <summary>
    /// True whenever the cell was not initialised as locked.
    /// </summary>
    public bool IsItemUnlocked()
    {
        return isItemLocked == false;
    }
    /// <summary>
    /// Outside store mode every item counts as owned. In store mode an item is owned only when an
    /// inventory entry was passed to Init.
    /// </summary>
    public bool IsItemOwned()
    {
        if(!storeMode)
        return true;

        return inv != null;
    }
    /// <summary>
    /// Checks the same discounted price that the label shows against the player's money.
    /// </summary>
    public bool CanBuyItem()
    {
        return ManagerSingleton<DataManager>.get.money.CanSpendMoney(ManagerSingleton<DataManager>.get.db.ItemDiscounts.CalculateItemDiscount(item.price, item));
    }
    public void UpdatePriceColor()
    {
        // Does nothing outside store mode, without an item, or while DataManager has no money
        // object.
        if (storeMode && item != null && ManagerSingleton<DataManager>.get.money != null)
        {
            if (ManagerSingleton<DataManager>.get.money.CanSpendMoney(ManagerSingleton<DataManager>.get.db.ItemDiscounts.CalculateItemDiscount(item.price, item)) == true)
                priceText.color = buyableColor;
            else
                priceText.color = notBuyableColor;
        }
    }
}
