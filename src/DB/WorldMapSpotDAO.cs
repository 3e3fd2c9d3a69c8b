/*
 * Keeps the rows of the WorldMapSpot table in memory, keyed by their EMapSpot id, and answers
 * lookups over them. Rows arrive one text line at a time through AddParseData, and each line is
 * parsed by a fresh WorldMapSpot using the column translator that FillTranslator fills from the
 * header. Reads go either straight to the data dictionary (GetByID and the GetBy, GetLastBy and
 * FillBy families) or to dataList, a list snapshot that Fill builds lazily. Save, Delete and Clean
 * set dataList back to null so the next Fill rebuilds it. FillData, GetData, GetIdsList,
 * UpdateData and DeleteData all call Fill first and work on that snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Object = System.Object;

namespace DB
{
  //código generico
  public class WorldMapSpotDAO : DAOTable<WorldMapSpot>
  {
    /// <summary>
    /// Callback that UpdateData invokes once per selected row; it receives the stored instance
    /// itself, so whatever it changes stays changed in the table.
    /// </summary>
    public delegate void UpdateFunction(WorldMapSpot obj);

    private DAO db;
    /// <summary>
    /// Primary store with one row per id: a later row with the same id replaces the earlier one.
    /// </summary>
    private Dictionary<EMapSpot, WorldMapSpot> data;

    public WorldMapSpotDAO(DAO _db) : base()
    {
      db = _db;
      this.data = new Dictionary<EMapSpot, WorldMapSpot>();
      // A null dataList marks the snapshot as stale, so the first Fill builds it from data.
      dataList = null;
      // Runs after the fields are set, so tableName and isReadOnly are in place before the
      // instance is used.
      Init();
    }
    
    protected override void Init()
    {
      this.tableName = "WorldMapSpot";
      // Save and Delete check this flag and throw an ArgumentException while it is true, so with
      // this Init a new instance rejects all writes.
      this.isReadOnly = true;
    }


    /// <summary>
    /// Delegates to a throwaway WorldMapSpot; the filled translator and the returned count are
    /// whatever WorldMapSpot.FillTranslator produces for the header string campos.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
    {
      var o = new WorldMapSpot();
      return o.FillTranslator(campos, translator);
    }


    public override void AddParseData(string lineData, int[] translator, int numberOfFields)
    {
      var o = new WorldMapSpot();
      // Lines that ParseData rejects are dropped without notice; accepted rows are keyed by id, so
      // a repeated id keeps only the last line read.
      if (!o.ParseData(lineData, translator, numberOfFields)) return;
      this.data[o.id] = o;
    }

    /// <summary>
    /// Builds a new list on every call, unlike Fill, which hands out the shared cached list.
    /// </summary>
    public override List<WorldMapSpot> GetListData()
    {
      return this.data.Values.ToList();
    }
    
    public override string GetColumnNamesFormat()
    {
      var o = new WorldMapSpot();
      // Returns the column names reported by a fresh WorldMapSpot; the DAO adds nothing of its
      // own.
      return o.GetColumnNames();
    }

    public override void Clean()
    {
      // Clearing the dictionary and dropping the snapshot together keeps a later Fill from
      // returning rows that were cleared.
      this.data.Clear();
      dataList = null;
    }

    public override void FinishLoad()
    {
    }
    
    private void AutoIncrement(WorldMapSpot o)
    {
    }
    
    public virtual void Save(WorldMapSpot o, bool autoinc=true)
    {
      if (this.isReadOnly)
      {
        throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
      }
      if (autoinc)
      {
        this.AutoIncrement(o);
      }
      // Stores under o.id, overwriting any row with the same id, and invalidates the snapshot so
      // Fill picks up the change.
      this.data[o.id] = o;
      dataList = null;
    }
    
    public virtual bool Delete(WorldMapSpot o)
    {
      if (this.isReadOnly)
      {
        throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
      }
      // An id that is not present returns false and leaves the snapshot untouched; only an actual
      // removal resets it.
      if (this.data.ContainsKey(o.id))
      {
        this.data.Remove(o.id);
        dataList = null;
        return true;
      }
      return false;
    }

    public WorldMapSpot GetByID(EMapSpot _pk)
    {
      WorldMapSpot o = null;
      // TryGetValue leaves o null when _pk is missing, so callers get null rather than an
      // exception.
      this.data.TryGetValue(_pk, out o);
      return o;
    }

	public List<WorldMapSpot> Fill()
    {
      // The snapshot is rebuilt only when it is null. Between invalidations every call returns the
      // same list object, so a caller that adds to, removes from or sorts it changes what every
      // later caller sees.
      if (dataList == null)
      {
        dataList = this.data.Values.ToList();
      }
      return dataList;
    }
    
    public List<EMapSpot> GetIdsList(Predicate<WorldMapSpot> pred)
    {
      List<EMapSpot> l = new List<EMapSpot>();
      this.Fill();
      List<WorldMapSpot> resultado = null;
      // A null predicate selects every row; ids come out in the snapshot's order.
      if (pred == null)
      {
        resultado = dataList;
      }
      else
      {
        resultado = dataList.FindAll(pred);        
      }
      foreach (var o in resultado)
      {
        l.Add(o.id);
      }
      return l;
    }

    public WorldMapSpot GetData(Predicate<WorldMapSpot> pred, Comparison<WorldMapSpot> comp = null, bool isShuffle = false)
    {
      // Asking for one row lets FillData take its Find shortcut when there is no sort or shuffle;
      // an empty result gives null.
      var rows = this.FillData(pred, comp, 1, isShuffle);
      if (rows.Count > 0)
      {
        return rows[0];
      }
      return null;
    }
    
    public List<WorldMapSpot> FillData(Predicate<WorldMapSpot> pred, Comparison<WorldMapSpot> comp = null, int limit = -1, bool isShuffle = false)
    {
      var salida = new List<WorldMapSpot>();
      if (pred != null)
      {
        this.Fill();
        // With one row wanted and no reordering, List.Find stops at the first match instead of
        // collecting all of them, giving the same row that FindAll plus the limit would keep.
        if (limit == 1 && !isShuffle && comp == null)
        {
          var o = dataList.Find(pred);
          if (o != null)
          {
            salida.Add(o);
          }
        }
        else
        {
          salida.AddRange(dataList.FindAll(pred));
        }
      }
      else
      {
        // With no predicate every row is copied. salida is always a new list, so the shuffle, sort
        // and trim below never touch the cached dataList.
        salida.AddRange(this.Fill());
      }
      // isShuffle wins: when it is set, the rows go through the Shuffle extension and comp is
      // ignored.
      if (isShuffle)
      {
        salida.Shuffle();
      }
      else if (comp != null)
      {
        salida.Sort(comp);
      }
      // A limit of 0 or below means no limit. Example: 5 matches with limit 2 give RemoveRange(2,
      // 3), which keeps the first two rows after ordering.
      if (limit > 0 && limit < salida.Count)
      {
        salida.RemoveRange(limit, salida.Count - limit);
      }
      return salida;
    }
    
    public void UpdateData(UpdateFunction _updateFunc, Predicate<WorldMapSpot> pred)
    {
      Fill();
      List<WorldMapSpot> resultado = null;
      if (pred == null)
      {
        resultado = dataList;
      }
      else
      {
        resultado = dataList.FindAll(pred);        
      }
      // A null callback makes the call do nothing. Rows are changed in place, and the snapshot
      // holds the same instances, so the changes show without resetting dataList.
      if (_updateFunc != null)
      {
        foreach (var o in resultado)
        {
          _updateFunc(o);
        }
      }
    }

    public void DeleteData(Predicate<WorldMapSpot> pred)
    {
      Fill();
      List<WorldMapSpot> resultado = null;
      if (pred == null)
      {
        resultado = dataList;
      }
      else
      {
        resultado = dataList.FindAll(pred);        
      }
      // Each row goes through Delete, so this throws on the first row while the table is
      // read-only. The loop runs over resultado, which still refers to the list taken before any
      // removal, so Delete resetting dataList does not disturb it.
      foreach (var o in resultado)
      {
        Delete(o);
      }
    }

    public WorldMapSpot GetByScene(SceneType _scene)
    {        
      // Linear scan that returns the first row whose scene equals _scene in the dictionary's
      // enumeration order, or null. The GetBy methods below follow the same pattern, each for its
      // own field.
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.scene == _scene)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByTown(Town _town)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.town == _town)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByIcon(String _icon)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        // String == compares by value, ordinally and case-sensitively; a null _icon matches rows
        // whose icon is null.
        if (pair.Value.icon == _icon)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByPos_X(Single _pos_x)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        // Exact float equality: a stored 1.5 matches 1.5f, while 1.5000001f does not.
        if (pair.Value.pos_x == _pos_x)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByPos_Y(Single _pos_y)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.pos_y == _pos_y)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByLocale_Name(String _locale_name)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_name == _locale_name)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByLocale_Subtitle(String _locale_subtitle)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_subtitle == _locale_subtitle)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByLocale_Schedule(String _locale_schedule)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_schedule == _locale_schedule)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByPhoto_Asset(String _photo_asset)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.photo_asset == _photo_asset)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetByTrend(TrendName _trend)
    {        
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.trend == _trend)
        {
          return pair.Value;            
        }
      }     
      return null;
    }

    public WorldMapSpot GetLastByScene(SceneType _scene)
    {        
      WorldMapSpot lastRow = null;
      // Visits every entry and overwrites lastRow on each match, so it returns the final match in
      // enumeration order, or null. With a single match it returns the same row as GetByScene.
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.scene == _scene)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByTown(Town _town)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.town == _town)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByIcon(String _icon)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.icon == _icon)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByPos_X(Single _pos_x)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.pos_x == _pos_x)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByPos_Y(Single _pos_y)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.pos_y == _pos_y)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByLocale_Name(String _locale_name)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_name == _locale_name)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByLocale_Subtitle(String _locale_subtitle)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_subtitle == _locale_subtitle)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByLocale_Schedule(String _locale_schedule)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_schedule == _locale_schedule)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByPhoto_Asset(String _photo_asset)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.photo_asset == _photo_asset)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public WorldMapSpot GetLastByTrend(TrendName _trend)
    {        
      WorldMapSpot lastRow = null;
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.trend == _trend)
        {
          lastRow = pair.Value;            
        }
      }     
      return lastRow;
    }

    public List<WorldMapSpot> FillByScene(SceneType _scene)
    {        
      // Collects every match into a new list that is empty when none match. It reads data
      // directly, so its result does not depend on the dataList snapshot being current.
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.scene == _scene)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByTown(Town _town)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.town == _town)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByIcon(String _icon)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.icon == _icon)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByPos_X(Single _pos_x)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.pos_x == _pos_x)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByPos_Y(Single _pos_y)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.pos_y == _pos_y)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByLocale_Name(String _locale_name)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_name == _locale_name)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByLocale_Subtitle(String _locale_subtitle)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_subtitle == _locale_subtitle)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByLocale_Schedule(String _locale_schedule)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.locale_schedule == _locale_schedule)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByPhoto_Asset(String _photo_asset)
    {        
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.photo_asset == _photo_asset)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }

    public List<WorldMapSpot> FillByTrend(TrendName _trend)
    {        
      // Like the other FillBy methods, the returned list can be changed by the caller without
      // affecting data, though the rows in it are the stored instances.
      List<WorldMapSpot> filteredRows = new List<WorldMapSpot>();
      foreach (KeyValuePair<EMapSpot, WorldMapSpot> pair in this.data)
      {
        if (pair.Value.trend == _trend)
        {
          filteredRows.Add(pair.Value);            
        }
      }     
      return filteredRows;
    }
  }
}
