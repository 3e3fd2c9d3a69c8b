/*
 * Holds an inspector-editable list of polymorphic conditions and checks them together against
 * optional context objects. IsValid passes the same params array to every condition and fails as
 * soon as one result differs from that condition's Valid flag, so an empty list passes. Several
 * conditions search the array for a SceneType, GameDateTime or GameObject and otherwise read the
 * global managers; the others read manager data only. Each Add method grows the array by one
 * default-constructed condition.
 */
using System;
using System.Collections.Generic;
using DB;
using UnityEngine;
using MelroTia;
using MelroTia.Manager;

// Class for define conditions. Is used for define event conditions

[Serializable]
public class CustomFilter
{
    /// <summary>
    /// SerializeReference lets the array hold the concrete subclasses of the abstract
    /// CustomCondition; starting empty means HasFilters is false and IsValid passes.
    /// </summary>
    [SerializeReference] public CustomCondition[] Filters = new CustomCondition[0];
    public bool HasFilters => Filters.Length > 0;

    public bool IsValid(params object[] objs)
    {
        if (HasFilters)
        {
            for (int i = 0; i < Filters.Length; i++)
            {
                // Together the two checks require IsValid(objs) to equal Valid, and each condition
                // is evaluated once because the Valid test short-circuits. For example, a scene
                // condition with Valid false passes only when the scene differs.
                if (Filters[i].Valid == true && Filters[i].IsValid(objs) == false)      return false;
                if (Filters[i].Valid == false && Filters[i].IsValid(objs) == true)      return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Returns conditions whose runtime type is TFilter or derives from it, in list order; asking
    /// for CustomConditionDaysFrame also returns CustomConditionRandDaysFrame entries.
    /// </summary>
    public List<TFilter> GetFilters<TFilter>() where TFilter : CustomCondition, new()
    {
        Type type = typeof(TFilter);
        List<TFilter> outFilters = new List<TFilter>();
        for (int i = 0; i < Filters.Length; i++)
        {
            if (type.IsAssignableFrom(Filters[i].GetType()))
            {
                outFilters.Add(Filters[i] as TFilter);
            }
        }
        return outFilters;
    }
    #region Add Filters
    public void AddSceneFilter()                    => AddCustomFilter<CustomConditionScene>();
    public void AddTimeFrameFilter()                => AddCustomFilter<CustomConditionTimeFrame>();
    public void AddGlobalVarFilter()                => AddCustomFilter<CustomConditionGlobalVar>();
    public void AddMissionFilter()                  => AddCustomFilter<CustomConditionMission>();
    public void AddSubscribersFilter()              => AddCustomFilter<CustomConditionSubscribers>();
    public void AddYoutuberLevelFilter()            => AddCustomFilter<CustomConditionYoutuberLevel>();
    public void AddItemFilter()                     => AddCustomFilter<CustomConditionItem>();
    public void AddReleaseItemTypeFilter()          => AddCustomFilter<CustomConditionReleaseItemType>();
    public void AddDaysFrameFilter()                => AddCustomFilter<CustomConditionDaysFrame>();
    public void AddRandDaysFrameFilter()            => AddCustomFilter<CustomConditionRandDaysFrame>();
    public void AddRelationLevelFilter()            => AddCustomFilter<CustomConditionRelationLevel>();
    public void AddEquippedItemFilter()            => AddCustomFilter<CustomConditionEquippedItem>();
    public void AddDressingStyleFilter()          => AddCustomFilter<CustomConditionDressingStyle>();
    public void AddTrendActiveFilter()            => AddCustomFilter<CustomConditionTrendActive>();
    public void AddBirthdayFilter()               => AddCustomFilter<CustomConditionBirthday>();
    public void AddMultiTrendActiveFilter()        => AddCustomFilter<CustomConditionMultiTrendActive>();
    public void AddOpenMissionVarFilter()           => AddCustomFilter<CustomConditionOpenMissionVar>();
    public void AddScrenplayFilter()            => AddCustomFilter<CustomConditionScreenplay>();

    /// <summary>
    /// Copies into a new array one slot longer, puts the new condition last and replaces the field,
    /// so existing entries keep their order.
    /// </summary>
    private void AddCustomFilter<TFilter>() where TFilter : CustomCondition, new()
    {
        CustomCondition[] tempFilters = new CustomCondition[Filters.Length + 1];
        for (int i = 0; i < Filters.Length; i++)    tempFilters[i] = Filters[i];
        tempFilters[^1] = new TFilter();
        Filters = tempFilters;
    }
    #endregion
    #region Custom Filters
    [Serializable]
    public abstract class CustomCondition
    {
        /// <summary>
        /// Expected result of IsValid; false turns the condition into its negation inside
        /// CustomFilter.IsValid.
        /// </summary>
        public bool Valid = true;

        public abstract bool IsValid(params object[] objs);
    }
    [Serializable]
    public class CustomConditionScene : CustomCondition
    {
        public SceneType Scene;
        
        /// <summary>
        /// The first SceneType argument decides; without one, the scene manager's current scene is
        /// compared, and a missing scene manager fails.
        /// </summary>
        public override bool IsValid(params object[] objs)
        {
            if (objs!=null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is SceneType sceneType)
                    {
                        return Scene == sceneType;
                    }
                }
            }

            return ManagerSingleton<MelroTia.Manager.SceneManager>.get != null &&
                   ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene == Scene;
        }
    }
    [Serializable]
    public class CustomConditionTimeFrame : CustomCondition
    {
        public TimeFrame Time;
        
        /// <summary>
        /// Uses the first GameDateTime argument, otherwise the time manager's clock; fails when
        /// neither is available.
        /// </summary>
        public override bool IsValid(params object[] objs)
        {
            if (objs!=null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is GameDateTime gameDateTime)
                    {
                        return Time.IsActiveIn(gameDateTime);
                    }
                }
            }
            
            GameDateTime currentTime = ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time : null;
                
            return currentTime != null && Time.IsActiveIn(currentTime);
        }
    }
    [Serializable]
    public class CustomConditionSubscribers : CustomCondition
    {
        public int subscribersRequired;
        
        public override bool IsValid(params object[] objs)
        {
            // Passes at or above the threshold, e.g. 1000 followers against 1000 required passes.
            return ManagerSingleton<DataManager>.get.utubeChannel.followers >= subscribersRequired;
        }
    }
    [Serializable]
    public class CustomConditionYoutuberLevel : CustomCondition
    {
        public YoutuberLevel levelRequired;
        public bool includedHigherLvls;
        
        public override bool IsValid(params object[] objs)
        {
            // With includedHigherLvls, any level ordered at or above levelRequired passes;
            // otherwise only an exact match does.
            if(includedHigherLvls)
                return ManagerSingleton<DataManager>.get.utubeChannel.youtuber_level >= levelRequired;
            
            return ManagerSingleton<DataManager>.get.utubeChannel.youtuber_level == levelRequired;
        }
    }
    [Serializable]
    public class CustomConditionGlobalVar : CustomCondition
    {
        public GlobalVarCondition GlobalVar;
        
        public override bool IsValid(params object[] objs)
        {
            return GlobalVar.CheckConditionFlag();
        }
    }
    [Serializable]
    public class CustomConditionTrendActive : CustomCondition
    {
        public TrendName trendActive;
        
        public override bool IsValid(params object[] objs)
        {
            // A trend with no data counts as active; otherwise it needs popularity above zero.
            var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trendActive);
            if (trendData == null)
                return true;

            return trendData.GetPopularity(true) > 0;
        }
    }
    [Serializable]
    public class CustomConditionScreenplay : CustomCondition
    {
        public Screenplay screenplay;
        
        public override bool IsValid(params object[] objs)
        {
            // Discovery is looked up by the screenplay asset's name; an unassigned screenplay
            // fails.
            return screenplay != null && ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.IsDiscovered(screenplay.name);
        }
    }
    [Serializable]
    public class CustomConditionOpenMissionVar : CustomCondition
    {
        public MissionLogic mission;

        public string varName;
        public float value;
        
        public override bool IsValid(params object[] objs)
        {
            MissionLogic missionLogic = null;
            if (mission != null && ManagerSingleton<MissionManager>.get)
            {
                // Finds the opened mission of the same mission type whose name matches exactly.
                missionLogic = ManagerSingleton<MissionManager>.get.GetOpenedMissions(mission.missionType).Find(x => x.name.CompareTo(mission.name) == 0);
            }
            // Passes only when that opened mission stores exactly value under varName; the floats
            // are compared with ==.
            return missionLogic && missionLogic.localVariables != null && missionLogic.localVariables.ContainsKey(varName) && missionLogic.localVariables[varName] == value;
        }
    }
    [Serializable]
    public class CustomConditionMultiTrendActive : CustomCondition
    {
        public List<TrendName> trendsActive;
        
        public override bool IsValid(params object[] objs)
        {
            // Passes when any listed trend has data with popularity above zero; unlike the
            // single-trend condition, a trend without data does not count, and an empty list
            // fails.
            for (int i = 0; i < trendsActive.Count; i++)
            {
                var trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trendsActive[i]);
                if (trendData != null && trendData.GetPopularity(true) > 0)
                    return true;
            }

            return false;
        }
    }
    [Serializable]
    public class CustomConditionRelationLevel : CustomCondition
    {
        public YoutuberID youtuber;
        public SocialRelationLevel relationLevel;
        public bool forceCheckBlockedByMission;
        public bool validOnHigherRelation;

        public override bool IsValid(params object[] objs)
        {
            var yt = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuber);
            if (yt == null)
                return false;

            // relationLevel is tested as a flag set, so one setting can accept several levels;
            // validOnHigherRelation also accepts any level ordered above it.
            if (relationLevel.HasFlag(yt.relation_level))
                return true;
            
            if (validOnHigherRelation && yt.relation_level > relationLevel)
                return true;
            
            // With forceCheckBlockedByMission, the pending next relation level is tested the same
            // way, unless it is Unknown.
            if (forceCheckBlockedByMission && yt.next_relation_level != SocialRelationLevel.Unknown)
            {
                if (relationLevel.HasFlag(yt.next_relation_level))
                    return true;
                
                if (validOnHigherRelation && yt.next_relation_level > relationLevel)
                    return true;
            }

            return false;
        }
    }
    [Serializable]
    public class CustomConditionMission : CustomCondition
    {
        public MissionLogic mission;
        public EMissionConditionType state = EMissionConditionType.Started;
        
        public override bool IsValid(params object[] objs)
        {
            if (mission == null)
                return false;
            
            // Only the latest recorded state of the mission is checked, and having no record means
            // the mission has not started.
            var lastMissionState = ManagerSingleton<DataManager>.get.db.MissionState.GetLastByMission_Name(mission.name);
            if (lastMissionState == null)
                return state == EMissionConditionType.NotStarted;

            switch (state)
            {
                case EMissionConditionType.Completed:
                    return lastMissionState.complete;
                case EMissionConditionType.Started:
                    return !lastMissionState.complete;
                case EMissionConditionType.CompletedRequired:
                    var currentMission = ManagerSingleton<MissionManager>.get.GetOpenMissionByName(mission.name);
                    if (currentMission == null)
                        return false;

                    // Requires the mission to be open, to be an NPCMissionLogic, and to have all
                    // of its required extra characters viewed.
                    return currentMission is NPCMissionLogic xMission && xMission.ViewedAllRequiredNPCExtraCharacters();
                case EMissionConditionType.NotStarted:
                    // A recorded state exists at this point, so NotStarted cannot hold.
                    return false;
                default:
                    throw new NotImplementedException("Condition " + state.ToString() + " is not implemented yet");
            }
        }
    }
    
    [Serializable]
    public class CustomConditionEquippedItem : CustomCondition
    {
        public ValidItemsFilter itemsFilter;
        
        public override bool IsValid(params object[] objs)
        {
            // Fails when nothing is equipped; otherwise the equipped item's id goes through
            // itemsFilter.
            if (ManagerSingleton<PlayerManager>.get.EquippedItem == null) 
                return false;
            
            return itemsFilter.IsValid(ManagerSingleton<PlayerManager>.get.EquippedItem.id);
        }
    }
    
    [Serializable]
    public class CustomConditionBirthday : CustomCondition
    {
        public YoutuberID youtuberID;
        
        public override bool IsValid(params object[] objs)
        {
            var yt = ManagerSingleton<DataManager>.get.db.Youtuber.GetByID(youtuberID);
            // An unknown youtuber fails.
            return yt != null && yt.IsBirthDay();
        }
    }

    [Serializable]
    public class CustomConditionItem : CustomCondition
    {
        public ItemID item;
        public List<InventorySpace> spaces;
        public bool checkEverySpace;

        public override bool IsValid(params object[] objs)
        {
            // An unset item, or one whose text form is empty, fails.
            if (item == null || string.IsNullOrEmpty(item.ToString()))
                return false;
            var itemValid = false;
            // checkEverySpace ignores the spaces list and checks every space; otherwise the item
            // must be in at least one listed space, so an empty list fails.
            if (checkEverySpace)
            {
                itemValid = ManagerSingleton<DataManager>.get.inventory.HasItemInAnySpace(item);
            }
            else
            {
                for (int i = 0; i < spaces.Count; i++)
                {
                    itemValid |= ManagerSingleton<DataManager>.get.inventory.HasItem(item, spaces[i]);
                }
            }
            
            return itemValid;
        }
    }
    [Serializable]
    public class CustomConditionDressingStyle : CustomCondition
    {
        public bool requiredFormal;
        public bool requiredCasual;
        public bool requiredSport;
        public bool requiredUnderwear;
        public bool requiredSwimsuit;
        public bool requiredCosplay;
        
        public override bool IsValid(params object[] objs)
        {
            // Reads the equipped items in the current-dressing space.
            var dressingInventory = 
                ManagerSingleton<DataManager>.get.db.Inventory.FillData(i => i.space == InventorySpace.CurrentDressing && i.equiped);
            for (int i = 0; i < dressingInventory.Count; i++)
            {
                var itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(dressingInventory[i].id_item);
                if(itemData == null)
                    continue;
                
                // && binds tighter than ||, so the item_dress_none exclusion applies only to Dress
                // entries; torso, legs and shoes are always checked.
                if (itemData.type == InventoryItemType.Torso ||
                    itemData.type == InventoryItemType.Legs ||
                    itemData.type == InventoryItemType.Shoes ||
                    itemData.type == InventoryItemType.Dress && itemData.id != "item_dress_none")
                {
                    // Every checked piece must carry each required trend in one of its three trend
                    // slots; with no flags set, or no checked pieces, the condition passes. For
                    // example, requiredSport with a sport torso but casual shoes fails.
                    if (requiredFormal && 
                        itemData.trend_0 != TrendName.formal &&
                        itemData.trend_1 != TrendName.formal &&
                        itemData.trend_2 != TrendName.formal)
                        return false;
                    
                    if (requiredCasual && 
                        itemData.trend_0 != TrendName.casual &&
                        itemData.trend_1 != TrendName.casual &&
                        itemData.trend_2 != TrendName.casual)
                        return false;
                    
                    if (requiredSport && 
                        itemData.trend_0 != TrendName.sport &&
                        itemData.trend_1 != TrendName.sport &&
                        itemData.trend_2 != TrendName.sport)
                        return false;
                    
                    if (requiredUnderwear && 
                        itemData.trend_0 != TrendName.underwear &&
                        itemData.trend_1 != TrendName.underwear &&
                        itemData.trend_2 != TrendName.underwear)
                        return false;
                    
                    if (requiredSwimsuit && 
                        itemData.trend_0 != TrendName.swimsuit &&
                        itemData.trend_1 != TrendName.swimsuit &&
                        itemData.trend_2 != TrendName.swimsuit)
                        return false;
                    
                    if (requiredCosplay && 
                        itemData.trend_0 != TrendName.cosplay &&
                        itemData.trend_1 != TrendName.cosplay &&
                        itemData.trend_2 != TrendName.cosplay)
                        return false;
                }
            }

            return true;
        }
    }
    
    /// <summary>
    /// Inherits daysDuration and minDaysToHappenAgain from CustomConditionDaysFrame.
    /// </summary>
    [Serializable]
    public class CustomConditionRandDaysFrame : CustomConditionDaysFrame
    {
        public int daysFrame;
        public int timesPerDayFrame;
        
        /// <summary>
        /// Passes when objs is null. Otherwise the last GameDateTime argument is used, falling back
        /// to the clock, and the first GameObject or CysaniaConfig supplies the name whose
        /// DaysFrameHappns record decides; with neither, it passes.
        /// </summary>
        public override bool IsValid(params object[] objs)
        {
            if (objs != null)
            {
                GameDateTime gameDateTime = null;
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is GameDateTime getGameDateTime)
                    {
                        gameDateTime = getGameDateTime;
                    }
                }

                if (gameDateTime == null)
                {
                    gameDateTime = ManagerSingleton<TimeManager>.get.Time;
                }
    
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is GameObject go)
                    {
                        return ManagerSingleton<DataManager>.get.db.DaysFrameHappns.IsValid(this, go.name, gameDateTime);
                    }
    
                    if (objs[i] is CysaniaConfig hc)
                    {
                        return ManagerSingleton<DataManager>.get.db.DaysFrameHappns.IsValid(this, hc.gameObject.name, gameDateTime);
                    }
                }

                
            }
            return true;
        }
    }
    
    [Serializable]
    public class CustomConditionDaysFrame : CustomCondition
    {
        [Header("THIS FILTER SHOULD BE THE LAST ONE IN THE LIST")]
        public int daysDuration;
        public int minDaysToHappenAgain;
        
        /// <summary>
        /// Only a GameObject argument is used, together with the time manager's current time rather
        /// than any GameDateTime passed in; without a GameObject it passes.
        /// </summary>
        public override bool IsValid(params object[] objs)
        {
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is GameObject go)
                    {
                        return ManagerSingleton<DataManager>.get.db.DaysFrameHappns.IsValid(this, go.name,  ManagerSingleton<TimeManager>.get.Time);
                    }
                }
            }
            return true;
        }
    }
    
    [Serializable]
    public class CustomConditionReleaseItemType : CustomCondition
    {
        public InventoryItemType itemType;
        /// <summary>
        /// The two offsets widen the accepted release window in each direction.
        /// </summary>
        [Header("(0, 0) Release today")]
        [Header("(1, -1) next, (-1, 1) prev day")]
        [Header("(1, 1) prev, today and next")]
        public int prevDaysValidToRelease;
        public int nextDaysValidToRelease;
        
        /// <summary>
        /// Accepts release days from day - nextDaysValidToRelease to day + prevDaysValidToRelease,
        /// and passes when at least one item of itemType falls in that range; e.g. day 10 with (1,
        /// -1) accepts only day 11.
        /// </summary>
        public override bool IsValid(params object[] objs)
        {
            if (objs != null)
            {
                for (int i = 0; i < objs.Length; i++)
                {
                    if (objs[i] is GameDateTime gameDateTime)
                    {
                        // The whole part of the game time is the day number.
                        float day = Mathf.Floor(gameDateTime.Value);
                        var items =
                            ManagerSingleton<DataManager>.get.db.ItemData.FillData(item => item.type == itemType && item.ReleaseDate.Value - prevDaysValidToRelease <= day && item.ReleaseDate.Value + nextDaysValidToRelease >= day);
                        return items.Count > 0;
                    }
                }
            }

            var curTime = ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time : null;
            if (curTime != null)
            {
                float day = Mathf.Floor(curTime.Value);
                var items =
                    ManagerSingleton<DataManager>.get.db.ItemData.FillData(item => item.type == itemType && item.ReleaseDate.Value - prevDaysValidToRelease <= day && item.ReleaseDate.Value + nextDaysValidToRelease >= day);
                return items.Count > 0;
            }

            // With no GameDateTime argument and no time manager, the condition passes.
            return true;
        }
    }
    #endregion
}
