/*
 * Holds the read-only Scene table in memory, keyed by SceneType. The loader calls FillTranslator
 * with the header line to map columns, then AddParseData for each row, which parses a Scene and
 * stores it in data; FinishLoad does nothing here. Queries either scan data directly (the GetBy,
 * GetLastBy and FillBy methods) or go through Fill, which builds and caches dataList from
 * data.Values. Any change to data must set dataList to null so that the next Fill rebuilds the
 * cache.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

namespace DB
{
public class SceneDAO : DAOTable<Scene>
{
	private DAO db; // controller DAO belongs to

	/// <summary>
	/// Sole store of Scenes, with one entry per SceneType, so a later row with the same id replaces
	/// an earlier one.
	/// </summary>
	private Dictionary<SceneType, Scene> data;  // dictionary with all data in ram

	public SceneDAO(DAO _db):base()
	{
		db = _db;
		data = new Dictionary<SceneType, Scene>();
		// dataList is the cached list view of data; null means Fill must rebuild it.
		dataList = null;
		Init();
	}
	
	protected override void Init()
	{
		this.tableName = "Scene";
		// Marks the table read-only, so Save and Delete throw ArgumentException on every instance
		// built by this constructor.
		this.isReadOnly = true;
	}

	public override int FillTranslator(string campos, int[] translator)
	{
		Scene obj = new Scene();
		// Delegates header parsing to a throwaway Scene, which fills translator with the column
		// index of each Scene field and returns the column count.
		return obj.FillTranslator(campos, translator);
	}

	public override void AddParseData(string lineData, int[] translator, int numberOfFields)
	{
		Scene obj = new Scene();
		// Rows that Scene.ParseData rejects are skipped without adding anything.
		if (!obj.ParseData(lineData, translator, numberOfFields))
			return;
		
		// Indexer assignment, not Add, so a duplicate id overwrites the earlier Scene instead of
		// throwing.
		data[obj.id] = obj;
	}

	public override List<Scene> GetListData()
	{
		// Builds a fresh list on each call, unlike Fill, which returns the shared cached list.
		return data.Values.ToList();
	}
	
	public override string GetColumnNamesFormat()
	{
		var obj = new Scene();
		return obj.GetColumnNames();
	}

	public override void Clean()
	{
		data.Clear();
		dataList = null; // invalidate data list
	}
	
	public override void FinishLoad()
	{
	}
	
	private void AutoIncrement(Scene o)
	{

	}	

	//inserta o updatea el objeto en la db
	public virtual void Save(Scene o, bool autoinc=true)
	{
		// Init sets isReadOnly, so on this table the call throws before data is touched.
		if (this.isReadOnly)
			throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");	
		if (autoinc) AutoIncrement(o);
		// Changing data makes the cached dataList stale, hence the reset below.
		data[o.id] = o;
		dataList = null; // invalidate data list
	}
	
	public delegate void UpdateFunction(Scene obj);

	//borra el objeto de la db
	public virtual bool Delete(Scene o)
	{
		if (this.isReadOnly)
			throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");	
		// Same read-only guard as Save; false comes back only when writes are allowed and the id
		// is absent.
		if (data.ContainsKey(o.id))
		{
			data.Remove(o.id);
			dataList = null; // invalidate data list
			return true;
		}
		return false;
	}

	public Scene GetByID(SceneType _pk)
	{
		Scene obj = null;
		// TryGetValue leaves obj null when the key is missing, so an unknown SceneType yields null
		// rather than an exception.
		this.data.TryGetValue(_pk, out obj);
		return obj;
	}
	
	public List<Scene> Fill()
	{	
		// Returns the cached list itself, not a copy; callers that add to, remove from or sort it
		// change what later Fill calls see, until data changes and the cache is reset.
		if (dataList == null)
		{
			dataList = data.Values.ToList();
		}
		return dataList; 
	}
	
	public List<SceneType> GetIdsList(System.Predicate<Scene> pred)
	{
		var idList = new List<SceneType>();
		// Fill makes sure dataList is built; with a null predicate every id is returned in
		// dataList order.
		Fill();

		List<Scene> list = null; 
		if (pred == null)
		{
			list = dataList;
		} 
		else
		{
			list = dataList.FindAll(pred);
		}
		foreach (Scene obj in list)
		{
			idList.Add(obj.id);
		}
		return idList;
	}

	public Scene GetData(System.Predicate<Scene> pred, System.Comparison<Scene> comp = null, bool isShuffle = false )
	{
		// Asks for at most one item; with no comp and no shuffle this takes the Find fast path in
		// FillData.
		List<Scene> list = FillData(pred, comp, 1, isShuffle);
		if (list.Count > 0)
		{
			return list[0];
		}
		return null;
	}
	
	public List<Scene> FillData(System.Predicate<Scene> pred, System.Comparison<Scene> comp = null, int limit = -1, bool isShuffle = false)
	{
		List<Scene> auxList = new List<Scene>();
		if (pred != null)
		{
			Fill();
			// Fast path: a single unsorted, unshuffled result needs only the first match, so Find
			// stops early instead of collecting every match.
			if (limit == 1 && isShuffle == false && comp == null)
			{
				Scene _item = dataList.Find(pred);
				if (_item != null)
				{
					auxList.Add(_item);
				}
			}
			else
			{				
				auxList.AddRange(dataList.FindAll(pred));
			}
		}
		else 
		{
			// Copies the cached list so the shuffle or sort below never reorders dataList itself.
			auxList.AddRange(Fill());
		}
		
		// Shuffle takes precedence over comp: when both are given, the comparison is ignored.
		if (isShuffle == true)
		{
			auxList.Shuffle();
		}
		else if (comp != null)
		{
			auxList.Sort(comp);
		}


		// Trims to the first limit items; for example, 5 matches with limit 2 gives RemoveRange(2,
		// 3), leaving 2. A limit of 0 or -1 keeps everything.
		if (limit > 0 && limit < auxList.Count )
		{
			auxList.RemoveRange(limit ,auxList.Count - limit);
		}
		return auxList;
	}
	
	public void UpdateData (UpdateFunction _updateFunc, System.Predicate<Scene> pred)
	{
		Fill();
		List<Scene> list = null; 
		if (pred == null)
		{
			list = dataList;
		} 
		else
		{
			list = dataList.FindAll(pred);
		}
		if (_updateFunc != null)
		{
			// The delegate receives the stored Scene objects themselves, so its changes show
			// through data and dataList alike; nothing is re-keyed if it changes an id.
			foreach (Scene _item in list)
			{
				_updateFunc(_item);
			}
		}
	}

	public void DeleteData (System.Predicate<Scene> pred)
	{
		Fill();
		List<Scene> list = null; 
		if (pred == null)
		{
			list = dataList;
		} 
		else
		{
			list = dataList.FindAll(pred);
		}


		// Delete nulls dataList but does not touch the list being iterated, so the loop runs over
		// a stable list; on this read-only table the first Delete throws.
		foreach (Scene _item in list)
		{
			this.Delete(_item);
		}
	}

	public Scene GetByEnabled(bool _enabled)
	{
		// Returns the first match in dictionary enumeration order, which Dictionary does not
		// define, so with several matches the chosen Scene is unspecified; null if none match.
		foreach (var keyvalue in data)
		{
			var obj = keyvalue.Value;
			if (obj.enabled == _enabled)
			{
				return obj;
			}
		}
		return null;
	}

	public Scene GetByValid_For_Npc_Trend(bool _valid_for_npc_trend)
	{
		foreach (var keyvalue in data)
		{
			var obj = keyvalue.Value;
			if (obj.valid_for_npc_trend == _valid_for_npc_trend)
			{
				return obj;
			}
		}
		return null;
	}

	public Scene GetByIs_Shop(bool _is_shop)
	{
		foreach (var keyvalue in data)
		{
			var obj = keyvalue.Value;
			if (obj.is_shop == _is_shop)
			{
				return obj;
			}
		}
		return null;
	}

	public Scene GetByLocale_Name(string _locale_name)
	{
		foreach (var keyvalue in data)
		{
			var obj = keyvalue.Value;
			// String == is an ordinal value comparison; a null argument matches Scenes whose
			// locale_name is null.
			if (obj.locale_name == _locale_name)
			{
				return obj;
			}
		}
		return null;
	}

	public Scene GetByTown(Town _town)
	{
		foreach (var keyvalue in data)
		{
			var obj = keyvalue.Value;
			if (obj.town == _town)
			{
				return obj;
			}
		}
		return null;
	}

	public Scene GetByIs_Dron_Restricted(bool _is_dron_restricted)
	{
		foreach (var keyvalue in data)
		{
			var obj = keyvalue.Value;
			if (obj.is_dron_restricted == _is_dron_restricted)
			{
				return obj;
			}
		}
		return null;
	}



	public Scene GetLastByEnabled(bool _enabled)
	{
		Scene obj = null;
		// Keeps overwriting obj, so the result is the last match in enumeration order, or null if
		// none match.
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.enabled == _enabled)
			{
				obj = keyvalue.Value;
			}
		}
		return obj;
	}

	public Scene GetLastByValid_For_Npc_Trend(bool _valid_for_npc_trend)
	{
		Scene obj = null;
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.valid_for_npc_trend == _valid_for_npc_trend)
			{
				obj = keyvalue.Value;
			}
		}
		return obj;
	}

	public Scene GetLastByIs_Shop(bool _is_shop)
	{
		Scene obj = null;
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.is_shop == _is_shop)
			{
				obj = keyvalue.Value;
			}
		}
		return obj;
	}

	public Scene GetLastByLocale_Name(string _locale_name)
	{
		Scene obj = null;
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.locale_name == _locale_name)
			{
				obj = keyvalue.Value;
			}
		}
		return obj;
	}

	public Scene GetLastByTown(Town _town)
	{
		Scene obj = null;
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.town == _town)
			{
				obj = keyvalue.Value;
			}
		}
		return obj;
	}

	public Scene GetLastByIs_Dron_Restricted(bool _is_dron_restricted)
	{
		Scene obj = null;
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.is_dron_restricted == _is_dron_restricted)
			{
				obj = keyvalue.Value;
			}
		}
		return obj;
	}


	public List<Scene> FillByEnabled(bool _enabled)
	{
		List<Scene> list = new List<Scene>();
		// Collects every match into a new list; it is empty, never null, when nothing matches.
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.enabled == _enabled)
			{
				list.Add(keyvalue.Value);
			}
		}
		return list;
	}

	public List<Scene> FillByValid_For_Npc_Trend(bool _valid_for_npc_trend)
	{
		List<Scene> list = new List<Scene>();
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.valid_for_npc_trend == _valid_for_npc_trend)
			{
				list.Add(keyvalue.Value);
			}
		}
		return list;
	}

	public List<Scene> FillByIs_Shop(bool _is_shop)
	{
		List<Scene> list = new List<Scene>();
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.is_shop == _is_shop)
			{
				list.Add(keyvalue.Value);
			}
		}
		return list;
	}

	public List<Scene> FillByLocale_Name(string _locale_name)
	{
		List<Scene> list = new List<Scene>();
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.locale_name == _locale_name)
			{
				list.Add(keyvalue.Value);
			}
		}
		return list;
	}

	public List<Scene> FillByTown(Town _town)
	{
		List<Scene> list = new List<Scene>();
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.town == _town)
			{
				list.Add(keyvalue.Value);
			}
		}
		return list;
	}

	public List<Scene> FillByIs_Dron_Restricted(bool _is_dron_restricted)
	{
		List<Scene> list = new List<Scene>();
		foreach (var keyvalue in data)
		{
			if (keyvalue.Value.is_dron_restricted == _is_dron_restricted)
			{
				list.Add(keyvalue.Value);
			}
		}
		return list;
	}

	}

} // namespace
