/*
 * Holds one read-only entry, keyed by a ChannelChallengeType, with a color string and an icon
 * name, and converts it to and from tab-separated text. FillTranslator maps header names to
 * positions, ParseData reads a line through that map, and FormatData and GetColumnNames write the
 * fields back in id, hex_color, icon_name order.
 */
using System; 
using System.Collections.Generic; 
using System.Text; 
using UnityEngine; 
namespace DB { 
 [Serializable] 
 public class ChallengeTypes : DAOData { 
 [SerializeField] private ChannelChallengeType _id; 
 [SerializeField] private string _hex_color; 
 [SerializeField] private string _icon_name; 
 /// <summary>
 /// No setters: values come only from ParseData or the copy constructor.
 /// </summary>
 public ChannelChallengeType id { 
 get {return _id;} 
 } 
 public string hex_color { 
 get {return _hex_color;} 
 } 
 public string icon_name { 
 get {return _icon_name;} 
 } 
 public ChallengeTypes() { 
 } 
 public ChallengeTypes(ChallengeTypes o) { 
 _id = o.id; 
 _hex_color = o.hex_color; 
 _icon_name = o.icon_name; 
} 
 public override bool ParseData(string tsv, int[] traductor, int numberOfFields) { 
 string[] splitted = tsv.Split('\t'); 
 if (splitted.Length < numberOfFields) { 
 Debug.Log("<color=yellow>" + "Wrong parse data ChallengeTypes " + splitted.Length.ToString() + " " + numberOfFields.ToString() + "</color>"); 
 return false; 
 } 
int __count = 0; 
 // A -1 slot means the column was absent, leaving the field at its default.
 if(traductor[__count] >= 0) _id = parseenum<ChannelChallengeType>(splitted[traductor[__count]]); 
__count++; 
 if(traductor[__count] >= 0) _hex_color = parsestring(splitted[traductor[__count]]); 
__count++; 
 if(traductor[__count] >= 0) _icon_name = parsestring(splitted[traductor[__count]]); 
__count++; 
 return true; 
 } 
 public int AutoIncrement(int au) { 
 // Ids are enum values, so there is no counter to advance.
 return au; 
} 
 public override int FillTranslator(string campos, int[] translator) { 
 List<string> splitted = new List<string>(campos.Trim().Split('\t')); 
 for(int i=0; i<translator.Length; i++) { 
 translator[i] = -1; 
 } 
int __count = 0; 
translator[__count] = splitted.IndexOf("id"); __count++; 
translator[__count] = splitted.IndexOf("hex_color"); __count++; 
translator[__count] = splitted.IndexOf("icon_name"); __count++; 
 return splitted.Count ; 
 } 
 public override string FormatData() { 
 StringBuilder o = new StringBuilder(); 
o.Append(_id); o.Append('\t');
// Newlines become a literal backslash-n so each record stays on one line; a null string writes an
// empty field but still its tab.
if(_hex_color != null) o.Append(_hex_color.Replace("\n", "\\n")); o.Append('\t');
if(_icon_name != null) o.Append(_icon_name.Replace("\n", "\\n")); o.Append('\t');
 return o.ToString(); 
 } 
 public override string GetColumnNames() { 
 StringBuilder o = new StringBuilder(); 
o.Append("id"); o.Append('\t');
o.Append("hex_color"); o.Append('\t');
o.Append("icon_name"); o.Append('\t');
 return o.ToString(); 
 } 
 } 
 } 
