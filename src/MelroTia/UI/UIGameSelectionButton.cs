/*
 * Represents one stored game as a button. Init records the inventory entry and the screen's focus
 * and click callbacks, shows an order marker when the item id is in the given list, and loads the
 * icon asynchronously. Listeners are attached only while the object is enabled, and GetPopularity
 * supplies the screen's sort key.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace MelroTia.UI {
    [RequireComponent(typeof(UIButtonBase))]
    public class UIGameSelectionButton : MonoBehaviour {
        /// GETTERS
        public UIButtonBase ThisButton {
            get {
                // Looks up the UIButtonBase once and caches it; RequireComponent keeps that
                // component present.
                return _privateButton != null ? _privateButton : _privateButton = GetComponent<UIButtonBase>();
            }
        }
        public DB.Inventory Inventory { get; private set; }

        private UIButtonBase _privateButton;
        [SerializeField]
        Image m_icon;

        [SerializeField]
        Image m_icon_assigment;

        Action<DB.Inventory> _onFocus;
        Action<DB.Inventory> _onClick;

        DB.ItemData itemDataCache;

        public void Init(DB.Inventory inv, Action<DB.Inventory> onFocus, Action<DB.Inventory> onClick, List<string> orderItems) {
            // orderItems must not be null, because Contains is called on it directly.
            m_icon_assigment.gameObject.SetActive(orderItems.Contains(inv.id_item));

            Inventory = inv;
            // Clearing the cache makes GetPopularity look up data for the new item rather than
            // reuse data from an earlier one.
            itemDataCache = null;
            _onFocus = onFocus;
            _onClick = onClick;

            // The icon stays empty until the load callback runs.
            m_icon.sprite = null;
            inv.LoadItem((loadedItem) =>
            {
                if (loadedItem != null) {
                    m_icon.sprite = loadedItem.icon;
                } else {
                    m_icon.sprite = null;
                }
            });
        }

        public int GetPopularity(int day) {
            // A button with no inventory, or with no item data found, counts as popularity 0 in
            // the sort.
            if (Inventory == null) return 0;

            if (itemDataCache == null) {
                itemDataCache = DataManager.get.db.ItemData.GetByID(Inventory.id_item);
            }

            if (itemDataCache == null) return 0;

            return itemDataCache.GetPopularity(day);
        }

        private void OnEnable() {
            // Hidden buttons are disabled objects, so they hold no listeners and can't report
            // focus or clicks.
            ThisButton.onEnter.AddListener(OnFocusButton);
            ThisButton.onClick.AddListener(OnClickButton);
        }

        private void OnDisable() {
            ThisButton.onEnter.RemoveListener(OnFocusButton);
            ThisButton.onClick.RemoveListener(OnClickButton);
        }

        #region BUTTON_INFO
        private void OnFocusButton() {
            _onFocus?.Invoke(Inventory);
        }
        #endregion

        #region BUTTON_CLICK
        private void OnClickButton() {
            _onClick?.Invoke(Inventory);
        }
        #endregion
    }
}
