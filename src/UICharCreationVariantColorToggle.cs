/*
 * Colours a variant swatch made of a base icon, an optional half image for a second colour and an
 * optional gradient overlay. Init uses an ItemAutoCustomizer when there is one and sets the
 * colours and overlays by its variant style. A plain ItemCustomizer gives either its original
 * colours or the chosen variant's colours, and having no customizer gives white. The type-only
 * Init resets the swatch to white with both overlays hidden.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using CustomAction = System.Action;
using UnityEngine.Events;
using System.Numerics;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;
using Vector4 = UnityEngine.Vector4;

public class UICharCreationVariantColorToggle : MonoBehaviour
{
    [SerializeField] private Image m_itemIcon;
    [SerializeField] private Image _itemIconHalf;
    [SerializeField] private Image _itemIconGrad;
    [SerializeField] public Toggle m_Toggle;
    public InventoryItemType itemType;

    public Item item;
    public int variant;
    /// <summary>
    /// Either passed to Init or looked up on the item when none is given.
    /// </summary>
    private ItemCustomizer itemCustomizer;

    /// <summary>
    /// Resets to an empty slot: no item, variant -1, a white icon and both overlay images hidden.
    /// </summary>
    public void Init(InventoryItemType _itemType)
    {
        itemType = _itemType;
        item = null;
        itemCustomizer = null;
        variant = -1;

        m_itemIcon.color = Color.white;

        if (_itemIconHalf != null)
            _itemIconHalf.gameObject.SetActive(false);

        if (_itemIconGrad != null)
            _itemIconGrad.gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks the colour source in this order: an auto customizer by style, then a plain customizer
    /// by variant, then plain white.
    /// </summary>
    public void Init(Item _item, ItemCustomizer _itemCustomizer = null, int _variant = -1)
    {
        itemType = _item.itemType;
        item = _item;
        itemCustomizer = _itemCustomizer;
        variant = _variant;

        if (itemCustomizer == null)
        {
            // The fallback searches the item's own GameObject, so a customizer passed to Init
            // always wins.
            itemCustomizer = item.GetComponent<ItemCustomizer>();
        }

        if (itemCustomizer != null)
        {
            ItemAutoCustomizer isa = itemCustomizer as ItemAutoCustomizer;
            if (isa != null)
            {
                // The switch has no default, so any other style leaves the images exactly as they
                // were before.
                switch (isa.GetVariantStyle(variant))
                {
                    case ItemAutoCustomizer.VariantStyle.OneColor:
                        m_itemIcon.color = isa.GetColor1(variant);

                        if (_itemIconHalf != null)
                            _itemIconHalf.gameObject.SetActive(false);

                        if (_itemIconGrad != null)
                            _itemIconGrad.gameObject.SetActive(false);
                        break;

                    // Colour 1 fills the base icon, and colour 2 shows on the half image over it.
                    case ItemAutoCustomizer.VariantStyle.TwoColors:
                        m_itemIcon.color = isa.GetColor1(variant);
                        if (_itemIconHalf != null)
                        {
                            _itemIconHalf.gameObject.SetActive(true);
                            _itemIconHalf.color = isa.GetColor2(variant);
                        }

                        if (_itemIconGrad != null)
                            _itemIconGrad.gameObject.SetActive(false);
                        break;

                    // Colour 2 goes to the gradient overlay, and the half image is hidden.
                    case ItemAutoCustomizer.VariantStyle.Gradient:
                        m_itemIcon.color = isa.GetColor1(variant);

                        if (_itemIconHalf != null)
                            _itemIconHalf.gameObject.SetActive(false);

                        if (_itemIconGrad != null)
                        {
                            _itemIconGrad.gameObject.SetActive(true);
                            _itemIconGrad.color = isa.GetColor2(variant);
                        }
                        break;
                }
            }
            else
            {
                // A negative variant shows the customizer's original colours. Any other value
                // indexes ItemVariants directly, so it must be within that list.
                if (variant < 0)
                {
                    m_itemIcon.color = itemCustomizer.OriginalColor;

                    if (_itemIconHalf != null)
                    {
                        _itemIconHalf.gameObject.SetActive(true);
                        var cc = itemCustomizer.OriginalColor2;
                        // The second colour is always drawn opaque. A stored colour2 with alpha 0
                        // still appears at alpha 1.
                        cc.a = 1;
                        _itemIconHalf.color = cc;
                    }
                }
                else
                {
                    m_itemIcon.color = itemCustomizer.ItemVariants[variant].color;

                    if (_itemIconHalf != null)
                    {
                        _itemIconHalf.gameObject.SetActive(true);
                        var cc = itemCustomizer.ItemVariants[variant].color2;
                        cc.a = 1;
                        _itemIconHalf.color = cc;
                    }
                }

                // Plain customizers never use the gradient overlay.
                if (_itemIconGrad != null)
                    _itemIconGrad.gameObject.SetActive(false);
            }
        }
        else
        {
            // With no customizer both images turn white, but the half image's active state is left
            // as it was.
            m_itemIcon.color = Color.white;
            if (_itemIconHalf != null)
                _itemIconHalf.color = Color.white;
        }
    }
}
