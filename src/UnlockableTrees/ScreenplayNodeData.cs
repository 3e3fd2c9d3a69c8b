/*
 * Makes a tree node stand for one Screenplay asset, using the screenplay's asset name as the key
 * into the ScreenplayDiscovery table. Whether a discovery record exists decides the unlocked
 * state, and the record's tier is the node's level. Init first passes the screenplay to each
 * screenplay bonus effect. It then runs the base initialisation with the initing flag raised, and
 * afterwards caches a level index. Buying the node writes a discovery record. The static search
 * walks a node's subtree depth first to find the node for a given screenplay.
 */
using System;
using UnityEngine;

namespace UnlockableTrees
{
    [CreateAssetMenu(menuName = "ScreenplayTrees/ScreenplayNode")]
    public class ScreenplayNodeData : NodeData
    {
        [SerializeField] Screenplay screenplayUnlock;
        int currentLvlIndex;

        /// <summary>
        /// Marked NonSerialized, so it is not stored in the asset; only SetUnlockForced changes it.
        /// </summary>
        [NonSerialized] private bool isUnlockForced = false;
        public bool IsUnlockForced
        {
            get
            {
                return isUnlockForced;
            }
        }

        public Screenplay ScreenplayUnlock
        {
            get
            {
                return screenplayUnlock;
            }
        }
        /// <summary>
        /// Returns an empty string when no screenplay is assigned. Every database lookup in this
        /// class uses this value as its key.
        /// </summary>
        public string ScreenID
        {
            get
            {
                return screenplayUnlock != null ? screenplayUnlock.name : string.Empty;
            }
        }
        public int CurrentLvlIndex
        {
            get
            {
                return currentLvlIndex;
            }
        }
        /// <summary>
        /// True only while base.Init runs, so that GetLevelIndex works the index out from the live
        /// CurrentLvl rather than from the cached currentLvlIndex, which is not refreshed until
        /// base.Init returns.
        /// </summary>
        [NonSerialized] private bool initing = false;
        public override void Init(TreeData treeData, NodeData parent, bool isRechableFromRoot, Action onPurchaseCallback)
        {
            // Screenplay nodes set this flag to false, while workbench nodes set it to true.
            unlockEffectsWithNode = false;

            DB.ScreenplayDiscovery screenplayDiscovery = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(ScreenID);
            // The node counts as unlocked exactly when a discovery record exists for ScreenID.
            isUnlocked = screenplayDiscovery != null;
            for (int i = 0; i < BonusEffectsPerLvl.Length; i++)
            {
                ScreenplayEffectData bonus = BonusEffectsPerLvl[i] as ScreenplayEffectData;
                // Effects that are not ScreenplayEffectData give null from the as cast and are
                // skipped.
                bonus?.Init(screenplayUnlock);
            }

            initing = true;
            base.Init(treeData, parent, isRechableFromRoot, onPurchaseCallback);
            initing = false;

            // Uses the same offset as GetLevelIndex during init; for example, CurrentLvl 3 gives
            // index 1.
            currentLvlIndex = CurrentLvl - 2;
        }

        /// <summary>
        /// The parent argument is ignored here; only the unlocked flag is refreshed from the
        /// database.
        /// </summary>
        public override void CheckUnlockedState(TreeData treeData, NodeData _parent)
        {
            DB.ScreenplayDiscovery screenplayDiscovery = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(ScreenID);
            isUnlocked = screenplayDiscovery != null;
        }

        protected override void OnNodePurchased()
        {
            ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.Discover(ScreenID);
        }

        public override int GetLevelIndex()
        {
            return initing ? CurrentLvl - 2 : currentLvlIndex;
        }

        public void SetUnlockForced(bool unlock)
        {
            isUnlockForced = unlock;
        }

        protected override int GetLvl()
        {
            DB.ScreenplayDiscovery sd = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(ScreenID);
            // With no discovery record the level is 0.
            return sd != null ? sd.tier : 0;
        }

        protected override void AddOneLvl()
        {
            // Writes one tier above CurrentLvl into the discovery record that already exists for
            // ScreenID.
            ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetByID(ScreenID).tier = CurrentLvl + 1;
        }

        /// <summary>
        /// Pre-order depth-first search that compares names with CompareTo. Children that are not
        /// ScreenplayNodeData are skipped together with their subtrees, and the first match found
        /// is returned.
        /// </summary>
        public static ScreenplayNodeData GetScreenplayNode(Screenplay screenplay, ScreenplayNodeData nodeData)
        {
            ScreenplayNodeData foundNode = null;
            if (screenplay != null && nodeData != null && nodeData.ScreenplayUnlock != null && nodeData.ScreenplayUnlock.name.CompareTo(screenplay.name) == 0)
            {
                foundNode = nodeData;
            }

            if (foundNode == null)
            {
                for (int i = 0; i < nodeData.NextNodes.Length; i++)
                {
                    ScreenplayNodeData nodeChild = nodeData.NextNodes[i] as ScreenplayNodeData;
                    if (nodeChild)
                    {
                        foundNode = GetScreenplayNode(screenplay, nodeChild);
                        if (foundNode != null)
                            break;
                    }
                }
            }
            return foundNode;
        }
    }
}
