using System;
using UnityEngine;

namespace UnlockableTrees
{
    // A node of an unlock tree: bought with talent points once its parent is bought; screenplay
    // nodes then sell their bonus levels one by one, other nodes bring their effects with them.
    public abstract class NodeData : ScriptableObject
    {
        [SerializeField] LocaleKey title;
        [SerializeField] LocaleKey description;
        [SerializeField] int talentPointsCost;
        [SerializeField] BaseUnlockEffectData[] bonusEffectsPerLvl = new BaseUnlockEffectData[0];
        [SerializeField] NodeData[] nextNodes = new NodeData[0];

        [NonSerialized] protected bool isUnlocked;
        [NonSerialized] protected bool unlockEffectsWithNode;
        [NonSerialized] protected NodeData parent;
        [NonSerialized] private TreeData treeData;
        [NonSerialized] private bool isRechableFromRoot;
        [NonSerialized] private Action onPurchase;

        public LocaleKey Title => title;
        public LocaleKey Description => description;
        public int TalentPointsCost => talentPointsCost;
        public BaseUnlockEffectData[] BonusEffectsPerLvl => bonusEffectsPerLvl;
        public NodeData[] NextNodes => nextNodes;
        public NodeData Parent => parent;
        public TreeData TreeData => treeData;
        public bool IsUnlocked => isUnlocked;
        public bool IsRechableFromRoot => isRechableFromRoot;
        public int CurrentLvl => GetLvl();
        public bool CanPurchase => isRechableFromRoot && (!isUnlocked || HasNextLevel);

        private bool HasNextLevel => !unlockEffectsWithNode && GetLevelIndex() + 1 < bonusEffectsPerLvl.Length;
        private int NextLevelCost => bonusEffectsPerLvl[GetLevelIndex() + 1] is ScreenplayEffectData effect ? effect.TalentPointsCost : 0;

        public abstract void CheckUnlockedState(TreeData treeData, NodeData parent);
        public abstract int GetLevelIndex();
        protected abstract int GetLvl();
        protected abstract void AddOneLvl();
        protected abstract void OnNodePurchased();

        public virtual void Init(TreeData treeData, NodeData parent, bool isRechableFromRoot, Action onPurchaseCallback)
        {
            this.treeData = treeData;
            this.parent = parent;
            this.isRechableFromRoot = isRechableFromRoot;
            onPurchase = onPurchaseCallback;
            foreach (NodeData next in nextNodes)
            {
                if (next != null)
                {
                    next.Init(treeData, this, isRechableFromRoot && isUnlocked, onPurchaseCallback);
                }
            }
        }

        public virtual void ApplyBonus()
        {
            if (!isUnlocked)
            {
                return;
            }
            int count = unlockEffectsWithNode ? bonusEffectsPerLvl.Length : Mathf.Min(GetLevelIndex() + 1, bonusEffectsPerLvl.Length);
            for (int i = 0; i < count; i++)
            {
                if (bonusEffectsPerLvl[i] != null)
                {
                    bonusEffectsPerLvl[i].Apply();
                }
            }
        }

        protected virtual ResultCanBuySmth CanBuyThisNode()
        {
            return ManagerSingleton<DataManager>.get.talentPoints.CanSpendTalentPoints(talentPointsCost) ? ResultCanBuySmth.CanBuyIt : ResultCanBuySmth.NoTalenPoints;
        }

        protected virtual bool BuyThisNode()
        {
            return ManagerSingleton<DataManager>.get.talentPoints.SpendTalentPoints(talentPointsCost);
        }

        public ResultCanBuySmth CanAffortNextPurchase()
        {
            if (!isUnlocked)
            {
                return CanBuyThisNode();
            }
            if (!HasNextLevel)
            {
                return ResultCanBuySmth.Unknown;
            }
            return ManagerSingleton<DataManager>.get.talentPoints.CanSpendTalentPoints(NextLevelCost) ? ResultCanBuySmth.CanBuyIt : ResultCanBuySmth.NoTalenPoints;
        }

        // Buys the node, or once it is bought its next bonus level.
        public void Purchase()
        {
            if (!CanPurchase || CanAffortNextPurchase() != ResultCanBuySmth.CanBuyIt)
            {
                return;
            }
            if (!isUnlocked)
            {
                if (BuyThisNode())
                {
                    Unlock();
                }
            }
            else if (ManagerSingleton<DataManager>.get.talentPoints.SpendTalentPoints(NextLevelCost))
            {
                AddOneLvl();
                onPurchase?.Invoke();
            }
        }

        // Unlocks a reachable node at no cost, as the trees do with what is always available.
        public void TryPurchaseNode(bool unlockFree)
        {
            if (unlockFree && !isUnlocked && isRechableFromRoot)
            {
                Unlock();
            }
        }

        private void Unlock()
        {
            OnNodePurchased();
            CheckUnlockedState(treeData, parent);
            onPurchase?.Invoke();
        }
    }
}
