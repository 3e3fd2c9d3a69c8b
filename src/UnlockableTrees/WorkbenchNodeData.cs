/*
 * A node in a workbench tree whose level is the workbench's tier in the WorkbenchesTiers table. A
 * node is unlocked when that tier is at least its depth below the root. Buying a node needs both
 * the base checks and enough money, and it raises the tier by one. ApplyBonus moves down through
 * unlocked nodes only, and Equip copies this node's parameters into the workbench config.
 */
using System;
using UnityEngine;

namespace UnlockableTrees
{
    [CreateAssetMenu(menuName = "WorkbechTrees/WorkbechNode")]
    public class WorkbenchNodeData : NodeData
    {
        [SerializeField] int moneyCost;
        public WorkbenchParamDictionary parameters;
        [SerializeField] LocaleKey extraDescription;
        public LocaleKey ExtraDescription
        {
            get
            {
                return extraDescription;
            }
        }
        public int MoneyCost
        {
            get
            {
                return moneyCost;
            }
        }

        public ItemID WorkbenchID
        {
            get
            {
                return ((WorkbenchTreeData)TreeData).WorkbenchID;
            }
        }

        public static readonly int LockedNodeDefLvl = -1;

        public void Equip()
        {
            foreach (var workbenchParameter in parameters)
            {
                ManagerSingleton<DataManager>.get.db.WorkbenchConfig.SetConfigValue(workbenchParameter.Key, workbenchParameter.Value, true);
            }
        }

        public override void Init(TreeData treeData, NodeData parent, bool isRechableFromRoot, Action onPurchaseCallback)
        {
            unlockEffectsWithNode = true;

            // Depth sets the tier needed; for example, a root at depth 0 is unlocked at tier 0,
            // while a grandchild at depth 2 needs tier 2 or higher.
            isUnlocked = GetLvl((WorkbenchTreeData)treeData) >= GetTierLevel();
            for (int i = 0; i < BonusEffectsPerLvl.Length; i++)
            {
                BonusEffectsPerLvl[i].Init(null);
            }

            base.Init(treeData, parent, isRechableFromRoot, onPurchaseCallback);

            // A new list is built on each Init, so parameters do not pile up. Gaming storage space
            // is added before console storage space.
            Description.parameters = new System.Collections.Generic.List<string>();

            if ( parameters.ContainsKey(WorkbenchParamKey.GamingStorageSpace))
            {
                Description.parameters.Add(parameters[WorkbenchParamKey.GamingStorageSpace].ToString());
            }
            if (parameters.ContainsKey(WorkbenchParamKey.ConsoleStorageSpace))
            {
                Description.parameters.Add(parameters[WorkbenchParamKey.ConsoleStorageSpace].ToString());
            }
        }

        public override void CheckUnlockedState(TreeData treeData, NodeData _parent)
        {
            // The parent field is assigned before the depth is worked out again from the Parent
            // chain.
            parent = _parent;
            isUnlocked = GetLvl((WorkbenchTreeData)treeData) >= GetTierLevel();
        }

        /// <summary>
        /// Counts ancestors up to the root, so a root has depth 0.
        /// </summary>
        int GetTierLevel()
        {
            int depth = 0;
            NodeData parentNodeData = Parent;
            while (parentNodeData != null)
            {
                depth += 1;
                parentNodeData = parentNodeData.Parent;
            }
            return depth;
        }

        /// <summary>
        /// A locked node stops the descent, so its children's bonuses are not applied through it
        /// even if they are set.
        /// </summary>
        public override void ApplyBonus()
        {
            if (isUnlocked)
            {
                base.ApplyBonus();
                for (int i = 0; i < NextNodes.Length; i++)
                {
                    if (NextNodes[i] != null)
                    {
                        NextNodes[i].ApplyBonus();
                    }
                }
            }
        }

        public override int GetLevelIndex()
        {
            // This returns the raw level, without the offset of 2 that screenplay nodes use.
            return CurrentLvl;
        }

        private int GetLvl(WorkbenchTreeData workbenchTreeData)
        {
            return ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.GetWorkbenchTierLvl(workbenchTreeData.WorkbenchID);
        }

        protected override int GetLvl()
        {
            return ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.GetWorkbenchTierLvl(((WorkbenchTreeData)TreeData).WorkbenchID);
        }

        protected override void AddOneLvl()
        {
            ManagerSingleton<DataManager>.get.db.WorkbenchesTiers.AddWorkbenchTierLvl(((WorkbenchTreeData)TreeData).WorkbenchID, CurrentLvl + 1);
        }

        protected override void OnNodePurchased()
        {
            AddOneLvl();
        }

        protected override ResultCanBuySmth CanBuyThisNode()
        {
            // Base failures are returned first, so NoMoney is reported only when every other check
            // passes.
            ResultCanBuySmth result = base.CanBuyThisNode();
            if (result != ResultCanBuySmth.CanBuyIt)
            {
                return result;
            }
            if (!ManagerSingleton<DataManager>.get.money.CanSpendMoney(moneyCost))
            {
                return ResultCanBuySmth.NoMoney;
            }
            return ResultCanBuySmth.CanBuyIt;
        }

        protected override bool BuyThisNode()
        {
            // The && short-circuits, so money is spent only when base.BuyThisNode returns true.
            return base.BuyThisNode() && ManagerSingleton<DataManager>.get.money.SpendMoney(moneyCost);
        }
    }
}
