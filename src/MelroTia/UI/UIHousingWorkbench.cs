using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
    // The upgrades of a workbench: a section per kind of part, each with a toggle per part; a focused
    // part is previewed on the workbench, a clicked one is bought (or swapped in, when owned).
    public class UIHousingWorkbench : MonoBehaviour
    {
        [SerializeField] private UIHousingWorkbenchSectionButton _prefabSection;
        [SerializeField] private Transform _anchorSections;
        [SerializeField] private UIHousingWorkbenchInfoToggle _prefabToggle;
        [SerializeField] private Transform _anchorToggles;
        [SerializeField] private ToggleGroup _toggleGroup;

        private readonly List<UIHousingWorkbenchSectionButton> _sections = new List<UIHousingWorkbenchSectionButton>();

        public void ShowUpgrades(Item workbench, Action<GameObject> setSelected, Func<Item, Item> onFocus, Action<Item> onPurchase)
        {
            Clear();
            if (!Enum.TryParse(workbench.furnitureType + "Part", out DB.FurnitureItemType partType))
            {
                return;
            }
            var parts = new Dictionary<InventoryItemType, List<GameObject>>();
            foreach (DB.ItemData data in ManagerSingleton<DataManager>.get.db.ItemData.FillBySub_Type(partType))
            {
                if (!parts.TryGetValue(data.type, out List<GameObject> options))
                {
                    parts[data.type] = options = new List<GameObject>();
                    UIHousingWorkbenchSectionButton section = Instantiate(_prefabSection, _anchorSections);
                    section.Init("_inventory_item_type_" + data.type.ToString().ToLower(), IconsManager.get.GetWorkbenchIcon(partType, data.type), options,
                        (clicked, first) =>
                        {
                            _sections.ForEach(s => { if (s != clicked) s.Hide(); });
                            setSelected?.Invoke(first);
                        }, data.type);
                    _sections.Add(section);
                }
                UIHousingWorkbenchInfoToggle toggle = Instantiate(_prefabToggle, _anchorToggles);
                toggle.gameObject.SetActive(false);
                options.Add(toggle.gameObject);
                DB.ItemData partData = data;
                DB.Inventory.LoadItemPrefab(new ItemID(data.id), part =>
                {
                    if (part == null || toggle == null)
                    {
                        return;
                    }
                    bool owned = ManagerSingleton<DataManager>.get.db.Inventory.GetById_Item(partData.id) != null;
                    Item current = HouseEditor.Instance.GetCurrentWorkbenchPart(part.itemType);
                    toggle.Init(_toggleGroup, part, partData, null, current != null && current.id.ToString() == partData.id,
                        !owned && partData.unlock == UnlockType.Mission, owned, true, true, workbench.idInventory,
                        (type, icon) => _sections.ForEach(s => s.ChangeIcon(type, icon)),
                        item => onFocus?.Invoke(item), null,
                        item => { if (toggle.ActuallyPurchase()) onPurchase?.Invoke(item); });
                });
            }
            if (_sections.Count > 0)
            {
                _sections[0].OnClick();
            }
        }

        public void Close()
        {
            Clear();
            HouseEditor.Instance.ShowWorkbenchElems();
            gameObject.SetActive(false);
        }

        private void Clear()
        {
            foreach (UIHousingWorkbenchSectionButton section in _sections)
            {
                section.Delete();
                Destroy(section.gameObject);
            }
            _sections.Clear();
        }
    }
}
