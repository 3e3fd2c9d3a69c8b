/*
 * Holds one youtuber's saved state (identity, birthday, relationship, mood and whether they live
 * with the player) and converts it to and from tab-separated text. FillTranslator reads a header
 * row and records which column holds each of the fourteen fields, and ParseData then uses that map
 * to fill fields from a data row, so the map must be filled before any row is parsed.
 * GetColumnNames and FormatData write the header and a row in the same fixed field order, so saved
 * text can be read back the same way. AutoIncrement gives new records ids from a running counter
 * that stays above the ids already loaded.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace DB
{

[System.Serializable]
public class YoutuberData : DAOData
{
    public int id 
    { 
        get { return _id; }
        // The id can be set only while it is still 0. Any later assignment throws, even one with
        // the same value; assigning 0 leaves it open to be set again.
        set {
            if(_id == 0)
            {
                _id = value;
            }
            else
            {
                throw new ArgumentException("no puedes cambiar el id una vez establecido", "original");
            }
        }
    }
    public YoutuberID youtuber_id 
    { 
        get { return _youtuber_id; }
        set { _youtuber_id = value; }
    }
	public string name 
    { 
        get { return _name; }
        set { _name = value; }
    }
	public ESex sex 
    { 
        get { return _sex; }
        set { _sex = value; }
    }
	public int birthday_day 
    { 
        get { return _birthday_day; }
        set { _birthday_day = value; }
    }
	public ESeasonOfYear birthday_season 
    { 
        get { return _birthday_season; }
        set { _birthday_season = value; }
    }
	public MaritalStatus marital_status 
    { 
        get { return _marital_status; }
        set { _marital_status = value; }
    }
	public SocialRelationLevel next_relation_level 
    { 
        get { return _next_relation_level; }
        set { _next_relation_level = value; }
    }
	public SocialRelationLevel relation_level 
    { 
        get { return _relation_level; }
        set { _relation_level = value; }
    }
	public int relation_points 
    { 
        get { return _relation_points; }
        set { _relation_points = value; }
    }
	public int collaborator 
    { 
        get { return _collaborator; }
        set { _collaborator = value; }
    }
	public Mood mood 
    { 
        get { return _mood; }
        set { _mood = value; }
    }
	public float mood_last_update 
    { 
        get { return _mood_last_update; }
        set { _mood_last_update = value; }
    }
	public bool living_with_player 
    { 
        get { return _living_with_player; }
        set { _living_with_player = value; }
    }

	/// <summary>
	/// SerializeField lets Unity serialize these private backing fields, which hold the actual
	/// state behind the public properties.
	/// </summary>
	[SerializeField]
    int	_id;
	[SerializeField]
    YoutuberID	_youtuber_id;
	[SerializeField]
    string	_name;
	[SerializeField]
    ESex	_sex;
	[SerializeField]
    int	_birthday_day;
	[SerializeField]
    ESeasonOfYear	_birthday_season;
	[SerializeField]
    MaritalStatus	_marital_status;
	[SerializeField]
    SocialRelationLevel	_next_relation_level;
	[SerializeField]
    SocialRelationLevel	_relation_level;
	[SerializeField]
    int	_relation_points;
	[SerializeField]
    int	_collaborator;
	[SerializeField]
    Mood	_mood;
	[SerializeField]
    float	_mood_last_update;
	[SerializeField]
    bool	_living_with_player;

    public YoutuberData(){}

    /// <summary>
    /// Copies each field straight into the backing fields, so the copy keeps the source's id
    /// without going through the set-once check in the id setter.
    /// </summary>
    public YoutuberData (YoutuberData o)
    {
            _id = o.id;
            _youtuber_id = o.youtuber_id;
            _name = o.name;
            _sex = o.sex;
            _birthday_day = o.birthday_day;
            _birthday_season = o.birthday_season;
            _marital_status = o.marital_status;
            _next_relation_level = o.next_relation_level;
            _relation_level = o.relation_level;
            _relation_points = o.relation_points;
            _collaborator = o.collaborator;
            _mood = o.mood;
            _mood_last_update = o.mood_last_update;
            _living_with_player = o.living_with_player;
    }

    /// <summary>
    /// traductor[i] gives the column index of field i in the row, or a negative value if that
    /// column was absent from the header; such fields keep their current value. A row with fewer
    /// than numberOfFields columns is logged and rejected before any field changes. Example: header
    /// "name\tid" maps id to 1 and name to 0, so the row "x\t5" sets _id to 5 and _name to "x".
    /// </summary>
    public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
    {
        string[] campos = tsv.Split('\t');
        if(campos.Length < numberOfFields) 
        {
            Debug.Log("<color=yellow>Wrong parse data YoutuberData " + campos.Length + " " + numberOfFields + "</color>");
            return false;
        }
        // i must advance in exactly the order FillTranslator advances its index, or values land in
        // the wrong fields.
        int i = 0;
        if(traductor[i] >= 0) {_id = parseint(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_youtuber_id = this.parseenum<YoutuberID>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_name = parsestring(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_sex = this.parseenum<ESex>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_birthday_day = parseint(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_birthday_season = this.parseenum<ESeasonOfYear>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_marital_status = this.parseenum<MaritalStatus>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_next_relation_level = this.parseenum<SocialRelationLevel>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_relation_level = this.parseenum<SocialRelationLevel>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_relation_points = parseint(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_collaborator = parseint(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_mood = this.parseenum<Mood>(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_mood_last_update = parsefloat(campos[traductor[i]]);}
        ++i;
        if(traductor[i] >= 0) {_living_with_player = parsebool(campos[traductor[i]]);}
        ++i;
        return true;
    }

    /// <summary>
    /// au is the counter of ids handed out so far, and the return value is the updated counter.
    /// With au 4, a new record (_id 0) gets id 5 and 5 is returned. A loaded record with _id 7
    /// returns 8. A record with _id 3 leaves au at 4.
    /// </summary>
    public int AutoIncrement(int au)
    {
        if(_id == 0) //si nuevo
        {
          _id = au = au + 1;
        }
        else if(_id >= au) //autoincrementar
        {
          au = _id + 1;
        }
        
        return au;
    }

    /// <summary>
    /// Every slot is first set to -1, so slots beyond the fourteen known fields stay marked absent.
    /// Trim strips the trailing tab that GetColumnNames writes, so no empty last column is counted.
    /// IndexOf returns -1 for any name missing from the header. translator needs at least fourteen
    /// slots. The return value is the number of columns in the header.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator)
    {
        var list = new List<string>(campos.Trim().Split('\t'));
        for(int i  = 0; i < translator.Length; ++i) {translator[i] = -1;} 
        int index = 0;
        translator[index] = list.IndexOf("id");
        ++index; translator[index] = list.IndexOf("youtuber_id");
        ++index; translator[index] = list.IndexOf("name");
        ++index; translator[index] = list.IndexOf("sex");
        ++index; translator[index] = list.IndexOf("birthday_day");
        ++index; translator[index] = list.IndexOf("birthday_season");
        ++index; translator[index] = list.IndexOf("marital_status");
        ++index; translator[index] = list.IndexOf("next_relation_level");
        ++index; translator[index] = list.IndexOf("relation_level");
        ++index; translator[index] = list.IndexOf("relation_points");
        ++index; translator[index] = list.IndexOf("collaborator");
        ++index; translator[index] = list.IndexOf("mood");
        ++index; translator[index] = list.IndexOf("mood_last_update");
        ++index; translator[index] = list.IndexOf("living_with_player");
        ++index;
        return list.Count;
    }

    public override string FormatData()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(_id); 			   sb.Append('\t');
        sb.Append(_youtuber_id);          sb.Append('\t');
        if(_name != null)
        {
            sb.Append(_name.Replace("\n", "\\n"));     
        }
        sb.Append('\t');
        sb.Append(_sex);                  sb.Append('\t');
        sb.Append(_birthday_day);         sb.Append('\t');
        sb.Append(_birthday_season);      sb.Append('\t');
        sb.Append(_marital_status);       sb.Append('\t');
        sb.Append(_next_relation_level);  sb.Append('\t');
        sb.Append(_relation_level);       sb.Append('\t');
        sb.Append(_relation_points);      sb.Append('\t');
        sb.Append(_collaborator);         sb.Append('\t');
        sb.Append(_mood);                 sb.Append('\t');
        sb.Append(_mood_last_update);     sb.Append('\t');
        sb.Append(_living_with_player);   sb.Append('\t');
        return sb.ToString();
    }

    public override string GetColumnNames()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("id"); 			   sb.Append('\t');
        sb.Append("youtuber_id");          sb.Append('\t');
        sb.Append("name");                 sb.Append('\t');
        sb.Append("sex");                  sb.Append('\t');
        sb.Append("birthday_day");         sb.Append('\t');
        sb.Append("birthday_season");      sb.Append('\t');
        sb.Append("marital_status");       sb.Append('\t');
        sb.Append("next_relation_level");  sb.Append('\t');
        sb.Append("relation_level");       sb.Append('\t');
        sb.Append("relation_points");      sb.Append('\t');
        sb.Append("collaborator");         sb.Append('\t');
        sb.Append("mood");                 sb.Append('\t');
        sb.Append("mood_last_update");     sb.Append('\t');
        sb.Append("living_with_player");   sb.Append('\t');
        return sb.ToString();
    }
}

}
