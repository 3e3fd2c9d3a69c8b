using UnityEngine;

namespace MelroTia.UI
{
    // The furniture catalogue of the house editor: a button per offer of the house decoration catalogue (an offer out of stock is
    // locked); a click buys the furniture into the house, where the editor holds it to be placed, and counts the purchase in the
    // catalogue's stock. It follows which item button holds the focus (a button lets go of it while its item is still loading).
    public class UIHousingDecoration : UIScreen
    {
        [SerializeField] private UIHousingDecorationButton _prefabButton;
        [SerializeField] private Transform _anchor;

        public string SelectedId { get; private set; }

        private void Start()
        {
            StoreCatalogue catalogue = ManagerSingleton<DataManager>.get.storeCatalogues.GetInstance(ManagerSingleton<DataManager>.get.inventory.catalogueHosingDecoration);
            foreach (CatalogueItem offer in catalogue.GetAvailableItems(ManagerSingleton<DataManager>.get.youtuber.sex, ManagerSingleton<TimeManager>.get.Time))
            {
                UIHousingDecorationButton button = Instantiate(_prefabButton, _anchor);
                button.Init(ManagerSingleton<DataManager>.get.db.ItemData.GetByID(offer.Items[0].ToString()), (b, item, inStorage, free) => Buy(catalogue, item),
                    null, null, button.OnClick, false, this);
                button.LockItem(offer.Stock == 0);
                if (ManagerSingleton<InputManager>.get != null && ManagerSingleton<InputManager>.get.ControllerActive)
                {
                    button.GetComponentInChildren<UIButtonBase>().onClick.AddListener(button.OnClick); // the button joins its click for the mouse alone: a pad's Submit buys the offer selected
                }
            }
            if (_anchor.childCount > 0)
            {
                SetFirstSelected(_anchor.GetChild(0).gameObject); // a pad begins at the first offer
            }
        }

        private void Buy(StoreCatalogue catalogue, global::Item item)
        {
            if (ManagerSingleton<DataManager>.get.inventory.PurchaseFurniture(item))
            {
                catalogue.SetPurchasedItem(item, 1);
            }
            else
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

        public void ButtonSelected(string id, bool selected)
        {
            if (selected)
            {
                SelectedId = id;
            }
            else if (SelectedId == id)
            {
                SelectedId = null;
            }
        }
    }
}
