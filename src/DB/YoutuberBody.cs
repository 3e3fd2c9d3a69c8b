/*
 * Holds one body-cosmetic row: item id, skin variant, group number, owning YoutuberID,
 * RandomNPCAge and sex. A table reads the header with FillTranslator, then passes each line, that
 * translator and the returned column count to ParseData. FormatData and GetColumnNames emit the
 * same fixed field order, so all four methods must change together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
namespace DB
{
[System.Serializable]
public class YoutuberBody : DAOData
{ 
	[UnityEngine.SerializeField]private int _id            ;
	[UnityEngine.SerializeField]private string _id_item       ;
	[UnityEngine.SerializeField]private int _skin_variant   ;
	[UnityEngine.SerializeField]private int _IdGroup        ;
	[UnityEngine.SerializeField]private YoutuberID _YoutuberID    ;
	[UnityEngine.SerializeField]private RandomNPCAge _RandomNPCAge  ;
	[UnityEngine.SerializeField]private ESex _ESex          ;

 	/// <summary>
 	/// Write-once: a value is accepted while the stored id is 0, and after that any assignment
 	/// throws ArgumentException. The copy constructor, ParseData and AutoIncrement write _id
 	/// directly and are not held by this rule.
 	/// </summary>
 	public int id { get { return _id;} set { if(_id==0) this._id = value; else throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original"); } }
 	public string id_item { get { return _id_item;} set { this._id_item = value; } }
 	public int skin_variant { get { return _skin_variant;} set { this._skin_variant = value; } }
 	public int IdGroup { get { return _IdGroup;} set { this._IdGroup = value; } }
 	public YoutuberID YoutuberID { get { return _YoutuberID;} set { this._YoutuberID = value; } }
 	public RandomNPCAge RandomNPCAge { get { return _RandomNPCAge;} set { this._RandomNPCAge = value; } }
 	public ESex ESex { get { return _ESex;} set { this._ESex = value; } }

	public YoutuberBody() : base(){
	}
    public YoutuberBody(YoutuberBody o) : base() {
		this._id = o.id;
		this._id_item = o.id_item;
		this._skin_variant = o.skin_variant;
		this._IdGroup = o.IdGroup;
		this._YoutuberID = o.YoutuberID;
		this._RandomNPCAge = o.RandomNPCAge;
		this._ESex = o.ESex;
    }


    /// <summary>
    /// traductor[k] is the column for field slot k as built by FillTranslator, or -1 when the
    /// header lacks it, which leaves that field unchanged.
    /// </summary>
    public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
    {
        string[] sp = tsv.Split('\t');
        // A short line logs and returns false before any field is set. Lines from FormatData end
        // in a tab, so Split yields one extra empty column and they still pass.
        if (sp.Length < numberOfFields) { Debug.Log("<color=yellow>Wrong parse data YoutuberBody " + sp.Length+" "+numberOfFields + "</color>");return false; }
        int inc= 0;
        if ( traductor[inc] >= 0 ) this._id = parseint(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._id_item = parsestring(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._skin_variant = parseint(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._IdGroup = parseint(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._YoutuberID = parseenum<YoutuberID>(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._RandomNPCAge = parseenum<RandomNPCAge>(sp[traductor[inc]]); inc++;
        if ( traductor[inc] >= 0 ) this._ESex = parseenum<ESex>(sp[traductor[inc]]); inc++;

        return true;
    }
    /// <summary>
    /// Keeps a running maximum id: an id of 0 takes au+1 and returns it, otherwise the return rises
    /// to id+1 when id &gt;= au. With au 5: id 0 becomes 6 and returns 6; id 9 returns 10; id 3
    /// returns 5.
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
    /// Clears every slot to -1, then maps each slot to its header position; a missing name stays -1
    /// and a duplicated name maps to its first column. Trim drops the trailing tab that
    /// GetColumnNames writes. The returned column count becomes ParseData's minimum row width.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
	{
        List<string> headCampos = new List<string>(campos.Trim().Split('\t'));
		// llenamos el array de traductor con los indices convenientes
		for (int i = 0;i < translator.Length;i++)  translator[i] = -1; // clean data
        int inc = 0; 

		translator[inc] = headCampos.IndexOf("id");inc++;
		translator[inc] = headCampos.IndexOf("id_item");inc++;
		translator[inc] = headCampos.IndexOf("skin_variant");inc++;
		translator[inc] = headCampos.IndexOf("IdGroup");inc++;
		translator[inc] = headCampos.IndexOf("YoutuberID");inc++;
		translator[inc] = headCampos.IndexOf("RandomNPCAge");inc++;
		translator[inc] = headCampos.IndexOf("ESex");inc++;
		return headCampos.Count;
    }

	public override string FormatData()
	{
		StringBuilder sp = new StringBuilder();
		sp.Append(_id);sp.Append('\t');
		// A null id_item becomes an empty column, and line breaks become a literal backslash-n so
		// the row stays on one line.
		if ( _id_item != null) sp.Append(_id_item.Replace("\n","\\n"));sp.Append('\t');
		sp.Append(_skin_variant);sp.Append('\t');
		sp.Append(_IdGroup);sp.Append('\t');
		sp.Append(_YoutuberID);sp.Append('\t');
		sp.Append(_RandomNPCAge);sp.Append('\t');
		sp.Append(_ESex);sp.Append('\t');
		return sp.ToString();
	}

	public override string GetColumnNames()
	{
		StringBuilder sp = new StringBuilder();
		sp.Append("id");sp.Append('\t');
		sp.Append("id_item");sp.Append('\t');
		sp.Append("skin_variant");sp.Append('\t');
		sp.Append("IdGroup");sp.Append('\t');
		sp.Append("YoutuberID");sp.Append('\t');
		sp.Append("RandomNPCAge");sp.Append('\t');
		sp.Append("ESex");sp.Append('\t');
		return sp.ToString();
	}
}
}
