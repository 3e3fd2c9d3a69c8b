using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.Store;

namespace MelroTia.UI
{
    // The drone housings: a button per housing previews it on the drone; a click installs an owned
    // housing or, in store mode, buys it first.
    public class UIDronSectionSkin : UIDronSection
    {
        [SerializeField] private UIButtonBase _prefabButton;
        [SerializeField] private Transform _anchor;
        [SerializeField] private UIDronRawImage _preview;

        private readonly List<UIButtonBase> _buttons = new List<UIButtonBase>();
        private bool _storeMode;

        public void EnableControlPreview(bool enable)
        {
            _preview.EnableControl(enable);
        }

        public override void SetActive(bool active, bool storeMode)
        {
            gameObject.SetActive(active);
            _storeMode = storeMode;
            foreach (UIButtonBase button in _buttons)
            {
                Destroy(button.gameObject);
            }
            _buttons.Clear();
            if (!active)
            {
                return;
            }
            foreach (DB.ItemData data in ManagerSingleton<DataManager>.get.db.ItemData.FillByType(InventoryItemType.Drone))
            {
                ItemID id = new ItemID(data.id);
                UIButtonBase button = Instantiate(_prefabButton, _anchor);
                _buttons.Add(button);
                button.GetComponentInChildren<TextMeshProUGUI>().text = id.Locale;
                DB.Inventory.LoadItemPrefab(id, item =>
                {
                    if (item == null || button == null)
                    {
                        return;
                    }
                    button.GetComponentInChildren<Image>().sprite = item.icon;
                    button.onEnter.AddListener(() => _preview.UpdateDrone(id));
                    button.onClick.AddListener(() => Choose(item));
                });
            }
            if (_buttons.Count > 0)
            {
                // The first housing selected once the screen has set its own selection as it opens.
                UIScreen screen = GetComponentInParent<UIScreen>();
                GameObject first = _buttons[0].gameObject;
                StartCoroutine(Utils.DelayedFunction(() => screen.SetFirstSelected(first), 0f));
            }
        }

        private void Choose(Item housing)
        {
            DataManager data = ManagerSingleton<DataManager>.get;
            bool owned = data.inventory.HasItem(housing.id, InventorySpace.DroneHousing) || data.inventory.HasItem(housing.id, InventorySpace.Drones);
            if (!owned && _storeMode)
            {
                EPurchaseStatus status = data.inventory.BuyItem(housing, InventorySpace.DroneHousing);
                owned = status == EPurchaseStatus.Success;
                if (status == EPurchaseStatus.Not_enought_money)
                {
                    ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                    {
                        expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                        extra_data = string.Empty,
                        notification_queue = NotificationQueueType.GameError,
                        text = LocaleManager.getLiteral("_error_not_enough_money")
                    });
                }
            }
            if (owned)
            {
                data.drone.InstallDrone(housing);
            }
        }
    }
}
