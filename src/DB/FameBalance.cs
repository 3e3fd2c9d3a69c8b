/*
 * Describes one fame balance row with a string id, a float value and a description. Callers can
 * only read these fields; values arrive only through ParseData or the copy constructor.
 * FillTranslator maps header names to column positions for ParseData, and FormatData writes the
 * fields in GetColumnNames order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace DB
{
    [Serializable]
    public class FameBalance : DAOData
    {
        [SerializeField]
        private string _id;
        public string id
        {
            get { return _id; }
        }
        [SerializeField]
        private float _value;
        public float value
        {
            get { return _value; }
        }
        [SerializeField]
        private string _description;
        public string description
        {
            get { return _description; }
        }

        public FameBalance()
        {
        }

        public FameBalance(FameBalance o)
        {
            _id = o.id;
            _value = o.value;
            _description = o.description;
        }
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            // A line with too few fields logs a warning and is rejected; a translator slot of -1
            // leaves that field unset.
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data FameBalance " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int j = 0;
            if (traductor[j] >= 0) _id = parsestring(fields[traductor[j]]);

            j++;
            if (traductor[j] >= 0) _value = parsefloat(fields[traductor[j]]);

            j++;
            if (traductor[j] >= 0) _description = parsestring(fields[traductor[j]]);

            j++;
            return true;
        }

        /// <summary>
        /// String ids are not numbered, so the counter passes through unchanged.
        /// </summary>
        public int AutoIncrement(int au)
        {
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> headers = new List<string>(campos.Trim().Split('\t'));
            // Every slot starts at -1, so headers absent from the line map to "not present".
            for (int i = 0; i < translator.Length; i++)
                translator[i] = -1;
            int j = 0;
            translator[j] = headers.IndexOf("id"); j++;
            translator[j] = headers.IndexOf("value"); j++;
            translator[j] = headers.IndexOf("description"); j++;
            return headers.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            // Newlines are written as a backslash and n so each record stays on one line; a null
            // string writes nothing before its tab.
            if (_id != null) sb.Append(_id.Replace("\n", "\\n"));
            sb.Append('\t');
            sb.Append(_value);
            sb.Append('\t');
            if (_description != null) sb.Append(_description.Replace("\n", "\\n"));
            sb.Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id");
            sb.Append('\t');
            sb.Append("value");
            sb.Append('\t');
            // Names end with a tab too, keeping the same layout as FormatData.
            sb.Append("description");
            sb.Append('\t');
            return sb.ToString();
        }
    }
}
