/*
 * Holds the GoalsMilestones rows as an in-memory table keyed by id, loaded line by line from
 * tab-separated text through FillTranslator and AddParseData. Reads go one of two ways: straight
 * over the dictionary (the GetBy, GetLastBy and FillBy lookups), or over dataList, a cached list
 * that Fill rebuilds lazily after Save or Delete set it to null. Init marks the table read-only,
 * so Save, Delete and DeleteData throw instead of changing it. GetGoalMilestone builds on GetData
 * and FillData to pick the highest goal threshold a value has reached for a given milestone type.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DB
{
public class GoalsMilestonesDAO : DAOTable<GoalsMilestones>
{

    /// <summary>
    /// Callback handed to UpdateData; it receives each matching row and changes it in place, since
    /// the rows are the same objects held in the dictionary.
    /// </summary>
    public delegate void UpdateFunction(GoalsMilestones obj);



    DAO db;
    /// <summary>
    /// Primary store keyed by id; a later row with a repeated id replaces the earlier one.
    /// </summary>
    Dictionary<int,GoalsMilestones> data;


    public GoalsMilestonesDAO ( DAO _db  )
    {
        db = _db;
        data = new Dictionary<int,GoalsMilestones>();
        // dataList starts null so the first Fill builds it from data.
        dataList = null;
        Init();
    }


    protected override void Init()
    {
        tableName = @"GoalsMilestones";
        // Read-only makes Save and Delete throw an ArgumentException on every call.
        isReadOnly = true;
    }

    /// <summary>
    /// Builds the column map on a throwaway row, because the per-column logic lives in
    /// GoalsMilestones; the returned count is the numberOfFields later passed to AddParseData.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
    {
        var _tmp_dummy = new GoalsMilestones();
        return _tmp_dummy.FillTranslator(campos,translator);
    }

	public override void AddParseData(string lineData, int[] translator, int numberOfFields)
    {
        var _tmp_insert_obj = new GoalsMilestones();
        // Lines that fail to parse, for example with too few tab fields, are dropped here without
        // adding anything.
        if(!_tmp_insert_obj.ParseData(lineData, translator,numberOfFields))
        {
            return;
        }
        data[_tmp_insert_obj.id] = _tmp_insert_obj;
       
        // au keeps the highest id seen while loading, so auto-increment later continues above it.
        if(_tmp_insert_obj.id > au)
        {
            au = _tmp_insert_obj.id;
        }
    }

    /// <summary>
    /// Returns a new list each call, unlike Fill, which hands back the shared cache.
    /// </summary>
    public override List<GoalsMilestones> GetListData()
    {
        return data.Values.ToList();
    }

    public override string GetColumnNamesFormat()
    {
        var _tmp=new GoalsMilestones();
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

    /// <summary>
    /// au becomes whatever the row's AutoIncrement returns, so the row decides whether it takes a
    /// new id or only pushes the counter past its own.
    /// </summary>
    private void AutoIncrement(GoalsMilestones o)
    {
        au = o.AutoIncrement(au);        
    }

    public virtual void Save(GoalsMilestones o, bool autoinc=true)
    { 
       if(isReadOnly)
       {
          throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
       }       

       // With autoinc false the row keeps the id it already has, and a stored row with that id is
       // overwritten.
       if(autoinc)
       {
         AutoIncrement(o);
       }

       data[o.id]=o;
       // Clearing the cache makes the next Fill include the saved row.
       dataList=null;

    }

    public virtual bool Delete(GoalsMilestones o)
    {
		if(isReadOnly)
		{
			throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
		}	   

        // Only the id is compared, so any object carrying the same id removes the stored row.
        if(data.ContainsKey(o.id))
        {
            data.Remove(o.id);
            dataList=null;
            return true;
        }
        return false;
    }

    public GoalsMilestones GetByID(int _pk)
    {
        GoalsMilestones found=null;
                    // TryGetValue leaves found null when the key is missing, so an unknown id
                    // returns null.
                    data.TryGetValue(_pk, out found);
            return found;
    }

    public List<int> GetIdsList(Predicate<GoalsMilestones> pred)
    {
		var l=new List<int>();

        // Fill makes sure dataList exists before it is filtered; a null predicate takes every row.
        Fill();

        var lista =(pred==null)?(dataList): (dataList.FindAll(pred));

        foreach(var d in lista)
        {
        	l.Add(d.id);
        } 
		return l;	    
    }

    /// <summary>
    /// Returns the cached list itself, not a copy, so callers share it until the next Save or
    /// Delete causes a rebuild.
    /// </summary>
    public List<GoalsMilestones> Fill()
    {
        if(dataList==null)
        {
            dataList=data.Values.ToList();
        }
        return dataList;

    }

    public GoalsMilestones GetData(Predicate<GoalsMilestones> pred, Comparison<GoalsMilestones> comp=null, bool isShuffle=false)
    {
        // Asks FillData for at most one row; with no comparison and no shuffle this takes the Find
        // fast path, otherwise the first row after sorting or shuffling is returned.
        var l=FillData(pred,comp,1,isShuffle);
        if(l.Count > 0)
        {
          return l[0];
        }
        return null;
    }

    /// <summary>
    /// A limit of zero or less means no limit; shuffle takes priority over comp, so comp is ignored
    /// when isShuffle is true.
    /// </summary>
    public List<GoalsMilestones> FillData(Predicate<GoalsMilestones> pred, Comparison<GoalsMilestones> comp=null, int limit=-1, bool isShuffle=false) 
    {
        var l=new List<GoalsMilestones>();
        if(pred!=null)
        {
            Fill();
          // Fast path: with one row wanted and no reordering, Find stops at the first match
          // instead of collecting all of them.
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
            // A null predicate copies every cached row into the new list, so sorting or trimming
            // it never changes dataList.
            l.AddRange( Fill() );
        }

        if(isShuffle)
        {
            l.Shuffle();
        }
        else if(comp!=null)
        {
            l.Sort(comp);
        } 

        // Trimming runs after sorting, e.g. 5 matches sorted with limit 2 keep the first two and
        // remove 3 starting at index 2.
        if(limit>0)
        {
            if(limit<l.Count)
            {
                l.RemoveRange(limit,l.Count-limit);
            }
        }

        return l;
    }


    public void UpdateData(UpdateFunction _updateFunc, Predicate<GoalsMilestones> pred)
    {
        Fill();

        // With a null predicate the callback runs on every row.
        var lista =(pred==null)?(dataList): (dataList.FindAll(pred));

        if(_updateFunc!=null)
        {
            foreach(var r in lista)
            {
              _updateFunc.Invoke(r);        
            }
        }
    }

	public void DeleteData(Predicate<GoalsMilestones> pred)
	{
        Fill();

        // With a null predicate every row is passed to Delete; on this read-only table each Delete
        // call throws.
        var lista =(pred==null)?(dataList): (dataList.FindAll(pred));

        foreach(var r in lista)
        {
          Delete(r);             
        }
	}

	/// <summary>
	/// Returns the first row of that milestone type in the dictionary's enumeration order, or null
	/// when none matches; the other GetBy methods below scan the same way on their own field.
	/// </summary>
	public GoalsMilestones GetByGoalmilestone (GoalMilestone _GoalMilestone)
	{
		
        foreach(var r in data)
        {
            if(r.Value.GoalMilestone==_GoalMilestone)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	public GoalsMilestones GetByGoal (int _goal)
	{
		
        foreach(var r in data)
        {
            if(r.Value.goal==_goal)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	/// <summary>
	/// String fields are compared by value with ==, so a null argument matches only rows whose
	/// field is null.
	/// </summary>
	public GoalsMilestones GetById_Item_Reward (string _id_item_reward)
	{
		
        foreach(var r in data)
        {
            if(r.Value.id_item_reward==_id_item_reward)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	public GoalsMilestones GetById_Reaction_Reward (string _id_reaction_reward)
	{
		
        foreach(var r in data)
        {
            if(r.Value.id_reaction_reward==_id_reaction_reward)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	public GoalsMilestones GetById_Screenplay_Reward (string _id_screenplay_reward)
	{
		
        foreach(var r in data)
        {
            if(r.Value.id_screenplay_reward==_id_screenplay_reward)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	public GoalsMilestones GetByTrend_Name (TrendName _trend_name)
	{
		
        foreach(var r in data)
        {
            if(r.Value.trend_name==_trend_name)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	public GoalsMilestones GetByTrend_Popularity (TrendPopularity _trend_popularity)
	{
		
        foreach(var r in data)
        {
            if(r.Value.trend_popularity==_trend_popularity)
            {
                return r.Value;
            }
        }
	    return null;		
	}

	/// <summary>
	/// Overwrites the result on every match while scanning, so the last match in enumeration order
	/// is returned; the other GetLastBy methods follow this pattern.
	/// </summary>
	public GoalsMilestones GetLastByGoalmilestone (GoalMilestone _GoalMilestone)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.GoalMilestone==_GoalMilestone)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	public GoalsMilestones GetLastByGoal (int _goal)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.goal==_goal)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	public GoalsMilestones GetLastById_Item_Reward (string _id_item_reward)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.id_item_reward==_id_item_reward)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	public GoalsMilestones GetLastById_Reaction_Reward (string _id_reaction_reward)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.id_reaction_reward==_id_reaction_reward)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	public GoalsMilestones GetLastById_Screenplay_Reward (string _id_screenplay_reward)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.id_screenplay_reward==_id_screenplay_reward)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	public GoalsMilestones GetLastByTrend_Name (TrendName _trend_name)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.trend_name==_trend_name)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	public GoalsMilestones GetLastByTrend_Popularity (TrendPopularity _trend_popularity)
	{
		GoalsMilestones result_obj=null;
        foreach(var r in data)
        {
            if(r.Value.trend_popularity==_trend_popularity)
            {
                result_obj =  r.Value;
            }
        }
	    return result_obj;		
	}

	/// <summary>
	/// Collects every row of that milestone type into a new list; the FillBy methods below do the
	/// same for their own field, and GetGoals in GoalsMilestonesUnlockedDAO caches this result per
	/// type.
	/// </summary>
	public List<GoalsMilestones> FillByGoalmilestone (GoalMilestone _GoalMilestone)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.GoalMilestone==_GoalMilestone)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

	public List<GoalsMilestones> FillByGoal (int _goal)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.goal==_goal)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

	public List<GoalsMilestones> FillById_Item_Reward (string _id_item_reward)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.id_item_reward==_id_item_reward)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

	public List<GoalsMilestones> FillById_Reaction_Reward (string _id_reaction_reward)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.id_reaction_reward==_id_reaction_reward)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

	public List<GoalsMilestones> FillById_Screenplay_Reward (string _id_screenplay_reward)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.id_screenplay_reward==_id_screenplay_reward)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

	public List<GoalsMilestones> FillByTrend_Name (TrendName _trend_name)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.trend_name==_trend_name)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

	public List<GoalsMilestones> FillByTrend_Popularity (TrendPopularity _trend_popularity)
	{
        var l=new List<GoalsMilestones>();		

        foreach(var r in data)
        {
            if(r.Value.trend_popularity==_trend_popularity)
            {
                l.Add(r.Value);
            }
        }

	    return l;		
	}

    /// <summary>
    /// Keeps rows of the given type whose goal is at or below value, sorts them by goal from high
    /// to low and takes the first, so value 600 with goals 100, 500 and 1000 returns the 500 row;
    /// null when value is below every goal.
    /// </summary>
    public GoalsMilestones GetGoalMilestone(int value, GoalMilestone milestone)
    {
        return GetData(x => x.GoalMilestone == milestone && value >= x.goal, (a, b) => b.goal.CompareTo(a.goal));
    }



 }


}
