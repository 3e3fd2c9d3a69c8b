/*
 * Dialogue action that unlocks some item of the chosen inventory type. When an item ID comes back,
 * it records that item as a single purchase stamped with the current game time.
 */
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Actions/Items/Unlock any dressing item")]
    public class DialogueActionUnlockAnyDressItem : DialogueAction
    {
        public InventoryItemType type;

        public override void Execute()
        {
            RegisterAsPurchase(DataManager.get.inventory.UnlockAnyItemType(type));
        }

        /// <summary>
        /// A null ID means nothing was unlocked, so no purchase row is saved.
        /// </summary>
        private static void RegisterAsPurchase(string itemId)
        {
            if (itemId == null)
                return;
            DataManager.get.db.PurchasedItems.Save(new DB.PurchasedItems()
            {
                item_id = (itemId).ToString(),
                amount = 1,
                purchase_date = TimeManager.get.Time.Value
            }, true);
        }

        public override bool IsAvailable()
        {
            return true;
        }
    }
}
