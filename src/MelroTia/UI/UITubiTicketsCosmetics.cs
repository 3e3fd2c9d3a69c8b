using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    // The item sets sold for tubi tickets: a button per set previews it; a click on a set not yet
    // unlocked pays its tickets and unlocks it.
    public class UITubiTicketsCosmetics : MonoBehaviour
    {
        [SerializeField] private UIButtonBase _prefabButton;
        [SerializeField] private Transform _anchor;
        [SerializeField] private UIPreviewItemSet _preview;

        private readonly List<UIButtonBase> _buttons = new List<UIButtonBase>();

        public void InitCosmetics()
        {
            gameObject.SetActive(true);
            Clear();
            DB.DAO db = ManagerSingleton<DataManager>.get.db;
            foreach (DB.ItemSets set in db.ItemSets.Fill())
            {
                if (set.unlock_type != UnlockType.TubiTicketsUnlock)
                {
                    continue;
                }
                UIButtonBase button = Instantiate(_prefabButton, _anchor);
                _buttons.Add(button);
                bool unlocked = db.ItemSetsUnlocked.GetByID(set.id) != null;
                button.GetComponentInChildren<TextMeshProUGUI>().text = LocaleManager.getLiteral(set.name) + (unlocked ? string.Empty : " " + LocaleManager.formatNumber(set.tubi_tickets_price));
                button.onEnter.AddListener(() => _preview.ShowSet(set));
                button.onClick.AddListener(() => Buy(set));
            }
        }

        public void HideScreen()
        {
            Clear();
            _preview.DestroyItem();
            gameObject.SetActive(false);
        }

        private void Buy(DB.ItemSets set)
        {
            if (ManagerSingleton<DataManager>.get.db.ItemSetsUnlocked.GetByID(set.id) == null
                && ManagerSingleton<DataManager>.get.tubiTicketsManager.SpendTubiTickets(set.tubi_tickets_price))
            {
                ManagerSingleton<DataManager>.get.inventory.UnlockItemSet(set.id);
                InitCosmetics();
            }
        }

        private void Clear()
        {
            foreach (UIButtonBase button in _buttons)
            {
                Destroy(button.gameObject);
            }
            _buttons.Clear();
        }
    }
}
