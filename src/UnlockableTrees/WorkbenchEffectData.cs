/*
 * Effect assets for workbench trees. The three empty subclasses rely only on base behaviour.
 * ScreenplayMinStarsEffectData and WorkbenchEffectData add a name test to their cloned bonus's
 * isSame, matching a screenplay name or either of two game-state names. UnlockItemsEffectData
 * writes unlocked-item records on Apply and skips the base initialisation.
 */
using System;
using UnityEngine;


namespace UnlockableTrees
{
    [CreateAssetMenu(menuName = "WorkbechTrees/Workbench Extra Audio Stars")]
    public class ExtraStarsAudioEffectData : BaseUnlockEffectData { }

    [CreateAssetMenu(menuName = "WorkbechTrees/Workbench MinStars")]
    public class ScreenplayMinStarsEffectData : BaseUnlockEffectData {
        [SerializeField] string screenplayName;
        public override void Init(UnityEngine.Object arg)
        {
            // The base Init sets clonnedBonus, so this guard makes repeated Init calls neither
            // re-initialise nor attach a second isSame handler.
            if (clonnedBonus == null)
            {
                base.Init(arg);
                clonnedBonus.isSame += (x) => { return x.name.CompareTo(screenplayName) == 0; };
            }
        }
    }

    [CreateAssetMenu(menuName = "WorkbechTrees/Workbench TimeReduction")]
    public class TimeReductionEffectData : BaseUnlockEffectData { }


    [CreateAssetMenu(menuName = "WorkbechTrees/UnlockItem")]
    public class UnlockItemsEffectData : BaseUnlockEffectData { 
        [SerializeField] ItemID[] unlockItems;
      
        public override void Apply()
        {
            // Null entries are skipped and existing records are kept, so calling Apply again
            // creates no duplicates.
            foreach (ItemID itemID in unlockItems)
            { 
                if (itemID != null)
                {
                    DB.UnlockedItems unlockedItem = ManagerSingleton<DataManager>.get.db.UnlockedItems.GetByItem_Id(itemID.ToString());
                    if(unlockedItem == null)
                    {
                        unlockedItem = new DB.UnlockedItems() ;
                        unlockedItem.item_id = itemID.ToString();
                        ManagerSingleton<DataManager>.get.db.UnlockedItems.Save(unlockedItem, true);
                    }
                }
            }        
        }

        /// <summary>
        /// The empty override skips the base Init, so no cloned bonus is made for this effect.
        /// </summary>
        public override void Init(UnityEngine.Object arg)
        {
        }

        public bool HasPurchasedAnyItem()
        {
            // Returns true as soon as any listed item is in any inventory space.
            for (int i = 0; i < unlockItems.Length; i++)
            {
                if (unlockItems[i] != null && ManagerSingleton<DataManager>.get.inventory.HasItemInAnySpace(unlockItems[i]))
                {
                    return true;
                }
            }
            return false;
        }
    } 


    [CreateAssetMenu(menuName = "WorkbechTrees/Workbench Effect")]
    public class WorkbenchEffectData : BaseUnlockEffectData
    {
        [SerializeField, GameStateName] string gameStateCapturable;
        [SerializeField, GameStateName] string gameStateStremable;

        public override void Init(UnityEngine.Object arg)
        {
            if (clonnedBonus == null)
            {
                base.Init(arg);
                // Matches an object whose name equals either configured game-state name.
                clonnedBonus.isSame += (x) => { return x.name.CompareTo(gameStateCapturable) == 0
                    || x.name.CompareTo(gameStateStremable) == 0;
                };
            }
        }
    }
}
