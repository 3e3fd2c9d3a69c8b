/*
 * Keeps the shop stock rows in a dictionary keyed by id and, unlike the relation levels table,
 * allows changes. Init marks it writable, so Save and Delete update the dictionary and drop the
 * cached list that Fill rebuilds on demand. Rows load one line at a time through FillTranslator
 * and AddParseData, which also raises au to the highest id seen. Save with autoinc therefore gives
 * new rows ids above the loaded ones. Predicate queries go through the cached list, while the
 * per-column lookups scan the dictionary.
 */
namespace DB {

using System.Collections.Generic;
using System.Linq;


public class StoreItemsDAO : DAOTable<StoreItems> {

    private DAO db;
    private Dictionary<int, StoreItems> data;

    public StoreItemsDAO(DAO _db)  {
        db = _db;
        data = new Dictionary<int, StoreItems>();
        dataList = null;
        Init();
    }

    protected override void Init() {
        tableName = "StoreItems";
        isReadOnly = false;
    }

    public override int FillTranslator(string campos, int[] translator) {
        return new StoreItems().FillTranslator(campos, translator);
    }

    /// <summary>
    /// A duplicate id replaces the earlier row, and a line that ParseData rejects is skipped.
    /// </summary>
    public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
        StoreItems o = new StoreItems();
        if (!o.ParseData(lineData, translator, numberOfFields)) return;
        data[o.id] = o;
        if (o.id > au) au = o.id;
    }

    public override List<StoreItems> GetListData() {
        return data.Values.ToList();
    }

    public override string GetColumnNamesFormat() {
        return new StoreItems().GetColumnNames();
    }

    public override void Clean() {
        data.Clear();
        dataList = null;
    }

    public override void FinishLoad() {
        
        
    }

    /// <summary>
    /// Delegates to StoreItems.AutoIncrement: with au 5 a new row gets id 6, and saving a row
    /// already at id 9 moves au to 10, so the next new row gets 11.
    /// </summary>
    private void AutoIncrement(StoreItems o) {
        au = o.AutoIncrement(au);
    }

    /// <summary>
    /// With autoinc false the row is stored under whatever id it carries, so every row left at id 0
    /// shares one slot.
    /// </summary>
    public virtual void Save(StoreItems o, bool autoinc = true) {
        if (isReadOnly)
            throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        if (autoinc)
            AutoIncrement(o);

        // Setting dataList to null makes the next Fill include this row; lists handed out earlier
        // keep their old contents.
        data[o.id] = o;
        dataList = null;
    }

    /// <summary>
    /// Removal is by id only, and the result is false when no row has that id.
    /// </summary>
    public virtual bool Delete(StoreItems o) {
        if (isReadOnly)
            throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        if (data.ContainsKey(o.id)) {
            data.Remove(o.id);
            dataList = null;
            return true;
        }
        return false;
    }

    public StoreItems GetByID(int _pk) {
        StoreItems obj = null;
        data.TryGetValue(_pk, out obj);
        return obj;
    }

    /// <summary>
    /// The returned list is the cache itself, reused until the next Save, Delete or Clean.
    /// </summary>
    public List<StoreItems> Fill() {
        if (dataList == null)
            dataList = data.Values.ToList<StoreItems>();

        return dataList;
    }

    public List<int> GetIdsList(System.Predicate<StoreItems> pred) {
        List<int> l = new List<int>();

        Fill();
        List<StoreItems> baseList = null;
        if (pred == null) {
            baseList = dataList;
        } else {
            baseList = dataList.FindAll(pred);
        }
        foreach (StoreItems o in baseList)
            l.Add(o.id);
        return l;
    }

    public StoreItems GetData(System.Predicate<StoreItems> pred, System.Comparison<StoreItems> comp = null, bool isShuffle = false) {
        var l = FillData(pred, comp, 1, isShuffle);
        if (l.Count > 0)
            return l[0];
        return null;
    }

    public delegate void UpdateFunction(StoreItems obj);

