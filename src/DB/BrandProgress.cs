/*
 * Holds one saved progress record, a score for a brand under an integer id, and converts it to and
 * from tab-separated text. FillTranslator reads a header line into column positions, ParseData
 * uses them to fill the fields from a data line, and FormatData and GetColumnNames write the same
 * three fields back in id, brand, score order.
 */
using System; 
using System.Collections.Generic; 
using System.Text; 
using UnityEngine; 
namespace DB { 
 [Serializable] 
 public class BrandProgress : DAOData { 
 [SerializeField] private int _id; 
 [SerializeField] private BrandID _brand; 
 [SerializeField] private int _score; 
 public int id { 
 get {return _id;} 
 // The id can be set once, from 0; any later set throws, though the copy constructor and ParseData
 // write _id directly.
 set {if (_id == 0) {_id = value;} 
 else {throw new ArgumentException ("no puedes cambiar el id una vez establecido", "original");} 
 } 
 } 
 public BrandID brand { 
 get {return _brand;} 
 set {_brand = value;} 
 } 
 public int score { 
 get {return _score;} 
 set {_score = value;} 
 } 
 public BrandProgress() { 
 } 
 public BrandProgress(BrandProgress o) { 
 _id = o.id; 
 _brand = o.brand; 
 _score = o.score; 
} 
 public override bool ParseData(string tsv, int[] traductor, int numberOfFields) { 
 string[] splitted = tsv.Split('\t'); 
 if (splitted.Length < numberOfFields) { 
 Debug.Log("<color=yellow>" + "Wrong parse data BrandProgress " + splitted.Length.ToString() + " " + numberOfFields.ToString() + "</color>"); 
 return false; 
 } 
int __count = 0; 
 if(traductor[__count] >= 0) _id = parseint(splitted[traductor[__count]]); 
__count++; 
 if(traductor[__count] >= 0) _brand = parseenum<BrandID>(splitted[traductor[__count]]); 
__count++; 
 if(traductor[__count] >= 0) _score = parseint(splitted[traductor[__count]]); 
__count++; 
 return true; 
 } 
 public int AutoIncrement(int au) { 
 // Example: au 4 and id 0 gives id 5 and returns 5; id 9 returns 10; id 3 leaves 4.
 if (_id == 0) _id = au = au + 1; 
else if(_id >= au) au = _id + 1; 
 return au; 
} 
 public override int FillTranslator(string campos, int[] translator) { 
 // Trim drops the trailing tab that GetColumnNames writes, so its own output maps to exactly three
 // columns; a name not found leaves -1, which ParseData skips.
 List<string> splitted = new List<string>(campos.Trim().Split('\t')); 
 for(int i=0; i<translator.Length; i++) { 
 translator[i] = -1; 
 } 
int __count = 0; 
translator[__count] = splitted.IndexOf("id"); __count++; 
translator[__count] = splitted.IndexOf("brand"); __count++; 
translator[__count] = splitted.IndexOf("score"); __count++; 
 return splitted.Count ; 
 } 
 public override string FormatData() { 
 StringBuilder o = new StringBuilder(); 
o.Append(_id); o.Append('\t');
o.Append(_brand); o.Append('\t');
o.Append(_score); o.Append('\t');
 return o.ToString(); 
 } 
 public override string GetColumnNames() { 
 StringBuilder o = new StringBuilder(); 
o.Append("id"); o.Append('\t');
o.Append("brand"); o.Append('\t');
o.Append("score"); o.Append('\t');
 return o.ToString(); 
 } 
 } 
 } 
