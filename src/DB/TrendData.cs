/*
 * One static trend: its type, literal, variation type, random quality bounds and the curve of
 * its popularity. Columns as in TrendDataDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{
    [Serializable]
    public class TrendData : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private TrendName _trend;
        [SerializeField] private bool _enabled;
        [SerializeField] private TrendType _type;
        [SerializeField] private TrendSubType _sub_type;
        [SerializeField] private string _literal;
        [SerializeField] private int _multiaction_count;
        [SerializeField] private TrendVariationType _variation_type;
        [SerializeField] private TrendPopularity _random_min_quality;
        [SerializeField] private TrendPopularity _random_max_quality;
        [SerializeField] private int _random_max_duration;
        [SerializeField] private int _random_chance_every;
        [SerializeField] private string _popularity_curve;
        [SerializeField] private YoutuberID _character;
        [SerializeField] private bool _capturable;
        [SerializeField] private YoutuberID _instapost_author;
        [SerializeField] private string _instapost_message;
        [SerializeField] private YoutuberID _order_preferred_assigner;
        [SerializeField] private EMapSpot _map_spot;
        [SerializeField] private TrendName _location_trend_1;
        [SerializeField] private TrendName _location_trend_2;
        public int id => _id;
        public TrendName trend => _trend;
        public bool enabled => _enabled;
        public TrendType type => _type;
        public TrendSubType sub_type => _sub_type;
        public string literal => _literal;
        public int multiaction_count => _multiaction_count;
        public TrendVariationType variation_type => _variation_type;
        public TrendPopularity random_min_quality => _random_min_quality;
        public TrendPopularity random_max_quality => _random_max_quality;
        public int random_max_duration => _random_max_duration;
        public int random_chance_every => _random_chance_every;
        public string popularity_curve => _popularity_curve;
        public YoutuberID character => _character;
        public bool capturable => _capturable;
        public YoutuberID instapost_author => _instapost_author;
        public string instapost_message => _instapost_message;
        public YoutuberID order_preferred_assigner => _order_preferred_assigner;
        public EMapSpot map_spot => _map_spot;
        public TrendName location_trend_1 => _location_trend_1;
        public TrendName location_trend_2 => _location_trend_2;

        public TrendData() { }
        public TrendData(TrendData o)
        {
            _id = o._id;
            _trend = o._trend;
            _enabled = o._enabled;
            _type = o._type;
            _sub_type = o._sub_type;
            _literal = o._literal;
            _multiaction_count = o._multiaction_count;
            _variation_type = o._variation_type;
            _random_min_quality = o._random_min_quality;
            _random_max_quality = o._random_max_quality;
            _random_max_duration = o._random_max_duration;
            _random_chance_every = o._random_chance_every;
            _popularity_curve = o._popularity_curve;
            _character = o._character;
            _capturable = o._capturable;
            _instapost_author = o._instapost_author;
            _instapost_message = o._instapost_message;
            _order_preferred_assigner = o._order_preferred_assigner;
            _map_spot = o._map_spot;
            _location_trend_1 = o._location_trend_1;
            _location_trend_2 = o._location_trend_2;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data TrendData " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _trend = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _enabled = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _type = parseenum<TrendType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _sub_type = parseenum<TrendSubType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _literal = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _multiaction_count = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _variation_type = parseenum<TrendVariationType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _random_min_quality = parseenum<TrendPopularity>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _random_max_quality = parseenum<TrendPopularity>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _random_max_duration = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _random_chance_every = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _popularity_curve = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _character = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _capturable = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _instapost_author = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _instapost_message = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _order_preferred_assigner = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _map_spot = parseenum<EMapSpot>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _location_trend_1 = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _location_trend_2 = parseenum<TrendName>(fields[traductor[index]]); } index++;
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
            translator[index] = campoList.IndexOf("enabled"); index++;
            translator[index] = campoList.IndexOf("type"); index++;
            translator[index] = campoList.IndexOf("sub_type"); index++;
            translator[index] = campoList.IndexOf("literal"); index++;
            translator[index] = campoList.IndexOf("multiaction_count"); index++;
            translator[index] = campoList.IndexOf("variation_type"); index++;
            translator[index] = campoList.IndexOf("random_min_quality"); index++;
            translator[index] = campoList.IndexOf("random_max_quality"); index++;
            translator[index] = campoList.IndexOf("random_max_duration"); index++;
            translator[index] = campoList.IndexOf("random_chance_every"); index++;
            translator[index] = campoList.IndexOf("popularity_curve"); index++;
            translator[index] = campoList.IndexOf("character"); index++;
            translator[index] = campoList.IndexOf("capturable"); index++;
            translator[index] = campoList.IndexOf("instapost_author"); index++;
            translator[index] = campoList.IndexOf("instapost_message"); index++;
            translator[index] = campoList.IndexOf("order_preferred_assigner"); index++;
            translator[index] = campoList.IndexOf("map_spot"); index++;
            translator[index] = campoList.IndexOf("location_trend_1"); index++;
            translator[index] = campoList.IndexOf("location_trend_2"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            sb.Append(_trend).Append('\t');
            sb.Append(_enabled).Append('\t');
            sb.Append(_type).Append('\t');
            sb.Append(_sub_type).Append('\t');
            if (_literal != null) sb.Append(_literal.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_multiaction_count).Append('\t');
            sb.Append(_variation_type).Append('\t');
            sb.Append(_random_min_quality).Append('\t');
            sb.Append(_random_max_quality).Append('\t');
            sb.Append(_random_max_duration).Append('\t');
            sb.Append(_random_chance_every).Append('\t');
            if (_popularity_curve != null) sb.Append(_popularity_curve.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_character).Append('\t');
            sb.Append(_capturable).Append('\t');
            sb.Append(_instapost_author).Append('\t');
            if (_instapost_message != null) sb.Append(_instapost_message.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_order_preferred_assigner).Append('\t');
            sb.Append(_map_spot).Append('\t');
            sb.Append(_location_trend_1).Append('\t');
            sb.Append(_location_trend_2).Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("trend").Append('\t');
            sb.Append("enabled").Append('\t');
            sb.Append("type").Append('\t');
            sb.Append("sub_type").Append('\t');
            sb.Append("literal").Append('\t');
            sb.Append("multiaction_count").Append('\t');
            sb.Append("variation_type").Append('\t');
            sb.Append("random_min_quality").Append('\t');
            sb.Append("random_max_quality").Append('\t');
            sb.Append("random_max_duration").Append('\t');
            sb.Append("random_chance_every").Append('\t');
            sb.Append("popularity_curve").Append('\t');
            sb.Append("character").Append('\t');
            sb.Append("capturable").Append('\t');
            sb.Append("instapost_author").Append('\t');
            sb.Append("instapost_message").Append('\t');
            sb.Append("order_preferred_assigner").Append('\t');
            sb.Append("map_spot").Append('\t');
            sb.Append("location_trend_1").Append('\t');
            sb.Append("location_trend_2").Append('\t');
            return sb.ToString();
        }
        [NonSerialized] private TrendVariation variation;

        static float Today => ManagerSingleton<TimeManager>.get != null ? ManagerSingleton<TimeManager>.get.Time.Value : 0f;

        // The saved state of this trend in the current game, made on first use.
        public TrendVariation GetVariation()
        {
            DAO db = ManagerSingleton<DataManager>.get != null ? ManagerSingleton<DataManager>.get.db : null;
            if (db == null) return variation;
            if (variation == null || db.TrendVariation.GetByID(variation.id) != variation)
            {
                variation = db.TrendVariation.GetData(tv => tv.trend == _trend);
                if (variation == null)
                {
                    variation = new TrendVariation { id = 0, trend = _trend, forced_start_day = -1, forced_last_day = -1 };
                    db.TrendVariation.Save(variation);
                }
            }
            return variation;
        }

        public void Dispose()
        {
            variation = null;
        }

        static bool IsForced(TrendVariation v, float day)
        {
            return v.forced_start_day >= 0 && v.forced_start_day <= day && (v.forced_last_day < 0 || day < v.forced_last_day);
        }

        // Popularity 0..5 (TrendPopularity minus one): a forced quality while its window lasts, else
        // the day's quality, plus the running variation's increase when asked.
        public int GetPopularity(bool withIncrease = true)
        {
            TrendVariation v = GetVariation();
            if (v == null || !_enabled) return 0;
            int quality = IsForced(v, Today) ? v.forced_quality : v.current_quality;
            if (withIncrease) quality += v.increased_quality;
            return Mathf.Clamp(quality, 0, 5);
        }

        public static int GetPopularity(TrendName trend)
        {
            TrendData data = trend == TrendName.None || ManagerSingleton<DataManager>.get == null ? null : ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trend);
            return data != null ? data.GetPopularity() : 0;
        }

        public static int GetRandomQuality(int min, int max)
        {
            return UnityEngine.Random.Range(min, max + 1);
        }

        // Forces the quality from start until end (end below 0: no end); with autoDecrease it drops
        // by one each day after the start.
        public void SetPopularityProgress(int quality, float start, float end, bool autoDecrease = false)
        {
            TrendVariation v = GetVariation();
            if (v == null) return;
            v.forced_quality = quality;
            v.forced_start_day = start;
            v.forced_last_day = end;
            v.auto_decrease = autoDecrease;
        }

        TrendPopularityCurve GetCurve()
        {
            string curveName = !string.IsNullOrEmpty(variation?.forced_popularity_curve) ? variation.forced_popularity_curve : _popularity_curve;
            return string.IsNullOrEmpty(curveName) ? null : Resources.Load<TrendPopularityCurve>("TrendPopularityCurves/" + curveName);
        }

        // Once the running variation is over (or when forced): draws the next one from the
        // TrendVariationData table, picks the week curve and the item combo of the day.
        public void UpdateVariation(bool force = false)
        {
            TrendVariation v = GetVariation();
            if (v == null) return;
            float today = Mathf.Floor(Today);
            DAO db = ManagerSingleton<DataManager>.get.db;
            if (force || today >= v.last_day)
            {
                List<TrendVariationData> variations = db.TrendVariationData.Fill();
                TrendVariationData next = variations.Count > 0 ? variations[UnityEngine.Random.Range(0, variations.Count)] : null;
                v.popularity_variation = next != null ? next.variation : TrendPopularityVariation.Nothing;
                v.start_day = today;
                v.last_day = today + (next != null ? Mathf.Max(1f, next.duration) : 1f);
                v.increased_quality = VariationIncrease(v.popularity_variation);
            }
            ItemData item = _type == TrendType.Item ? db.ItemData.GetByTrend(_trend) : null;
            TrendPopularityCurve curve = GetCurve();
            if (curve != null && (force || string.IsNullOrEmpty(v.current_curve_setup)))
                curve.SetNewVariation(v, new GameDateTime(today), item);
            if (item != null && ManagerSingleton<DataManager>.get.trends != null && ManagerSingleton<DataManager>.get.trends.comboTrends != null)
                v.combo_trend = ManagerSingleton<DataManager>.get.trends.GetComboTrend(item);
        }

        static int VariationIncrease(TrendPopularityVariation variation)
        {
            switch (variation)
            {
                case TrendPopularityVariation.Hype: return 1;
                case TrendPopularityVariation.Influencer: return 2;
                case TrendPopularityVariation.Scandal: return 1;
                case TrendPopularityVariation.Undervalued: return -1;
                default: return 0;
            }
        }

        // The day's quality: calendar trends follow their week curve, random ones may start a
        // forced run of a random quality; a forced quality with auto decrease drops by one.
        public void UpdateDailyCurve(int day, bool isFirstTime)
        {
            TrendVariation v = GetVariation();
            if (v == null || !_enabled) return;
            if (v.auto_decrease && IsForced(v, day) && day > v.forced_start_day && v.forced_quality > 0)
                v.forced_quality--;
            if (_variation_type == TrendVariationType.Calendar)
            {
                TrendPopularityCurve curve = GetCurve();
                if (curve == null) return;
                if (isFirstTime || string.IsNullOrEmpty(v.current_curve_setup))
                    curve.SetNewVariation(v, new GameDateTime(day), _type == TrendType.Item ? ManagerSingleton<DataManager>.get.db.ItemData.GetByTrend(_trend) : null);
                GameDateTime date = new GameDateTime(day);
                v.current_quality = Mathf.RoundToInt(curve.EvaluateTime(date, v, v.days_offset));
                curve.EvaluateDailyPosts(date, v, v.days_offset);
            }
            else if (_variation_type == TrendVariationType.Random && !IsForced(v, day) && _random_chance_every > 0 && UnityEngine.Random.Range(0, _random_chance_every) == 0)
            {
                SetPopularityProgress(GetRandomQuality((int)_random_min_quality - 1, (int)_random_max_quality - 1), day, day + UnityEngine.Random.Range(1, Mathf.Max(1, _random_max_duration) + 1));
            }
        }

        public bool HasCombo()
        {
            TrendVariation v = GetVariation();
            return v != null && v.combo_trend != TrendName.None;
        }

        public bool ChecksCombo(List<TrendName> trends)
        {
            return !HasCombo() || trends.Contains(variation.combo_trend);
        }

        public string GetTrendLiteral()
        {
            return LocaleManager.getLiteral(_literal);
        }

        public string GetCategoryName()
        {
            return "_trend_category_" + (_sub_type != TrendSubType.None ? _sub_type.ToString() : _type.ToString()).ToLower();
        }

        // The photo that stands for this trend in the album, and how well it was used.
        public void UsedTrendPhoto(string section, string imageId)
        {
            TrendVariation v = GetVariation();
            if (v == null) return;
            v.image_section = section;
            v.image_id = imageId;
            v.num_used++;
            TrendPopularity popularity = (TrendPopularity)(GetPopularity() + 1);
            if (popularity > v.best_popularity_used) v.best_popularity_used = popularity;
        }
    }

    public static class TrendID
    {
        public const TrendName Trend_None = TrendName.None;
    }
}
