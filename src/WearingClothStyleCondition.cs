/*
 * Checks the saved inventory for items equipped in the current dressing space and looks up each
 * item's data row. It fires truePort as soon as one item carries any of the enabled styles in
 * trend_0, trend_1 or trend_2. Otherwise, it fires falsePort.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using XNode;

[Node.NodeWidth(300)]
[Node.CreateNodeMenu("Condition/Player/Wearing Dressing Style")]
public class WearingClothStyleCondition : SentenceNode
{
    public bool requiredFormal;
    public bool requiredCasual;
    public bool requiredSport;
    public bool requiredUnderwear;
    public bool requiredSwimsuit;
    public bool requiredCosplay;

    public SentencePort truePort;
    public SentencePort falsePort;

    protected override void Execute()
    {
        // Recover all the current clothes
        List<DB.Inventory> equippedItems = ManagerSingleton<DataManager>.get.db.Inventory
            .FillData((i) => { return (i.space == InventorySpace.CurrentDressing && i.equiped); });

        // The flags act as OR, not AND. For example, with requiredFormal and requiredSport set, a
        // casual shirt plus formal shoes gives truePort from the shoes.
        for (int i = 0; i < equippedItems.Count; i++)
        {
            var itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(equippedItems[i].id_item);

            // Items with no data row are skipped instead of ending the check.
            if(itemData != null)
            {
                // Check all the types we have required
                if(requiredFormal)
                {
                    if(itemData.trend_0 == TrendName.formal ||
                       itemData.trend_1 == TrendName.formal ||
                       itemData.trend_2 == TrendName.formal)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }

                // The order of these blocks only decides which test returns first; any hit leads
                // to the same truePort.
                if (requiredCasual)
                {
                    if (itemData.trend_0 == TrendName.casual ||
                       itemData.trend_1 == TrendName.casual ||
                       itemData.trend_2 == TrendName.casual)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }

                if (requiredSport)
                {
                    if (itemData.trend_0 == TrendName.sport ||
                       itemData.trend_1 == TrendName.sport ||
                       itemData.trend_2 == TrendName.sport)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }

                if (requiredUnderwear)
                {
                    if (itemData.trend_0 == TrendName.underwear ||
                       itemData.trend_1 == TrendName.underwear ||
                       itemData.trend_2 == TrendName.underwear)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }

                if (requiredSwimsuit)
                {
                    if (itemData.trend_0 == TrendName.swimsuit ||
                       itemData.trend_1 == TrendName.swimsuit ||
                       itemData.trend_2 == TrendName.swimsuit)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }

                if (requiredCosplay)
                {
                    if (itemData.trend_0 == TrendName.cosplay ||
                       itemData.trend_1 == TrendName.cosplay ||
                       itemData.trend_2 == TrendName.cosplay)
                    {
                        ExecutePort(GetOutputPort(nameof(truePort)));
                        return;
                    }
                }
            }
        }

        // Reached when no item matches, which includes the cases where no flag is set or nothing
        // is equipped.
        ExecutePort(GetOutputPort(nameof(falsePort)));
    }
}
