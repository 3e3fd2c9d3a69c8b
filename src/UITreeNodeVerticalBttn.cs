/*
 * Vertical screenplay node with a row of effect panels indexed by level. Init first decides
 * whether a live-streaming node is blocked, then sets the node's own state. Effect panels are
 * shown as owned up to the current level and available for the next one, and slots beyond the
 * bonus-effect count are hidden. A blocked node reports nothing to buy and an Unknown
 * affordability.
 */
using DB;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UITreeNodeVerticalBttn : UITreeNodeBttn
{
    #region SERIALIZED_FIELDS

    [SerializeField] UnlockableTrees.ScreenplayNodeData nodeData = null;
    [SerializeField] UIUnlockablePanel[] effectsNodes = null;

    #endregion
    #region PROPERTIES

    public UIUnlockablePanel[] EffectNodes => effectsNodes;
    /// <summary>
    /// Recomputed in Init after base.Init, so the IsAnyPurchaseLeft check inside base.Init sees the
    /// value left by the previous Init (false the first time).
    /// </summary>
    private bool streamingLocked = false;

    #endregion

    #region METHODS

    public override void Init(Action<UITreeNodeBttn> onTreeNodeSelected)
    {
        base.Init(onTreeNodeSelected);

        bool isUnlocked = nodeData.IsUnlocked;
        bool canBeUnlocked = nodeData.IsRechableFromRoot && CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt;

        // Without a ScreenplayUnlock, default trend and channel type are used.
        var trend = nodeData.ScreenplayUnlock != null ? nodeData.ScreenplayUnlock.trend : default(TrendName);
        var chType = nodeData.ScreenplayUnlock != null ? nodeData.ScreenplayUnlock.channelType : default(ChannelType);
        
        // Blocked only for ulive channels while the drone IA feature is locked, and never for the
        // IRL trend. For example, ulive with IA locked and trend IRL is not blocked.
        streamingLocked = (chType == ChannelType.ulive
                           && !ManagerSingleton<DataManager>.get.drone.IsFeatureUnlocked(DroneFeature.IA)
                           && trend != TrendName.IRL);
        
        // The streamingLocked argument is false, so a blocked node falls to the plain locked
        // state: its affordability is Unknown, which makes available false.
        SetUnlockState(isUnlocked,
                       canBeUnlocked && CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt,
                       CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt, 
                       false);

        // Example: with currentLevel 1 on an unlocked node, slots 0 and 1 show owned, slot 2 shows
        // available if affordable, and later slots show locked.
        int currentLevel = nodeData.GetLevelIndex();
        int bonusEffectsLength = nodeData.BonusEffectsPerLvl.Length;

        for (int i = 0; i < effectsNodes.Length; i++)
        {
            bool isCurrentAvailable = i <= currentLevel && isUnlocked;
            bool isNextAvailable = i == currentLevel + 1 && isUnlocked;

            UIUnlockablePanel effectNode = effectsNodes[i];

            // Unity's null check skips empty or destroyed slots.
            if (effectNode)
            {
                // Slots past BonusEffectsPerLvl have no effect, so they are hidden.
                if (i < bonusEffectsLength)
                {
                    effectNode.SetUnlockState(isCurrentAvailable,
                                              isNextAvailable && CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt,
                                              CanAffortNextPurchase() == UnlockableTrees.ResultCanBuySmth.CanBuyIt);
                }
                else
                {
                    effectNode.UnsetupState();
                }
            }
        }
    }
    
    public override bool IsAnyPurchaseLeft()
    {
        return nodeData.CanPurchase && !streamingLocked;
    }

    public override ScriptableObject GetData()
    {
        return nodeData;
    }

    public override void Purchase()
    {
        nodeData.Purchase();
    }

    public override UnlockableTrees.ResultCanBuySmth CanAffortNextPurchase()
    {
        if (streamingLocked)
        {
            // Unknown matches no case in TryPurchase, so a blocked node's click does nothing.
            return UnlockableTrees.ResultCanBuySmth.Unknown;
        }

        return nodeData.CanAffortNextPurchase();
    }

    #endregion
}
