/*
 * Keeps an in-memory table of Brand rows keyed by BrandID, filled one tab-separated line at a time
 * and then queried by predicate or by a single field. FillTranslator maps header columns to field
 * slots, AddParseData parses each row through Brand and stores it in the dictionary, and the query
 * methods read either that dictionary or the list cached by Fill. The cached list is shared state:
 * Save, Delete and Clean drop it so the next Fill rebuilds it. Init marks the table read-only, so
 * Save and Delete throw ArgumentException.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
namespace DB { 
 public class BrandDAO : DAOTable<Brand> { 
 private DAO db; 
 private Dictionary<BrandID, Brand> data; 
public BrandDAO(DAO _db) { 
 db = _db; 
 data = new Dictionary<BrandID, Brand>(); 
 dataList = null; 
 Init(); 
 } 
 protected override void Init() { 
 tableName = "Brand"; 
 isReadOnly = true; 
} 
 public override int FillTranslator(string campos, int[] translator) { 
 return new Brand().FillTranslator(campos, translator); 
 } 
 public override void AddParseData(string lineData, int[] translator, int numberOfFields) { 
 Brand o = new Brand(); 
 if (!o.ParseData(lineData, translator, numberOfFields)) return; 
 // A row that fails to parse never gets here; a later row with the same id replaces the earlier
 // one.
 data[o.id] = o; 
 } 
 public override List<Brand> GetListData() { 
 return data.Values.ToList(); 
 } 
 public override string GetColumnNamesFormat() { 
 return new Brand().GetColumnNames(); 
 } 
 public override void Clean() { 
 data.Clear(); 
 dataList = null; 
 } 
 public override void FinishLoad() { 
 } 
 private void AutoIncrement(Brand o) { 
} 
 
 public virtual void Save(Brand o, bool autoinc = true) { 
 if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); 
 if(autoinc) AutoIncrement(o); 
 data[o.id] = o; 
 dataList = null; 
 } 
 public virtual bool Delete(Brand o) { 
 if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); 
 if (data.ContainsKey(o.id)) { 
 data.Remove(o.id); 
 dataList = null; 
 return true; 
 } 
 return false; 
 } 
 public Brand GetByID(BrandID _pk) { 
 Brand o = null; 
 data.TryGetValue(_pk, out o); 
 return o; 
} 
 public List<Brand> Fill() { 
 // Built lazily from the dictionary and reused until a mutation resets it to null; callers get the
 // cached list itself, not a copy.
 if(dataList == null) dataList = data.Values.ToList(); 
 return dataList; 
 } 
 public List<BrandID> GetIdsList(Predicate<Brand> pred) { 
 List<BrandID> ids = new List<BrandID>(); 
 Fill(); 
 List<Brand> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 foreach(Brand o in l) { 
 ids.Add(o.id); 
 } 
 return ids; 
 } 
 public Brand GetData(Predicate<Brand> pred, Comparison<Brand> comp = null, bool isShuffle = false) { 
 List<Brand> l = FillData(pred, comp, 1, isShuffle); 
 if (l.Count > 0) return l[0]; 
 return null; 
 } 
 public List<Brand> FillData(Predicate<Brand> pred, Comparison<Brand> comp = null, int limit = -1, bool isShuffle = false) { 
 List<Brand> ret = new List<Brand>(); 
 if(pred != null) { 
 Fill(); 
 // Fast path: with one result wanted and no sort or shuffle, Find stops at the first match instead
 // of collecting all of them.
 if(limit == 1 && !isShuffle && comp == null) { 
 Brand o = dataList.Find(pred); 
 if (o != null) ret.Add(o); 
 } 
 else { 
 ret.AddRange(dataList.FindAll(pred)); 
 } 
 }else { 
 // Copies the cached list, so sorting or trimming ret below leaves the cache's order intact.
 ret.AddRange(Fill()); 
 } 
 // Shuffle wins over comp: when both are given the comparison is ignored.
 if (isShuffle) { 
ret.Shuffle(); 
 } 
 else if (comp != null) { 
 ret.Sort(comp); 
 } 
 // A limit of zero or less keeps everything; e.g. 5 matches with limit 2 gives RemoveRange(2, 3),
 // leaving the first 2.
 if(limit > 0 && limit < ret.Count) { 
ret.RemoveRange(limit, ret.Count-limit); 
 } 
 return ret; 
 } 
 public delegate void UpdateFunction(Brand obj); 
 public void UpdateData(UpdateFunction _updateFunc, Predicate<Brand> pred) { 
 Fill(); 
 List<Brand> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 if (_updateFunc != null) { 
 // Objects are changed in place, and they are the same instances held in the dictionary.
 foreach(Brand o in l) { 
 _updateFunc(o); 
 } 
 } 
 } 
 public void DeleteData(Predicate<Brand> pred) { 
 Fill(); 
 List<Brand> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 // Delete nulls dataList but l still points at the old list, so the loop continues over it; on
 // this read-only table Delete throws at the first match, while no matches return quietly.
 foreach(Brand o in l) { 
 Delete(o); 
 } 
 } 
 public Brand GetByBrand_Name(string _brand_name) { 
 // Linear scan; returns the first match in dictionary enumeration order, or null.
 foreach(var pair in data){ 
 if(pair.Value.brand_name == _brand_name){return pair.Value;} 
 } 
 return null; 
 } 
 public Brand GetByType(InventoryItemType _type) { 
 foreach(var pair in data){ 
 if(pair.Value.type == _type){return pair.Value;} 
 } 
 return null; 
 } 
 public Brand GetByTier(int _tier) { 
 foreach(var pair in data){ 
 if(pair.Value.tier == _tier){return pair.Value;} 
 } 
 return null; 
 } 
 public Brand GetLastByBrand_Name(string _brand_name) { 
 Brand o = null; 
 // Keeps overwriting o, so the result is the last match in enumeration order rather than the
 // first.
 foreach(var pair in data){ 
 if(pair.Value.brand_name == _brand_name){o = pair.Value;} 
 } 
 return o; 
 } 
 public Brand GetLastByType(InventoryItemType _type) { 
 Brand o = null; 
 foreach(var pair in data){ 
 if(pair.Value.type == _type){o = pair.Value;} 
 } 
 return o; 
 } 
 public Brand GetLastByTier(int _tier) { 
 Brand o = null; 
 foreach(var pair in data){ 
 if(pair.Value.tier == _tier){o = pair.Value;} 
 } 
 return o; 
 } 
 public List<Brand> FillByBrand_Name(string _brand_name) { 
 List<Brand> fill = new List<Brand>(); 
 // Returns a new list, empty when nothing matches, never null.
 foreach(var pair in data){ 
 if(pair.Value.brand_name == _brand_name){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 public List<Brand> FillByType(InventoryItemType _type) { 
 List<Brand> fill = new List<Brand>(); 
 foreach(var pair in data){ 
 if(pair.Value.type == _type){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 public List<Brand> FillByTier(int _tier) { 
 List<Brand> fill = new List<Brand>(); 
 foreach(var pair in data){ 
 if(pair.Value.tier == _tier){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 } 
 } 
