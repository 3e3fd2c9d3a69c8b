/*
 * Holds one custom-avatar clothing row: record id, an id_youtuber, an EClothType, a cloth id and
 * two colour strings. A table reads the header through FillTranslator and each line through
 * ParseData with that translator. FormatData and GetColumnNames write the same six fields in the
 * same order, so all four methods must change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
namespace DB
{
[System.Serializable]
public class YoutuberCustomAvatar : DAOData
{ 
	[UnityEngine.SerializeField]private int _id            ;
	[UnityEngine.SerializeField]private int _id_youtuber    ;
	[UnityEngine.SerializeField]private EClothType _cloth_type    ;
	[UnityEngine.SerializeField]private int _id_cloth       ;
	[UnityEngine.SerializeField]private string _custom_color_1 ;
	[UnityEngine.SerializeField]private string _custom_color_2 ;

 	/// <summary>
 	/// Write-once: a value is set only while the stored id is 0, and then any assignment throws
 	/// ArgumentException. The copy constructor, ParseData and AutoIncrement bypass this by writing
 	/// _id.
 	/// </summary>
 	public int id { get { return _id;} set { if(_id==0) this._id = value; else throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original"); } }
 	public int id_youtuber { get { return _id_youtuber;} set { this._id_youtuber = value; } }
 	public EClothType cloth_type { get { return _cloth_type;} set { this._cloth_type = value; } }
 	public int id_cloth { get { return _id_cloth;} set { this._id_cloth = value; } }
 	public string custom_color_1 { get { return _custom_color_1;} set { this._custom_color_1 = value; } }
 	public string custom_color_2 { get { return _custom_color_2;} set { this._custom_color_2 = value; } }

	public YoutuberCustomAvatar() : base(){
	}
    public YoutuberCustomAvatar(YoutuberCustomAvatar o) : base() {
		this._id = o.id;
		this._id_youtuber = o.id_youtuber;
		this._cloth_type = o.cloth_type;
		this._id_cloth = o.id_cloth;
		this._custom_color_1 = o.custom_color_1;
		this._custom_color_2 = o.custom_color_2;
    }


    /// <summary>
    /// Slots follow FillTranslator's order, and a slot of -1 leaves its field unchanged. A line
    /// shorter than the header logs and returns false before anything is set.
    /// </summary>
    public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
    {
        string[] sp = tsv.Split('\t');
        if (sp.Length < numberOfFields) { Debug.Log("<color=yellow>Wrong parse data YoutuberCustomAvatar " + sp.Length+" "+numberOfFields + "</color>");return false; }
        int inc= 0;
        if ( traductor[inc] >= 0 ) this._id = parseint(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._id_youtuber = parseint(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._cloth_type = parseenum<EClothType>(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._id_cloth = parseint(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._custom_color_1 = parsestring(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._custom_color_2 = parsestring(sp[traductor[inc]]); inc++;

        return true;
    }
    /// <summary>
    /// Same counter rule as the body records: with au 7, id 0 becomes 8 and 8 is returned; id 12
    /// returns 13; id 4 returns 7.
    /// </summary>
    public int AutoIncrement( int au )
    {
        if ( this._id == 0)
        {
			this._id = ++au;
        } else
            if (this._id >= au) au = this._id+1;
        
        return au;
    }
    /// <summary>
    /// Maps header names to column positions, with -1 when a name is absent. Trim drops the
    /// trailing tab from GetColumnNames, and the returned count is the minimum row width ParseData
    /// requires.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
	{
        List<string> headCampos = new List<string>(campos.Trim().Split('\t'));
		// llenamos el array de traductor con los indices convenientes
		for (int i = 0;i < translator.Length;i++)  translator[i] = -1; // clean data
        int inc = 0; 

		translator[inc] = headCampos.IndexOf("id");inc++;
		translator[inc] = headCampos.IndexOf("id_youtuber");inc++;
		translator[inc] = headCampos.IndexOf("cloth_type");inc++;
		translator[inc] = headCampos.IndexOf("id_cloth");inc++;
		translator[inc] = headCampos.IndexOf("custom_color_1");inc++;
		translator[inc] = headCampos.IndexOf("custom_color_2");inc++;
		return headCampos.Count;
    }

	public override string FormatData()
	{
		StringBuilder sp = new StringBuilder();
		sp.Append(_id);sp.Append('\t');
		sp.Append(_id_youtuber);sp.Append('\t');
		sp.Append(_cloth_type);sp.Append('\t');
		sp.Append(_id_cloth);sp.Append('\t');
		// Null colours are written as empty columns, and line breaks as a literal backslash-n so
		// the row stays on one line.
		if ( _custom_color_1 != null) sp.Append(_custom_color_1.Replace("\n","\\n"));sp.Append('\t');
		if ( _custom_color_2 != null) sp.Append(_custom_color_2.Replace("\n","\\n"));sp.Append('\t');
		return sp.ToString();
	}

	/// <summary>
	/// Every name, the last included, is followed by a tab, matching the trailing tab of
	/// FormatData.
	/// </summary>
	public override string GetColumnNames()
	{
		StringBuilder sp = new StringBuilder();
		sp.Append("id");sp.Append('\t');
		sp.Append("id_youtuber");sp.Append('\t');
		sp.Append("cloth_type");sp.Append('\t');
		sp.Append("id_cloth");sp.Append('\t');
		sp.Append("custom_color_1");sp.Append('\t');
		sp.Append("custom_color_2");sp.Append('\t');
		return sp.ToString();
	}
}
}
