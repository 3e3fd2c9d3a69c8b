using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tier node of a horizontal workbench tree, bound to WorkbenchNodeData. Its lock state and label
/// colour depend first on whether the owning tree is bought. Buying a tier also equips it.
/// </summary>
public class UITreeNodeHorizontalTierBttn : UITreeNodeBttn
{
    #region FIELDS

    [SerializeField] UnlockableTrees.WorkbenchNodeData nodeData = null;
    [SerializeField] TextMeshProUGUI text = null;

    #endregion
    #region METHODS

    public override void Init(Action<UITreeNodeBttn> onTreeNodeSelected)
    {
        base.Init(onTreeNodeSelected);

        // Until the parent tree is bought, every tier shows as locked with grey-blue text,
        // whatever its own data says.
        if ((nodeData.TreeData as UnlockableTrees.WorkbenchTreeData).IsBought)
        {
            SetUnlockState(nodeData.IsUnlocked,
                           nodeData.IsRechableFromRoot && CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt,
                           CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt);

            // White text marks owned nodes and nodes that are reachable and affordable, matching
            // the owned and available states. Every other case gets grey-blue (110,125,156).
            if (nodeData.IsUnlocked || nodeData.IsRechableFromRoot && CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt)
                text.color = new Color32(255, 255, 255, 255);
            else
                text.color = new Color32(110, 125, 156, 255);
        }
        else
        {
            SetUnlockState(false, false, false);
            text.color = new Color32(110, 125, 156, 255);
        }
    }

    public override bool IsAnyPurchaseLeft()
    {
        // Tiers of an unbought tree report nothing to buy, so base.Init wires no click purchase
        // for them.
        return (nodeData.TreeData as UnlockableTrees.WorkbenchTreeData).IsBought && nodeData.CanPurchase;
    }

    public override ScriptableObject GetData()
    {
        return nodeData;
    }

    public override void Purchase()
    {
        // Purchase then Equip, so a newly bought tier becomes the active one at once.
        nodeData.Purchase();
        nodeData.Equip();
    }

    public override UnlockableTrees.ResultCanBuySmth CanAffortNextPurchase()
    {
        return nodeData.CanAffortNextPurchase();
    }

    #endregion
}
