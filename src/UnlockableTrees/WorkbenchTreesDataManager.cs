/*
 * Holds the serialized workbench trees and a list of cloned screenplay bonus assets, and answers
 * bonus and tree queries. Bonuses enter the list only through CloneBonus, which instantiates and
 * tracks a copy, and leave it through RemoveBonuses, which destroys every copy. Each bonus getter
 * scans the copies newest first, and the first active match decides the result; with no match the
 * input comes back unchanged. Two migration methods rebuild tree progress and tier levels from
 * save data: one from items bought through node unlock effects, the other from equipped inventory
 * items whose ids end in a level number.
 */
using DB;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnlockableTrees
{
    [Serializable]
    public class WorkbenchTreesDataManager
    {
        [SerializeField] private WorkbenchTreeData[] workbenchTrees = default;

        /// <summary>
        /// Owns the instantiated copies; the source assets passed to CloneBonus are not destroyed
        /// here.
        /// </summary>
        private List<ScreenplayBonusData> bonusesClonned = new List<ScreenplayBonusData>();

        public void Init(SaveGame _savegame)
        {
            if (_savegame != null)
            {
                // The time is cast to int, so a save whose time is below 1 skips tree
                // initialization.
                if ((int)_savegame.time > 0 && this.workbenchTrees != null && this.workbenchTrees.Length > 0)
                {
                    for (int i = 0; i < this.workbenchTrees.Length; i++)
                    {
                        this.workbenchTrees[i].Init();
                    }
                }
            }
        }

        public void RemoveBonuses()
        {
            for(int i = 0; i < bonusesClonned.Count; i++)
            {
                UnityEngine.Object.Destroy(bonusesClonned[i]);
            }
            bonusesClonned.Clear();
        }

        public ScreenplayBonusData CloneBonus(ScreenplayBonusData bonus)
        {
            ScreenplayBonusData result = null;
            if (bonus != null)
            {
                result = UnityEngine.Object.Instantiate(bonus);
                // Instantiate names the copy with a (Clone) suffix; this restores the source
                // asset's name on the copy.
                result.name = bonus.name;
                bonusesClonned.Add(result);
            }
            return result;
        }

        public float GetBonusEmojis(float initValue)
        {
            //output bonus emojis
            VideoCreationData videoData = null;
            // Video data comes from the capture-poses state, or while streaming from the preceding
            // prepare-stream state; in any other state no bonus applies.
            var captureState = ManagerSingleton<GameStateManager>.get.currentState as GameStateCaptureVideoPoses;
            if (captureState != null)
                videoData = captureState.videoData;
            else if (ManagerSingleton<GameStateManager>.get.currentState is GameStateChannelStream)
            {
                videoData = (ManagerSingleton<GameStateManager>.get.previousState as GameStatePrepareStream).videoData;
            }

            if (videoData != null)
            {
                for (int i = bonusesClonned.Count - 1; i >= 0; i--)
                {
                    // Scanning from the end means the most recently cloned matching bonus wins.
                    if (bonusesClonned[i].BonusDataType == ScreenplayBonusData.Type.Emojis && bonusesClonned[i].IsSame(videoData.entryGameState) && bonusesClonned[i].IsBonusActive())
                    {
                        // Returns the bonus multiplier itself, not initValue scaled by it.
                        return bonusesClonned[i].GetMultValue();
                    }
                }
                return initValue;
            }
            return initValue;
        }

        public float GetAudioStars(float currentStars)
        {
            //audio stars
            for (int i = bonusesClonned.Count - 1; i >= 0; i--)
            {
                // No screenplay or state match is needed here; the first active audio bonus
                // transforms the current stars.
                if (bonusesClonned[i].BonusDataType == ScreenplayBonusData.Type.ExtraVideoStarsAudio && bonusesClonned[i].IsBonusActive())
                    return bonusesClonned[i].ApplyBonus(currentStars);
            }
            return currentStars;
        }

        public float GetEndTimeBonus(float endTime, ScreenplayBonusData.Type type)
        {
            for (int i = bonusesClonned.Count - 1; i >= 0; i--)
            {
                // The caller chooses the bonus type, and the first active clone of that type
                // adjusts the end time through ApplyBonusNegative.
                if (bonusesClonned[i].BonusDataType == type && bonusesClonned[i].IsBonusActive())
                    return bonusesClonned[i].ApplyBonusNegative(endTime);
            }
            return endTime;
        }

        public float GetMinStarsBonus(float currentStars, Screenplay screenplay)
        {
            for (int i = bonusesClonned.Count - 1; i >= 0; i--)
            {
                // Mathf.Max only raises the rating: with 2 stars and a bonus sum of 3 the result
                // is 3, while 4 stars stay 4.
                if (bonusesClonned[i].BonusDataType == ScreenplayBonusData.Type.MinStars && bonusesClonned[i].IsSame(screenplay) && bonusesClonned[i].IsBonusActive())
                    return Mathf.Max(currentStars, bonusesClonned[i].GetSumValue());
            }
            return currentStars;
        }

        public WorkbenchTreeData GetTree(ItemID workbenchID, bool initTree = true)
        {
            for (int i = 0; i < this.workbenchTrees.Length; i++)
            {
                WorkbenchTreeData workbenchTreeData = this.workbenchTrees[i];
                // Unity's implicit bool check skips missing or destroyed tree entries.
                if (workbenchTreeData && workbenchTreeData.WorkbenchID == workbenchID)
                {
                    // With the default initTree, every lookup also calls Init on the tree it
                    // finds.
                    if (initTree)
                        workbenchTreeData.Init();
                    return workbenchTreeData;
                }
            }
            return null;
        }

        public bool TryUnlockTree(ItemID workbenchID)
        {
            WorkbenchTreeData tree = this.GetTree(workbenchID);
            // A workbench without a tree yields false and no unlock is attempted.
            return tree && tree.TryUnlockTree();
        }

        /// <summary>
        /// Walks each tree's first-branch chain through NextNodes[0], with lvl as the depth;
        /// whenever a node carries an unlock-items effect with any purchased item, the chain is
        /// equipped from the root down to that depth and tier lvl is recorded.
        /// </summary>
        public void MigrateWorkbenchPCCompoenents()
        {
            foreach(WorkbenchTreeData tree in workbenchTrees)
            {
                NodeData firstNode = tree.FirstRootNode();
                int lvl = 0;
                while(firstNode != null)
                {
                    if (firstNode.BonusEffectsPerLvl != null)
                    {
                        foreach (var bonus in firstNode.BonusEffectsPerLvl)
                        {
                            if (bonus != null)
                            {
                                UnlockItemsEffectData itemsData = bonus as UnlockItemsEffectData;
                                if (itemsData != null && itemsData.HasPurchasedAnyItem())
                                {
                                    //set nodes as bought
                                    NodeData storedNode = tree.FirstRootNode();
                                    // Runs lvl+1 times, equipping depths 0 through lvl: for lvl 2,
                                    // steps -1, 0 and 1 equip the root and the next two nodes. The
                                    // walk stops early where the chain ends.
                                    for (int step = -1; step < lvl; step++)
                                    {
                                        // If the tree has no root, the whole tree is equipped and
                                        // the root fetched again; that retry uses up one step.
                                        if (storedNode == null)
                                        {
                                            tree.Equip();
                                            storedNode = tree.FirstRootNode();
                                            if (storedNode == null)
                                                break;
                                            else continue;
                                        }
                                        WorkbenchNodeData workbenchNodeData = storedNode as WorkbenchNodeData;
                                        if (workbenchNodeData != null)
                                        {
                                            workbenchNodeData.Equip();
                                        }
                                        if (storedNode.NextNodes == null || storedNode.NextNodes.Length == 0)
                                            break;
                                        storedNode = storedNode.NextNodes[0];
                                    }

                                    // Called once per matching effect, so purchases at several
                                    // depths give several calls with rising lvl.
                                    ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.AddWorkbenchTierLvl(tree.WorkbenchID, lvl);

                                }
                            }
                        }
                    }
                    // Depth advances along the first branch only; other branches are never
                    // visited.
                    lvl++;
                    if(firstNode.NextNodes != null && firstNode.NextNodes.Length > 0)
                        firstNode = firstNode.NextNodes[0];
                    else firstNode = null;
                }
            }
        }

        public void MigrateWorkbenchLevels()
        {
            //workbenchID x items inv types
            Dictionary<string, List<InventoryItemType>> items = new()
            {
                {"Workbench_Gaming", new List<InventoryItemType>() { InventoryItemType.StorageSpaceConsoles, InventoryItemType.StorageSpaceGames } },
                {"Workbench_PC", new List<InventoryItemType>() { InventoryItemType.StorageSpaceComputer } },
                {"Workbench_Audio", new List<InventoryItemType>() { InventoryItemType.PostAudio } },
                {"Workbench_Edit", new List<InventoryItemType>() { InventoryItemType.PostVideo } },
                {"Workbench_Unboxing", new List<InventoryItemType>() { InventoryItemType.Unboxing } },
            };

            foreach(var workbench in workbenchTrees)
            {
                // Workbenches whose ItemID text is not in the table are skipped.
                if(items.ContainsKey(workbench.WorkbenchID.ToString()))
                {
                    var values = items[workbench.WorkbenchID.ToString()];
                    foreach(var inventoryType in values)
                    {
                        var itemsList = ManagerSingleton<DataManager>.get.db.Inventory.FillByType(inventoryType);
                        foreach(var item in itemsList)
                        {
                            // Only equipped items count, and each one runs its own equip pass and
                            // tier record.
                            if(item.equiped)
                            {
                                // The level is the last underscore-separated part of the id, or
                                // the part before it when the last one is Default in any letter
                                // case: an id ending _3 gives 3, one ending _2_default gives 2.
                                // Ids whose chosen part is not an integer are skipped.
                                var splittedID = item.id_item.Split('_');
                                if(splittedID.Length > 0)
                                {
                                    var number = splittedID[splittedID.Length - 1];
                                    if (number.ToUpper() == "DEFAULT")
                                    {
                                        if (splittedID.Length >= 2)
                                            number = splittedID[splittedID.Length - 2];
                                    }
                                    int level;
                                    if(Int32.TryParse(number, out level))
                                    {

                                        //local fix PC
                                        int pclvl = level - 2;
                                        // Other workbenches use level minus two, so level 4 gives
                                        // 2; the PC workbench maps 1, 2, 3, 4, 5 to -1, 1, 2, 4,
                                        // 5, and any other level keeps level minus two.
                                        if (workbench.WorkbenchID.ToString() == "Workbench_PC")
                                        {
                                            if (level == 1)
                                                pclvl = -1;
                                            else if (level == 2)
                                                pclvl = 1;
                                            else if (level == 3)
                                                pclvl = 2;
                                            else if (level == 4)
                                                pclvl = 4;
                                            else if (level == 5)
                                                pclvl = 5;
                                        }

                                        //set nodes as bought
                                        NodeData storedNode = null;
                                        // storedNode starts null, so step -1 only calls
                                        // EquipOverridedByLevel and fetches the root; steps 0 to
                                        // pclvl then equip depths 0 to pclvl. For pclvl -1 no node
                                        // is equipped, and for -2 or lower the loop body never
                                        // runs.
                                        for (int step = -1; step <= pclvl; step++)
                                        {
                                            if (storedNode == null)
                                            {
                                                workbench.EquipOverridedByLevel(level);
                                                storedNode = workbench.FirstRootNode();
                                                if (storedNode == null)
                                                    break;
                                                else continue;
                                            }
                                            WorkbenchNodeData workbenchNodeData = storedNode as WorkbenchNodeData;
                                            if (workbenchNodeData != null)
                                            {
                                                workbenchNodeData.Equip();
                                            }
                                            if (storedNode.NextNodes == null || storedNode.NextNodes.Length == 0)
                                                break;
                                            storedNode = storedNode.NextNodes[0];
                                        }

                                        // The tier is recorded even when the loop equipped
                                        // nothing, including negative values such as -1.
                                        ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.AddWorkbenchTierLvl(workbench.WorkbenchID, pclvl);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
