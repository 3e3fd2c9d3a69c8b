/*
 * Holds TrendVariationData rows in memory, keyed by id, which AddParseData fills one parsed line
 * at a time and the lookup, filter, sort and shuffle helpers read back. A cached list, dataList,
 * mirrors the dictionary values; each change to the dictionary sets it to null so the next Fill
 * rebuilds it. Init marks the table read-only, so Save and Delete throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
namespace DB {
public class TrendVariationDataDAO:DAOTable
<TrendVariationData> {
DAO db;
Dictionary<int,TrendVariationData>data;public TrendVariationDataDAO(DAO _db){
db=_db;data=new Dictionary<int,TrendVariationData>();dataList=null;Init();}
protected override void Init(){tableName="TrendVariationData"
;isReadOnly=true;}
public override int FillTranslator(string campos,int[]translator){
return new TrendVariationData().FillTranslator(campos,translator);}
/// <summary>
/// Lines that fail ParseData are dropped; a repeated id overwrites the earlier row, so the last
/// parsed line with that id is kept.
/// </summary>
public override void AddParseData(string lineData,int[]translator,int
numberOfFields){TrendVariationData o=new TrendVariationData();if(!o.
ParseData(lineData,translator,numberOfFields))return;data[o.id]=o;if(o.id>au){au=o.id;}}
public override List<TrendVariationData>GetListData(){return data.Values.
ToList();}public override string GetColumnNamesFormat(){return new
TrendVariationData().GetColumnNames();}public override void Clean(){
data.Clear();dataList=null;}public override void FinishLoad(){}void
AutoIncrement(TrendVariationData o){au=o.AutoIncrement(au);}
/// <summary>
/// The read-only check comes before any change; once stored, dataList is cleared so the next Fill
/// includes the row.
/// </summary>
public virtual void Save(TrendVariationData o,bool autoinc=true){if(
isReadOnly){throw new System.ArgumentException(
"no puedes cambiar el valor de una tabla estatica","estatica");}if(
autoinc){AutoIncrement(o);}data[o.id]=o;dataList=null;}
/// <summary>
/// The read-only check runs first, so even an id that is not present throws; otherwise a missing id
/// returns false.
/// </summary>
public virtual bool Delete(TrendVariationData o){if(isReadOnly){throw
new System.ArgumentException("no puedes cambiar el valor de una tabla estatica"
,"estatica");}if(data.ContainsKey(o.id)){data.Remove(o.id);dataList=null;return
true;}return false;}
public TrendVariationData GetByID(int _pk){TrendVariationData o=null;
data.TryGetValue(_pk,out o);return o;}
/// <summary>
/// The cached list itself is returned, not a copy, so callers that change it change the cache.
/// </summary>
public List<TrendVariationData>Fill(){if(dataList==null){dataList=data.
Values.ToList();}return dataList;}
public List<int>GetIdsList(System.Predicate<TrendVariationData>pred){
List<int>lista=new List<int>();Fill();List<TrendVariationData>lo=null;
if(pred==null){lo=dataList;}else{lo=dataList.FindAll(pred);}
foreach(TrendVariationData o in lo){lista.Add(o.id);}return lista;}
/// <summary>
/// GetData asks FillData for one row, which with no sort or shuffle is the first match in dataList
/// order. In FillData, shuffle takes precedence over comp. As an example, limit 2 with 5 matches
/// removes 3 entries from index 2, keeping the first two after ordering. A limit of -1 or 0 keeps
/// every row.
/// </summary>
public TrendVariationData GetData(System.Predicate<TrendVariationData>pred,System.
Comparison<TrendVariationData>comp=null,bool isShuffle=false){List<
TrendVariationData>l=FillData(pred,comp,1,isShuffle);if(l.Count>0){return
l[0];}return null;}public List<TrendVariationData>FillData(System.
Predicate<TrendVariationData>pred,System.Comparison<TrendVariationData>comp=
null,int limit=-1,bool isShuffle=false){List<TrendVariationData>lista=new List
<TrendVariationData>();if(pred!=null){Fill();if(limit==1&&
!isShuffle&&comp==null){TrendVariationData o=dataList.Find(pred);if(o!=
null){lista.Add(o);}}else{lista.AddRange(dataList.FindAll(pred));}}else{lista.
AddRange(Fill());}if(isShuffle){lista.Shuffle();}else if(comp!=null){lista.Sort(
comp);}if(limit>0&&limit<lista.Count){lista.RemoveRange(limit,lista.Count-limit);
}return lista;}
/// <summary>
/// Rows are changed in place through _updateFunc, without Save, so no read-only check applies; a
/// null pred updates every row.
/// </summary>
public void UpdateData(UpdateFunction _updateFunc,System.Predicate
<TrendVariationData>pred){Fill();List<TrendVariationData>lo=null;if(pred
==null){lo=dataList;}else{lo=dataList.FindAll(pred);}if(_updateFunc!=
null){foreach(TrendVariationData o in lo){_updateFunc(o);}}}
/// <summary>
/// Each match goes through Delete, so on a read-only table the first match throws.
/// </summary>
public void DeleteData(System.Predicate<TrendVariationData>pred){Fill();
List<TrendVariationData>lo=null;if(pred==null){lo=dataList;}else{lo=dataList.
FindAll(pred);}foreach(TrendVariationData o in lo){Delete(o);}}
/// <summary>
/// Returns the first match in dictionary enumeration order, or null when none matches.
/// </summary>
public TrendVariationData GetByVariation(TrendPopularityVariation _variation){
foreach(KeyValuePair<int,TrendVariationData>pair in data){if(pair.Value.
variation==_variation){return pair.Value;}}return null;}
/// <summary>
/// Durations are compared with exact float equality, so 1.5 matches only a stored 1.5.
/// </summary>
public TrendVariationData GetByDuration(float _duration){foreach(
KeyValuePair<int,TrendVariationData>pair in data){if(pair.Value.duration==
_duration){return pair.Value;}}return null;}
/// <summary>
/// Keeps overwriting ret, so the final match in enumeration order is returned.
/// </summary>
public TrendVariationData GetLastByVariation(TrendPopularityVariation
_variation){TrendVariationData ret=null;foreach(KeyValuePair<int,
TrendVariationData>pair in data){if(pair.Value.variation==_variation){ret=
pair.Value;}}return ret;}
public TrendVariationData GetLastByDuration(float _duration){
TrendVariationData ret=null;foreach(KeyValuePair<int,TrendVariationData>
pair in data){if(pair.Value.duration==_duration){ret=pair.Value;}}return ret;}
/// <summary>
/// Returns every match, or an empty list when none matches.
/// </summary>
public List<TrendVariationData>FillByVariation(TrendPopularityVariation
_variation){List<TrendVariationData>ret=new List<TrendVariationData>();foreach(
KeyValuePair<int,TrendVariationData>pair in data){if(pair.Value.variation==
_variation){ret.Add(pair.Value);}}return ret;}
public List<TrendVariationData>FillByDuration(float _duration){List<
TrendVariationData>ret=new List<TrendVariationData>();foreach(KeyValuePair
<int,TrendVariationData>pair in data){if(pair.Value.duration==_duration){ret.Add(pair.
Value);}}return ret;}
/// <summary>
/// Callback that UpdateData applies to each selected row.
/// </summary>
public delegate void UpdateFunction(TrendVariationData obj);}}
