/*
 * The saved state of one trend in the current game: the popularity variation it runs, the
 * curve setup and index, quality and the days it lasts. Columns as in TrendVariationDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{
    [Serializable]
    public class TrendVariation : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private TrendName _trend;
        [SerializeField] private TrendPopularityVariation _popularity_variation;
        [SerializeField] private string _current_curve_setup;
        [SerializeField] private int _current_curve_index;
        [SerializeField] private int _forced_quality;
        [SerializeField] private float _start_day;
        [SerializeField] private float _last_day;
        [SerializeField] private int _current_quality;
        [SerializeField] private int _increased_quality;
        [SerializeField] private float _forced_start_day;
        [SerializeField] private float _forced_last_day;
        [SerializeField] private bool _auto_decrease;
        [SerializeField] private TrendName _combo_trend;
        [SerializeField] private int _days_offset;
        [SerializeField] private int _num_used;
        [SerializeField] private TrendPopularity _best_popularity_used;
        [SerializeField] private string _image_section;
        [SerializeField] private string _image_id;
        [SerializeField] private string _forced_popularity_curve;
        public int id { get => _id; set => _id = value; }
        public TrendName trend { get => _trend; set => _trend = value; }
        public TrendPopularityVariation popularity_variation { get => _popularity_variation; set => _popularity_variation = value; }
        public string current_curve_setup { get => _current_curve_setup; set => _current_curve_setup = value; }
        public int current_curve_index { get => _current_curve_index; set => _current_curve_index = value; }
        public int forced_quality { get => _forced_quality; set => _forced_quality = value; }
        public float start_day { get => _start_day; set => _start_day = value; }
        public float last_day { get => _last_day; set => _last_day = value; }
        public int current_quality { get => _current_quality; set => _current_quality = value; }
        public int increased_quality { get => _increased_quality; set => _increased_quality = value; }
        public float forced_start_day { get => _forced_start_day; set => _forced_start_day = value; }
        public float forced_last_day { get => _forced_last_day; set => _forced_last_day = value; }
        public bool auto_decrease { get => _auto_decrease; set => _auto_decrease = value; }
        public TrendName combo_trend { get => _combo_trend; set => _combo_trend = value; }
        public int days_offset { get => _days_offset; set => _days_offset = value; }
        public int num_used { get => _num_used; set => _num_used = value; }
        public TrendPopularity best_popularity_used { get => _best_popularity_used; set => _best_popularity_used = value; }
        public string image_section { get => _image_section; set => _image_section = value; }
        public string image_id { get => _image_id; set => _image_id = value; }
        public string forced_popularity_curve { get => _forced_popularity_curve; set => _forced_popularity_curve = value; }

        public TrendVariation() { }
        public TrendVariation(TrendVariation o)
        {
            _id = o._id;
            _trend = o._trend;
            _popularity_variation = o._popularity_variation;
            _current_curve_setup = o._current_curve_setup;
            _current_curve_index = o._current_curve_index;
            _forced_quality = o._forced_quality;
            _start_day = o._start_day;
            _last_day = o._last_day;
            _current_quality = o._current_quality;
            _increased_quality = o._increased_quality;
            _forced_start_day = o._forced_start_day;
            _forced_last_day = o._forced_last_day;
            _auto_decrease = o._auto_decrease;
            _combo_trend = o._combo_trend;
            _days_offset = o._days_offset;
            _num_used = o._num_used;
            _best_popularity_used = o._best_popularity_used;
            _image_section = o._image_section;
            _image_id = o._image_id;
            _forced_popularity_curve = o._forced_popularity_curve;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data TrendVariation " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _trend = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _popularity_variation = parseenum<TrendPopularityVariation>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_curve_setup = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_curve_index = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _forced_quality = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _start_day = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _last_day = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_quality = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _increased_quality = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _forced_start_day = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _forced_last_day = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _auto_decrease = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _combo_trend = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _days_offset = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _num_used = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _best_popularity_used = parseenum<TrendPopularity>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _image_section = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _image_id = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _forced_popularity_curve = parsestring(fields[traductor[index]]); } index++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            if (_id == 0) _id = ++au;
            else if (_id >= au) au = _id + 1;
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> campoList = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++) translator[i] = -1;
            int index = 0;
            translator[index] = campoList.IndexOf("id"); index++;
            translator[index] = campoList.IndexOf("trend"); index++;
            translator[index] = campoList.IndexOf("popularity_variation"); index++;
            translator[index] = campoList.IndexOf("current_curve_setup"); index++;
            translator[index] = campoList.IndexOf("current_curve_index"); index++;
            translator[index] = campoList.IndexOf("forced_quality"); index++;
            translator[index] = campoList.IndexOf("start_day"); index++;
            translator[index] = campoList.IndexOf("last_day"); index++;
            translator[index] = campoList.IndexOf("current_quality"); index++;
            translator[index] = campoList.IndexOf("increased_quality"); index++;
            translator[index] = campoList.IndexOf("forced_start_day"); index++;
            translator[index] = campoList.IndexOf("forced_last_day"); index++;
            translator[index] = campoList.IndexOf("auto_decrease"); index++;
            translator[index] = campoList.IndexOf("combo_trend"); index++;
            translator[index] = campoList.IndexOf("days_offset"); index++;
            translator[index] = campoList.IndexOf("num_used"); index++;
            translator[index] = campoList.IndexOf("best_popularity_used"); index++;
            translator[index] = campoList.IndexOf("image_section"); index++;
            translator[index] = campoList.IndexOf("image_id"); index++;
            translator[index] = campoList.IndexOf("forced_popularity_curve"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            sb.Append(_trend).Append('\t');
            sb.Append(_popularity_variation).Append('\t');
            if (_current_curve_setup != null) sb.Append(_current_curve_setup.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_current_curve_index).Append('\t');
            sb.Append(_forced_quality).Append('\t');
            sb.Append(_start_day).Append('\t');
            sb.Append(_last_day).Append('\t');
            sb.Append(_current_quality).Append('\t');
            sb.Append(_increased_quality).Append('\t');
            sb.Append(_forced_start_day).Append('\t');
            sb.Append(_forced_last_day).Append('\t');
            sb.Append(_auto_decrease).Append('\t');
            sb.Append(_combo_trend).Append('\t');
            sb.Append(_days_offset).Append('\t');
            sb.Append(_num_used).Append('\t');
            sb.Append(_best_popularity_used).Append('\t');
            if (_image_section != null) sb.Append(_image_section.Replace("\n", "\\n")); sb.Append('\t');
            if (_image_id != null) sb.Append(_image_id.Replace("\n", "\\n")); sb.Append('\t');
            if (_forced_popularity_curve != null) sb.Append(_forced_popularity_curve.Replace("\n", "\\n")); sb.Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("trend").Append('\t');
            sb.Append("popularity_variation").Append('\t');
            sb.Append("current_curve_setup").Append('\t');
            sb.Append("current_curve_index").Append('\t');
            sb.Append("forced_quality").Append('\t');
            sb.Append("start_day").Append('\t');
            sb.Append("last_day").Append('\t');
            sb.Append("current_quality").Append('\t');
            sb.Append("increased_quality").Append('\t');
            sb.Append("forced_start_day").Append('\t');
            sb.Append("forced_last_day").Append('\t');
            sb.Append("auto_decrease").Append('\t');
            sb.Append("combo_trend").Append('\t');
            sb.Append("days_offset").Append('\t');
            sb.Append("num_used").Append('\t');
            sb.Append("best_popularity_used").Append('\t');
            sb.Append("image_section").Append('\t');
            sb.Append("image_id").Append('\t');
            sb.Append("forced_popularity_curve").Append('\t');
            return sb.ToString();
        }
//EXTRA
    }
}
