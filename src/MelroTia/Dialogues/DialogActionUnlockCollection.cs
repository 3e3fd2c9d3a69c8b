/*
 * Dialogue graph action node that unlocks an item collection in the inventory when executed. It
 * uses the value on its input port, or else the field.
 */
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [CreateNodeMenu("Dialogues/Actions/Items/Unlock Collection")]
    public class DialogActionUnlockCollection : DialogueAction
    {
        public ItemCollection _collection;

        public override void Execute()
        {
            ItemCollection collection = GetInputValue("_collection", this._collection);
            DataManager.get.inventory.UnlockItemCollection(collection);
        }
        public override bool IsAvailable() => true;
    }
}
