using System.Collections.Generic;
using MelroTia.Store;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    // The online store of one catalogue (the one its state's store data names): a button per offer, showing the item and its price in the
    // info panel while pointed at; a click buys the item into the bag at the offer's price and counts the purchase in the catalogue's
    // stock. An offer out of stock cannot be clicked.
    public class UIOnlineStore : UIScreen
    {
        [SerializeField] private UIButtonBase _prefabButton;
        [SerializeField] private Transform _anchor;
        [SerializeField] private UIItemInfoPanel _infoPanel;
        [SerializeField] private UICommonShortcuts _shortcuts;

        private readonly List<UIButtonBase> _buttons = new List<UIButtonBase>();
        private StoreCatalogue _catalogue;

        private void Start()
        {
            _catalogue = ManagerSingleton<DataManager>.get.storeCatalogues.GetInstance(((UIStoreData)((GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateUIOnlineStore")).Data).Catalogue);
            _shortcuts.ShowShortcut(InputManager.inputs.UI.CancelClick, "_ui_shortcuts_back", OnDoCancelAction);
            ShowOffers();
        }

        private void ShowOffers()
        {
            foreach (UIButtonBase old in _buttons)
            {
                Destroy(old.gameObject);
            }
            _buttons.Clear();
            foreach (CatalogueItem offer in _catalogue.GetAvailableItems(ManagerSingleton<DataManager>.get.youtuber.sex, ManagerSingleton<TimeManager>.get.Time))
            {
                UIButtonBase button = Instantiate(_prefabButton, _anchor);
                _buttons.Add(button);
                button.GetComponentInChildren<TextMeshProUGUI>().text = offer.Items[0].Locale;
                button.interactable = offer.Stock != 0;
                DB.Inventory.LoadItemPrefab(offer.Items[0], item =>
                {
                    if (item == null || button == null)
                    {
                        return;
                    }
                    button.onEnter.AddListener(() =>
                    {
                        _infoPanel.SetItem(item);
                        _infoPanel.SetCataloguePrice(offer);
                    });
                    button.onClick.AddListener(() => Buy(item, offer));
                });
            }
            if (_buttons.Count > 0)
            {
                SetFirstSelected(_buttons[0].gameObject);
            }
        }

        private void Buy(Item item, CatalogueItem offer)
        {
            EPurchaseStatus status = ManagerSingleton<DataManager>.get.inventory.BuyItem(item, InventorySpace.Bag, 1, offer.Discount);
            if (status == EPurchaseStatus.Success)
            {
                _catalogue.SetPurchasedItem(item, 1);
                ShowOffers();
            }
            else
            {
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                    extra_data = string.Empty,
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral(status == EPurchaseStatus.Not_enought_money ? "_error_not_enough_money" : "_error_inventory_full")
                });
            }
        }
    }
}
