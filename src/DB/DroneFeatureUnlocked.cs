/*
 * Holds one unlocked drone feature row, made of an integer id and a DroneFeature value, and
 * converts it to and from tab-separated text. FillTranslator maps header names to column
 * positions, ParseData reads a line through that map, and FormatData writes the fields in the same
 * order as GetColumnNames. AutoIncrement gives new rows the next id from a counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

namespace DB
{
    [Serializable]
    public class DroneFeatureUnlocked : DAOData
    {
        [SerializeField]
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // The id can be set only while it is 0, and any later set throws; the copy
                // constructor and ParseData write the field directly.
                if (_id == 0)
                {
                    _id = value;
                }
                else
                {
                    throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
                }
            }
        }
        [SerializeField]
        private DroneFeature _value;
        public DroneFeature value
        {
            get { return _value; }
            set
            {
                _value = value;
            }
        }

        public DroneFeatureUnlocked()
        {
        }

        public DroneFeatureUnlocked(DroneFeatureUnlocked o)
        {
            _id = o.id;
            _value = o.value;
        }
        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            // A line shorter than the header count is logged and rejected. Translator entries of
            // -1 leave that field at its current value.
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data DroneFeatureUnlocked " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int j = 0;
            if (traductor[j] >= 0) _id = parseint(fields[traductor[j]]);

            j++;
            if (traductor[j] >= 0) _value = parseenum<DroneFeature>(fields[traductor[j]]);

            j++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            // Assigns au + 1 to an unnumbered row; otherwise it moves the counter past an id at or
            // above it. With au 5, id 0 becomes 6 and 6 is returned, id 7 returns 8, and id 3
            // returns 5.
            if (_id == 0)
            {
                au += 1;
                _id = au;
            }
            else if (_id >= au)
            {
                au = _id + 1;
            }
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> headers = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++)
                translator[i] = -1;
            int j = 0;
            translator[j] = headers.IndexOf("id"); j++;
            translator[j] = headers.IndexOf("value"); j++;
            return headers.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            // Each field, including the last, is followed by a tab, matching GetColumnNames.
            sb.Append(_id);
            sb.Append('\t');
            sb.Append(_value);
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
            return sb.ToString();
        }
    }
}