    public List<StoreItems> FillData(System.Predicate<StoreItems> pred, System.Comparison<StoreItems> comp = null, int limit = -1, bool isShuffle = false) {
        List<StoreItems> l = new List<StoreItems>();
        if (pred != null) {
            Fill();
            // When one row is wanted and no sorting or shuffling is requested, Find stops at the
            // first match.
            if (limit == 1 && !isShuffle && comp == null) {
                var obj = dataList.Find(pred);
                if (obj != null) l.Add(obj);
            } else {
                l.AddRange(dataList.FindAll(pred));
            }
        } else {
            l.AddRange(Fill());
        }

        // When isShuffle is true, comp is not used.
        if (isShuffle) {
            l.Shuffle();
        } else if (comp != null) {
            l.Sort(comp);
        }

        // Trimming applies only to positive limits, so a limit of -1 or 0 returns every match.
        if (limit > 0 && limit < l.Count) {
            l.RemoveRange(limit, l.Count - limit);
        }

        return l;
    }

    /// <summary>
    /// The callback changes the stored rows in place, so edits are visible at once without Save,
    /// and the cached list is kept.
    /// </summary>
    public void UpdateData(UpdateFunction _updateFunc, System.Predicate<StoreItems> pred) {
        Fill();
        List<StoreItems> baseList = null;
        if (pred == null) {
            baseList = dataList;
        } else {
            baseList = dataList.FindAll(pred);
        }

        if (_updateFunc != null)
            foreach (StoreItems obj in baseList)
                _updateFunc(obj);
    }

    /// <summary>
    /// Each match is removed through Delete. The loop runs over a list that Delete never modifies,
    /// so rows can be removed while it iterates.
    /// </summary>
    public void DeleteData(System.Predicate<StoreItems> pred) {
        Fill();
        List<StoreItems> baseList = null;
        if (pred == null) {
            baseList = dataList;
        } else {
            baseList = dataList.FindAll(pred);
        }

        foreach (StoreItems obj in baseList)
            Delete(obj);
    }

    /// <summary>
    /// Returns the first row with this store name in dictionary enumeration order, or null;
    /// FillByStore_Name returns all of them.
    /// </summary>
    public StoreItems GetByStore_Name(string _store_name) {
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.store_name == _store_name) return pair.Value;
        }
        return null;
    }

    /// <summary>
    /// Several rows can share a day, so this returns just one of them; FillByDay returns all the
    /// rows for that day.
    /// </summary>
    public StoreItems GetByDay(int _day) {
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.day == _day) return pair.Value;
        }
        return null;
    }

    public StoreItems GetByItem_Id(string _item_id) {
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.item_id == _item_id) return pair.Value;
        }
        return null;
    }

    public StoreItems GetByBought(bool _bought) {
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.bought == _bought) return pair.Value;
        }
        return null;
    }

    /// <summary>
    /// Keeps the last match of a full scan, so it always visits every row.
    /// </summary>
    public StoreItems GetLastByStore_Name(string _store_name) {
        StoreItems obj = null;
        foreach (KeyValuePair<int, StoreItems> pair in data)
            if (pair.Value.store_name == _store_name)
                obj = pair.Value;
        return obj;
    }

    public StoreItems GetLastByDay(int _day) {
        StoreItems obj = null;
        foreach (KeyValuePair<int, StoreItems> pair in data)
            if (pair.Value.day == _day)
                obj = pair.Value;
        return obj;
    }

    public StoreItems GetLastByItem_Id(string _item_id) {
        StoreItems obj = null;
        foreach (KeyValuePair<int, StoreItems> pair in data)
            if (pair.Value.item_id == _item_id)
                obj = pair.Value;
        return obj;
    }

    public StoreItems GetLastByBought(bool _bought) {
        StoreItems obj = null;
        foreach (KeyValuePair<int, StoreItems> pair in data)
            if (pair.Value.bought == _bought)
                obj = pair.Value;
        return obj;
    }

    public List<StoreItems> FillByStore_Name(string _store_name) {
        List<StoreItems> l = new List<StoreItems>();
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.store_name == _store_name)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<StoreItems> FillByDay(int _day) {
        List<StoreItems> l = new List<StoreItems>();
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.day == _day)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<StoreItems> FillByItem_Id(string _item_id) {
        List<StoreItems> l = new List<StoreItems>();
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.item_id == _item_id)
                l.Add(pair.Value);
        }
        return l;
    }

    /// <summary>
    /// Passing false returns the rows not yet bought, in dictionary order.
    /// </summary>
    public List<StoreItems> FillByBought(bool _bought) {
        List<StoreItems> l = new List<StoreItems>();
        foreach (KeyValuePair<int, StoreItems> pair in data) { 
            if (pair.Value.bought == _bought)
                l.Add(pair.Value);
        }
        return l;
    }

}

}
