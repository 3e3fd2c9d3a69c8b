/*
 * Describes one chat log line definition, with a key, a log type, a channel mode and a variantes
 * count, and converts it to and from tab-separated text. The fields have only getters, so after
 * ParseData or the copy constructor a row changes only when AutoIncrement assigns a missing id.
 * FillTranslator, ParseData, FormatData and GetColumnNames share one fixed column order.
 */
namespace DB {
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;

[System.Serializable]
public class StreamingChatLog : DAOData {

    /// <summary>
    /// SerializeField lets Unity serialize these private fields even though the properties expose
    /// no setters.
    /// </summary>
    [SerializeField]
    private int _id;
    [SerializeField]
    private string _key;
    [SerializeField]
    private ChatLogType _type;
    [SerializeField]
    private ChannelMode _screenplay;
    [SerializeField]
    private int _variantes;

    public int id { get { return _id; } }
    public string key { get { return _key; } }
    public ChatLogType type { get { return _type; } }
    public ChannelMode screenplay { get { return _screenplay; } }
    public int variantes { get { return _variantes; } }


    public StreamingChatLog() {
    }

public StreamingChatLog(StreamingChatLog o) {
        _id = o.id;
        _key = o.key;
        _type = o.type;
        _screenplay = o.screenplay;
        _variantes = o.variantes;
    }

    public override bool ParseData(string tsv, int[] traductor, int numberOfFields) {
        string[] s = tsv.Split('\t');
        if (s.Length < numberOfFields) {
            // A line with fewer parts than the header logs a warning and returns false, leaving
            // every field untouched.
            Debug.Log("<color=yellow>Wrong parse data StreamingChatLog " + s.Length + " " + numberOfFields + "</color>");
            return false;
        }
        int i = 0;
        if (traductor[i] >= 0) _id = parseint(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _key = parsestring(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _type = parseenum<ChatLogType>(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _screenplay = parseenum<ChannelMode>(s[traductor[i]]);
        i++;
        if (traductor[i] >= 0) _variantes = parseint(s[traductor[i]]);
        i++;
        return true;
    }

    /// <summary>
    /// With au 3, an id of 0 becomes 4 and 4 is returned; an id of 7 is kept and au becomes 8.
    /// </summary>
    public int AutoIncrement(int au) {
        if (_id == 0) {
            au++;
            _id = au;
        } else if (_id >= au) au = _id + 1;

        return au;
    }

    public override int FillTranslator(string campos, int[] translator) {
        // A column missing from the header leaves its slot at -1, so ParseData keeps that field's
        // default value.
        List<string> l = new List<string>(campos.Trim().Split('\t'));
        for (int i = 0; i < translator.Length; i++) translator[i] = -1;
        int t = 0;
        translator[t] = l.IndexOf("id"); t++;
        translator[t] = l.IndexOf("key"); t++;
        translator[t] = l.IndexOf("type"); t++;
        translator[t] = l.IndexOf("screenplay"); t++;
        translator[t] = l.IndexOf("variantes"); t++;
        return l.Count;
    }

    public override string FormatData() {
        StringBuilder sb = new StringBuilder();
        sb.Append(_id);
        sb.Append('\t');
        // Newlines in key are written as backslash-n, and every column, including the last, is
        // followed by a tab.
        if (_key != null) sb.Append(_key.Replace("\n", "\\n"));
        sb.Append('\t');
        // Enum values are appended by their names.
        sb.Append(_type);
        sb.Append('\t');
        sb.Append(_screenplay);
        sb.Append('\t');
        sb.Append(_variantes);
        sb.Append('\t');
        return sb.ToString();
    }

    public override string GetColumnNames() {
        StringBuilder sb = new StringBuilder();
        sb.Append("id");
        sb.Append('\t');
        sb.Append("key");
        sb.Append('\t');
        sb.Append("type");
        sb.Append('\t');
        sb.Append("screenplay");
        sb.Append('\t');
        sb.Append("variantes");
        sb.Append('\t');
        return sb.ToString();
    }

}

}
