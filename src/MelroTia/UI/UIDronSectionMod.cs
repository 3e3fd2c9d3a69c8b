using System.Collections.Generic;
using TMPro;
using UnityEngine;
using MelroTia.Store;

namespace MelroTia.UI
{
    // The drone features: one box per feature item, with the focused one's name, text and price;
    // in store mode a box click buys the feature and installs it.
    public class UIDronSectionMod : UIDronSection
    {
        [SerializeField] private UIDronModBox _prefabBox;
        [SerializeField] private Transform _anchor;
        [SerializeField] private TextMeshProUGUI _name;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _price;
        // Each feature icon's greyed version, named after it with a suffix.
        [SerializeField] private Sprite[] _disabledModSprites;

        private readonly List<UIDronModBox> _boxes = new List<UIDronModBox>();
        private UIDronModBox _selected;

        public override void SetActive(bool active, bool storeMode)
        {
            gameObject.SetActive(active);
            foreach (UIDronModBox box in _boxes)
            {
                Destroy(box.gameObject);
            }
            _boxes.Clear();
            _selected = null;
            if (!active)
            {
                return;
            }
            foreach (DB.ItemData data in ManagerSingleton<DataManager>.get.db.ItemData.FillByType(InventoryItemType.DroneFeature))
            {
                UIDronModBox box = Instantiate(_prefabBox, _anchor);
                _boxes.Add(box);
                ItemID id = new ItemID(data.id);
                box.Init(this, data, () => box.IsLockedByMission, () => ManagerSingleton<DataManager>.get.inventory.HasItem(id, InventorySpace.DroneFeature),
                    d => ShowInfo(box), d => ShowInfo(null), storeMode);
            }
        }

        public Sprite GetDisabledModSprite(string spriteName)
        {
            foreach (Sprite sprite in _disabledModSprites)
            {
                if (sprite != null && sprite.name != spriteName && sprite.name.StartsWith(spriteName))
                {
                    return sprite;
                }
            }
            return null;
        }

        public void OnBuyItem()
        {
            Item feature = _selected != null ? _selected.LoadedAsset : null;
            if (feature == null)
            {
                return;
            }
            EPurchaseStatus status = ManagerSingleton<DataManager>.get.inventory.BuyItem(feature, InventorySpace.DroneFeature);
            if (status == EPurchaseStatus.Success)
            {
                ManagerSingleton<DataManager>.get.drone.AddFeature(feature);
                SetActive(true, true);
            }
            else if (status == EPurchaseStatus.Not_enought_money)
            {
                Notify("_error_not_enough_money");
            }
            else
            {
                AlreadyModBoughtErrorMessageNotification();
            }
        }

        public void AlreadyModBoughtErrorMessageNotification()
        {
            Notify("_ui_dron_error_mod_already_bought");
        }

        private void ShowInfo(UIDronModBox box)
        {
            _selected = box;
            ItemID id = box != null ? new ItemID(box.Data.id) : null;
            _name.text = id != null ? id.Locale : string.Empty;
            _description.text = id != null ? id.LocaleDesc : string.Empty;
            _price.text = box != null ? LocaleManager.formatMoney(box.Data.price, 0) : string.Empty;
        }

        private static void Notify(string key)
        {
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                extra_data = string.Empty,
                notification_queue = NotificationQueueType.GameError,
                text = LocaleManager.getLiteral(key)
            });
        }
    }
}
