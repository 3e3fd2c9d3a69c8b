/*
 * Keeps follow links between YoutuberID values in memory, each row holding an id, a follower, the
 * one being followed and a float start_date. USocialFollower reads and writes one tab-separated
 * row, finding its four columns through a translator array filled from the header line.
 * USocialFollowerDAO stores the rows in a dictionary keyed by id. It rebuilds its cached dataList
 * only after a change has cleared it, and numbers new rows from the running maximum in au. Two
 * static helpers reach the shared table through the DataManager singleton to list who the player
 * follows and who follows the player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
namespace DB {
[System.Serializable]
public class USocialFollower:DAOData{[UnityEngine.SerializeField]int _id
;[UnityEngine.SerializeField]YoutuberID _follower;[UnityEngine.SerializeField]
YoutuberID _following;[UnityEngine.SerializeField]float _start_date;
/// <summary>
/// Once the id is nonzero, assigning it again throws. ParseData and the copy constructor write the
/// backing field directly and bypass this check.
/// </summary>
public int id{get{return _id;}set{if(_id==0){_id=value;}else{throw new System
.ArgumentException("no puedes cambiar el id una vez establecido","original");}}}
public YoutuberID follower{get{return _follower;}set{_follower=value;}}
public YoutuberID following{get{return _following;}set{_following=
value;}}public float start_date{get{return _start_date;}set{_start_date=value;}}
public USocialFollower(){}public USocialFollower(USocialFollower o){_id=o.
id;_follower=o.follower;_following=o.following;_start_date=o.start_date;}
/// <summary>
/// A short line is logged and rejected with false before any field is written. Columns whose
/// translator entry is -1 keep their defaults.
/// </summary>
public override bool ParseData(string tsv,int[]traductor,int numberOfFields){string[]
tsv_data=tsv.Split('\t');if(tsv_data.Length<numberOfFields){Debug.Log(
"<color=yellow>"+"Wrong parse data USocialFollower "+tsv_data.Length+" "+numberOfFields
+"</color>");return false;}int campo=0;if(traductor[campo]>=0){_id=
parseint(tsv_data[traductor[campo]]);}campo++;if(traductor[campo]>=0){
// Both follower columns go through parseenum, so the text in those columns is read as YoutuberID
// values.
_follower=this.parseenum<YoutuberID>(tsv_data[traductor[campo]]);}campo++;if(traductor[
campo]>=0){_following=this.parseenum<YoutuberID>(tsv_data[traductor[campo]]);}
campo++;if(traductor[campo]>=0){_start_date=parsefloat(tsv_data[traductor[
campo]]);}campo++;return true;}
/// <summary>
/// Example: with au 3, a row with id 0 is given 4 and 4 is returned. A row with id 2 leaves au at
/// 3, because only ids at or above au move it.
/// </summary>
public int AutoIncrement(int au){if(_id==0){_id=au=au+1;}else if(_id>=
au){au=_id+1;}return au;}public override int FillTranslator(string campos,int
[]translator){List<string>fields=new List<string>(campos.Trim().Split('\t'));
// Clearing the whole array first means any slot past the four set below stays -1, and ParseData
// skips those slots.
int campo;for(int i=0;i<translator.Length;i++){translator[i]=-1;}campo=0;
translator[campo]=fields.IndexOf("id");campo++;translator[campo]=fields.IndexOf(
"follower");campo++;translator[campo]=fields.IndexOf("following");campo++;
translator[campo]=fields.IndexOf("start_date");campo++;return fields.Count;}
/// <summary>
/// Appending an enum writes its name, which matches what parseenum reads back. Every field,
/// including the last, is followed by a tab, in the same order as GetColumnNames.
/// </summary>
public override string FormatData(){StringBuilder s=new StringBuilder();s.Append(
_id);s.Append('\t');s.Append(_follower);s.Append('\t');s.Append(_following);s.Append
('\t');s.Append(_start_date);s.Append('\t');return s.ToString();}
public override string GetColumnNames(){StringBuilder s=new StringBuilder
();s.Append("id");s.Append('\t');s.Append("follower");s.Append('\t');s.Append(
"following");s.Append('\t');s.Append("start_date");s.Append('\t');return s.ToString
();}}
public class USocialFollowerDAO:DAOTable<USocialFollower>{DAO db;Dictionary
<int,USocialFollower>data;public USocialFollowerDAO(DAO _db){db=_db;data=new 
Dictionary<int,USocialFollower>();dataList=null;Init();}protected override
void Init(){tableName="USocialFollower";isReadOnly=false;}public override 
int FillTranslator(string campos,int[]translator){return new USocialFollower
().FillTranslator(campos,translator);}
/// <summary>
/// A line that fails to parse is skipped silently, apart from the log in ParseData. Otherwise the
/// row is keyed by its id and au is raised to that id if it is higher.
/// </summary>
public override void AddParseData(string lineData,int[]translator,int
numberOfFields){USocialFollower o=new USocialFollower();if(!o.ParseData(lineData,translator
,numberOfFields)){return;}data[o.id]=o;if(o.id>au){au=o.id;}}
public override List<USocialFollower>GetListData(){return data.Values.
ToList();}public override string GetColumnNamesFormat(){return new USocialFollower
().GetColumnNames();}public override void Clean(){data.Clear();dataList=
null;}public override void FinishLoad(){}void AutoIncrement(USocialFollower
o){au=o.AutoIncrement(au);}
/// <summary>
/// Save and Delete throw on a read-only table. Both reset dataList so the next Fill builds a fresh
/// list.
/// </summary>
public virtual void Save(USocialFollower o,bool autoinc=true){if(isReadOnly
){throw new System.ArgumentException(
"no puedes cambiar el valor de una tabla estatica","estatica");}if(autoinc){AutoIncrement
(o);}data[o.id]=o;dataList=null;}
public virtual bool Delete(USocialFollower o){if(isReadOnly){throw new 
System.ArgumentException("no puedes cambiar el valor de una tabla estatica"
,"estatica");}if(data.ContainsKey(o.id)){data.Remove(o.id);dataList=null;
return true;}return false;}
/// <summary>
/// TryGetValue leaves o null for a missing key, so an unknown id returns null instead of throwing.
/// </summary>
public USocialFollower GetByID(int _pk){USocialFollower o=null;data.TryGetValue
(_pk,out o);return o;}
/// <summary>
/// The cached list is shared with callers until the next change resets it.
/// </summary>
public List<USocialFollower>Fill(){if(dataList==null){dataList=data.Values.
ToList();}return dataList;}
public List<int>GetIdsList(System.Predicate<USocialFollower>pred){List<
int>lista=new List<int>();Fill();List<USocialFollower>lo=null;if(pred==
null){lo=dataList;}else{lo=dataList.FindAll(pred);}foreach(USocialFollower o in
lo){lista.Add(o.id);}return lista;}
public USocialFollower GetData(System.Predicate<USocialFollower>pred,
System.Comparison<USocialFollower>comp=null,bool isShuffle=false){List<
USocialFollower>l=FillData(pred,comp,1,isShuffle);if(l.Count>0){return l[
0];}return null;}
/// <summary>
/// Without a predicate, every row is copied into lista. With limit 1 and no sorting or shuffling,
/// Find stops at the first match instead of collecting them all.
/// </summary>
public List<USocialFollower>FillData(System.Predicate<USocialFollower>
pred,System.Comparison<USocialFollower>comp=null,int limit=-1,bool isShuffle=false
){List<USocialFollower>lista=new List<USocialFollower>();if(pred!=null){
// The limit is applied after sorting or shuffling, so GetData with a comparison returns the first
// row in that order. A limit of 0 or less keeps every row.
Fill();if(limit==1&&!isShuffle&&comp==null){USocialFollower o=dataList.
Find(pred);if(o!=null){lista.Add(o);}}else{lista.AddRange(dataList.FindAll(
pred));}}else{lista.AddRange(Fill());}if(isShuffle){lista.Shuffle();}else if
(comp!=null){lista.Sort(comp);}if(limit>0&&limit<lista.Count){lista.RemoveRange(
limit,lista.Count-limit);}return lista;}
/// <summary>
/// A null _updateFunc does nothing. The rows are changed in place, so the stored objects and the
/// cached list show the change at once.
/// </summary>
public void UpdateData(UpdateFunction _updateFunc,System.Predicate<USocialFollower>
pred){Fill();List<USocialFollower>lo=null;if(pred==null){lo=dataList;}
else{lo=dataList.FindAll(pred);}if(_updateFunc!=null){foreach(
USocialFollower o in lo){_updateFunc(o);}}}
public void DeleteData(System.Predicate<USocialFollower>pred){Fill();
List<USocialFollower>lo=null;if(pred==null){lo=dataList;}else{lo=dataList.
FindAll(pred);}foreach(USocialFollower o in lo){Delete(o);}}
/// <summary>
/// These single-row lookups return the first match in dictionary enumeration order, or null if
/// there is none.
/// </summary>
public USocialFollower GetByFollower(YoutuberID _follower){foreach(
KeyValuePair<int,USocialFollower>pair in data){if(pair.Value.follower==_follower
){return pair.Value;}}return null;}public USocialFollower GetByFollowing(
YoutuberID _following){foreach(KeyValuePair<int,USocialFollower>pair
in data){if(pair.Value.following==_following){return pair.Value;}}return 
null;}public USocialFollower GetByStart_Date(float _start_date){
// start_date is compared with exact float equality, so only a bit-identical value matches.
foreach(KeyValuePair<int,USocialFollower>pair in data){if(pair.Value.
start_date==_start_date){return pair.Value;}}return null;}
/// <summary>
/// The GetLast variants walk every row and keep overwriting ret, so they return the final match in
/// enumeration order.
/// </summary>
public USocialFollower GetLastByFollower(YoutuberID _follower){USocialFollower
ret=null;foreach(KeyValuePair<int,USocialFollower>pair in data){if(pair
.Value.follower==_follower){ret=pair.Value;}}return ret;}
public USocialFollower GetLastByFollowing(YoutuberID _following){USocialFollower
ret=null;foreach(KeyValuePair<int,USocialFollower>pair in data){if(pair
.Value.following==_following){ret=pair.Value;}}return ret;}
public USocialFollower GetLastByStart_Date(float _start_date){
USocialFollower ret=null;foreach(KeyValuePair<int,USocialFollower>pair in
data){if(pair.Value.start_date==_start_date){ret=pair.Value;}}return ret;}
/// <summary>
/// The FillBy variants return a new list, possibly empty, of all matching rows, and never return
/// null.
/// </summary>
public List<USocialFollower>FillByFollower(YoutuberID _follower){List
<USocialFollower>ret=new List<USocialFollower>();foreach(KeyValuePair<int,
USocialFollower>pair in data){if(pair.Value.follower==_follower){ret.
Add(pair.Value);}}return ret;}
public List<USocialFollower>FillByFollowing(YoutuberID _following){
List<USocialFollower>ret=new List<USocialFollower>();foreach(KeyValuePair
<int,USocialFollower>pair in data){if(pair.Value.following==_following){ret.
Add(pair.Value);}}return ret;}
public List<USocialFollower>FillByStart_Date(float _start_date){List
<USocialFollower>ret=new List<USocialFollower>();foreach(KeyValuePair<int,
USocialFollower>pair in data){if(pair.Value.start_date==_start_date){ret.
Add(pair.Value);}}return ret;}
/// <summary>
/// GetPlayerFollowings collects rows whose follower is YoutuberID.you. GetPlayerFollowers collects
/// rows whose following is YoutuberID.you. Both read the table held by the DataManager singleton.
/// </summary>
public static System.Collections.Generic.List<USocialFollower>GetPlayerFollowings()
{return ManagerSingleton<DataManager>.get.db.USocialFollower.
FillByFollower(YoutuberID.you);}public static System.Collections.Generic.
List<USocialFollower>GetPlayerFollowers(){return ManagerSingleton
<DataManager>.get.db.USocialFollower.FillByFollowing(YoutuberID.you);}
/// <summary>
/// The callback type that UpdateData runs on each selected row.
/// </summary>
public delegate void UpdateFunction(USocialFollower obj);
}}
