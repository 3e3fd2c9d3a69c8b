/*
 * ScreenplayTreeData is a tree of screenplay nodes. Once game time is past 1, its Init tries to
 * purchase each root, with node-change broadcasts held back while it does so.
 * ScreenplayTreeDataManager owns the list of trees. It initialises them from a save game and finds
 * the node, and its tree, for a screenplay. It also keeps runtime clones of bonus assets, which
 * the AddBonus methods use to adjust numbers tied to a screenplay; RemoveBonuses destroys those
 * clones.
 */
using UnityEngine;

namespace UnlockableTrees {

    [CreateAssetMenu(menuName = "ScreenplayTrees/Tree")]
    public class ScreenplayTreeData : TreeData
    {
        public override void Init()
        {
            base.Init();
           
            // Purchases below call back into UpdateNodes, which re-initialises the nodes. With
            // this flag set, those calls skip the onNodesChange broadcast until the flag is
            // cleared after the loop.
            lockEventNodesChanged = true;

            // Nothing is purchased when no TimeManager exists or its time is 1 or less.
            if ((ManagerSingleton<TimeManager>.get != null) && (ManagerSingleton<TimeManager>.get.Time.Value > 1))
            {
                for (int i = 0; i < rootNodes.Length; i++)
                {
                    bool begginUnlock = true;
                    ScreenplayNodeData node = rootNodes[i] as ScreenplayNodeData;
                    if (node != null)
                    {
                        // A root that is not a screenplay node, or has no screenplay, gets true.
                        // Otherwise the value is true only for AlwaysAvailable screenplays.
                        begginUnlock = node.ScreenplayUnlock == null || node.ScreenplayUnlock.discoveryType == ScreenplayDiscoveryType.AlwaysAvailable;
                    }
                    rootNodes[i].TryPurchaseNode(begginUnlock);
                }
            }
            lockEventNodesChanged = false;
        }

        /// <summary>
        /// Searches the roots in order and returns the first node found; non-screenplay roots are
        /// skipped.
        /// </summary>
        public ScreenplayNodeData GetScreenplayNode(Screenplay screenplay)
        {
            ScreenplayNodeData foundNode = null;
            for (int i = 0; i < rootNodes.Length; i++)
            {
                ScreenplayNodeData nodeData = rootNodes[i] as ScreenplayNodeData;
                if (nodeData)
                {
                    foundNode = ScreenplayNodeData.GetScreenplayNode(screenplay, nodeData);
                    if (foundNode != null)
                    {
                        break;
                    }
                }
            }
            return foundNode;
        }
    }
    [System.Serializable]
    public class ScreenplayTreeDataManager
    {
        [SerializeField] ScreenplayTreeData[] screenplayTrees;
        public MissionLogic MissionToInitTreeNodes;

        /// <summary>
        /// Trees are initialised only when a save game is given, its time cast to int is at least
        /// 2, and at least one tree is configured.
        /// </summary>
        public void Init(DB.SaveGame _savegame)
        {
            if (_savegame != null)
            {
                if ((int)_savegame.time > 1 && screenplayTrees != null && screenplayTrees.Length > 0)
                {
                    for (int i = 0; i < screenplayTrees.Length; i++)
                    {
                        screenplayTrees[i].Init();
                    }
                }
            }
        }

        /// <summary>
        /// Holds the bonus copies made by CloneBonus. This manager destroys them in RemoveBonuses.
        /// </summary>
        System.Collections.Generic.List<ScreenplayBonusData> bonusesClonned = new System.Collections.Generic.List<ScreenplayBonusData>();

        public void RemoveBonuses()
        {
            for (int i = 0; i < bonusesClonned.Count; i++)
            {
                UnityEngine.Object.Destroy(bonusesClonned[i]);
            }
            // Clearing the list after the destroys leaves no references to destroyed objects.
            bonusesClonned.Clear();
        }

        public ScreenplayBonusData CloneBonus(ScreenplayBonusData bonus)
        {
            ScreenplayBonusData bonusCloned = null;
            if (bonus != null)
            {
                bonusCloned = UnityEngine.Object.Instantiate(bonus);
                // Unity adds "(Clone)" to instantiated names, so the source name is copied back.
                bonusCloned.name = bonus.name;
                bonusesClonned.Add(bonusCloned);
            }
            return bonusCloned;
        }

