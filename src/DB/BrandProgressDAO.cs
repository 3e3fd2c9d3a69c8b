/*
 * Keeps the writable in-memory table of BrandProgress rows keyed by integer id, loaded line by
 * line and changed through Save and Delete. AddParseData raises the au counter to the highest id
 * it loads, and Save with autoinc passes au through BrandProgress.AutoIncrement so unassigned ids
 * get the next number. Fill caches a list of the dictionary's values, and each mutation resets it
 * so the next query rebuilds it.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
namespace DB { 
 public class BrandProgressDAO : DAOTable<BrandProgress> { 
 private DAO db; 
 private Dictionary<int, BrandProgress> data; 
public BrandProgressDAO(DAO _db) { 
 db = _db; 
 data = new Dictionary<int, BrandProgress>(); 
 dataList = null; 
 Init(); 
 } 
 protected override void Init() { 
 tableName = "BrandProgress"; 
 isReadOnly = false; 
} 
 public override int FillTranslator(string campos, int[] translator) { 
 return new BrandProgress().FillTranslator(campos, translator); 
 } 
 public override void AddParseData(string lineData, int[] translator, int numberOfFields) { 
 BrandProgress o = new BrandProgress(); 
 if (!o.ParseData(lineData, translator, numberOfFields)) return; 
 data[o.id] = o; 
 // Example: loading ids 3 and 7 leaves au at 7, so a later Save of an object with id 0 gives it id
 // 8.
 if(o.id > au) au = o.id; 
 } 
 public override List<BrandProgress> GetListData() { 
 return data.Values.ToList(); 
 } 
 public override string GetColumnNamesFormat() { 
 return new BrandProgress().GetColumnNames(); 
 } 
 public override void Clean() { 
 data.Clear(); 
 dataList = null; 
 } 
 public override void FinishLoad() { 
 } 
 private void AutoIncrement(BrandProgress o) { 
// Stores the returned counter; the call also writes the object's id when it is still 0.
au = o.AutoIncrement(au); 
} 
 
 public virtual void Save(BrandProgress o, bool autoinc = true) { 
 if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); 
 if(autoinc) AutoIncrement(o); 
 // Must follow AutoIncrement so a new object is keyed by its assigned id; an existing entry with
 // that id is overwritten.
 data[o.id] = o; 
 dataList = null; 
 } 
 public virtual bool Delete(BrandProgress o) { 
 if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); 
 // Removal is by id, so any object carrying the same id removes the stored one.
 if (data.ContainsKey(o.id)) { 
 data.Remove(o.id); 
 dataList = null; 
 return true; 
 } 
 return false; 
 } 
 public BrandProgress GetByID(int _pk) { 
 BrandProgress o = null; 
 data.TryGetValue(_pk, out o); 
 return o; 
} 
 public List<BrandProgress> Fill() { 
 if(dataList == null) dataList = data.Values.ToList(); 
 return dataList; 
 } 
 public List<int> GetIdsList(Predicate<BrandProgress> pred) { 
 List<int> ids = new List<int>(); 
 Fill(); 
 List<BrandProgress> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 foreach(BrandProgress o in l) { 
 ids.Add(o.id); 
 } 
 return ids; 
 } 
 public BrandProgress GetData(Predicate<BrandProgress> pred, Comparison<BrandProgress> comp = null, bool isShuffle = false) { 
 List<BrandProgress> l = FillData(pred, comp, 1, isShuffle); 
 if (l.Count > 0) return l[0]; 
 return null; 
 } 
 public List<BrandProgress> FillData(Predicate<BrandProgress> pred, Comparison<BrandProgress> comp = null, int limit = -1, bool isShuffle = false) { 
 List<BrandProgress> ret = new List<BrandProgress>(); 
 if(pred != null) { 
 Fill(); 
 // With one result wanted and no ordering, Find stops at the first match.
 if(limit == 1 && !isShuffle && comp == null) { 
 BrandProgress o = dataList.Find(pred); 
 if (o != null) ret.Add(o); 
 } 
 else { 
 ret.AddRange(dataList.FindAll(pred)); 
 } 
 }else { 
 ret.AddRange(Fill()); 
 } 
 // Shuffle takes priority: a comparison passed together with isShuffle is not applied.
 if (isShuffle) { 
ret.Shuffle(); 
 } 
 else if (comp != null) { 
 ret.Sort(comp); 
 } 
 // Non-positive limits, such as the default -1, keep every match.
 if(limit > 0 && limit < ret.Count) { 
ret.RemoveRange(limit, ret.Count-limit); 
 } 
 return ret; 
 } 
 public delegate void UpdateFunction(BrandProgress obj); 
 public void UpdateData(UpdateFunction _updateFunc, Predicate<BrandProgress> pred) { 
 Fill(); 
 List<BrandProgress> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 if (_updateFunc != null) { 
 // Changes reach the dictionary, since the list holds the same objects; the id setter throws if
 // the delegate reassigns a nonzero id.
 foreach(BrandProgress o in l) { 
 _updateFunc(o); 
 } 
 } 
 } 
 public void DeleteData(Predicate<BrandProgress> pred) { 
 Fill(); 
 List<BrandProgress> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 // Delete resets dataList, but l keeps the list taken before the loop, so iteration continues over
 // it.
 foreach(BrandProgress o in l) { 
 Delete(o); 
 } 
 } 
 public BrandProgress GetByBrand(BrandID _brand) { 
 foreach(var pair in data){ 
 if(pair.Value.brand == _brand){return pair.Value;} 
 } 
 return null; 
 } 
 public BrandProgress GetByScore(int _score) { 
 foreach(var pair in data){ 
 if(pair.Value.score == _score){return pair.Value;} 
 } 
 return null; 
 } 
 /// <summary>
 /// Last match in dictionary enumeration order; null when none.
 /// </summary>
 public BrandProgress GetLastByBrand(BrandID _brand) { 
 BrandProgress o = null; 
 foreach(var pair in data){ 
 if(pair.Value.brand == _brand){o = pair.Value;} 
 } 
 return o; 
 } 
 public BrandProgress GetLastByScore(int _score) { 
 BrandProgress o = null; 
 foreach(var pair in data){ 
 if(pair.Value.score == _score){o = pair.Value;} 
 } 
 return o; 
 } 
 public List<BrandProgress> FillByBrand(BrandID _brand) { 
 List<BrandProgress> fill = new List<BrandProgress>(); 
 foreach(var pair in data){ 
 if(pair.Value.brand == _brand){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 public List<BrandProgress> FillByScore(int _score) { 
 List<BrandProgress> fill = new List<BrandProgress>(); 
 foreach(var pair in data){ 
 if(pair.Value.score == _score){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 } 
 } 
