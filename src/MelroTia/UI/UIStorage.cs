/*
 * Inventory view for the storage space that grows or shrinks the storage capacity after the view
 * is initialized and after every item move. When storage is full, it asks the inventory data to
 * increase its size and expands the view. When more than increaseStorageRate slots are free, it
 * computes a smaller size, writes it to the save data and shrinks the view.
 */
using UnityEngine;

namespace MelroTia.UI
{
    public class UIStorage : UIInventory
    { 

        #region MonoBehaviour

        protected override void OnEnable()
        {
            base.OnEnable();
        }

        protected override void Initialize()
        {
            base.Initialize();

            CheckStorageToBeResized();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }
        #endregion

        public override void MoveItem()
        {
            base.MoveItem();

            CheckStorageToBeResized();
        }

        private void CheckStorageToBeResized()
        {
            if (IsStorageFull())
            {
                DataManager.get.inventory.CheckIncreaseStorageSize();
                
                IncreaseStorage(DataManager.get.inventory.GetCurrentstorageSize(), null);
            }
            else if (GetFreeStorageSpots() > DataManager.get.inventory.increaseStorageRate)
            {
                // Position of the last stored entry, or 0 when storage is null or empty.
                int actualMaxId = 0;
                if (data.storage != null && data.storage.Count > 0)
                {
                    actualMaxId = data.storage[data.storage.Count - 1].position;
                }
                int newSize;
                // Uses the minimum size when the last position is below it, unless the current
                // size already equals the minimum.
                if (actualMaxId < DataManager.get.inventory.GetMinimumStorageSize() && DataManager.get.inventory.GetCurrentstorageSize() != DataManager.get.inventory.GetMinimumStorageSize())
                {
                    newSize = DataManager.get.inventory.GetMinimumStorageSize();
                }
                else
                {
                    // Rounds up to a multiple of increaseStorageRate, never going below the
                    // minimum. Example: with rate 10 and minimum 20, last position 37 gives 40,
                    // position 40 stays 40, and position 12 with the size already at 20 gives 20.
                    newSize = actualMaxId;
                    while (newSize % DataManager.get.inventory.increaseStorageRate != 0)
                    {
                        newSize++;
                    }
                    newSize = Mathf.Max(newSize, DataManager.get.inventory.GetMinimumStorageSize());
                }
                ChangeStorageSize(newSize);
                // Called after the new size has been stored in the save data.
                ReduceStorage(DataManager.get.inventory.GetCurrentstorageSize(), null);
            }
        }

        private void ChangeStorageSize(int newSize)
        {
            DataManager.get.saveGame.storage_space = newSize;
        }

        private bool IsStorageFull()
        {
            return DataManager.get.db.Inventory.SpaceIsFull(InventorySpace.Storage);
        }

        private int GetFreeStorageSpots()
        {
            return DataManager.get.db.Inventory.GetEmptySlotsNumber(InventorySpace.Storage, DataManager.get.inventory.GetCurrentstorageSize());
        }
    }
}
