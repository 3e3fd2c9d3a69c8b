/*
 * Describes one shop stock row, an item id offered by a named store on a given day with a bought
 * flag, and converts it to and from tab-separated text. FillTranslator maps a header line to
 * column positions and ParseData reads each data line through that map. FormatData and
 * GetColumnNames write the same five columns back in a fixed order.
 */
namespace DB {
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

[System.Serializable]
public class StoreItems : DAOData {

    [SerializeField]
    private int _id;
    [SerializeField]
    private string _store_name;
    [SerializeField]
    private int _day;
    [SerializeField]
    private string _item_id;
    [SerializeField]
    private bool _bought;

    public int id {
        get { return _id; }
        // The id can be set once: any value is accepted while it is 0, and a later set throws
        // ArgumentException. The copy constructor and ParseData write the field directly and skip
        // this rule.
        set {
            if (_id == 0) {
                _id = value;
            } else {
                throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
            }
        }
    }

    public string store_name {
        get { return _store_name; }
        set { _store_name = value; }
    }

    public int day {
        get { return _day; }
        set { _day = value; }
    }

    public string item_id {
        get { return _item_id; }
        set { _item_id = value; }
    }

    public bool bought {
        get { return _bought; }
        set { _bought = value; }
    }


    public StoreItems() {
    }

public StoreItems(StoreItems o) {
        _id = o.id;
        _store_name = o.store_name;
        _day = o.day;
        _item_id = o.item_id;
        _bought = o.bought;
    }

    public override bool ParseData(string tsv, int[] traductor, int numberOfFields) {
        string[] s = tsv.Split('\t');
        // A line with fewer parts than the header logs a warning and leaves every field untouched.
        if (s.Length < numberOfFields) {
            Debug.Log("<color=yellow>Wrong parse data StoreItems " + s.Length + " " + numberOfFields + "</color>");
            return false;
        }
        int i = 0;
        // A slot of -1 means the header lacked that column, so the field keeps its current value.
        if (traductor[i] >= 0) _id = parseint(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _store_name = parsestring(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _day = parseint(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _item_id = parsestring(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _bought = parsebool(s[traductor[i]]);
        i++;
        return true;
    }

    /// <summary>
    /// With au 5, an id of 0 becomes 6 and 6 is returned; an existing id of 9 is kept and 10 is
    /// returned.
    /// </summary>
    public int AutoIncrement(int au) {
        if (_id == 0) {
            au++;
            _id = au;
        } else if (_id >= au) au = _id + 1;

        return au;
    }

    public override int FillTranslator(string campos, int[] translator) {
        // Trim drops the trailing tab that GetColumnNames writes, so no empty column name is
        // counted. For the header item_id, day, id, the slots become 2, -1, 1, 0, -1 and 3 is
        // returned. The translator array needs at least five slots.
        List<string> l = new List<string>(campos.Trim().Split('\t'));
        for (int i = 0; i < translator.Length; i++) translator[i] = -1;
        int t = 0;
        translator[t] = l.IndexOf("id"); t++;
        translator[t] = l.IndexOf("store_name"); t++;
        translator[t] = l.IndexOf("day"); t++;
        translator[t] = l.IndexOf("item_id"); t++;
        translator[t] = l.IndexOf("bought"); t++;
        return l.Count;
    }

    public override string FormatData() {
        StringBuilder sb = new StringBuilder();
        sb.Append(_id);
        sb.Append('\t');
        // Newlines are written as backslash-n so each row stays on one line, and a null string
        // becomes an empty column.
        if (_store_name != null) sb.Append(_store_name.Replace("\n", "\\n"));
        sb.Append('\t');
        sb.Append(_day);
        sb.Append('\t');
        if (_item_id != null) sb.Append(_item_id.Replace("\n", "\\n"));
        sb.Append('\t');
        // StringBuilder writes the bool as True or False.
        sb.Append(_bought);
        sb.Append('\t');
        return sb.ToString();
    }

    public override string GetColumnNames() {
        StringBuilder sb = new StringBuilder();
        sb.Append("id");
        sb.Append('\t');
        sb.Append("store_name");
        sb.Append('\t');
        sb.Append("day");
        sb.Append('\t');
        sb.Append("item_id");
        sb.Append('\t');
        sb.Append("bought");
        sb.Append('\t');
        return sb.ToString();
    }
}

}
