/*
 * The one saved game row (id 1 is the current game): the player's money, time, house, karma,
 * drone, talent points and the other values that live for one game. Columns as in SaveGameDAO.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB
{
    [Serializable]
    public class SaveGame : DAOData
    {
        [SerializeField] private int _id;
        [SerializeField] private string _name;
        [SerializeField] private float _money;
        [SerializeField] private int _tubi_tickets;
        [SerializeField] private YoutuberID _youtuber;
        [SerializeField] private float _time;
        [SerializeField] private int _bag_level;
        [SerializeField] private int _storage_space;
        [SerializeField] private HouseLevel _house_level;
        [SerializeField] private int _subs_engagement;
        [SerializeField] private int _skill_points;
        [SerializeField] private int _reaction_points;
        [SerializeField] private float _karma_level;
        [SerializeField] private int _karma_selfless_rank;
        [SerializeField] private int _karma_greedy_rank;
        [SerializeField] private float _karma_change_date;
        [SerializeField] private Weather _weather;
        [SerializeField] private string _drone_name;
        [SerializeField] private int _drone_slots;
        [SerializeField] private ItemState _drone_state;
        [SerializeField] private string _dron_ai_item_id;
        [SerializeField] private Town _current_town;
        [SerializeField] private float _Setup_worth;
        [SerializeField] private float _Network_worth;
        [SerializeField] private YoutuberID _home_companion;
        [SerializeField] private float _luck;
        [SerializeField] private bool _theft_Asleep;
        [SerializeField] private int _AmountOfExercises;
        [SerializeField] private SceneType _todayRandomNPCScene;
        [SerializeField] private TrendName _todayRandomNPCTrend;
        [SerializeField] private float _streaming_request;
        [SerializeField] private HackerEffect _hacker_effect;
        [SerializeField] private int _day_monocycle_breaks;
        [SerializeField] private bool _monocycle_broken;
        [SerializeField] private float _current_talent_points;
        [SerializeField] private int _used_talent_points;
        [SerializeField] private int _current_talent_stars;
        [SerializeField] private string _version;
        [SerializeField] private float _current_talent_points_factor;
        [SerializeField] private int _current_home_points;
        [SerializeField] private bool _cheated;
        public int id { get => _id; set => _id = value; }
        public string name { get => _name; set => _name = value; }
        public float money { get => _money; set => _money = value; }
        public int tubi_tickets { get => _tubi_tickets; set => _tubi_tickets = value; }
        public YoutuberID youtuber { get => _youtuber; set => _youtuber = value; }
        public float time { get => _time; set => _time = value; }
        public int bag_level { get => _bag_level; set => _bag_level = value; }
        public int storage_space { get => _storage_space; set => _storage_space = value; }
        public HouseLevel house_level { get => _house_level; set => _house_level = value; }
        public int subs_engagement { get => _subs_engagement; set => _subs_engagement = value; }
        public int skill_points { get => _skill_points; set => _skill_points = value; }
        public int reaction_points { get => _reaction_points; set => _reaction_points = value; }
        public float karma_level { get => _karma_level; set => _karma_level = value; }
        public int karma_selfless_rank { get => _karma_selfless_rank; set => _karma_selfless_rank = value; }
        public int karma_greedy_rank { get => _karma_greedy_rank; set => _karma_greedy_rank = value; }
        public float karma_change_date { get => _karma_change_date; set => _karma_change_date = value; }
        public Weather weather { get => _weather; set => _weather = value; }
        public string drone_name { get => _drone_name; set => _drone_name = value; }
        public int drone_slots { get => _drone_slots; set => _drone_slots = value; }
        public ItemState drone_state { get => _drone_state; set => _drone_state = value; }
        public string dron_ai_item_id { get => _dron_ai_item_id; set => _dron_ai_item_id = value; }
        public Town current_town { get => _current_town; set => _current_town = value; }
        public float Setup_worth { get => _Setup_worth; set => _Setup_worth = value; }
        public float Network_worth { get => _Network_worth; set => _Network_worth = value; }
        public YoutuberID home_companion { get => _home_companion; set => _home_companion = value; }
        public float luck { get => _luck; set => _luck = value; }
        public bool theft_Asleep { get => _theft_Asleep; set => _theft_Asleep = value; }
        public int AmountOfExercises { get => _AmountOfExercises; set => _AmountOfExercises = value; }
        public SceneType todayRandomNPCScene { get => _todayRandomNPCScene; set => _todayRandomNPCScene = value; }
        public TrendName todayRandomNPCTrend { get => _todayRandomNPCTrend; set => _todayRandomNPCTrend = value; }
        public float streaming_request { get => _streaming_request; set => _streaming_request = value; }
        public HackerEffect hacker_effect { get => _hacker_effect; set => _hacker_effect = value; }
        public int day_monocycle_breaks { get => _day_monocycle_breaks; set => _day_monocycle_breaks = value; }
        public bool monocycle_broken { get => _monocycle_broken; set => _monocycle_broken = value; }
        public float current_talent_points { get => _current_talent_points; set => _current_talent_points = value; }
        public int used_talent_points { get => _used_talent_points; set => _used_talent_points = value; }
        public int current_talent_stars { get => _current_talent_stars; set => _current_talent_stars = value; }
        public string version { get => _version; set => _version = value; }
        public float current_talent_points_factor { get => _current_talent_points_factor; set => _current_talent_points_factor = value; }
        public int current_home_points { get => _current_home_points; set => _current_home_points = value; }
        public bool cheated { get => _cheated; set => _cheated = value; }

        public SaveGame() { }
        public SaveGame(SaveGame o)
        {
            _id = o._id;
            _name = o._name;
            _money = o._money;
            _tubi_tickets = o._tubi_tickets;
            _youtuber = o._youtuber;
            _time = o._time;
            _bag_level = o._bag_level;
            _storage_space = o._storage_space;
            _house_level = o._house_level;
            _subs_engagement = o._subs_engagement;
            _skill_points = o._skill_points;
            _reaction_points = o._reaction_points;
            _karma_level = o._karma_level;
            _karma_selfless_rank = o._karma_selfless_rank;
            _karma_greedy_rank = o._karma_greedy_rank;
            _karma_change_date = o._karma_change_date;
            _weather = o._weather;
            _drone_name = o._drone_name;
            _drone_slots = o._drone_slots;
            _drone_state = o._drone_state;
            _dron_ai_item_id = o._dron_ai_item_id;
            _current_town = o._current_town;
            _Setup_worth = o._Setup_worth;
            _Network_worth = o._Network_worth;
            _home_companion = o._home_companion;
            _luck = o._luck;
            _theft_Asleep = o._theft_Asleep;
            _AmountOfExercises = o._AmountOfExercises;
            _todayRandomNPCScene = o._todayRandomNPCScene;
            _todayRandomNPCTrend = o._todayRandomNPCTrend;
            _streaming_request = o._streaming_request;
            _hacker_effect = o._hacker_effect;
            _day_monocycle_breaks = o._day_monocycle_breaks;
            _monocycle_broken = o._monocycle_broken;
            _current_talent_points = o._current_talent_points;
            _used_talent_points = o._used_talent_points;
            _current_talent_stars = o._current_talent_stars;
            _version = o._version;
            _current_talent_points_factor = o._current_talent_points_factor;
            _current_home_points = o._current_home_points;
            _cheated = o._cheated;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {
            string[] fields = tsv.Split('\t');
            if (fields.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data SaveGame " + fields.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int index = 0;
            if (traductor[index] >= 0) { _id = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _name = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _money = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _tubi_tickets = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _youtuber = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _time = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _bag_level = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _storage_space = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _house_level = parseenum<HouseLevel>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _subs_engagement = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _skill_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _reaction_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _karma_level = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _karma_selfless_rank = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _karma_greedy_rank = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _karma_change_date = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _weather = parseenum<Weather>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _drone_name = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _drone_slots = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _drone_state = parseenum<ItemState>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _dron_ai_item_id = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_town = parseenum<Town>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _Setup_worth = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _Network_worth = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _home_companion = parseenum<YoutuberID>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _luck = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _theft_Asleep = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _AmountOfExercises = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _todayRandomNPCScene = parseenum<SceneType>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _todayRandomNPCTrend = parseenum<TrendName>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _streaming_request = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _hacker_effect = parseenum<HackerEffect>(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _day_monocycle_breaks = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _monocycle_broken = parsebool(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_talent_points = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _used_talent_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_talent_stars = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _version = parsestring(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_talent_points_factor = parsefloat(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _current_home_points = parseint(fields[traductor[index]]); } index++;
            if (traductor[index] >= 0) { _cheated = parsebool(fields[traductor[index]]); } index++;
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
            translator[index] = campoList.IndexOf("name"); index++;
            translator[index] = campoList.IndexOf("money"); index++;
            translator[index] = campoList.IndexOf("tubi_tickets"); index++;
            translator[index] = campoList.IndexOf("youtuber"); index++;
            translator[index] = campoList.IndexOf("time"); index++;
            translator[index] = campoList.IndexOf("bag_level"); index++;
            translator[index] = campoList.IndexOf("storage_space"); index++;
            translator[index] = campoList.IndexOf("house_level"); index++;
            translator[index] = campoList.IndexOf("subs_engagement"); index++;
            translator[index] = campoList.IndexOf("skill_points"); index++;
            translator[index] = campoList.IndexOf("reaction_points"); index++;
            translator[index] = campoList.IndexOf("karma_level"); index++;
            translator[index] = campoList.IndexOf("karma_selfless_rank"); index++;
            translator[index] = campoList.IndexOf("karma_greedy_rank"); index++;
            translator[index] = campoList.IndexOf("karma_change_date"); index++;
            translator[index] = campoList.IndexOf("weather"); index++;
            translator[index] = campoList.IndexOf("drone_name"); index++;
            translator[index] = campoList.IndexOf("drone_slots"); index++;
            translator[index] = campoList.IndexOf("drone_state"); index++;
            translator[index] = campoList.IndexOf("dron_ai_item_id"); index++;
            translator[index] = campoList.IndexOf("current_town"); index++;
            translator[index] = campoList.IndexOf("Setup_worth"); index++;
            translator[index] = campoList.IndexOf("Network_worth"); index++;
            translator[index] = campoList.IndexOf("home_companion"); index++;
            translator[index] = campoList.IndexOf("luck"); index++;
            translator[index] = campoList.IndexOf("theft_Asleep"); index++;
            translator[index] = campoList.IndexOf("AmountOfExercises"); index++;
            translator[index] = campoList.IndexOf("todayRandomNPCScene"); index++;
            translator[index] = campoList.IndexOf("todayRandomNPCTrend"); index++;
            translator[index] = campoList.IndexOf("streaming_request"); index++;
            translator[index] = campoList.IndexOf("hacker_effect"); index++;
            translator[index] = campoList.IndexOf("day_monocycle_breaks"); index++;
            translator[index] = campoList.IndexOf("monocycle_broken"); index++;
            translator[index] = campoList.IndexOf("current_talent_points"); index++;
            translator[index] = campoList.IndexOf("used_talent_points"); index++;
            translator[index] = campoList.IndexOf("current_talent_stars"); index++;
            translator[index] = campoList.IndexOf("version"); index++;
            translator[index] = campoList.IndexOf("current_talent_points_factor"); index++;
            translator[index] = campoList.IndexOf("current_home_points"); index++;
            translator[index] = campoList.IndexOf("cheated"); index++;
            return campoList.Count;
        }

        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id).Append('\t');
            if (_name != null) sb.Append(_name.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_money).Append('\t');
            sb.Append(_tubi_tickets).Append('\t');
            sb.Append(_youtuber).Append('\t');
            sb.Append(_time).Append('\t');
            sb.Append(_bag_level).Append('\t');
            sb.Append(_storage_space).Append('\t');
            sb.Append(_house_level).Append('\t');
            sb.Append(_subs_engagement).Append('\t');
            sb.Append(_skill_points).Append('\t');
            sb.Append(_reaction_points).Append('\t');
            sb.Append(_karma_level).Append('\t');
            sb.Append(_karma_selfless_rank).Append('\t');
            sb.Append(_karma_greedy_rank).Append('\t');
            sb.Append(_karma_change_date).Append('\t');
            sb.Append(_weather).Append('\t');
            if (_drone_name != null) sb.Append(_drone_name.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_drone_slots).Append('\t');
            sb.Append(_drone_state).Append('\t');
            if (_dron_ai_item_id != null) sb.Append(_dron_ai_item_id.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_current_town).Append('\t');
            sb.Append(_Setup_worth).Append('\t');
            sb.Append(_Network_worth).Append('\t');
            sb.Append(_home_companion).Append('\t');
            sb.Append(_luck).Append('\t');
            sb.Append(_theft_Asleep).Append('\t');
            sb.Append(_AmountOfExercises).Append('\t');
            sb.Append(_todayRandomNPCScene).Append('\t');
            sb.Append(_todayRandomNPCTrend).Append('\t');
            sb.Append(_streaming_request).Append('\t');
            sb.Append(_hacker_effect).Append('\t');
            sb.Append(_day_monocycle_breaks).Append('\t');
            sb.Append(_monocycle_broken).Append('\t');
            sb.Append(_current_talent_points).Append('\t');
            sb.Append(_used_talent_points).Append('\t');
            sb.Append(_current_talent_stars).Append('\t');
            if (_version != null) sb.Append(_version.Replace("\n", "\\n")); sb.Append('\t');
            sb.Append(_current_talent_points_factor).Append('\t');
            sb.Append(_current_home_points).Append('\t');
            sb.Append(_cheated).Append('\t');
            return sb.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id").Append('\t');
            sb.Append("name").Append('\t');
            sb.Append("money").Append('\t');
            sb.Append("tubi_tickets").Append('\t');
            sb.Append("youtuber").Append('\t');
            sb.Append("time").Append('\t');
            sb.Append("bag_level").Append('\t');
            sb.Append("storage_space").Append('\t');
            sb.Append("house_level").Append('\t');
            sb.Append("subs_engagement").Append('\t');
            sb.Append("skill_points").Append('\t');
            sb.Append("reaction_points").Append('\t');
            sb.Append("karma_level").Append('\t');
            sb.Append("karma_selfless_rank").Append('\t');
            sb.Append("karma_greedy_rank").Append('\t');
            sb.Append("karma_change_date").Append('\t');
            sb.Append("weather").Append('\t');
            sb.Append("drone_name").Append('\t');
            sb.Append("drone_slots").Append('\t');
            sb.Append("drone_state").Append('\t');
            sb.Append("dron_ai_item_id").Append('\t');
            sb.Append("current_town").Append('\t');
            sb.Append("Setup_worth").Append('\t');
            sb.Append("Network_worth").Append('\t');
            sb.Append("home_companion").Append('\t');
            sb.Append("luck").Append('\t');
            sb.Append("theft_Asleep").Append('\t');
            sb.Append("AmountOfExercises").Append('\t');
            sb.Append("todayRandomNPCScene").Append('\t');
            sb.Append("todayRandomNPCTrend").Append('\t');
            sb.Append("streaming_request").Append('\t');
            sb.Append("hacker_effect").Append('\t');
            sb.Append("day_monocycle_breaks").Append('\t');
            sb.Append("monocycle_broken").Append('\t');
            sb.Append("current_talent_points").Append('\t');
            sb.Append("used_talent_points").Append('\t');
            sb.Append("current_talent_stars").Append('\t');
            sb.Append("version").Append('\t');
            sb.Append("current_talent_points_factor").Append('\t');
            sb.Append("current_home_points").Append('\t');
            sb.Append("cheated").Append('\t');
            return sb.ToString();
        }
//EXTRA
    }
}
