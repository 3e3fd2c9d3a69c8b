/*
 * Describes what unlocking a workbench tree requires: an optional screenplay plus money and
 * talent-point costs, set through serialized fields. TryUnlock succeeds at once when a tier record
 * exists. Otherwise, when the screenplay is discovered and CanAffortIt passes, it spends each
 * positive cost, creates the tier record at the locked-node default level, puts one workbench item
 * into unused-workbench inventory and sends an analytics event. The query methods read the tier
 * table and inventory, where an existing tier record means unlocked.
 */
using System;
using UnityEngine;

namespace UnlockableTrees
{
    [Serializable]
    public class WorkbenchTreeUnlockCondition
    {
        [SerializeField] private Screenplay requiredScreenplay;
        [SerializeField] private float moneyCost;
        [SerializeField] private float talentPointsCost;

        /// <summary>
        /// Both cost getters truncate toward zero, so 12.7 reads as 12, while the checks and
        /// spending use the float value.
        /// </summary>
        public int TalentPointsCost { get { return (int)(this.talentPointsCost); } }
        public int CoinsCost { get { return (int)(this.moneyCost); } }

        public bool TryUnlock(ItemID workbechID)
        {
            if (this.IsUnlocked(workbechID))
            {
                return true;
            }

            // Affordability is checked before anything is spent, so a failed check leaves money
            // and talent points unchanged.
            if (IsScreenplayUnlocked() && CanAffortIt() == ResultCanBuySmth.CanBuyIt)
            {
                if (moneyCost > 0f)
                {
                    ManagerSingleton<DataManager>.get.money.SpendMoney(moneyCost);
                }
                if (talentPointsCost > 0f)
                {
                    ManagerSingleton<DataManager>.get.talentPoints.SpendTalentPoints(talentPointsCost);
                }

                ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.AddWorkbenchTierLvl(workbechID, WorkbenchNodeData.LockedNodeDefLvl);
                ManagerSingleton<DataManager>.get.db.Inventory.AddItem(workbechID, 1, InventorySpace.WorkbenchUnused, false, -1, 0f, ItemState.Fine, false, 0f, false, false, false);
                AnalyticsTracker.TrackEvent(AnalyticsCategoty.Features, "WorkbenchTreeUnlocks",
                    $"{workbechID}_{ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.GetWorkbenchTierLvl(workbechID)}", 1);

                return true;
            }

            return false;
        }

        public ResultCanBuySmth CanAffortIt()
        {
            DataManager datamanager = ManagerSingleton<DataManager>.get;
            MoneyDataManager dataMoneyManager = datamanager.money;
            // Money is tested first, so with both short the result is NoMoney. A cost of zero or
            // less always passes its check.
            if (this.moneyCost <= 0f || dataMoneyManager.GetMoney() >= this.moneyCost)
            {
                TalentPointsDataManager dataTalentPointsManager = datamanager.talentPoints;
                if (this.talentPointsCost <= 0f || dataTalentPointsManager.GetTalentPoints() >= this.talentPointsCost)
                {
                    return ResultCanBuySmth.CanBuyIt;
                }
                return ResultCanBuySmth.NoTalenPoints;
            }
            return ResultCanBuySmth.NoMoney;
        }

        public string GetRequirements()
        {
            if (this.requiredScreenplay != null)
            {
                // Returns the localized name of the required screenplay, or an empty string when
                // none is set.
                return this.requiredScreenplay.screenplayName.locale;
            }
            return string.Empty;
        }

        public bool IsScreenplayUnlocked()
        {
            // With no required screenplay this holds; otherwise a discovery record must exist
            // under the screenplay asset's name.
            return this.requiredScreenplay == null
                || (ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(this.requiredScreenplay.name) != null);
        }

        public bool IsPlaced(ItemID workbenchID)
        {
            return ManagerSingleton<DataManager>.get.inventory.GetItemInventory(workbenchID, InventorySpace.HomeSpace) != null ? true : false;
        }

        public bool IsBought(ItemID workbenchID)
        {
            // True when the tree is unlocked, the workbench is placed at home, or an unused copy
            // sits in inventory.
            return this.IsUnlocked(workbenchID) || this.IsPlaced(workbenchID) || ManagerSingleton<DataManager>.get.inventory.GetItemInventory(workbenchID, InventorySpace.WorkbenchUnused) != null ? true : false;
        }

        public bool IsUnlocked(ItemID workbechID)
        {
            return ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.GetByID(workbechID.ToString()) != null ? true : false;
        }

        public int GetLevel(ItemID workbechID)
        {
            var db = ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.GetByID(workbechID.ToString());
            // -1 marks a workbench that has no tier record.
            return db == null ? -1 : db.level;
        }
    }
}
