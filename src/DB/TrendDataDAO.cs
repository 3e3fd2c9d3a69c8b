/*
 * Holds every trend definition row in memory, keyed by id, and answers lookups against it. Rows
 * arrive one tab-separated line at a time: FillTranslator maps the header to field positions, then
 * AddParseData parses each line and tracks the highest id seen in au. A list snapshot of the
 * values is cached in dataList and dropped on every change, so Fill rebuilds it lazily on the next
 * query. The per-field finders scan the dictionary directly, while the predicate queries go
 * through the cached list. The static helpers filter trend names by type and find the NPC
 * character whose trend matches, always going through the table held by the shared DataManager.
 */
using UnityEngine; 
using System.Collections.Generic;
using System.Linq; 
    namespace DB{ 

public class TrendDataDAO:DAOTable<TrendData>
{
	DAO db;
	/// <summary>
	/// Primary store from id to row; the cached list and every finder read from it.
	/// </summary>
	Dictionary<int, TrendData> data;
	public TrendDataDAO(DAO _db )
	{
		db = _db;
		data = new Dictionary<int, TrendData>();
		dataList = null;
		Init();
	}

	/// <summary>
	/// Sets the table name and marks the table read-only, which makes Save and Delete throw for
	/// this table unless the flag is cleared later.
	/// </summary>
	protected override void Init()
	{
    	tableName = "TrendData";
    	isReadOnly = true;
	}
	/// <summary>
	/// Builds the header-to-field mapping through a blank TrendData, since the column layout is
	/// defined on the row type; translator is filled in place.
	/// </summary>
	public override int FillTranslator(string campos, int[] translator)
	{
		TrendData r = new TrendData();
		return r.FillTranslator(campos, translator);
	}

	public override void AddParseData(string lineData, int[] translator, int numberOfFields)
	{
		TrendData r = new TrendData();
		if (!r.ParseData(lineData, translator, numberOfFields)) return;	
		// A later line with the same id replaces the earlier row, so for duplicate ids the last
		// line read is kept.
		data[r.id]	 = r;	

		// au ends up as the highest id loaded, for example ids 3, 7, 5 leave au at 7, so
		// auto-incremented ids start past existing rows.
		if(r.id > au)
		{
			au = r.id;
		}

	}

	/// <summary>
	/// Returns a new list on every call, unlike Fill, which hands back the shared cached list.
	/// </summary>
	public override System.Collections.Generic.List<TrendData> GetListData() { 
		return data.Values.ToList(); 
	} 
	public override string GetColumnNamesFormat() { 
		return new TrendData().GetColumnNames(); 
	} 

	public override void Clean() { 
		data.Clear();
		// Dropping the cache keeps Fill from returning rows that were just cleared.
		dataList = null; 
	} 
	public override void FinishLoad(){} 

	/// <summary>
	/// Lets the row assign itself an id from the counter and stores back whatever counter value the
	/// row returns.
	/// </summary>
	void AutoIncrement(TrendData o)
	{
		au = o.AutoIncrement(au);	
	}
	/// <summary>
	/// Save the specified o opcional autoinc.
	/// </summary>
	/// <param name="o">Object.</param>
	/// <param name="autoinc">If set to <c>true</c> autoinc.</param>
	public virtual void Save(TrendData o, bool autoinc = true)
	{
		// Init sets isReadOnly to true, so while the flag is unchanged this throws before anything
		// is stored.
		if(isReadOnly)
		{
			throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
		}
		if(autoinc)
			AutoIncrement(o);
		// Saving an existing id overwrites that row; clearing dataList makes the next Fill pick up
		// the change.
		data[o.id] = o;
		dataList = null;	
		
	}

	public virtual bool Delete(TrendData o)
	{

		if(isReadOnly)
		{
			throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
		}
		// Returns false instead of throwing when the id is absent; removal goes by id, so any
		// object with a matching id removes the stored row.
		if(data.ContainsKey(o.id))
		{
			data.Remove(o.id);
			dataList = null;
			return true;
		}
		else
		{
			return false;
		}


	}

	/// <summary>
	/// Returns null for an unknown id instead of throwing.
	/// </summary>
	public TrendData GetByID(int _pk)
	{
		TrendData r = null;
		data.TryGetValue(_pk, out r);
		return r;
	}

	/// <summary>
	/// Builds the cached value list on first use and returns that same instance every time, so a
	/// caller that modifies the returned list changes what later Fill, FillData, GetIdsList,
	/// UpdateData and DeleteData calls see, until Save, Delete or Clean resets the cache.
	/// </summary>
	public List<TrendData> Fill()
	{
		if(dataList == null)
		{
			dataList = data.Values.ToList();
		}

		return dataList;
	}

	public delegate void UpdateFunction(TrendData obj);

	/// <summary>
	/// Collects the ids of rows matching pred, or of every row when pred is null, in cached-list
	/// order.
	/// </summary>
	public System.Collections.Generic.List<int> GetIdsList(System.Predicate<TrendData> pred)
	{
		 System.Collections.Generic.List<int> l = new System.Collections.Generic.List<int>();
		 Fill();
		 List<TrendData> listaSource = null;
		 if(pred == null)
		 {
		 	listaSource = dataList;
		 }
		 else
		 {
		 	listaSource = dataList.FindAll(pred);
		 }

		 foreach(var o in listaSource)
		 {
		 	l.Add(o.id);
		 }
		 return l;
	}

    /// <summary>
    /// Returns index 0 of a FillData call with limit 1, or null when nothing matches. When comp is
    /// given the matches are sorted first, so comp decides which match wins; a comparison ordering
    /// by descending value returns the highest.
    /// </summary>
    public TrendData GetData(System.Predicate<TrendData> pred, System.Comparison<TrendData> comp = null, bool isShuffle = false)
    {
    	System.Collections.Generic.List<TrendData> l = FillData(pred, comp, 1, isShuffle);
    	if(l.Count > 0)
    	{
    		return l[0];
    	}
    	return null;
    }

    public System.Collections.Generic.List<TrendData> FillData(System.Predicate<TrendData> pred, System.Comparison<TrendData> comp = null, int limit = -1, bool isShuffle = false)
    {
        System.Collections.Generic.List<TrendData> l = new System.Collections.Generic.List<TrendData>();
        if(pred != null)
        {
            Fill();
            // With no sort or shuffle only the first match is needed, so Find stops at it instead
            // of collecting every match.
            if(limit == 1 && !isShuffle && comp == null)
            {
        		var v = dataList.Find(pred);
	        	if(v != null)
	        		l.Add(v);      		
            }
            else
            {
            	// FindAll returns a new list, so sorting or shuffling below never reorders the
            	// cached list.
            	l.AddRange(dataList.FindAll(pred));
            }

        }
        else
        {
            // AddRange copies the cached rows, which keeps the later sort from touching the shared
            // cache.
            l.AddRange(Fill());
        }

        // Shuffle takes precedence, so comp is ignored whenever isShuffle is true.
        if(isShuffle)
        {
            l.Shuffle();
        }
        else if(comp != null)
        {
            l.Sort(comp);
        }  

        // Trimming happens after ordering and only for a limit above 0; for example, limit 3 with
        // 5 matches removes indices 3 and 4. A limit of -1 or 0 keeps everything.
        if(limit > 0 && limit < l.Count)
        	l.RemoveRange(limit,l.Count - limit);

        return l;



        
    }    

    /// <summary>
    /// Runs the callback on each matching row in place; the list holds the same objects as the
    /// dictionary, so changes show up there without a Save. A null callback does nothing.
    /// </summary>
    public void UpdateData(UpdateFunction _updateFunc, System.Predicate<TrendData> pred)
    {
        Fill();
        List<TrendData> listaSource = null;
        if(pred == null)
        {
            listaSource = dataList;
        }
        else
        {
            listaSource = dataList.FindAll(pred);
        }

        if(_updateFunc != null)
        {
         foreach(TrendData o in listaSource)
         {
            _updateFunc(o);
         }
        }

    }

    /// <summary>
    /// Deletes every row matching pred, or every row when pred is null, one at a time through
    /// Delete, so the read-only check applies to each. Walking listaSource stays valid because
    /// Delete only replaces the dataList field and does not alter the list being iterated.
    /// </summary>
    public void DeleteData(System.Predicate<TrendData> pred)
    {
        Fill();
        List<TrendData> listaSource = null;
        if(pred == null)
        {
            listaSource = dataList;
        }
        else
        {
            listaSource = dataList.FindAll(pred);
        }

         foreach(TrendData o in listaSource)
         {
            Delete(o);
         }
    }

	/// <summary>
	/// Returns the first row, in the dictionary's enumeration order, whose trend equals the
	/// argument, or null. The GetBy finders below all use this linear scan over data and ignore the
	/// cached list.
	/// </summary>
	public DB.TrendData GetByTrend(TrendName _trend)
	{
		foreach(var o in data)
		{
			if(o.Value.trend == _trend)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByEnabled(bool _enabled)
	{
		foreach(var o in data)
		{
			if(o.Value.enabled == _enabled)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByType(TrendType _type)
	{
		foreach(var o in data)
		{
			if(o.Value.type == _type)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetBySub_Type(TrendSubType _sub_type)
	{
		foreach(var o in data)
		{
			if(o.Value.sub_type == _sub_type)
			{
				return o.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// String == is ordinal and case-sensitive; a null argument matches only rows whose literal is
	/// null.
	/// </summary>
	public DB.TrendData GetByLiteral(string _literal)
	{
		foreach(var o in data)
		{
			if(o.Value.literal == _literal)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByMultiaction_Count(int _multiaction_count)
	{
		foreach(var o in data)
		{
			if(o.Value.multiaction_count == _multiaction_count)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByVariation_Type(TrendVariationType _variation_type)
	{
		foreach(var o in data)
		{
			if(o.Value.variation_type == _variation_type)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByRandom_Min_Quality(TrendPopularity _random_min_quality)
	{
		foreach(var o in data)
		{
			if(o.Value.random_min_quality == _random_min_quality)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByRandom_Max_Quality(TrendPopularity _random_max_quality)
	{
		foreach(var o in data)
		{
			if(o.Value.random_max_quality == _random_max_quality)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByRandom_Max_Duration(int _random_max_duration)
	{
		foreach(var o in data)
		{
			if(o.Value.random_max_duration == _random_max_duration)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByRandom_Chance_Every(int _random_chance_every)
	{
		foreach(var o in data)
		{
			if(o.Value.random_chance_every == _random_chance_every)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByPopularity_Curve(string _popularity_curve)
	{
		foreach(var o in data)
		{
			if(o.Value.popularity_curve == _popularity_curve)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByCharacter(YoutuberID _character)
	{
		foreach(var o in data)
		{
			if(o.Value.character == _character)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByCapturable(bool _capturable)
	{
		foreach(var o in data)
		{
			if(o.Value.capturable == _capturable)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByInstapost_Author(YoutuberID _instapost_author)
	{
		foreach(var o in data)
		{
			if(o.Value.instapost_author == _instapost_author)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByInstapost_Message(string _instapost_message)
	{
		foreach(var o in data)
		{
			if(o.Value.instapost_message == _instapost_message)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByOrder_Preferred_Assigner(YoutuberID _order_preferred_assigner)
	{
		foreach(var o in data)
		{
			if(o.Value.order_preferred_assigner == _order_preferred_assigner)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByMap_Spot(EMapSpot _map_spot)
	{
		foreach(var o in data)
		{
			if(o.Value.map_spot == _map_spot)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByLocation_Trend_1(TrendName _location_trend_1)
	{
		foreach(var o in data)
		{
			if(o.Value.location_trend_1 == _location_trend_1)
			{
				return o.Value;
			}
		}
		return null;
	}

	public DB.TrendData GetByLocation_Trend_2(TrendName _location_trend_2)
	{
		foreach(var o in data)
		{
			if(o.Value.location_trend_2 == _location_trend_2)
			{
				return o.Value;
			}
		}
		return null;
	}

	/// <summary>
	/// Same scan as GetByTrend, but it keeps overwriting, so it returns the last match in
	/// enumeration order; with a single match both give the same row. The GetLastBy finders below
	/// share this pattern.
	/// </summary>
	public TrendData GetLastByTrend(TrendName _trend)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.trend == _trend)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByEnabled(bool _enabled)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.enabled == _enabled)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByType(TrendType _type)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.type == _type)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastBySub_Type(TrendSubType _sub_type)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.sub_type == _sub_type)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByLiteral(string _literal)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.literal == _literal)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByMultiaction_Count(int _multiaction_count)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.multiaction_count == _multiaction_count)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByVariation_Type(TrendVariationType _variation_type)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.variation_type == _variation_type)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByRandom_Min_Quality(TrendPopularity _random_min_quality)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.random_min_quality == _random_min_quality)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByRandom_Max_Quality(TrendPopularity _random_max_quality)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.random_max_quality == _random_max_quality)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByRandom_Max_Duration(int _random_max_duration)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.random_max_duration == _random_max_duration)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByRandom_Chance_Every(int _random_chance_every)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.random_chance_every == _random_chance_every)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByPopularity_Curve(string _popularity_curve)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.popularity_curve == _popularity_curve)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByCharacter(YoutuberID _character)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.character == _character)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByCapturable(bool _capturable)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.capturable == _capturable)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByInstapost_Author(YoutuberID _instapost_author)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.instapost_author == _instapost_author)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByInstapost_Message(string _instapost_message)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.instapost_message == _instapost_message)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByOrder_Preferred_Assigner(YoutuberID _order_preferred_assigner)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.order_preferred_assigner == _order_preferred_assigner)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByMap_Spot(EMapSpot _map_spot)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.map_spot == _map_spot)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByLocation_Trend_1(TrendName _location_trend_1)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.location_trend_1 == _location_trend_1)
			{
				last = o.Value;
			}
		}
		return last;
	}

	public TrendData GetLastByLocation_Trend_2(TrendName _location_trend_2)
	{
		TrendData last = null;

		foreach(var o in data)
		{
			if(o.Value.location_trend_2 == _location_trend_2)
			{
				last = o.Value;
			}
		}
		return last;
	}

	/// <summary>
	/// Collects every matching row into a new list, which is empty when nothing matches; the FillBy
	/// finders below share this pattern.
	/// </summary>
	public List<TrendData> FillByTrend(TrendName _trend)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.trend == _trend)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByEnabled(bool _enabled)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.enabled == _enabled)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByType(TrendType _type)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.type == _type)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillBySub_Type(TrendSubType _sub_type)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.sub_type == _sub_type)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByLiteral(string _literal)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.literal == _literal)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByMultiaction_Count(int _multiaction_count)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.multiaction_count == _multiaction_count)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByVariation_Type(TrendVariationType _variation_type)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.variation_type == _variation_type)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByRandom_Min_Quality(TrendPopularity _random_min_quality)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.random_min_quality == _random_min_quality)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByRandom_Max_Quality(TrendPopularity _random_max_quality)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.random_max_quality == _random_max_quality)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByRandom_Max_Duration(int _random_max_duration)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.random_max_duration == _random_max_duration)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByRandom_Chance_Every(int _random_chance_every)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.random_chance_every == _random_chance_every)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByPopularity_Curve(string _popularity_curve)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.popularity_curve == _popularity_curve)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByCharacter(YoutuberID _character)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.character == _character)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByCapturable(bool _capturable)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.capturable == _capturable)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByInstapost_Author(YoutuberID _instapost_author)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.instapost_author == _instapost_author)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByInstapost_Message(string _instapost_message)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.instapost_message == _instapost_message)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByOrder_Preferred_Assigner(YoutuberID _order_preferred_assigner)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.order_preferred_assigner == _order_preferred_assigner)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByMap_Spot(EMapSpot _map_spot)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.map_spot == _map_spot)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByLocation_Trend_1(TrendName _location_trend_1)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.location_trend_1 == _location_trend_1)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}

	public List<TrendData> FillByLocation_Trend_2(TrendName _location_trend_2)
	{
		var list = new List<TrendData>();

		foreach(var o in data)
		{
			if(o.Value.location_trend_2 == _location_trend_2)
			{
				list.Add(o.Value);
			}
		}		
		return list;
	}
	

	/// <summary>
	/// List all the trends of a specific type
	/// </summary>
	/// <param name="list"></param>
	/// <param name="types"></param>
	/// <returns></returns>
    public static List<TrendName> GetTrendsByType(List<TrendName> list, params TrendType[] types)
    {
        // Works on a copy, so the caller's list is untouched; order and duplicates are kept.
        List<TrendName> result = new List<TrendName>(list);
        // Drops a trend when it has no TrendData row or when its type is not among types. Example:
        // list A, B, C with types People, where A is People, B has another type and C has no row,
        // leaves only A. An empty types array removes everything.
        result.RemoveAll(x =>
        {
			return !GetTrendType(x, out var trendType) || !types.Contains(trendType);
        });
        return result;
    }

	/// <summary>
	/// Reads the shared DataManager table rather than any particular DAO instance, and takes the
	/// first row for the trend. A missing row reports TrendType.None and returns false, so callers
	/// can tell a missing row from one whose type is None.
	/// </summary>
	private static bool GetTrendType(TrendName trend, out TrendType type)
	{
		var data = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trend);
		type = data?.type ?? TrendType.None;
		return data != null;
	}

	/// <summary>
	/// Attempts to get the youtuber ID related to the provided trend.
	/// </summary>
	/// <param name="trend"></param>
	/// <returns></returns>
	public static YoutuberID GetYoutuberID(TrendName trend)
	{
		// exit if trend is not of youtuber type
		if(!GetTrendType(trend, out var type) ||  type != TrendType.People) return YoutuberID.None;

		// attempt to find character which uses this trend name
		foreach(var ytbID in GetAllYoutuberIds())
		{
			// story npcs
			var storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(ytbID);
			// Returns at the first id, in GetAllYoutuberIds order, whose story NPC or talent NPC
			// carries this trend, so when several characters use the same trend the earlier enum
			// entry wins.
			if(storyNPC != null && storyNPC.trend == trend) return ytbID;

			// talent npcs
			var talent = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(ytbID, false);
			if(talent != null && talent.trend == trend) return ytbID;
		}

		// Reached when no NPC uses the trend; this is the same value as for a non-People trend, so
		// callers cannot tell the two cases apart.
		return YoutuberID.None;
	}

	

	/// <summary>
	/// Gets all values from the YoutuberID enum except the default one and you
	/// </summary>
	/// <returns></returns>
	static List<YoutuberID> GetAllYoutuberIds()
	{
		var ids = new List<YoutuberID>();

		// Names come back in the order Enum.GetNames gives them, and parsing each name yields its
		// value; two names sharing one value both yield that value, so the list can hold
		// duplicates.
		var names = System.Enum.GetNames(typeof(YoutuberID));
		foreach(var name in names)
		{
			if(System.Enum.TryParse<YoutuberID>(name, out var ytbID))
			{
				// Skips the enum's zero value and the you entry, so neither can be returned as a
				// trend owner.
				if(ytbID == default(YoutuberID) || ytbID == YoutuberID.you)
					continue;

				ids.Add(ytbID);
			}
		}

		return ids;
	}
} //class





/* fin de archivo */
} //namespace 