        /// <summary>
        /// Only the first active trend bonus that matches both the screenplay and the trend is
        /// applied. Later matches are ignored, and the input is returned unchanged when nothing
        /// matches.
        /// </summary>
        public float AddBonusTrend( float initTrendValue, TrendName trend, Screenplay screenplay)
        {
            for (int i = 0; i < bonusesClonned.Count; i++)
            {
                if (bonusesClonned[i].BonusDataType == ScreenplayBonusData.Type.Trends)
                {
                    if (bonusesClonned[i].IsSame(screenplay) && bonusesClonned[i].IsBonusActive() && bonusesClonned[i].IsSameWithTrends(trend))
                    {
                        return bonusesClonned[i].ApplyBonus(initTrendValue);
                    }
                }
            }
            return initTrendValue;
        }

        public float AddBonusEngagement(float initValue, Screenplay screenplay)
        {
            return AddBonus(initValue, screenplay, ScreenplayBonusData.Type.Engagement);
        }

        /// <summary>
        /// Unlike AddBonusTrend, this ignores which trend is asked for, so any active Trends bonus
        /// for the screenplay applies.
        /// </summary>
        public float AddBonusLvlTrends(float initValue, Screenplay screenplay)
        {
            return AddBonus(initValue, screenplay, ScreenplayBonusData.Type.Trends);
        }

        public float AddBonusMoney(float initValue, Screenplay screenplay)
        {
            return AddBonus(initValue, screenplay, ScreenplayBonusData.Type.Money);
        }

        public float AddBonusNumClips(float initValue, Screenplay screenplay)
        {
            return AddBonus(initValue, screenplay, ScreenplayBonusData.Type.Clips);
        }

        public float AddBonusNumSubs(float initValue, Screenplay screenplay)
        {
            return AddBonus(initValue, screenplay, ScreenplayBonusData.Type.Subs);
        }
        public float AddBonusNumViews(float initValue, Screenplay screenplay)
        {
            return AddBonus(initValue, screenplay, ScreenplayBonusData.Type.Views);
        }

        /// <summary>
        /// The first active bonus of the given type for the screenplay wins, so bonuses of one type
        /// do not stack. For example, two active Money bonuses for one screenplay apply only the
        /// one listed earlier.
        /// </summary>
        float AddBonus(float initvalue, Screenplay screenplay, ScreenplayBonusData.Type type)
        {
            for (int i = 0; i < bonusesClonned.Count; i++)
            {
                if (bonusesClonned[i].BonusDataType == type)
                {
                    if (bonusesClonned[i].IsSame(screenplay) && bonusesClonned[i].IsBonusActive())
                    {
                        return bonusesClonned[i].ApplyBonus(initvalue);
                    }
                }
            }
            return initvalue;
        }

        public void LoadBonuses(Screenplay screenplay)
        {
            // initTree keeps its default of true, so the owning tree is re-initialised before the
            // node applies its bonus. Nothing happens when no node is found.
            GetScreenplayNode(screenplay)?.ApplyBonus();
        }


        /// <summary>
        /// Trees are searched in array order. With initTree false, the tree is re-initialised only
        /// when the node is reachable from the root and the screenplay is AlwaysAvailable. Null
        /// tree entries are logged and skipped, and a complete miss logs an error and returns null.
        /// </summary>
        public ScreenplayNodeData GetScreenplayNode(Screenplay screenplay, bool initTree = true)
        {
            for (int i = 0; i < screenplayTrees.Length; i++)
            {
                ScreenplayTreeData workTree = screenplayTrees[i];
                if (workTree)
                {
                    ScreenplayNodeData node = workTree.GetScreenplayNode(screenplay);
                    if (node != null)
                    {
                        if (initTree)
                        {
                            Debug.Log("Initialized ScreenplayNodeData \"" + workTree.name + "\"");  
                            workTree.Init();
                        }
                        else if (node.IsRechableFromRoot && screenplay.discoveryType == ScreenplayDiscoveryType.AlwaysAvailable)
                        {
                            Debug.Log("Initialized ScreenplayNodeData \"" + workTree.name + "\"");
                            workTree.Init();
                        }
                        return node;
                    }
                }
                else
                {
                    Debug.LogError(string.Format("No found {0} for index = {1}", nameof(ScreenplayTreeData), i));
                }
            }
            Debug.LogError("No found ScreenplayTreeData for " + (screenplay != null ? screenplay.name : "NULL"));

            return null;

        }
    }
}
