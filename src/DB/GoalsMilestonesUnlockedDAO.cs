/*
 * Keeps the unlocked-milestones table in memory with the same load, cache and query machinery as
 * the other DAO tables, but writable. On top of it, UpdateEndDay compares the channel's ranking
 * and followers and the saved setup and network worth with the thresholds in the GoalsMilestones
 * table. Each newly reached milestone is unlocked by granting its item, reaction and screenplay
 * rewards and saving a GoalsMilestonesUnlocked row, after which the day's values are recorded.
 * Goal lists per milestone type are fetched once and cached, and the presence of a saved row is
 * what marks a milestone as already reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace DB
{
public class GoalsMilestonesUnlockedDAO : DAOTable<GoalsMilestonesUnlocked>
{
    DAO db;
    Dictionary<int,GoalsMilestonesUnlocked> data;

    /// <summary>
    /// Per-type caches filled by GetGoals on first use and kept for the life of this object.
    /// </summary>
    List<GoalsMilestones> subsGoals;
    List<GoalsMilestones> rankGoals;
    List<GoalsMilestones> networkGoals;
    List<GoalsMilestones> setupGoals;

    /// <summary>
    /// Localization keys passed as message and author of the package note attached to item rewards.
    /// </summary>
    string locKeyPackageMessage = "_ui_package_goal_message";
    string locKeyPackageAuthor = "_ui_package_goal_author";

    public GoalsMilestonesUnlockedDAO ( DAO _db  )
    {
        db = _db;
        data = new Dictionary<int,GoalsMilestonesUnlocked>();
        dataList = null;
        Init();
    }


	protected override void Init()
	{
        tableName = @"GoalsMilestonesUnlocked";
        // Writable, unlike GoalsMilestones, since UnlockMilestone saves rows here.
        isReadOnly = false;
	}


	public override int FillTranslator(string campos, int[] translator)
	{
		var _tmp_dummy = new GoalsMilestonesUnlocked();
		return _tmp_dummy.FillTranslator(campos,translator);
	}

	public override void AddParseData(string lineData, int[] translator, int numberOfFields)
	{
		var _tmp_insert_obj = new GoalsMilestonesUnlocked();
		if(!_tmp_insert_obj.ParseData(lineData, translator,numberOfFields))
		{
			return;
		}
		data[_tmp_insert_obj.id] = _tmp_insert_obj;
       
		// Same max-id tracking as GoalsMilestonesDAO, so new unlock rows get ids above the loaded
		// ones.
		if(_tmp_insert_obj.id > au)
		{
            au = _tmp_insert_obj.id;
		}		
	}

	public override List<GoalsMilestonesUnlocked> GetListData()
	{
		return data.Values.ToList();
	}

    public override string GetColumnNamesFormat()
    {
        var _tmp=new GoalsMilestonesUnlocked();
        return _tmp.GetColumnNames();
    }

	public override void Clean()
	{
        data.Clear();
        dataList = null;
	}

	public override void FinishLoad()
	{ 
	} 


    private void AutoIncrement(GoalsMilestonesUnlocked o)
    {
        au = o.AutoIncrement(au);        
    }

    public virtual void Save(GoalsMilestonesUnlocked o, bool autoinc=true)
    { 
       if(isReadOnly)
       {
          throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
       }       

       if(autoinc)
       {
         AutoIncrement(o);
       }

       // Saving again with the same id replaces the stored row.
       data[o.id]=o;
       // Resetting the cache matters because IsUnlocked searches dataList; without it a freshly
       // unlocked milestone would not be found on the next check.
       dataList=null;

    }

    public virtual bool Delete(GoalsMilestonesUnlocked o)
    {
		if(isReadOnly)
		{
			throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
		}	   

        if(data.ContainsKey(o.id))
        {
            data.Remove(o.id);
            dataList=null;
            return true;
        }
        return false;
    }

    public GoalsMilestonesUnlocked GetByID(int _pk)
    {
        GoalsMilestonesUnlocked found=null;
                    data.TryGetValue(_pk, out found);
            return found;
    }

    public List<int> GetIdsList(Predicate<GoalsMilestonesUnlocked> pred)
    {
		var l=new List<int>();

        Fill();

        var lista =(pred==null)?(dataList): (dataList.FindAll(pred));

        foreach(var d in lista)
        {
        	l.Add(d.id);
        } 
		return l;	    
    }

    public List<GoalsMilestonesUnlocked> Fill()
    {
        if(dataList==null)
        {
            dataList=data.Values.ToList();
        }
        return dataList;

    }

    public GoalsMilestonesUnlocked GetData(Predicate<GoalsMilestonesUnlocked> pred, Comparison<GoalsMilestonesUnlocked> comp=null, bool isShuffle=false)
    {
        var l=FillData(pred,comp,1,isShuffle);
        if(l.Count > 0)
        {
          return l[0];
        }
        return null;
    }

    public List<GoalsMilestonesUnlocked> FillData(Predicate<GoalsMilestonesUnlocked> pred, Comparison<GoalsMilestonesUnlocked> comp=null, int limit=-1, bool isShuffle=false) 
    {
        var l=new List<GoalsMilestonesUnlocked>();
        if(pred!=null)
        {
            Fill();
          // Fast path used by IsUnlocked: Find returns the first match without building a full
          // list.
          if(limit==1 && isShuffle==false && comp==null)
          {
            var _fasterData = dataList.Find(pred);
            if(_fasterData!=null)
            {
              l.Add(_fasterData);
            }
          }
          else
          {
            l.AddRange( dataList.FindAll(pred) );
          }
        }
        else
        {
            l.AddRange( Fill() );
        }

        // Shuffle wins over comp; a limit of zero or less keeps every row.
        if(isShuffle)
        {
            l.Shuffle();
        }
        else if(comp!=null)
        {
            l.Sort(comp);
        } 

        if(limit>0)
        {
            if(limit<l.Count)
            {
                l.RemoveRange(limit,l.Count-limit);
            }
        }

        return l;
    }


    public delegate void UpdateFunction(GoalsMilestonesUnlocked obj);

    public void UpdateData(UpdateFunction _updateFunc, Predicate<GoalsMilestonesUnlocked> pred)
    {
        Fill();

        // A null predicate applies the update to every row.
        var lista =(pred==null)?(dataList): (dataList.FindAll(pred));

        if(_updateFunc!=null)
        {
            foreach(var r in lista)
            {
              _updateFunc.Invoke(r);        
            }
        }
    }

	public void DeleteData(Predicate<GoalsMilestonesUnlocked> pred)
	{
        Fill();

        var lista =(pred==null)?(dataList): (dataList.FindAll(pred));

        foreach(var r in lista)
        {
          // Each Delete clears dataList, but the loop keeps walking the list it already took.
          Delete(r);             
        }
	}
	//returns a GoalsMilestonesUnlocked, found with a filter by GoalMilestone_id
	public GoalsMilestonesUnlocked GetByGoalmilestone_Id (int _GoalMilestone_id)
	{
		
        foreach(var r in data)
        {
            if(r.Value.GoalMilestone_id==_GoalMilestone_id)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	//returns a GoalsMilestonesUnlocked, found with a filter by GoalMilestone_id for the LAST element
	public GoalsMilestonesUnlocked GetLastByGoalmilestone_Id (int _GoalMilestone_id)
	{
		GoalsMilestonesUnlocked result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.GoalMilestone_id==_GoalMilestone_id)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	//returns a List<GoalsMilestonesUnlocked>, found with a filter by GoalMilestone_id
	public List<GoalsMilestonesUnlocked> FillByGoalmilestone_Id (int _GoalMilestone_id)
	{
        var l=new List<GoalsMilestonesUnlocked>();		

        foreach(var r in data)
        {
            if(r.Value.GoalMilestone_id==_GoalMilestone_id)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

    /// <summary>
    /// Values stored by SetInitDayValues at the end of each day, so during the next day they hold
    /// that day's starting point; they change only through that method.
    /// </summary>
    public float InitDaySetupW { get; private set; }
    public float InitDayNetworkW { get; private set; }
    public float InitDayRanking { get; private set; }
    public float InitDayFollowers { get; private set; }

    /// <summary>
    /// Stored in the save game, not here; writes are clamped to the balance table's minimum and
    /// maximum, e.g. with a range of 0 to 1000 a write of 1500 stores 1000.
    /// </summary>
    public float SetupWorth
    {
        get => ManagerSingleton<DataManager>.get.saveGame.Setup_worth;
        set
        {
            var newValue = Mathf.Clamp(value, ManagerSingleton<DataManager>.get.db.GoalsBalance.Min_setup_worth.value, ManagerSingleton<DataManager>.get.db.GoalsBalance.Max_setup_worth.value);
            ManagerSingleton<DataManager>.get.saveGame.Setup_worth = newValue;
        }
    }

    public float NetworkWorth
    {
        get => ManagerSingleton<DataManager>.get.saveGame.Network_worth;
        set
        {
            var newValue = Mathf.Clamp(value, ManagerSingleton<DataManager>.get.db.GoalsBalance.Min_network_worth.value, ManagerSingleton<DataManager>.get.db.GoalsBalance.Max_network_worth.value);
            ManagerSingleton<DataManager>.get.saveGame.Network_worth = newValue;
        }
    }

    public void UpdateEndDay()
    {
        var channel = ManagerSingleton<DataManager>.get.utubeChannel;

        // The checks use the current end-of-day values; SetInitDayValues then stores those values
        // as the next day's starting point.
        CheckGoals(channel.ranking, GoalMilestone.RankTrend);
        CheckGoals(channel.followers, GoalMilestone.Subs);
        CheckGoals(SetupWorth, GoalMilestone.SetupWorth);
        CheckGoals(NetworkWorth, GoalMilestone.Network);

        SetInitDayValues(SetupWorth, NetworkWorth, channel.ranking, channel.followers);
    }

    public void SetInitDayValues(float setupWorth, float networkWorth, float ranking, float followers)
    {
        InitDaySetupW = setupWorth;
        InitDayNetworkW = networkWorth;
        InitDayRanking = ranking;
        InitDayFollowers = followers;
    }

    public void CheckGoals(float value, GoalMilestone goalType)
    {
        foreach (var goal in GetGoals(goalType))
        {
            // Ranking counts downward, so a rank goal is met when the value is at or below it
            // (rank 8 meets goal 10); other types need the value at or above the goal (1200
            // followers meet 1000). Every goal passed in one call is unlocked, not only the
            // highest.
            if ((goalType != GoalMilestone.RankTrend && value >= goal.goal) || (goalType == GoalMilestone.RankTrend && value <= goal.goal))
            {
                // Skips milestones that already have a saved row, so each reward is given once.
                if (!IsUnlocked(goal))
                {
                    UnlockMilestone(goal);
                }
            }
        }
    }

    public void UnlockMilestone(GoalsMilestones milestone)
    {
        // The trend step runs first, then each reward whose id string is non-empty; a null or
        // empty id means that reward type is not given.
        milestone.ApplyTrendQuality();

        if (!string.IsNullOrEmpty(milestone.id_item_reward))
        {
            var itemID = new ItemID(milestone.id_item_reward);
            // The new-item event is broadcast only when AddItem reports success, but the package
            // message is set for the item either way.
            if (ManagerSingleton<DataManager>.get.db.Inventory.AddItem(itemID, 1, InventorySpace.Ordered, false))
            {
                ManagerSingleton<DataManager>.get.inventory.BroadcastNewItemEvent(itemID);
            }

            ManagerSingleton<DataManager>.get.inventory.SetMessageToSentItem(itemID.ToString(), locKeyPackageMessage, locKeyPackageAuthor);
        }

        if (!string.IsNullOrEmpty(milestone.id_reaction_reward))
        {
            // Reaction and screenplay rewards are loaded as Unity resources by id under their
            // folders; a missing asset skips that reward without error.
            var reaction = Resources.Load<Reaction>("Reactions/" + milestone.id_reaction_reward);
            if (reaction != null) { ManagerSingleton<DataManager>.get.db.ReactionUnlocked.UnlockReaction(reaction); }
        }
            
        if (!string.IsNullOrEmpty(milestone.id_screenplay_reward))
        {
            var screenplay = Resources.Load<Screenplay>("Screenplays/" + milestone.id_screenplay_reward);
            if (screenplay != null)
            {
                // Discovery is keyed by the loaded asset's name, not directly by the reward id.
                ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.Discover(screenplay.name);
            }        
        }

        // The new row has id 0, so Save's default auto-increment gives it the next free id; this
        // row is what IsUnlocked later finds.
        Save(new GoalsMilestonesUnlocked(milestone.id));
    }

    public bool IsUnlocked(GoalsMilestones goal)
    {
        // Linear search over the cached row list for any row pointing at this goal's id.
        return GetData(d => d.GoalMilestone_id == goal.id) != null;
    }

    public List<GoalsMilestones> GetGoals(GoalMilestone goalType)
    {
        List<GoalsMilestones> goals = null;
        // Each list is read once from the GoalsMilestones table and then reused; a type not
        // covered by the switch yields null.
        switch (goalType)
        {
            case GoalMilestone.Subs:
                if (subsGoals == null) { subsGoals = ManagerSingleton<DataManager>.get.db.GoalsMilestones.FillByGoalmilestone(goalType); }
                goals = subsGoals;
                break;
            case GoalMilestone.RankTrend:
                if (rankGoals == null) { rankGoals = ManagerSingleton<DataManager>.get.db.GoalsMilestones.FillByGoalmilestone(goalType); }
                goals = rankGoals;
                break;
            case GoalMilestone.Network:
                if (networkGoals == null) { networkGoals = ManagerSingleton<DataManager>.get.db.GoalsMilestones.FillByGoalmilestone(goalType); }
                goals = networkGoals;
                break;
            case GoalMilestone.SetupWorth:
                if (setupGoals == null) { setupGoals = ManagerSingleton<DataManager>.get.db.GoalsMilestones.FillByGoalmilestone(goalType); }
                goals = setupGoals;
                break;
        }

        return goals;
    }
 }


}
