/*
 * Keeps the in-memory table of ChallengeTypes entries keyed by ChannelChallengeType, loaded from
 * tab-separated lines and then only read. AddParseData fills the dictionary, Fill caches its
 * values as a list, and FillData, GetData, GetIdsList and UpdateData work on that cache while the
 * GetBy and FillBy methods scan the dictionary directly. Init sets the table read-only, so Save
 * and Delete throw ArgumentException, and so does DeleteData when anything matches.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
namespace DB { 
 public class ChallengeTypesDAO : DAOTable<ChallengeTypes> { 
 private DAO db; 
 private Dictionary<ChannelChallengeType, ChallengeTypes> data; 
public ChallengeTypesDAO(DAO _db) { 
 db = _db; 
 data = new Dictionary<ChannelChallengeType, ChallengeTypes>(); 
 dataList = null; 
 Init(); 
 } 
 protected override void Init() { 
 tableName = "ChallengeTypes"; 
 isReadOnly = true; 
} 
 public override int FillTranslator(string campos, int[] translator) { 
 return new ChallengeTypes().FillTranslator(campos, translator); 
 } 
 public override void AddParseData(string lineData, int[] translator, int numberOfFields) { 
 ChallengeTypes o = new ChallengeTypes(); 
 if (!o.ParseData(lineData, translator, numberOfFields)) return; 
 // Rows that fail ParseData are dropped; a repeated id replaces the earlier row.
 data[o.id] = o; 
 } 
 public override List<ChallengeTypes> GetListData() { 
 return data.Values.ToList(); 
 } 
 public override string GetColumnNamesFormat() { 
 return new ChallengeTypes().GetColumnNames(); 
 } 
 public override void Clean() { 
 data.Clear(); 
 dataList = null; 
 } 
 public override void FinishLoad() { 
 } 
 private void AutoIncrement(ChallengeTypes o) { 
} 
 
 public virtual void Save(ChallengeTypes o, bool autoinc = true) { 
 if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); 
 if(autoinc) AutoIncrement(o); 
 data[o.id] = o; 
 dataList = null; 
 } 
 public virtual bool Delete(ChallengeTypes o) { 
 if (isReadOnly) throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica"); 
 if (data.ContainsKey(o.id)) { 
 data.Remove(o.id); 
 dataList = null; 
 return true; 
 } 
 return false; 
 } 
 public ChallengeTypes GetByID(ChannelChallengeType _pk) { 
 ChallengeTypes o = null; 
 data.TryGetValue(_pk, out o); 
 return o; 
} 
 public List<ChallengeTypes> Fill() { 
 // Cached until Save, Delete or Clean resets it; the returned list is the cache itself.
 if(dataList == null) dataList = data.Values.ToList(); 
 return dataList; 
 } 
 public List<ChannelChallengeType> GetIdsList(Predicate<ChallengeTypes> pred) { 
 List<ChannelChallengeType> ids = new List<ChannelChallengeType>(); 
 Fill(); 
 List<ChallengeTypes> l = null; 
 // A null predicate selects every cached entry.
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 foreach(ChallengeTypes o in l) { 
 ids.Add(o.id); 
 } 
 return ids; 
 } 
 public ChallengeTypes GetData(Predicate<ChallengeTypes> pred, Comparison<ChallengeTypes> comp = null, bool isShuffle = false) { 
 // Asks FillData for one result, so with no comparison or shuffle it takes the Find fast path.
 List<ChallengeTypes> l = FillData(pred, comp, 1, isShuffle); 
 if (l.Count > 0) return l[0]; 
 return null; 
 } 
 public List<ChallengeTypes> FillData(Predicate<ChallengeTypes> pred, Comparison<ChallengeTypes> comp = null, int limit = -1, bool isShuffle = false) { 
 List<ChallengeTypes> ret = new List<ChallengeTypes>(); 
 if(pred != null) { 
 Fill(); 
 // Find returns the first match and stops, avoiding a full FindAll.
 if(limit == 1 && !isShuffle && comp == null) { 
 ChallengeTypes o = dataList.Find(pred); 
 if (o != null) ret.Add(o); 
 } 
 else { 
 ret.AddRange(dataList.FindAll(pred)); 
 } 
 }else { 
 // A copy of the cache, so the Sort or trim below do not change it.
 ret.AddRange(Fill()); 
 } 
 // If isShuffle is true, comp is never used.
 if (isShuffle) { 
ret.Shuffle(); 
 } 
 else if (comp != null) { 
 ret.Sort(comp); 
 } 
 // Example: 4 entries with limit 3 trims one; limit -1 or 0 trims none.
 if(limit > 0 && limit < ret.Count) { 
ret.RemoveRange(limit, ret.Count-limit); 
 } 
 return ret; 
 } 
 public delegate void UpdateFunction(ChallengeTypes obj); 
 public void UpdateData(UpdateFunction _updateFunc, Predicate<ChallengeTypes> pred) { 
 Fill(); 
 List<ChallengeTypes> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 // A null delegate makes the call do nothing beyond building the cache.
 if (_updateFunc != null) { 
 foreach(ChallengeTypes o in l) { 
 _updateFunc(o); 
 } 
 } 
 } 
 public void DeleteData(Predicate<ChallengeTypes> pred) { 
 Fill(); 
 List<ChallengeTypes> l = null; 
 if(pred == null) l = dataList; 
 else l = dataList.FindAll(pred); 
 // Delete throws here, so any match ends the call with ArgumentException.
 foreach(ChallengeTypes o in l) { 
 Delete(o); 
 } 
 } 
 public ChallengeTypes GetByHex_Color(string _hex_color) { 
 foreach(var pair in data){ 
 // Plain string equality, case-sensitive; a null argument matches entries whose color is null.
 if(pair.Value.hex_color == _hex_color){return pair.Value;} 
 } 
 return null; 
 } 
 public ChallengeTypes GetByIcon_Name(string _icon_name) { 
 foreach(var pair in data){ 
 if(pair.Value.icon_name == _icon_name){return pair.Value;} 
 } 
 return null; 
 } 
 public ChallengeTypes GetLastByHex_Color(string _hex_color) { 
 ChallengeTypes o = null; 
 // Keeps the last match in enumeration order.
 foreach(var pair in data){ 
 if(pair.Value.hex_color == _hex_color){o = pair.Value;} 
 } 
 return o; 
 } 
 public ChallengeTypes GetLastByIcon_Name(string _icon_name) { 
 ChallengeTypes o = null; 
 foreach(var pair in data){ 
 if(pair.Value.icon_name == _icon_name){o = pair.Value;} 
 } 
 return o; 
 } 
 public List<ChallengeTypes> FillByHex_Color(string _hex_color) { 
 List<ChallengeTypes> fill = new List<ChallengeTypes>(); 
 foreach(var pair in data){ 
 if(pair.Value.hex_color == _hex_color){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 public List<ChallengeTypes> FillByIcon_Name(string _icon_name) { 
 List<ChallengeTypes> fill = new List<ChallengeTypes>(); 
 foreach(var pair in data){ 
 if(pair.Value.icon_name == _icon_name){fill.Add(pair.Value);} 
 } 
 return fill; 
 } 
 } 
 } 
