/*
 * Describes one read-only row of the ClipsDeck record table, keyed by a ClipsDeckType enum. Each
 * row holds a tier, a difficulty, an error value and four counts for common, rare, epic and
 * legendary. Values enter only through ParseData, guided by the column map FillTranslator builds
 * from a tab-separated header. They leave through FormatData, in the column order GetColumnNames
 * gives. The properties have getters only, so the copy constructor and ParseData are the only ways
 * the fields are set.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Text;
using System.Linq;

namespace DB
{
[Serializable]
public class Record_ClipsDeck :DAOData{
    	
	/* Getters */
		[SerializeField]
	private ClipsDeckType _id;		
	/// <summary>
	/// The key is an enum value, not a number, so AutoIncrement has nothing to assign.
	/// </summary>
	public ClipsDeckType id {		
		get {
						return _id;
		}
	}
		[SerializeField]
	private int _tier;		
	public int tier {		
		get {
						return _tier;
		}
	}
		[SerializeField]
	private RecordDifficulty _difficulty;		
	public RecordDifficulty difficulty {		
		get {
						return _difficulty;
		}
	}
		[SerializeField]
	private int _error;		
	public int error {		
		get {
						return _error;
		}
	}
		[SerializeField]
	private int _common;		
	public int common {		
		get {
						return _common;
		}
	}
		[SerializeField]
	private int _rare;		
	public int rare {		
		get {
						return _rare;
		}
	}
		[SerializeField]
	private int _epic;		
	public int epic {		
		get {
						return _epic;
		}
	}
		[SerializeField]
	private int _legendary;		
	public int legendary {		
		get {
						return _legendary;
		}
	}
	
	public Record_ClipsDeck(){}
	/// <summary>
	/// Copies each of the eight fields from another row.
	/// </summary>
	public Record_ClipsDeck(Record_ClipsDeck o) {
		this._id=o._id;
			this._tier=o._tier;
			this._difficulty=o._difficulty;
			this._error=o._error;
			this._common=o._common;
			this._rare=o._rare;
			this._epic=o._epic;
			this._legendary=o._legendary;
		}
	/// <summary>
	/// Logs and returns false when the line has fewer fields than numberOfFields. Otherwise it
	/// reads the eight fields in translator order, parsing id and difficulty as enums and the rest
	/// as integers. Any field whose slot is -1 stays at its default.
	/// </summary>
	public override bool ParseData(string tsv, int [] traductor, int numberOfFields)
	{
		string[] item = tsv.Split('\t');
					if (item.Length < numberOfFields)
		{
			Debug.Log("<color=yellow>Wrong parse data Record_ClipsDeck " + item.Length + " " + numberOfFields + "</color>");
			return false;
		}		

							int index =0;
				if (traductor[index] >= 0){
								_id= this.parseenum<ClipsDeckType>( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_tier= parseint( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_difficulty= this.parseenum<RecordDifficulty>( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_error= parseint( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_common= parseint( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_rare= parseint( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_epic= parseint( item[traductor[index]] );
							}
				index ++;
					if (traductor[index] >= 0){
								_legendary= parseint( item[traductor[index]] );
							}
				index ++;
								return true;
	}
	
	/// <summary>
	/// Returns the counter unchanged, since the enum key is never generated.
	/// </summary>
	public int AutoIncrement(int au)
	{
			return au;
	}
	/// <summary>
	/// Fills eight slots, id through legendary, with each name's header position, or -1 if the
	/// header lacks it. Returns the header's column count.
	/// </summary>
	public override int FillTranslator(string campos, int [] translator)
	{
		List<string> fieldNames = new List<string> (campos.Trim().Split('\t'));
				for (var i = 0; i < translator.Length; i++) {
			translator[i] = -1;
		}
		int tr_idx;
				tr_idx = 0; translator[tr_idx] = fieldNames.IndexOf("id");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("tier");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("difficulty");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("error");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("common");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("rare");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("epic");
				tr_idx++; translator[tr_idx] = fieldNames.IndexOf("legendary");
				return fieldNames.Count;
	}
	/// <summary>
	/// Each field is followed by a tab, and the enums are appended through their ToString text.
	/// </summary>
	public override string FormatData() {
		StringBuilder sb = new StringBuilder();
				sb.Append(_id);
		sb.Append('\t');
				sb.Append(_tier);
		sb.Append('\t');
				sb.Append(_difficulty);
		sb.Append('\t');
				sb.Append(_error);
		sb.Append('\t');
				sb.Append(_common);
		sb.Append('\t');
				sb.Append(_rare);
		sb.Append('\t');
				sb.Append(_epic);
		sb.Append('\t');
				sb.Append(_legendary);
		sb.Append('\t');
				return sb.ToString();
	}
	    
	/// <summary>
	/// Lists the same names in the same order in which FormatData writes the values.
	/// </summary>
	public override string GetColumnNames() {
		StringBuilder sb = new StringBuilder();
				sb.Append("id");
		sb.Append('\t');
				sb.Append("tier");
		sb.Append('\t');
				sb.Append("difficulty");
		sb.Append('\t');
				sb.Append("error");
		sb.Append('\t');
				sb.Append("common");
		sb.Append('\t');
				sb.Append("rare");
		sb.Append('\t');
				sb.Append("epic");
		sb.Append('\t');
				sb.Append("legendary");
		sb.Append('\t');
				return sb.ToString();
	}
}
}
