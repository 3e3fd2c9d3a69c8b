/*
 * Keeps rows of a tab-separated table in memory, each pairing an integer id with a ui_item_id
 * string. UITracking turns one row into a line and back, finding each column through a translator
 * array built from the header. UITrackingDAO holds the rows in a dictionary keyed by id and caches
 * a list view in dataList that each change resets to null. It also tracks the highest id in au so
 * Save can number new rows. FillTranslator has to run on the header before lines are passed to
 * AddParseData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
namespace DB {
[System.Serializable]
public class UITracking:DAOData{[UnityEngine.SerializeField]int _id;[
UnityEngine.SerializeField]string _ui_item_id;public int id{get{return _id;}
// The id can be set only while it is still 0, and a later assignment throws, so a stored row's
// dictionary key does not change through this setter.
set{if(_id==0){_id=value;}else{throw new System.ArgumentException(
"no puedes cambiar el id una vez establecido","original");}}}public string
ui_item_id{get{return _ui_item_id;}set{_ui_item_id=value;}}public
UITracking(){}public UITracking(UITracking o){_id=o.id;_ui_item_id=o.ui_item_id;}
/// <summary>
/// When the line has fewer tab-separated parts than numberOfFields, the method returns false and
/// leaves the row unchanged. A translator entry of -1 leaves that field at its default.
/// </summary>
public override bool ParseData(string tsv,int[]traductor,int numberOfFields){string
[]tsv_data=tsv.Split('\t');if(tsv_data.Length<numberOfFields){Debug.Log(
"<color=yellow>"+"Wrong parse data UITracking "+tsv_data.Length+" "+numberOfFields
+"</color>");return false;}int campo=0;if(traductor[campo]>=0){_id=parseint(
tsv_data[traductor[campo]]);}campo++;if(traductor[campo]>=0){_ui_item_id=parsestring(
tsv_data[traductor[campo]]);}campo++;return true;}
/// <summary>
/// Example: with au 5, a row with id 0 gets 6 and 6 is returned. A row with id 9 keeps 9 and au
/// becomes 10, so the next unnumbered row gets 11.
/// </summary>
public int AutoIncrement(int au){if(_id==0){_id=au=au+1;}else if(_id>=
au){au=_id+1;}return au;}
/// <summary>
/// Every slot is reset to -1 first. Then slot 0 gets the header position of "id" and slot 1 that of
/// "ui_item_id", or -1 if the name is absent.
/// </summary>
public override int FillTranslator(string campos,int[]translator){List
<string>fields=new List<string>(campos.Trim().Split('\t'));int campo;for(int i=0;i<
translator.Length;i++){translator[i]=-1;}campo=0;translator[campo]=fields.IndexOf(
"id");campo++;translator[campo]=fields.IndexOf("ui_item_id");campo++;return fields
.Count;}
/// <summary>
/// Line breaks in ui_item_id are written as a backslash and n so the row stays on one line. A null
/// value writes an empty field.
/// </summary>
public override string FormatData(){StringBuilder s=new StringBuilder();s.Append(
_id);s.Append('\t');if(_ui_item_id!=null){s.Append(_ui_item_id.Replace(
"\n","\\n"));}s.Append('\t');return s.ToString();}
public override string GetColumnNames(){StringBuilder s=new StringBuilder
();s.Append("id");s.Append('\t');s.Append("ui_item_id");s.Append('\t');return s.ToString
();}}
public class UITrackingDAO:DAOTable<UITracking>{DAO db;Dictionary<int,
UITracking>data;public UITrackingDAO(DAO _db){db=_db;data=new Dictionary
<int,UITracking>();dataList=null;Init();}protected override void Init(){
tableName="UITracking";isReadOnly=false;}public override int FillTranslator(string
campos,int[]translator){return new UITracking().FillTranslator(campos,translator);}
public override void AddParseData(string lineData,int[]translator,int
numberOfFields){UITracking o=new UITracking();if(!o.ParseData(lineData,translator,numberOfFields))return;
// A repeated id overwrites the earlier row, and au rises to the largest id loaded.
data[o.id]=o;if(o.id>au){au=o.id;}}
public override List<UITracking>GetListData(){return data.Values.ToList
();}public override string GetColumnNamesFormat(){return new UITracking
().GetColumnNames();}public override void Clean(){data.Clear();dataList=null
;}public override void FinishLoad(){}void AutoIncrement(UITracking o){au=
o.AutoIncrement(au);}
/// <summary>
/// An existing row with the same id is replaced. With autoinc false, an id of 0 is stored under key
/// 0.
/// </summary>
public virtual void Save(UITracking o,bool autoinc=true){if(isReadOnly){
throw new System.ArgumentException(
"no puedes cambiar el valor de una tabla estatica","estatica");}if(autoinc){
AutoIncrement(o);}data[o.id]=o;dataList=null;}
public virtual bool Delete(UITracking o){if(isReadOnly){throw new System.
ArgumentException("no puedes cambiar el valor de una tabla estatica"
,"estatica");}if(data.ContainsKey(o.id)){data.Remove(o.id);dataList=null;return
true;}return false;}
public UITracking GetByID(int _pk){UITracking o=null;data.TryGetValue(
_pk,out o);return o;}
public List<UITracking>Fill(){if(dataList==null){dataList=data.Values.ToList
();}return dataList;}
public List<int>GetIdsList(System.Predicate<UITracking>pred){List<int>
lista=new List<int>();Fill();List<UITracking>lo=null;if(pred==null){
lo=dataList;}else{lo=dataList.FindAll(pred);}foreach(UITracking o in lo){lista.
Add(o.id);}return lista;}
public UITracking GetData(System.Predicate<UITracking>pred,System.Comparison
<UITracking>comp=null,bool isShuffle=false){List<UITracking>l=
FillData(pred,comp,1,isShuffle);if(l.Count>0){return l[0];}return null;}public
List<UITracking>FillData(System.Predicate<UITracking>pred,System.Comparison
<UITracking>comp=null,int limit=-1,bool isShuffle=false){List<
UITracking>lista=new List<UITracking>();if(pred!=null){Fill();if(limit==
1&&!isShuffle&&comp==null){UITracking o=dataList.Find(pred);if(o!=null){
// Shuffling takes priority, so comp is ignored when isShuffle is true. The list is a fresh copy,
// so sorting or trimming it leaves dataList untouched.
lista.Add(o);}}else{lista.AddRange(dataList.FindAll(pred));}}else{lista.AddRange(
Fill());}if(isShuffle){lista.Shuffle();}else if(comp!=null){lista.Sort
(comp);}if(limit>0&&limit<lista.Count){lista.RemoveRange(limit,
lista.Count-limit);}return lista;}
public void UpdateData(UpdateFunction _updateFunc,System.Predicate<
UITracking>pred){Fill();List<UITracking>lo=null;if(pred==null){lo=
dataList;}else{lo=dataList.FindAll(pred);}if(_updateFunc!=null){foreach
(UITracking o in lo){_updateFunc(o);}}}
/// <summary>
/// When pred is null, lo is the cached list itself. Delete only nulls the dataList field, so the
/// list being walked is not changed during the loop.
/// </summary>
public void DeleteData(System.Predicate<UITracking>pred){Fill();List<
UITracking>lo=null;if(pred==null){lo=dataList;}else{lo=dataList.FindAll(pred
);}foreach(UITracking o in lo){Delete(o);}}
/// <summary>
/// Both lookups scan the rows in dictionary enumeration order. The first returns the earliest match
/// and GetLastByUi_Item_Id the latest, and each returns null if nothing matches.
/// </summary>
public UITracking GetByUi_Item_Id(string _ui_item_id){foreach(KeyValuePair
<int,UITracking>pair in data){if(pair.Value.ui_item_id==_ui_item_id){return
pair.Value;}}return null;}public UITracking GetLastByUi_Item_Id(string _ui_item_id)
{UITracking ret=null;foreach(KeyValuePair<int,UITracking>pair in data){
if(pair.Value.ui_item_id==_ui_item_id){ret=pair.Value;}}return ret;}
public List<UITracking>FillByUi_Item_Id(string _ui_item_id){List<
UITracking>ret=new List<UITracking>();foreach(KeyValuePair<int,UITracking>
pair in data){if(pair.Value.ui_item_id==_ui_item_id){ret.Add(pair.Value);}}
return ret;}
public delegate void UpdateFunction(UITracking obj);}}
