using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    // The badges sold for tubi tickets: a button per badge tier; a click on a tier not owned yet pays
    // its price and raises the badge to it, and the screen's tickets show what is left.
    public class UITubiticketBadges : MonoBehaviour
    {
        [SerializeField] private UIButtonBase _prefabButton;
        [SerializeField] private Transform _anchor;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _tickets;

        private readonly List<UIButtonBase> _buttons = new List<UIButtonBase>();

        public void InitBadges()
        {
            gameObject.SetActive(true);
            Clear();
            TubiTicketsManager tickets = ManagerSingleton<DataManager>.get.tubiTicketsManager;
            foreach (DB.Badges badge in tickets.GetAllBadges())
            {
                UIButtonBase button = Instantiate(_prefabButton, _anchor);
                _buttons.Add(button);
                bool owned = tickets.HasBadge(badge);
                button.GetComponentInChildren<TextMeshProUGUI>().text = LocaleManager.getLiteral(badge.badge_name) + (owned ? string.Empty : " " + LocaleManager.formatNumber(badge.price));
                button.onEnter.AddListener(() => _description.text = LocaleManager.getLiteral(badge.description));
                button.onClick.AddListener(() => Buy(badge));
            }
            if (_buttons.Count > 0) GetComponentInParent<UIScreen>().SetFirstSelected(_buttons[0].gameObject); // the first badge, for a pad
        }

        public void HideScreen()
        {
            Clear();
            gameObject.SetActive(false);
        }

        private void Buy(DB.Badges badge)
        {
            TubiTicketsManager tickets = ManagerSingleton<DataManager>.get.tubiTicketsManager;
            if (!tickets.HasBadge(badge) && tickets.SpendTubiTickets(badge.price))
            {
                tickets.BuyBadge(badge);
                _tickets.text = LocaleManager.formatNumber(tickets.GetTubiTickets());
                InitBadges();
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
