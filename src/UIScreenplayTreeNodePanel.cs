/*
 * Fills the detail panel for a selected screenplay node in the skills tree: title, level, cost,
 * the required previous node, the unlock state and up to nodeBonusPanels.Length per-level bonus
 * rows. Setup takes the node's data and the vertical tree button that was selected. It derives
 * three flags that drive all coloring: unlocked, reachable from the root, and streamingLocked. A
 * reachable streaming-locked node is shown as locked, with a message naming the required drone
 * feature that is filled in from item data loaded by callback.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenplayTreeNodePanel : UITreeNodePanel
{
    [Header("Reference")]
    [SerializeField]
    private TextMeshProUGUI titleScreenplay;
    [SerializeField]
    private TextMeshProUGUI screenplayName;
    [SerializeField]
    private TextMeshProUGUI screenplayDescription;
    [SerializeField]
    private TextMeshProUGUI screenplayLvl;
    [SerializeField]
    private TextMeshProUGUI requiredText;
    [SerializeField]
    private TextMeshProUGUI screenplayLvlTitle;
    [SerializeField]
    private TextMeshProUGUI screenplayCost;
    [SerializeField]
    private TextMeshProUGUI streamingBlockedScreenplayCost;
    [SerializeField]
    private TextMeshProUGUI streamingLockedText;
    /// <summary>
    /// Defaults for the inspector colors; lockColor marks costs the player cannot pay.
    /// </summary>
    [SerializeField]
    private Color lockColor = new Color32(255, 81, 69, 255);
    [SerializeField]
    private Color backgroundColor = new Color32(110, 125, 156, 255);
    [SerializeField]
    private Color unlockIconColor = new Color32(69, 83, 122, 255);
    [SerializeField]
    private Color lockBackgroundColor = new Color32(104, 124, 179, 255);
    [SerializeField]
    private UIUnlockablePanel screenplayUnlockPanel;
    [SerializeField]
    private GameObject railThirdUpgrade;

    [SerializeField]
    private UIScreenplayNodeBonusPanel[] nodeBonusPanels;
    [SerializeField]
    private Image icon;

    [SerializeField]
    private bool hasPoints = false;
    [SerializeField]
    private Image iconBg;
    [SerializeField]
    private Sprite iconBgSpriteBlocked;
    [SerializeField]
    private Sprite iconBgSpriteAveilable;

    /// <summary>
    /// Recomputed on every Setup from the node's channel, trend and drone state.
    /// </summary>
    private bool streamingLocked = false;

    public override void Setup(ScriptableObject node, UITreeNodeBttn bttn)
    {
        UITreeNodeVerticalBttn nodeBttn = bttn as UITreeNodeVerticalBttn;

        // The detail icon keeps its previous sprite when the button has none.
        if (nodeBttn.Icon != null && nodeBttn.Icon.sprite!= null) // Icon found
        {
            icon.sprite = nodeBttn.Icon.sprite;
        }

        UnlockableTrees.ScreenplayNodeData data = node as UnlockableTrees.ScreenplayNodeData;
        int currentLvl = data.CurrentLvl;
        bool isUnlocked = data.IsUnlocked;
        bool isReachableFromRoot = data.IsRechableFromRoot;
        ChannelType channelType = data.ScreenplayUnlock != null ? data.ScreenplayUnlock.channelType : default(ChannelType);
        TrendName trend = data.ScreenplayUnlock != null ? data.ScreenplayUnlock.trend : default(TrendName);
        // Locked for streaming only when the node unlocks a ulive screenplay, the drone's IA
        // feature is not unlocked and the trend is not IRL; a node without ScreenplayUnlock is
        // never streaming-locked.
        streamingLocked = (data.ScreenplayUnlock != null && channelType == ChannelType.ulive && !ManagerSingleton<DataManager>.get.drone.IsFeatureUnlocked(DroneFeature.IA) && trend !=  TrendName.IRL);

        titleScreenplay.text = data.ScreenplayUnlock != null ? data.ScreenplayUnlock.screenplayName.locale : "";
        screenplayLvl.text = currentLvl.ToString();
        screenplayName.text = data.Title.locale.ToString();
        screenplayDescription.text = data.Description.locale.ToString();
        screenplayCost.text = data.TalentPointsCost.ToString();

        // requiredText names the parent: its unlocked screenplay's name when it has one, else its
        // title, and empty for a root node.
        UnlockableTrees.ScreenplayNodeData parentNodeData = data.Parent != null ? data.Parent as UnlockableTrees.ScreenplayNodeData : null;

        if (parentNodeData != null && parentNodeData.ScreenplayUnlock != null) // Chocolate to fix the title of the previous node
        {
            requiredText.text = parentNodeData.ScreenplayUnlock.screenplayName.locale;
        }
        else
        {
            requiredText.text = parentNodeData != null ? parentNodeData.Title.locale : "";
        }



        screenplayLvl.gameObject.SetActive(isUnlocked);
        screenplayLvlTitle.gameObject.SetActive(isUnlocked);

        // hasPoints is true when the balance equals or exceeds the cost, e.g. 5 points for a cost
        // of 5.
        if(ManagerSingleton<DataManager>.get.talentPoints.GetTalentPoints() >= data.TalentPointsCost)
        {
            hasPoints = true;
        }
        else
        {
            hasPoints = false;
        }

        // A reachable node that is streaming-locked is reported to the unlock panel as neither
        // unlocked nor available, with a fourth argument set to true; every other case passes the
        // node's own state.
        if (isReachableFromRoot && streamingLocked)
        {

            screenplayUnlockPanel.SetUnlockState(false, false, hasPoints, true);
        }
        else
        {
            screenplayUnlockPanel.SetUnlockState(isUnlocked, isReachableFromRoot, hasPoints);
        }
        
        // Color order: unlocked nodes use unlockIconColor text. Reachable ones are dimmed if
        // streaming-locked or unaffordable and shown white otherwise. Unreachable ones are dimmed.
        if (isUnlocked)
        {
            screenplayName.color = unlockIconColor;
            screenplayDescription.color = unlockIconColor;
            icon.color = Color.white;
        }
        else if (isReachableFromRoot)
        {
            if (streamingLocked)
            {
                ShowUnlocked();
                // The message starts empty and is only set by a loaded drone-feature item whose
                // droneFeature is IA, so it stays empty if no such item loads.
                streamingLockedText.text = string.Empty;
                streamingBlockedScreenplayCost.text = data.TalentPointsCost.ToString();
                List<DB.ItemData> ts = ManagerSingleton<DataManager>.get.db.ItemData.FillByType(InventoryItemType.DroneFeature);
                for (int i = 0; i < ts.Count; i++)
                {
                    DB.Inventory.LoadItemPrefab(ts[i].ItemID, delegate (Item loadedItem)
                    {
                        if(loadedItem.droneFeature == DroneFeature.IA)
                        {
                            streamingLockedText.text = LocaleManager.getLiteral("_skillstree_video_type_feature_required", new string[] { loadedItem.id.Locale });
                        }
                    });
                }
            }
            else if(hasPoints)
            {
                screenplayName.color = Color.white;
                screenplayDescription.color = Color.white;
                icon.color = Color.white;

                iconBg.sprite = iconBgSpriteAveilable;
            }
            else
            {
                ShowUnlocked();
            }
        }
        else
        {
            ShowUnlocked();
        }

        if (!ManagerSingleton<DataManager>.get.talentPoints.CanSpendTalentPoints(data.TalentPointsCost))
        {
            screenplayCost.color = lockColor; // Red costum color for costs lock
            streamingBlockedScreenplayCost.color = lockColor;
        }
        else
        {
            screenplayCost.color = Color.white;
            streamingBlockedScreenplayCost.color = Color.white;
        }

        UnlockableTrees.BaseUnlockEffectData[] effects = data.BonusEffectsPerLvl;
        int effectCount = effects.Length;
        int currentLvlIndex = data.CurrentLvlIndex;
        // The third upgrade rail is shown by default and hidden as soon as any bonus row has no
        // effect to show.
        railThirdUpgrade.SetActive(true);
        for (int i = 0; i < nodeBonusPanels.Length; i++)
        {
            // A row is unlocked up to the current level index and reachable only at the next one,
            // both only if the node itself is unlocked. Example: CurrentLvlIndex 0 with three rows
            // gives row 0 unlocked, row 1 reachable, row 2 locked.
            isUnlocked = i <= currentLvlIndex && data.IsUnlocked;
            isReachableFromRoot = (i == currentLvlIndex + 1) && data.IsUnlocked;
            UIScreenplayNodeBonusPanel nodePanel = nodeBonusPanels[i];
            if (nodePanel)
            {

                if (i < effectCount)
                {
                    // Each row's required text is the node title for row 0 and the previous
                    // effect's title after that; its icon comes from the button's matching effect
                    // node when one exists.
                    nodePanel.Setup(effects[i] as UnlockableTrees.ScreenplayEffectData, i == 0 ? data.Title.locale : effects[i - 1].Title, isUnlocked, isReachableFromRoot, nodeBttn.EffectNodes != null && i < nodeBttn.EffectNodes.Length? nodeBttn.EffectNodes[i].Icon : null, currentLvl);
                }
                else
                {
                    nodePanel.Unsetup();
                    railThirdUpgrade.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Applies the dimmed look: background-colored text, a lockBackgroundColor icon and the blocked
    /// icon background sprite.
    /// </summary>
    private void ShowUnlocked()
    {
        screenplayName.color = backgroundColor;
        screenplayDescription.color = backgroundColor;
        icon.color = lockBackgroundColor;

        iconBg.sprite = iconBgSpriteBlocked;
    }

    public override void Unsetup()
    {
        
    }
}
