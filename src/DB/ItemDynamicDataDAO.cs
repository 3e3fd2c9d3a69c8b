/*
 * Keeps the ItemDynamicData table in memory as a dictionary keyed by record id, filled from
 * tab-separated lines through FillTranslator and AddParseData, and offers save, delete and query
 * helpers over it. Fill builds a cached list, dataList, only when it is missing, and Save, Delete
 * and Clean drop it whenever the dictionary changes, so predicate queries reuse it until the next
 * change. On top of the table it manages dynamic items. AddDynItem makes an unused dynamic id for
 * a food prefab and stores property rows for its name, energy and trends. InstantiateDynItem later
 * clones a prefab, applies those rows and caches the clone for reuse.
 */
namespace DB
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;

  /// <summary>
  /// This class contain all data from the table ItemDynamicData
  /// </summary>
  public class ItemDynamicDataDAO : DAOTable<ItemDynamicData>
  {

    // Publicos


    public delegate void UpdateFunction(ItemDynamicData obj);


    // Privados

    private DAO db;
    /// <summary>
    /// Every record by its id; all lookups read from here, and Save and Delete change only this
    /// store.
    /// </summary>
    private Dictionary<int, ItemDynamicData> data;

    /// <summary>
    /// Clones made by InstantiateDynItem, kept inactive and reused by id string; the whole list is
    /// dropped as soon as any entry reads as null.
    /// </summary>
    private List<Item> dynItems = new List<Item>();
    /// <summary>
    /// Prefix of every generated dynamic id, which has the form dinitem_&lt;prefab
    /// id&gt;_keynum&lt;9 digits&gt;; IsDynamicItem and GetPrefID depend on it.
    /// </summary>
    private const string dynItemKey = "dinitem_";
    /// <summary>
    /// Separator between the prefab id and the random number in a dynamic id; GetPrefID cuts the
    /// string here.
    /// </summary>
    private const string numItemKey = "_keynum";
    /// <summary>
    /// These are the porperty_name values that say what a row carries: the locale override and each
    /// trend in string_val, the energy in int_val.
    /// </summary>
    private const string overwritedLocale = "overwritedLocale";
    private const string relatedTrends = "relatedTrends";
    private const string energyIncrement = "energyIncrement";
    private const string startReleaseDate = "startReleaseDate";
    private const string endReleaseDate = "endReleaseDate";

    /// <summary>
    /// Starts with an empty table and no cached list; Init then sets the table name and makes the
    /// table writable.
    /// </summary>
    public ItemDynamicDataDAO(DAO _db)
    {
      this.db = _db;
      this.data = new Dictionary<int, ItemDynamicData>();
      this.dataList = null;
      this.Init();
    }

    protected override void Init()
    {
      tableName = "ItemDynamicData";

      isReadOnly = false;
    }

    /// <summary>
    /// Header parsing is delegated to a temporary record, which writes each column's position into
    /// translator.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
    {
      var c = new ItemDynamicData();
      return c.FillTranslator(campos, translator);
    }
    /// <summary>
    /// A line that fails to parse is dropped, and a repeated id replaces the earlier record. au is
    /// raised to the highest id seen, so later auto-increments start above the loaded data.
    /// </summary>
    public override void AddParseData(string lineData, int[] translator, int numberOfFields)
    {
      var o = new ItemDynamicData();
      if (!o.ParseData(lineData, translator, numberOfFields)) return;
      data[o.id] = o;
      if (o.id > au)
        au = o.id;
    }

    public override List<ItemDynamicData> GetListData()
    {
      return data.Values.ToList();
    }

    public override string GetColumnNamesFormat()
    {
      var o = new ItemDynamicData();
      return o.GetColumnNames();
    }
    /// <summary>
    /// Empties the table and the cache; au keeps its value.
    /// </summary>
    public override void Clean()
    {
      data.Clear();
      dataList = null;
    }

    public override void FinishLoad()
    {

    }
    private void AutoIncrement(ItemDynamicData o)
    {
      au = o.AutoIncrement(au);
    }
    /// <summary>
    /// Inserts or replaces by id. When autoinc is set, the record first gets the next value from
    /// au, and au is updated from the result. Throws ArgumentException on a read-only table.
    /// Clearing dataList makes the next Fill rebuild from the dictionary.
    /// </summary>
    public virtual void Save(ItemDynamicData o, bool autoinc = true)
    {
      if (isReadOnly)
        throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

      if (autoinc)
        AutoIncrement(o);
      data[o.id] = o;
      dataList = null;
    }
    /// <summary>
    /// Removes by id, not by reference, so whatever record holds that id is removed; returns false
    /// when the id is absent. Throws like Save on a read-only table.
    /// </summary>
    public virtual bool Delete(ItemDynamicData o)
    {
      if (isReadOnly)
        throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
      if (data.ContainsKey(o.id))
      {
        data.Remove(o.id);
        dataList = null;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns null when no record has this id.
    /// </summary>
    public ItemDynamicData GetByID(int _pk)
    {
      ItemDynamicData o = null;
      data.TryGetValue(_pk, out o);
      return o;
    }



    /// <summary>
    /// Returns the shared cache itself, not a copy. A caller that changes it changes what FillData
    /// and the other predicate queries see until the next Save, Delete or Clean.
    /// </summary>
    public List<ItemDynamicData> Fill()
    {
      if (dataList == null)
      {
        dataList = data.Values.ToList();
      }
      return dataList;
    }
    /// <summary>
    /// A null predicate yields the ids of every record, in cache order.
    /// </summary>
    public List<int> GetIdsList(Predicate<ItemDynamicData> pred)
    {
        List<int> ids = new List<int>();
        this.Fill();
        List<ItemDynamicData> matches;
        if (pred == null)
        {
            matches = this.dataList;
        }
        else
        {
            matches = this.dataList.FindAll(pred);
        }
        foreach (ItemDynamicData itemDynamicData in matches)
        {
            ids.Add(itemDynamicData.id);
        }
        return ids;
    }
    public ItemDynamicData GetData(Predicate<ItemDynamicData> pred, Comparison<ItemDynamicData> comp = null, bool isShuffle = false)
    {
        List<ItemDynamicData> list = this.FillData(pred, comp, 1, isShuffle);
        if (list.Count > 0)
        {
            return list[0];
        }
        return null;
    }
    /// <summary>
    /// Returns a new list that callers may change freely. Shuffling replaces sorting, so comp is
    /// ignored when isShuffle is set. A limit of zero or less keeps all matches.
    /// </summary>
    public List<ItemDynamicData> FillData(Predicate<ItemDynamicData> pred, Comparison<ItemDynamicData> comp = null, int limit = -1, bool isShuffle = false)
    {
        List<ItemDynamicData> list = new List<ItemDynamicData>();
        if (pred != null)
        {
            this.Fill();
            // For a single unsorted, unshuffled result it stops at the first match instead of
            // collecting them all; GetData takes this path when given no comparison.
            if (limit == 1 && !isShuffle && comp == null)
            {
                ItemDynamicData itemDynamicData = this.dataList.Find(pred);
                if (itemDynamicData != null)
                {
                    list.Add(itemDynamicData);
                }
            }
            else
            {
                list.AddRange(this.dataList.FindAll(pred));
            }
        }
        else
        {
            list.AddRange(this.Fill());
        }
        if (isShuffle)
        {
            list.Shuffle<ItemDynamicData>();
        }
        else
        {
            if (comp != null)
            {
                list.Sort(comp);
            }
        }
        // The cut comes after ordering, so the limit keeps the front of the sorted or shuffled
        // list; with 5 matches and limit 2, entries 2 to 4 are dropped.
        if (limit > 0 && limit < list.Count)
        {
            list.RemoveRange(limit, list.Count - limit);
        }
        return list;
    }

        /// <summary>
        /// Hands each matching record, or every record when pred is null, to the callback, which
        /// changes it in place. Nothing is saved again, so dataList stays valid. A null callback
        /// does nothing.
        /// </summary>
        public void UpdateData(ItemDynamicDataDAO.UpdateFunction _updateFunc, Predicate<ItemDynamicData> pred)
        {
            this.Fill();
            List<ItemDynamicData> list;
            if (pred == null)
            {
                list = this.dataList;
            }
            else
            {
                list = this.dataList.FindAll(pred);
            }
            if (_updateFunc == null)
            {
                return;
            }
            foreach (ItemDynamicData itemDynamicData in list)
            {
                _updateFunc(itemDynamicData);
            }
        }
        /// <summary>
        /// Deletes each match through Delete. Delete only touches the dictionary and clears the
        /// dataList field, so the list being walked does not change during the loop.
        /// </summary>
        public void DeleteData(Predicate<ItemDynamicData> pred)
        {
            this.Fill();
            List<ItemDynamicData> list;
            if (pred == null)
            {
                list = this.dataList;
            }
            else
            {
                list = this.dataList.FindAll(pred);
            }
            foreach (ItemDynamicData o in list)
            {
                this.Delete(o);
            }
        }

        /// <summary>
        /// The GetBy helpers return the first record, in the dictionary's enumeration order, whose
        /// field equals the argument, or null if none does. Floats are compared exactly.
        /// </summary>
        public ItemDynamicData GetByDyn_Item_Id_(string _dyn_item_id_)
        {
            foreach (var kv in data)
            {
                if (kv.Value.dyn_item_id_ == _dyn_item_id_)
                    return kv.Value;
            }
            return null;
        }

        public ItemDynamicData GetByPorperty_Name(string _porperty_name)
        {
            foreach (var kv in data)
            {
                if (kv.Value.porperty_name == _porperty_name)
                    return kv.Value;
            }
            return null;
        }

        public ItemDynamicData GetByInt_Val(int _int_val)
        {
            foreach (var kv in data)
            {
                if (kv.Value.int_val == _int_val)
                    return kv.Value;
            }
            return null;
        }

        public ItemDynamicData GetByFloat_Val(float _float_val)
        {
            foreach (var kv in data)
            {
                if (kv.Value.float_val == _float_val)
                    return kv.Value;
            }
            return null;
        }

        public ItemDynamicData GetByString_Val(string _string_val)
        {
            foreach (var kv in data)
            {
                if (kv.Value.string_val == _string_val)
                    return kv.Value;
            }
            return null;
        }

        /// <summary>
        /// The GetLastBy helpers scan every record and keep the last match instead of the first.
        /// </summary>
        public ItemDynamicData GetLastByDyn_Item_Id_(string _dyn_item_id_)
        {
            ItemDynamicData o = null;
            foreach (var kv in data)
            {
                if (kv.Value.dyn_item_id_ == _dyn_item_id_)
                    o = kv.Value;
            }
            return o;
        }
        public ItemDynamicData GetLastByPorperty_Name(string _porperty_name)
        {
            ItemDynamicData o = null;
            foreach (var kv in data)
            {
                if (kv.Value.porperty_name == _porperty_name)
                    o = kv.Value;
            }
            return o;
        }
        public ItemDynamicData GetLastByInt_Val(int _int_val)
        {
            ItemDynamicData o = null;
            foreach (var kv in data)
            {
                if (kv.Value.int_val == _int_val)
                    o = kv.Value;
            }
            return o;
        }
        public ItemDynamicData GetLastByFloat_Val(float _float_val)
        {
            ItemDynamicData o = null;
            foreach (var kv in data)
            {
                if (kv.Value.float_val == _float_val)
                    o = kv.Value;
            }
            return o;
        }
        public ItemDynamicData GetLastByString_Val(string _string_val)
        {
            ItemDynamicData o = null;
            foreach (var kv in data)
            {
                if (kv.Value.string_val == _string_val)
                    o = kv.Value;
            }
            return o;
        }
        /// <summary>
        /// The FillBy helpers return a new list of every record whose field equals the argument;
        /// the list is empty when none match.
        /// </summary>
        public List<ItemDynamicData> FillByDyn_Item_Id_(string _dyn_item_id_)
      {
          List<ItemDynamicData> list = new List<ItemDynamicData>();
          foreach (KeyValuePair<int, ItemDynamicData> keyValuePair in this.data)
          {
              if (keyValuePair.Value.dyn_item_id_ == _dyn_item_id_)
              {
                  list.Add(keyValuePair.Value);
              }
          }
          return list;
      }
        public List<ItemDynamicData> FillByPorperty_Name(string _porperty_name)
        {
            List<ItemDynamicData> list = new List<ItemDynamicData>();
            foreach (KeyValuePair<int, ItemDynamicData> keyValuePair in this.data)
            {
                if (keyValuePair.Value.porperty_name == _porperty_name)
                {
                    list.Add(keyValuePair.Value);
                }
            }
            return list;
        }
        public List<ItemDynamicData> FillByInt_Val(int _int_val)
        {
            List<ItemDynamicData> list = new List<ItemDynamicData>();
            foreach (KeyValuePair<int, ItemDynamicData> keyValuePair in this.data)
            {
                if (keyValuePair.Value.int_val == _int_val)
                {
                    list.Add(keyValuePair.Value);
                }
            }
            return list;
        }
        public List<ItemDynamicData> FillByFloat_Val(float _float_val)
        {
            List<ItemDynamicData> list = new List<ItemDynamicData>();
            foreach (KeyValuePair<int, ItemDynamicData> keyValuePair in this.data)
            {
                if (keyValuePair.Value.float_val == _float_val)
                {
                    list.Add(keyValuePair.Value);
                }
            }
            return list;
        }
        public List<ItemDynamicData> FillByString_Val(string _string_val)
        {
            List<ItemDynamicData> list = new List<ItemDynamicData>();
            foreach (KeyValuePair<int, ItemDynamicData> keyValuePair in this.data)
            {
                if (keyValuePair.Value.string_val == _string_val)
                {
                    list.Add(keyValuePair.Value);
                }
            }
            return list;
        }

        /// <summary>
        /// Removes every property row stored under one dynamic id; clones already in dynItems are
        /// left as they are.
        /// </summary>
        public void RemoveDynamicParameters(string dynItemID)
        {
            this.DeleteData((ItemDynamicData i) => i.dyn_item_id_ == dynItemID);
        }

        /// <summary>
        /// Gives item a dynamic ItemID built from its current id and dynItemID, then applies the
        /// rows stored under that id. The variable ID holds those rows, not an id.
        /// </summary>
        public void SetToDynamicItem(Item item, string dynItemID)
        {
            var dynID = CreateDynID(item.id, dynItemID);

            item.id = dynID;

            var ID = this.FillData((ItemDynamicData i) => i.dyn_item_id_ == dynItemID);
            ApplyDynamicParameters(item, ID);
        }

        /// <summary>
        /// Parameters are applied only when the rows include an energyIncrement entry; otherwise
        /// the item keeps just its new id.
        /// </summary>
        private void ApplyDynamicParameters(Item item, List<ItemDynamicData> dynDatas)
        {
            if (dynDatas != null && dynDatas.Count > 0)
            {
                if (dynDatas.Exists(d => d.porperty_name == ItemDynamicDataDAO.energyIncrement))
                {
                    ApplyItemActionFoodParams(item, dynDatas);
                    return;
                }
            }
        }

        /// <summary>
        /// Walks the rows from the end so that RemoveAt does not shift rows not yet visited. The
        /// removals touch only the new list from FillData, not the table. Nothing is applied
        /// without an ItemActionFood component, and key is not used afterwards. Trend names are
        /// parsed ignoring case, and Enum.Parse throws on a name that TrendName lacks.
        /// </summary>
        private void ApplyItemActionFoodParams(Item item, List<ItemDynamicData> dynDatas)
        {
            var plant = item.GetComponent<ItemActionFood>();
            var key = item.GetComponent<KeyItem>();
            if (plant)
            {
                List<TrendName> trends = new List<TrendName>();

                for (var i = (dynDatas.Count - 1); i > -1; i--)
                {
                    var d = dynDatas[i];

                    if (d.porperty_name == ItemDynamicDataDAO.energyIncrement)
                    {
                        plant.energyIncrement = d.int_val;
                        dynDatas.RemoveAt(i);
                    }
                    else if (d.porperty_name == ItemDynamicDataDAO.overwritedLocale)
                    {
                        item.id.OverwriteLocale(d.string_val);
                        dynDatas.RemoveAt(i);
                    }
                    else if (d.porperty_name == ItemDynamicDataDAO.relatedTrends)
                    {
                        TrendName trend = (TrendName)Enum.Parse(typeof(TrendName), d.string_val, true);
                        trends.Add(trend);
                        dynDatas.RemoveAt(i);
                    }
                }

                if (trends.Count > 0)
                {
                    item.Trends.AddRange(trends);
                }
            }
        }

        /// <summary>
        /// Registers a new dynamic food based on a prefab. It makes an unused dynamic id, builds
        /// the matching ItemID with foodName as its locale and saves the property rows. Returns
        /// null when the prefab's item is null or its id is already dynamic, so a dynamic id is
        /// never built from another one.
        /// </summary>
        public ItemID AddDynItem(ItemActionFood prefab, string foodName, int energyVal, List<TrendName> trendNames)
        {
            var prefId = prefab.Item;
            if (prefId != null && prefab != null)
            {
                if (!prefId.id.IsDynamicItem())
                {
                    var dynItemId = GenDynamicItemID(prefId.id.ToString());

                    var newId = CreateDynID(prefId.id, dynItemId, foodName);

                    Saveparams(dynItemId, foodName, energyVal, trendNames);

                    return newId;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a new ItemID from prefID's string form, then calls SetDynamicID and
        /// OverwriteLocale on that new object only, never on prefID.
        /// </summary>
        private ItemID CreateDynID(ItemID prefID, string dynItemID, string locale = null)
        {
            var dynID = new ItemID(prefID.ToString());
            dynID.SetDynamicID(dynItemID);
            if (locale != null)
            {
                dynID.OverwriteLocale(locale);
            }
            return dynID;
        }

        /// <summary>
        /// Writes one row for the name, one for the energy and one per trend. Each row goes through
        /// Save with autoinc, so each gets its own record id. An empty trend list adds no trend
        /// rows.
        /// </summary>
        private void Saveparams(string dynItemID, string foodName, int energyVal, List<TrendName> trendNames)
        {
            var locale = new ItemDynamicData(dynItemID, overwritedLocale, foodName);
            this.Save(locale);

            var energyIncrementData = new ItemDynamicData(dynItemID, energyIncrement, energyVal);
            this.Save(energyIncrementData);

            foreach (var trend in trendNames)
            {
                var trendData = new ItemDynamicData(dynItemID, relatedTrends, trend.ToString());
                this.Save(trendData);
            }
        }

        /// <summary>
        /// A null entry, which for a Unity object also covers a destroyed one, empties the whole
        /// cache before the lookup. A new clone gets its dynamic id and parameters and is
        /// deactivated before it is cached, so a newly made clone is returned inactive.
        /// </summary>
        public Item InstantiateDynItem(Item itemPref, string dynItemID)
        {
            foreach (var item in dynItems)
            {
                if (item == null)
                {
                    dynItems.Clear();
                    break;
                }
            }

            var newItem = dynItems.Find(i => i.id.ToString() == dynItemID);
            if (newItem == null)
            {
                newItem = GameObject.Instantiate(itemPref);

                SetToDynamicItem(newItem, dynItemID);

                newItem.gameObject.SetActive(false);

                dynItems.Add(newItem);
            }
            return newItem;
        }

        /// <summary>
        /// Checks only the prefix; a null id is not dynamic.
        /// </summary>
        public static bool IsDynamicItem(string itemID)
        {
            return itemID != null && itemID.StartsWith(ItemDynamicDataDAO.dynItemKey);
        }

        /// <summary>
        /// Recovers the prefab id by dropping the dinitem_ prefix and everything from _keynum on;
        /// dinitem_apple_keynum000000042 gives apple. Both markers must be present.
        /// </summary>
        public string GetPrefID(string dynItemID)
        {
            var itemID = dynItemID.Remove(0, dynItemKey.Length);
            var line = itemID.IndexOf(numItemKey);
            itemID = itemID.Remove(line, (itemID.Length - line));
            return itemID;
        }

        /// <summary>
        /// Tries up to 10 random 9-digit, zero-padded suffixes and stops at the first id that has
        /// no rows yet. After 10 collisions it returns the last candidate. For example, apple with
        /// random 42 gives dinitem_apple_keynum000000042.
        /// </summary>
        private string GenDynamicItemID(string itemID)
        {
            var res = "";
            var random = new System.Random();
            for (int i = 0; i < 10; i++)
            {
                var randomNumber = random.Next(0, 1000000000);
                string format = "000000000";
                var numStr = randomNumber.ToString(format);
                res = dynItemKey + itemID + numItemKey + numStr;
                if (GetByDyn_Item_Id_(res) == null)
                {
                    break;
                }
            }
            return res;
        }
    }
}
