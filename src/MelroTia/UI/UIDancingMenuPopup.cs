using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace MelroTia.UI
{
    // The radial menu of the dances the player has unlocked; picking one makes the player dance it.
    public class UIDancingMenuPopup : UIPopup
    {
        [SerializeField] private UIButtonBase _prefabButton;
        [SerializeField] private Transform _anchor;

        private readonly List<UIButtonBase> _buttons = new List<UIButtonBase>();

        public void ShowMenu(Action<DB.Dances> onSelected)
        {
            foreach (UIButtonBase button in _buttons)
            {
                Destroy(button.gameObject);
            }
            _buttons.Clear();
            DB.DAO db = ManagerSingleton<DataManager>.get.db;
            foreach (DB.DancesUnlocked unlocked in db.DancesUnlocked.Fill())
            {
                DB.Dances dance = db.Dances.GetByID(unlocked.dance_id);
                if (dance == null)
                {
                    continue;
                }
                UIButtonBase button = Instantiate(_prefabButton, _anchor);
                _buttons.Add(button);
                button.GetComponentInChildren<TextMeshProUGUI>().text = LocaleManager.getLiteral(dance.name);
                button.onClick.AddListener(() =>
                {
                    ManagerSingleton<PlayerManager>.get.CharacterBase.PlayDance(dance);
                    onSelected?.Invoke(dance);
                });
            }
            if (_buttons.Count > 0)
            {
                ManagerSingleton<UIManager>.get.EventSystem.SetSelectedGameObject(_buttons[0].gameObject);
            }
        }
    }
}
