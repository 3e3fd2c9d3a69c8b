using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MelroTia.UI
{
    // A key item in the profile's wallet: its icon, and its tooltip while focused and the info is toggled on.
    public class UIProfileKeyItemBox : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private UICommonItemTooltip _tooltip;

        private UIProfileKeyItems _parent;
        private Item _item;

        public UIProfileKeyItemBox Init(DB.ItemData data, UIProfileKeyItems parent)
        {
            _parent = parent;
            _tooltip.Hide();
            DB.Inventory.LoadItemPrefab(new ItemID(data.id), item =>
            {
                _item = item;
                if (item != null)
                {
                    _icon.sprite = item.icon;
                }
            });
            return this;
        }

        public void ToggleTooltip()
        {
            ShowTooltip(!_tooltip.gameObject.activeSelf);
        }

        public void OnSelect(BaseEventData eventData) => Focus(true);
        public void OnPointerEnter(PointerEventData eventData) => Focus(true);
        public void OnDeselect(BaseEventData eventData) => Focus(false);
        public void OnPointerExit(PointerEventData eventData) => Focus(false);

        private void Focus(bool focused)
        {
            if (focused)
            {
                _parent.selected = this;
            }
            ShowTooltip(focused && _parent.isToggledOn);
        }

        private void ShowTooltip(bool show)
        {
            if (show && _item != null)
            {
                _tooltip.SetItem(_item, false);
            }
            else
            {
                _tooltip.Hide();
            }
        }
    }
}
