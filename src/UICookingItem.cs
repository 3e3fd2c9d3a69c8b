/*
 * One cooking ingredient row: it keeps the starting amount from its inventory entry as the maximum
 * and tracks how many units remain as the player adds or removes them. It forwards focus enter and
 * exit events to the callbacks given at Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class UICookingItem : MonoBehaviour
{
    public CookingItem CookingItem { get; private set;}
    private int amount;
    private int maxAmount;
    private string itemName;

    [SerializeField]
    private Image itemImage;
    [SerializeField]
    private TextMeshProUGUI itemCount;

    private Action<UICookingItem> onEnterItem;
    private Action<UICookingItem> onExitItem;

    public void Initialize(CookingItem cookingItem, DB.Inventory inv, Action<UICookingItem> onEnterItem, Action<UICookingItem> onExitItem)
    {
        CookingItem = cookingItem;
        this.amount = inv.amount;
        // maxAmount is the count at load time; used units are maxAmount minus amount.
        maxAmount = amount;
        itemName = inv.item.id.Locale;
        this.onEnterItem = onEnterItem;
        this.onExitItem = onExitItem;      
        itemImage.sprite = cookingItem.Item.icon;
        itemCount.text = amount.ToString();
    }

    public void OnEnterItem()
    {
        onEnterItem(this);
    }

    public void OnExitItem()
    {
        onExitItem(this);
    }

    public bool HasAtLeastOne()
    {
        return amount > 0;
    }

    public bool IsUsed()
    {
        // True once at least one unit has been taken.
        return amount < maxAmount;
    }

    public void AddUnit()
    {
        // No upper bound is checked here; UICooking adds a unit only after the ingredient state
        // accepted a removal.
        ++amount;
        itemCount.text = amount.ToString();
    }

    public void SubtractUnit()
    {
        --amount;
        itemCount.text = amount.ToString();
    }

    public string GetCookingInfo()
    {
        return itemName + " " + (maxAmount - amount).ToString();
    }
}
