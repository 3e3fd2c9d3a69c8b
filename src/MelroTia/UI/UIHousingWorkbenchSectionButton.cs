/*
 * Works as a workbench section tab that owns a list of option objects. Init sets the localized
 * label, icon, options, click callback and item type. OnClick shows every option and passes the
 * first one to the callback, Hide hides them all, and Delete destroys them.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using MelroTia.Manager;

namespace MelroTia.UI
{
    public class UIHousingWorkbenchSectionButton : MonoBehaviour
    {

        [SerializeField] Image Icon;
        [SerializeField] TextMeshProUGUI text;
        [SerializeField] List<GameObject> wbOptions;

        Action<UIHousingWorkbenchSectionButton, GameObject> onClick;

        InventoryItemType currentType;
        public void Init(string nameKey, Sprite icon, List<GameObject> wbOptions, Action<UIHousingWorkbenchSectionButton, GameObject> onClick, InventoryItemType itemtype)
        {
            this.currentType = itemtype;
			text.text = LocaleManager.getLiteral(nameKey);
            this.Icon.sprite = icon;
            this.wbOptions = wbOptions;
            this.onClick = onClick;
        }

        public void ChangeIcon(InventoryItemType changedType, Sprite newIcon)
        {
            // Ignores icon changes meant for another item type, so many buttons can share one
            // handler.
            if (changedType != this.currentType) return;

            this.Icon.sprite = newIcon;
        }

        public void Hide()
        {
            Show(false);
        }

        public void OnClick()
        {
            Show(true);
            // Passes the first option, or null when the list is empty, so the caller can focus it.
            onClick(this, wbOptions != null && wbOptions.Count > 0 ? wbOptions[0] : null);
        }

        void Show(bool b)
        {
            foreach (var op in wbOptions)
            {
                op.gameObject.SetActive(b);
            }
        }

        /// <summary>
        /// Destroys the option objects but keeps the list and the button itself.
        /// </summary>
        internal void Delete()
        {
            foreach (var op in wbOptions)
            {
                Destroy(op);
            }
        }
    }
}
