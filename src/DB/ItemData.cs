/*
 * One static item of the catalogue: type, price, trends, tier, brand, release and store window,
 * asset key and house placement. Columns as in ItemDataDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{
    [Serializable]
    public class ItemData : DAOData
    {
        [SerializeField] private string _id;
        [SerializeField] private InventoryItemType _type;
        [SerializeField] private FurnitureItemType _sub_type;
        [SerializeField] private int _price;
        [SerializeField] private int _sex;
        [SerializeField] private YoutuberLevel _required_level;
        [SerializeField] private TrendName _trend_0;
        [SerializeField] private TrendName _trend_1;
        [SerializeField] private TrendName _trend_2;
        [SerializeField] private ItemTier _tier;
        [SerializeField] private BrandID _brand;
        [SerializeField] private UnlockType _unlock;
        [SerializeField] private int _release_day;
        [SerializeField] private ESeasonOfYear _release_season;
        [SerializeField] private int _release_year;
        [SerializeField] private TimeFrame.ETimeFrameStyle _timeframe_style;
        [SerializeField] private int _start_day;
        [SerializeField] private ESeasonOfYear _start_season;
        [SerializeField] private int _start_year;
        [SerializeField] private int _end_day;
        [SerializeField] private ESeasonOfYear _end_season;
        [SerializeField] private int _end_year;
        [SerializeField] private string _days;
        [SerializeField] private string _weeks;
        [SerializeField] private ESeasonOfYear _seasons;
        [SerializeField] private string _years;
        [SerializeField] private string _receiver;
        [SerializeField] private int _sorting_order;
        [SerializeField] private string _asset_key;
        [SerializeField] private bool _valid_for_randoms;
        [SerializeField] private bool _available_at_startup;
        [SerializeField] private string _filter_tags;
        [SerializeField] private int _tubi_tickets_price;
        [SerializeField] private bool _using_specified_hour;
        [SerializeField] private bool _using_specified_day;
        [SerializeField] private bool _using_specified_week;
        [SerializeField] private bool _using_specified_season;
        [SerializeField] private bool _using_specified_year;
        [SerializeField] private BadgeType _badge_type;
        [SerializeField] private int _home_points;
        [SerializeField] private ItemCollection _collection;
        [SerializeField] private int _width;
        [SerializeField] private int _height;
        [SerializeField] private bool _is_wall_item;
        [SerializeField] private bool _is_decoration;
        [SerializeField] private string _id_item_required;
        public string id => _id;
        public InventoryItemType type => _type;
        public FurnitureItemType sub_type => _sub_type;
        public int price => _price;
        public int sex => _sex;
        public YoutuberLevel required_level => _required_level;
        public TrendName trend_0 => _trend_0;
        public TrendName trend_1 => _trend_1;
        public TrendName trend_2 => _trend_2;
        public ItemTier tier => _tier;
        public BrandID brand => _brand;
        public UnlockType unlock => _unlock;
        public int release_day => _release_day;
        public ESeasonOfYear release_season => _release_season;
        public int release_year => _release_year;
        public TimeFrame.ETimeFrameStyle timeframe_style => _timeframe_style;
        public int start_day => _start_day;
        public ESeasonOfYear start_season => _start_season;
        public int start_year => _start_year;
        public int end_day => _end_day;
        public ESeasonOfYear end_season => _end_season;
        public int end_year => _end_year;
        public string days => _days;
        public string weeks => _weeks;
        public ESeasonOfYear seasons => _seasons;
        public string years => _years;
        public string receiver => _receiver;
        public int sorting_order => _sorting_order;
        public string asset_key => _asset_key;
        public bool valid_for_randoms => _valid_for_randoms;
        public bool available_at_startup => _available_at_startup;
        public string filter_tags => _filter_tags;
        public int tubi_tickets_price => _tubi_tickets_price;
        public bool using_specified_hour => _using_specified_hour;
        public bool using_specified_day => _using_specified_day;
        public bool using_specified_week => _using_specified_week;
        public bool using_specified_season => _using_specified_season;
        public bool using_specified_year => _using_specified_year;
        public BadgeType badge_type => _badge_type;
        public int home_points => _home_points;
        public ItemCollection collection => _collection;
        public int width => _width;
        public int height => _height;
        public bool is_wall_item => _is_wall_item;
        public bool is_decoration => _is_decoration;
        public string id_item_required => _id_item_required;

        public ItemData() { }
        public ItemData(ItemData o)
        {
            _id = o._id;
            _type = o._type;
            _sub_type = o._sub_type;
            _price = o._price;
            _sex = o._sex;
            _required_level = o._required_level;
            _trend_0 = o._trend_0;
            _trend_1 = o._trend_1;
            _trend_2 = o._trend_2;
            _tier = o._tier;
            _brand = o._brand;
            _unlock = o._unlock;
            _release_day = o._release_day;
            _release_season = o._release_season;
            _release_year = o._release_year;
            _timeframe_style = o._timeframe_style;
            _start_day = o._start_day;
            _start_season = o._start_season;
            _start_year = o._start_year;
            _end_day = o._end_day;
            _end_season = o._end_season;
            _end_year = o._end_year;
            _days = o._days;
            _weeks = o._weeks;
            _seasons = o._seasons;
            _years = o._years;
            _receiver = o._receiver;
            _sorting_order = o._sorting_order;
            _asset_key = o._asset_key;
            _valid_for_randoms = o._valid_for_randoms;
            _available_at_startup = o._available_at_startup;
            _filter_tags = o._filter_tags;
            _tubi_tickets_price = o._tubi_tickets_price;
            _using_specified_hour = o._using_specified_hour;
            _using_specified_day = o._using_specified_day;
            _using_specified_week = o._using_specified_week;
            _using_specified_season = o._using_specified_season;
            _using_specified_year = o._using_specified_year;
            _badge_type = o._badge_type;
            _home_points = o._home_points;
            _collection = o._collection;
            _width = o._width;
            _height = o._height;
            _is_wall_item = o._is_wall_item;
            _is_decoration = o._is_decoration;
            _id_item_required = o._id_item_required;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data ItemData " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _type = parseenum<InventoryItemType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _sub_type = parseenum<FurnitureItemType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _price = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _sex = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _required_level = parseenum<YoutuberLevel>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _trend_0 = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _trend_1 = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _trend_2 = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _tier = parseenum<ItemTier>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _brand = parseenum<BrandID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _unlock = parseenum<UnlockType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _release_day = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _release_season = parseenum<ESeasonOfYear>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _release_year = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _timeframe_style = parseenum<TimeFrame.ETimeFrameStyle>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _start_day = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _start_season = parseenum<ESeasonOfYear>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _start_year = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _end_day = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _end_season = parseenum<ESeasonOfYear>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _end_year = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _days = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _weeks = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _seasons = parseenum<ESeasonOfYear>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _years = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _receiver = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _sorting_order = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _asset_key = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _valid_for_randoms = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _available_at_startup = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _filter_tags = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _tubi_tickets_price = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _using_specified_hour = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _using_specified_day = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _using_specified_week = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _using_specified_season = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _using_specified_year = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _badge_type = parseenum<BadgeType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _home_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _collection = parseenum<ItemCollection>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _width = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _height = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_wall_item = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _is_decoration = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _id_item_required = parsestring(fields[traductor[index]]); } index++;
            return true;
        }

        public int AutoIncrement(int au)
        {
            return au;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            List<string> campoList = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; i++) translator[i] = -1;
            int index = 0;
            translator[index] = campoList.IndexOf("id"); index++;
            translator[index] = campoList.IndexOf("type"); index++;
            translator[index] = campoList.IndexOf("sub_type"); index++;
            translator[index] = campoList.IndexOf("price"); index++;
            translator[index] = campoList.IndexOf("sex"); index++;
            translator[index] = campoList.IndexOf("required_level"); index++;
            translator[index] = campoList.IndexOf("trend_0"); index++;
            translator[index] = campoList.IndexOf("trend_1"); index++;
            translator[index] = campoList.IndexOf("trend_2"); index++;
            translator[index] = campoList.IndexOf("tier"); index++;
            translator[index] = campoList.IndexOf("brand"); index++;
            translator[index] = campoList.IndexOf("unlock"); index++;
            translator[index] = campoList.IndexOf("release_day"); index++;
            translator[index] = campoList.IndexOf("release_season"); index++;
            translator[index] = campoList.IndexOf("release_year"); index++;
            translator[index] = campoList.IndexOf("timeframe_style"); index++;
            translator[index] = campoList.IndexOf("start_day"); index++;
            translator[index] = campoList.IndexOf("start_season"); index++;
            translator[index] = campoList.IndexOf("start_year"); index++;
            translator[index] = campoList.IndexOf("end_day"); index++;
            translator[index] = campoList.IndexOf("end_season"); index++;
            translator[index] = campoList.IndexOf("end_year"); index++;
            translator[index] = campoList.IndexOf("days"); index++;
            translator[index] = campoList.IndexOf("weeks"); index++;
            translator[index] = campoList.IndexOf("seasons"); index++;
            translator[index] = campoList.IndexOf("years"); index++;
            translator[index] = campoList.IndexOf("receiver"); index++;
            translator[index] = campoList.IndexOf("sorting_order"); index++;
            translator[index] = campoList.IndexOf("asset_key"); index++;
            translator[index] = campoList.IndexOf("valid_for_randoms"); index++;
            translator[index] = campoList.IndexOf("available_at_startup"); index++;
            translator[index] = campoList.IndexOf("filter_tags"); index++;
            translator[index] = campoList.IndexOf("tubi_tickets_price"); index++;
            translator[index] = campoList.IndexOf("using_specified_hour"); index++;
            translator[index] = campoList.IndexOf("using_specified_day"); index++;
            translator[index] = campoList.IndexOf("using_specified_week"); index++;
            translator[index] = campoList.IndexOf("using_specified_season"); index++;
            translator[index] = campoList.IndexOf("using_specified_year"); index++;
            translator[index] = campoList.IndexOf("badge_type"); index++;
            translator[index] = campoList.IndexOf("home_points"); index++;
            translator[index] = campoList.IndexOf("collection"); index++;
            translator[index] = campoList.IndexOf("width"); index++;
            translator[index] = campoList.IndexOf("height"); index++;
            translator[index] = campoList.IndexOf("is_wall_item"); index++;
            translator[index] = campoList.IndexOf("is_decoration"); index++;
            translator[index] = campoList.IndexOf("id_item_required"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            if (_id != null) sb.Append(_id.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_type).Append('\t');
            sb.Append(_sub_type).Append('\t');
            sb.Append(_price).Append('\t');
            sb.Append(_sex).Append('\t');
            sb.Append(_required_level).Append('\t');
            sb.Append(_trend_0).Append('\t');
            sb.Append(_trend_1).Append('\t');
            sb.Append(_trend_2).Append('\t');
            sb.Append(_tier).Append('\t');
            sb.Append(_brand).Append('\t');
            sb.Append(_unlock).Append('\t');
            sb.Append(_release_day).Append('\t');
            sb.Append(_release_season).Append('\t');
            sb.Append(_release_year).Append('\t');
            sb.Append(_timeframe_style).Append('\t');
            sb.Append(_start_day).Append('\t');
            sb.Append(_start_season).Append('\t');
            sb.Append(_start_year).Append('\t');
            sb.Append(_end_day).Append('\t');
            sb.Append(_end_season).Append('\t');
            sb.Append(_end_year).Append('\t');
            if (_days != null) sb.Append(_days.Replace("\n", "\\n")); sb.Append('\t');
            if (_weeks != null) sb.Append(_weeks.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_seasons).Append('\t');
            if (_years != null) sb.Append(_years.Replace("\n", "\\n")); sb.Append('\t');
            if (_receiver != null) sb.Append(_receiver.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_sorting_order).Append('\t');
            if (_asset_key != null) sb.Append(_asset_key.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_valid_for_randoms).Append('\t');
            sb.Append(_available_at_startup).Append('\t');
            if (_filter_tags != null) sb.Append(_filter_tags.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_tubi_tickets_price).Append('\t');
            sb.Append(_using_specified_hour).Append('\t');
            sb.Append(_using_specified_day).Append('\t');
            sb.Append(_using_specified_week).Append('\t');
            sb.Append(_using_specified_season).Append('\t');
            sb.Append(_using_specified_year).Append('\t');
            sb.Append(_badge_type).Append('\t');
            sb.Append(_home_points).Append('\t');
            sb.Append(_collection).Append('\t');
            sb.Append(_width).Append('\t');
            sb.Append(_height).Append('\t');
            sb.Append(_is_wall_item).Append('\t');
            sb.Append(_is_decoration).Append('\t');
            if (_id_item_required != null) sb.Append(_id_item_required.Replace("\n", "\\n")); sb.Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("type").Append('\t');
            sb.Append("sub_type").Append('\t');
            sb.Append("price").Append('\t');
            sb.Append("sex").Append('\t');
            sb.Append("required_level").Append('\t');
            sb.Append("trend_0").Append('\t');
            sb.Append("trend_1").Append('\t');
            sb.Append("trend_2").Append('\t');
            sb.Append("tier").Append('\t');
            sb.Append("brand").Append('\t');
            sb.Append("unlock").Append('\t');
            sb.Append("release_day").Append('\t');
            sb.Append("release_season").Append('\t');
            sb.Append("release_year").Append('\t');
            sb.Append("timeframe_style").Append('\t');
            sb.Append("start_day").Append('\t');
            sb.Append("start_season").Append('\t');
            sb.Append("start_year").Append('\t');
            sb.Append("end_day").Append('\t');
            sb.Append("end_season").Append('\t');
            sb.Append("end_year").Append('\t');
            sb.Append("days").Append('\t');
            sb.Append("weeks").Append('\t');
            sb.Append("seasons").Append('\t');
            sb.Append("years").Append('\t');
            sb.Append("receiver").Append('\t');
            sb.Append("sorting_order").Append('\t');
            sb.Append("asset_key").Append('\t');
            sb.Append("valid_for_randoms").Append('\t');
            sb.Append("available_at_startup").Append('\t');
            sb.Append("filter_tags").Append('\t');
            sb.Append("tubi_tickets_price").Append('\t');
            sb.Append("using_specified_hour").Append('\t');
            sb.Append("using_specified_day").Append('\t');
            sb.Append("using_specified_week").Append('\t');
            sb.Append("using_specified_season").Append('\t');
            sb.Append("using_specified_year").Append('\t');
            sb.Append("badge_type").Append('\t');
            sb.Append("home_points").Append('\t');
            sb.Append("collection").Append('\t');
            sb.Append("width").Append('\t');
            sb.Append("height").Append('\t');
            sb.Append("is_wall_item").Append('\t');
            sb.Append("is_decoration").Append('\t');
            sb.Append("id_item_required").Append('\t');
            return sb.ToString();
        }
        public ItemID ItemID => new ItemID(_id);
        public string NameLocale => ItemID.LocaleKey;
        public string DetailsLocale => ItemID.LocaleDescKey;
        // Release columns count from 1 as in TimeFrame: release_day 1 of year 1 is day 0.
        public GameDateTime ReleaseDate => new GameDateTime(_release_year - 1, _release_season, _release_day - 1);

        public bool CanGiveIt(YoutuberID youtuber) => ItemReceiver.Parse(_receiver ?? "").CanGiveIt(youtuber);
        public bool CanDeleteIt() => ItemReceiver.Parse(_receiver ?? "").CanDeleteIt();

        // An unreleased calendar item has no popularity; else the best of its trends.
        public int GetPopularity(int day)
        {
            if (_unlock == UnlockType.Calendar && day < (int)ReleaseDate.Value) return 0;
            return Math.Max(TrendData.GetPopularity(_trend_0), Math.Max(TrendData.GetPopularity(_trend_1), TrendData.GetPopularity(_trend_2)));
        }

        public bool IsAvailableInStore(GameDateTime time)
        {
            if (_unlock == UnlockType.Calendar && time.Value < ReleaseDate.Value) return false;
            TimeFrame frame = new TimeFrame
            {
                _timeFrameStyle = _timeframe_style, _startDay = _start_day, _startSeason = _start_season, _startYear = _start_year,
                _endDay = _end_day, _endSeason = _end_season, _endYear = _end_year,
                _specifiedHour = _using_specified_hour, _specifiedDay = _using_specified_day, _days = Split(_days, s => (EDayOfWeek)Enum.Parse(typeof(EDayOfWeek), s)),
                _specifiedWeek = _using_specified_week, _weeks = Split(_weeks, int.Parse),
                _specifiedSeason = _using_specified_season, _seasons = _seasons,
                _specifiedYear = _using_specified_year, _years = Split(_years, int.Parse)
            };
            return frame.IsActiveIn(time);
        }

        static T[] Split<T>(string list, Func<string, T> parse)
        {
            return string.IsNullOrWhiteSpace(list) ? new T[0] : Array.ConvertAll(list.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries), s => parse(s));
        }
    }
}
