/*
 * Holds WorldMapScene rows in memory, keyed by integer id, and answers lookups over them. Loading
 * first builds a column map with FillTranslator from the header line, then calls AddParseData once
 * per data line. Parsing is done by a fresh WorldMapScene, and each accepted row goes into the
 * dictionary while au tracks the largest id seen. Queries either scan the dictionary directly or
 * go through Fill, which caches the values as dataList until Save, Delete or Clean sets it back to
 * null. Init marks the table read-only, so Save and Delete throw while that flag stays set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DB;
using System.Runtime.Serialization.Formatters.Binary;

namespace DB
{
  /// <summary>
  /// tableName, isReadOnly, au and dataList are not declared in this class and come through
  /// DAOTable.
  /// </summary>
  public class WorldMapSceneDAO : DAOTable<WorldMapScene>
  {

		/// <summary>
		/// Callback shape for UpdateData; it receives each selected stored row itself, so changes
		/// it makes land on the objects kept in data.
		/// </summary>
		public delegate void UpdateFunction(WorldMapScene obj);
		#region core init

		DAO db;
		/// <summary>
		/// Rows by id; a later row with the same id replaces the earlier one.
		/// </summary>
		private Dictionary<int, WorldMapScene> data;

		/// <summary>
		/// Init runs last, after the dictionary exists and the cache is cleared, so the table name
		/// and read-only flag are set before any load.
		/// </summary>
		public WorldMapSceneDAO(DAO _db)
		{
			db = _db;
        data = new Dictionary<int, WorldMapScene>();
        dataList = null;
        Init();
    }

		protected override void Init()
		{

			tableName="WorldMapScene";

			// Static table: while this is set, Save and Delete throw ArgumentException instead of
			// changing data.
			isReadOnly = true;
    }

    /// <summary>
    /// Column mapping lives in WorldMapScene, so a throwaway instance builds the translator from
    /// the header line.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
    {
      WorldMapScene o = new WorldMapScene();
      return o.FillTranslator(campos, translator);
    }

    public override void AddParseData(string lineData, int[] translator, int numberOfFields)
    {
      WorldMapScene o = new WorldMapScene();
      // Rows that fail to parse are dropped here without any error.
      if (!o.ParseData(lineData, translator, numberOfFields)) return;
       
      data[o.id] = o; 
      // au keeps the largest id seen; for example, ids 3, 7 and 5 leave au at 7 if it started
      // lower.
      if(o.id>au)
			{
        au = o.id; 
			}

		}
		
		#endregion

		/// <summary>
		/// Builds a new list on every call, unlike Fill, which hands back the cached one.
		/// </summary>
		public override List<WorldMapScene> GetListData()
		{
			return data.Values.ToList(); 
		}

		public override string GetColumnNamesFormat()
		{
			WorldMapScene o = new WorldMapScene();
			
			return o.GetColumnNames(); 
		}

    #region custom queries

    /// <summary>
    /// Empties the rows and drops the cache so the next Fill rebuilds it.
    /// </summary>
    public override void Clean()
    {
        data.Clear();
        dataList = null;
    }

    public override void FinishLoad()
    {
            
    }

    /// <summary>
    /// Hands au to the row and stores whatever the row returns as the new counter.
    /// </summary>
    private void AutoIncrement(WorldMapScene o)
    {
        au = o.AutoIncrement(au); 
    }
    /// <summary>
    /// With autoinc true the row goes through AutoIncrement before it is stored under its id. An
    /// existing row with that id is replaced and the cached list is discarded.
    /// </summary>
    public virtual void Save(WorldMapScene o, bool autoinc = true)
    {
        if (isReadOnly)
            throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        if (autoinc)
            AutoIncrement(o);

        data[o.id] = o;
        dataList = null; 

    }

    /// <summary>
    /// Removes by id only, so any object carrying the same id removes the stored row; returns false
    /// when no row has that id.
    /// </summary>
    public virtual bool Delete(WorldMapScene o)
    {
        if (isReadOnly)
            throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        if (data.ContainsKey(o.id))
        {
            data.Remove(o.id);
            dataList = null; 
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns null when the id is absent rather than throwing.
    /// </summary>
    public WorldMapScene GetByID(int _pk)
    {
      WorldMapScene d = null;
      data.TryGetValue(_pk, out d); 
      return d;
    }

    /// <summary>
    /// Snapshots the dictionary values on first use. Every caller shares this same list, so
    /// changing it changes what later queries see until the cache is reset.
    /// </summary>
    public List<WorldMapScene> Fill()
    {
        if (dataList == null)
            dataList = data.Values.ToList<WorldMapScene>(); 

        return dataList; 
    }

    /// <summary>
    /// With a null predicate the id of every cached row is returned, in cached list order.
    /// </summary>
    public List<int> GetIdsList(Predicate<WorldMapScene> pred)
		{
			List<int> list = new List<int>(); 
			Fill(); 
			List<WorldMapScene> finalList = null; 
      if(pred == null)
			{
				finalList = dataList;
			}
			else
			{
				finalList = dataList.FindAll(pred);
			}
			foreach(WorldMapScene item in finalList)
			{
				list.Add(item.id); 

			}
			return list; 

		}
   

    /// <summary>
    /// First element of FillData with limit 1, or null when nothing matches. With comp set it is
    /// the first after sorting; with isShuffle it is a random match.
    /// </summary>
    public WorldMapScene GetData(Predicate<WorldMapScene> pred, Comparison<WorldMapScene> comp = null, bool isShuffle = false)
		{
      List<WorldMapScene> list = FillData(pred, comp, 1, isShuffle);
      if(list.Count > 0)
			{
				return list[0];
			}
			return null; 

		}

    /// <summary>
    /// Filters, then orders, then truncates. A null predicate selects every row, and isShuffle
    /// takes precedence, so comp is ignored when both are given. A limit of zero or below means no
    /// limit.
    /// </summary>
    public List<WorldMapScene> FillData(Predicate<WorldMapScene> pred, Comparison<WorldMapScene> comp = null, int limit = -1, bool isShuffle = false)
    {
      List<WorldMapScene> list = new List<WorldMapScene>(); 
			if(pred!=null)
			{

        Fill();
              
				// Fast path: when one unordered result is wanted, Find stops at the first match
				// instead of collecting all of them.
				if(limit == 1 && isShuffle == false && comp == null)
				{
					WorldMapScene res = dataList.Find(pred);
					if(res!=null)
					{
            list.Add(res); 
            
					}
				}
				else
				{
          list.AddRange(dataList.FindAll(pred)); 
					
				}
			}
			else
			{
        // Copies into a new list so shuffling or sorting never reorders the cached dataList.
        list.AddRange(Fill());

      }
			if(isShuffle == true)
			{
				list.Shuffle<WorldMapScene>(); 
			}
			else if(comp!=null)
			{
				list.Sort(comp); 
			}
			// Keeps the first limit entries; for example, 5 matches with limit 2 gives
			// RemoveRange(2, 3) and leaves two.
			if(limit>0 && limit < list.Count)
			{
				list.RemoveRange(limit, list.Count - limit); 
			}
			return list; 
		}

    /// <summary>
    /// When _updateFunc is null this only fills the cache.
    /// </summary>
    public void UpdateData(UpdateFunction _updateFunc, Predicate<WorldMapScene> pred)
		{
			Fill(); 
			List<WorldMapScene> finalList = null; 
      if(pred == null)
			{
				finalList = dataList;
			}
			else
			{
				finalList = dataList.FindAll(pred);
			}
      if(_updateFunc != null)
			{
				foreach(WorldMapScene item in finalList)
				{
          _updateFunc(item); 
          
				}
			}
		}

    /// <summary>
    /// Goes through Delete, so while the table is read-only it throws on the first matched row. The
    /// loop walks a list separate from the dictionary, so removals do not disturb it.
    /// </summary>
    public void DeleteData(Predicate<WorldMapScene> pred)
		{
			Fill(); 
			List<WorldMapScene> finalList = null; 
      if(pred == null)
			{
				finalList = dataList;
			}
			else
			{
				finalList = dataList.FindAll(pred);
			}
			foreach(WorldMapScene item in finalList)
			{
				Delete(item); 

			}
		}

    //select
    public WorldMapScene GetByScene(SceneType _scene)
    {
      // Scans every row and returns the first match in dictionary enumeration order. The float
      // lookups below work the same way with exact == comparison.
      foreach(var kvp in data)
      {
        if(kvp.Value.scene == _scene)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    /// <summary>
    /// Exact float equality: a value computed differently from the stored one can miss even when it
    /// looks equal.
    /// </summary>
    public WorldMapScene GetByScene_Min_X(float _scene_min_x)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_min_x == _scene_min_x)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByScene_Min_Y(float _scene_min_y)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_min_y == _scene_min_y)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByScene_Max_X(float _scene_max_x)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_max_x == _scene_max_x)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByScene_Max_Y(float _scene_max_y)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_max_y == _scene_max_y)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByMap_Min_X(float _map_min_x)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.map_min_x == _map_min_x)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByMap_Min_Y(float _map_min_y)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.map_min_y == _map_min_y)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByMap_Max_X(float _map_max_x)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.map_max_x == _map_max_x)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }
    public WorldMapScene GetByMap_Max_Y(float _map_max_y)
    {
      foreach(var kvp in data)
      {
        if(kvp.Value.map_max_y == _map_max_y)
        {
          return kvp.Value; 
        }
      }
      return null; 
    }

    /// <summary>
    /// Walks all rows and keeps overwriting res, so the last match in enumeration order wins; the
    /// float variants below do the same.
    /// </summary>
    public WorldMapScene GetLastByScene(SceneType _scene)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.scene == _scene)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByScene_Min_X(float _scene_min_x)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_min_x == _scene_min_x)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByScene_Min_Y(float _scene_min_y)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_min_y == _scene_min_y)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByScene_Max_X(float _scene_max_x)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_max_x == _scene_max_x)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByScene_Max_Y(float _scene_max_y)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_max_y == _scene_max_y)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByMap_Min_X(float _map_min_x)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.map_min_x == _map_min_x)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByMap_Min_Y(float _map_min_y)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.map_min_y == _map_min_y)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByMap_Max_X(float _map_max_x)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.map_max_x == _map_max_x)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }
    public WorldMapScene GetLastByMap_Max_Y(float _map_max_y)
    {
      WorldMapScene res = null;
      foreach(var kvp in data)
      {
        if(kvp.Value.map_max_y == _map_max_y)
        {
          res = kvp.Value;  
        }
      }
      return res;
    }

    /// <summary>
    /// Always returns a new list, which is empty when nothing matches. The float variants below
    /// also use exact equality.
    /// </summary>
    public List<WorldMapScene> FillByScene(SceneType _scene)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.scene == _scene)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByScene_Min_X(float _scene_min_x)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_min_x == _scene_min_x)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByScene_Min_Y(float _scene_min_y)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_min_y == _scene_min_y)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByScene_Max_X(float _scene_max_x)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_max_x == _scene_max_x)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByScene_Max_Y(float _scene_max_y)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.scene_max_y == _scene_max_y)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByMap_Min_X(float _map_min_x)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.map_min_x == _map_min_x)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByMap_Min_Y(float _map_min_y)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.map_min_y == _map_min_y)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByMap_Max_X(float _map_max_x)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.map_max_x == _map_max_x)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }
    public List<WorldMapScene> FillByMap_Max_Y(float _map_max_y)
    {
			List<WorldMapScene> filteredData = new List<WorldMapScene>(); 
      foreach(var kvp in data)
      {
        if(kvp.Value.map_max_y == _map_max_y)
        {
          filteredData.Add(kvp.Value); 
        }
		  }
			return filteredData; 
    }

    #endregion
  }
}
