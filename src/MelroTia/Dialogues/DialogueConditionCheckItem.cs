/*
 * Condition that checks an item against the inventory in one of two modes: whether enough of it is
 * owned, or whether an amount can still be added to a space. A null item or a missing data manager
 * follows the false port.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Items/Item in inventory")]
    public class DialogueConditionCheckItem : DialogueConditionSimple
    {
        enum ItemCheck
        {
            HasAmount,
            CanAddAmount
        }
        [SerializeField]
        private ItemCheck checkType;
        public ItemID itemId;
        public bool checkAnyInventory;
        public InventorySpace space;
        public int amount = 1;

        public override NodePort Check()
        {
            if(itemId != null && DataManager.get != null)
            {
                // The item data is fetched first but is read only by the CanAddAmount branch,
                // which needs its type.
                DB.ItemData item = DataManager.get.db.ItemData.GetByID(itemId.ToString());

                switch (checkType)
                {
                    case ItemCheck.HasAmount:

                        // Any-inventory mode compares the total owned amount. Otherwise the number
                        // of matching rows in the chosen space is compared, so 2 rows against an
                        // amount of 3 fails.
                        if (checkAnyInventory)
                        {
                            if (DataManager.get.db.Inventory.GetOwnedAmount(itemId) < amount)
                                return GetOutputPort(nameof(_false));
                            return GetOutputPort(nameof(_true));
                        }
                        else
                        {
                            var items = DataManager.get.db.Inventory.FillData(i => i.id_item == itemId.ToString()
                            && i.space == space);

                            if (items.Count < amount)
                                return GetOutputPort(nameof(_false));
                            return GetOutputPort(nameof(_true));
                        }
                    case ItemCheck.CanAddAmount:

                        if (!DataManager.get.inventory.CanAddItem(itemId, item.type, space, amount))
                            return GetOutputPort(nameof(_false));
                        return GetOutputPort(nameof(_true));

                }

            }

            return GetOutputPort(nameof(_false));
        }
    }
}
