/*
 * Condition that passes when any equipped item in the current dressing space carries a required
 * style in any of its three trend slots. The flags are alternatives: with both formal and sport
 * set, one formal item is enough. With no flag set, the check always fails.
 */
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace MelroTia.Dialogues
{
    [NodeWidth(300)]
    [CreateNodeMenu("Dialogues/Conditions/Items/Wearing Cloth Style")]
    public class DialogueConditionClothType : DialogueConditionSimple
    {
        public bool requiredFormal;
        public bool requiredCasual;
        public bool requiredSport;
        public bool requiredUnderwear;
        public bool requiredSwimsuit;
        public bool requiredCosplay;

        public override NodePort Check()
        {
            // Only rows that are both in the current dressing space and marked as equipped are
            // checked.
            List<DB.Inventory> inventory = DataManager.get.db.Inventory.FillData(i => i.space == InventorySpace.CurrentDressing
            && i.equiped);

            for( int i = 0; i < inventory.Count; i++)
            {
                DB.ItemData data = DataManager.get.db.ItemData.GetByID(inventory[i].id_item);

                // Inventory rows whose item data cannot be found are skipped.
                if (data != null)
                {
                    // Checks run in flag order and return at the first match, so the result shows
                    // only that some flag matched, not which one.
                    if(requiredFormal)
                    {
                        if (data.trend_0 == TrendName.formal || data.trend_1 == TrendName.formal || data.trend_2 == TrendName.formal)
                            return GetOutputPort(nameof(_true));
                    }

                    if (requiredCasual)
                    {
                        if (data.trend_0 == TrendName.casual || data.trend_1 == TrendName.casual || data.trend_2 == TrendName.casual)
                            return GetOutputPort(nameof(_true));
                    }

                    if (requiredSport)
                    {
                        if (data.trend_0 == TrendName.sport || data.trend_1 == TrendName.sport || data.trend_2 == TrendName.sport)
                            return GetOutputPort(nameof(_true));
                    }

                    if (requiredUnderwear)
                    {
                        if (data.trend_0 == TrendName.underwear || data.trend_1 == TrendName.underwear || data.trend_2 == TrendName.underwear)
                            return GetOutputPort(nameof(_true));
                    }

                    if (requiredSwimsuit)
                    {
                        if (data.trend_0 == TrendName.swimsuit || data.trend_1 == TrendName.swimsuit || data.trend_2 == TrendName.swimsuit)
                            return GetOutputPort(nameof(_true));
                    }

                    if (requiredCosplay)
                    {
                        if (data.trend_0 == TrendName.cosplay || data.trend_1 == TrendName.cosplay || data.trend_2 == TrendName.cosplay)
                            return GetOutputPort(nameof(_true));
                    }
                }
            }

            // Reached when no equipped item matches any set flag, including when nothing is
            // equipped.
            return GetOutputPort(nameof(_false));

        }
    }
}
