/*
 * Holds per-day weather rows keyed by integer id in memory and converts them to and from
 * tab-separated lines. WeatherSeason is one row: FillTranslator maps header names to field slots,
 * ParseData reads a line through that map, and FormatData writes it back. WeatherSeasonDAO keeps
 * rows in a dictionary, advances the shared id counter au through each row's AutoIncrement on
 * Save, and caches a list view in dataList that Save, Delete and Clean reset. CheckGenWeather
 * fills the table with one row per day and copies a season's weather into the rows by position,
 * and GetDayWeather reads it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
namespace DB
{
    [Serializable]
    public class WeatherSeason : DAOData 
    {
        [SerializeField]
	    private int _id;
        [SerializeField]
	    private Weather _weather;
        /// <summary>
        /// Accepts a value only while the id is 0, and a second assignment throws. ParseData,
        /// AutoIncrement and the copy constructor write _id directly.
        /// </summary>
        public int id
        {
            get => _id;
            set
            {
                if (_id == 0)
                    _id = value;
                else
                    throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
            }
        }
        public Weather weather { get => _weather; set => _weather = value; }
        public WeatherSeason() { }
        public WeatherSeason(WeatherSeason o)
        {
            _id = o.id;
            _weather = o.weather;
        }
        /// <summary>
        /// traductor gives each field slot (0 id, 1 weather) its column index, or a negative value
        /// to keep that field's default. A line with fewer columns than numberOfFields is logged
        /// and rejected with false.
        /// </summary>
        public override bool ParseData(string tsv,int [] traductor,int numberOfFields)
        {
            string [] campos = tsv.Split('\t');
            if (campos.Length < numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data WeatherSeason " + campos.Length.ToString() + " " + numberOfFields.ToString() + "</color>");
                return false;
            }
            int posInData = 0;
            
            if (traductor[posInData] >=0 )
                _id = parseint(campos[traductor[posInData]]);
            ++posInData;
            
            if (traductor[posInData] >=0 )
                _weather = parseenum<Weather>(campos[traductor[posInData]]);
            ++posInData;
            return true;
        }
        /// <summary>
        /// Returns the updated counter. Id 0 takes au+1, so au 5 gives id 6 and returns 6. An
        /// existing id at or above au moves the counter past it: id 9 with au 5 returns 10, while
        /// id 3 leaves 5.
        /// </summary>
        public int AutoIncrement(int au)
        {
            if (_id == 0)
            {
                au++;
                _id = au;
            }
            else if (_id >= au)
                au = _id + 1;
            return au;
        }
        /// <summary>
        /// Sets every slot to -1, then stores where "id" and "weather" sit in the header and
        /// returns its column count. A header of weather, note, id gives [2, 0] and 3. Trim drops
        /// the trailing tab that GetColumnNames writes.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator){
            int posInData = 0;
            List<string> camposInData = new List<string>(campos.Trim().Split('\t'));
            for (int i = 0; i < translator.Length; ++i)
                translator[i] = -1;
            
            translator[posInData] = camposInData.IndexOf("id");
            posInData++;
            translator[posInData] = camposInData.IndexOf("weather");
            posInData++;
            return camposInData.Count;
        }
        /// <summary>
        /// Fields go in slot order, each followed by a tab, matching GetColumnNames.
        /// </summary>
        public override string FormatData()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(_id);
            sb.Append('\t');
            sb.Append(_weather);
            sb.Append('\t');
            return sb.ToString();
        }
        public override string GetColumnNames()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("id");
            sb.Append('\t');
            sb.Append("weather");
            sb.Append('\t');
            return sb.ToString();
        }
    }
    
    /// <summary>
    /// Rows live in data keyed by id, and au and dataList come from the base class.
    /// </summary>
    public class WeatherSeasonDAO : DAOTable<WeatherSeason>
    {
        private DAO db;
        Dictionary<int, WeatherSeason> data;
        public WeatherSeasonDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<int, WeatherSeason>();
            dataList = null;
            Init();
        }
        protected override void Init()
        {
            tableName = "WeatherSeason";
            isReadOnly = false;
        }
        public override int FillTranslator(string campos, int[] translator)
        {
            return new WeatherSeason().FillTranslator(campos, translator);
        }
        /// <summary>
        /// A later line with an existing id replaces the earlier row, and lines without an id
        /// column share key 0. au rises to the largest id read, so new rows follow it.
        /// </summary>
        public override void AddParseData(string lineData, int [] translator, int numberOfFields)
        {
            WeatherSeason o = new WeatherSeason();
            if (!o.ParseData(lineData, translator, numberOfFields))
                return;
            data[o.id] = o;
            if (o.id > au)
                au = o.id;
        }
        /// <summary>
        /// Builds a new list on each call, unlike Fill's shared cache.
        /// </summary>
        public override List<WeatherSeason> GetListData(){
            return data.Values.ToList();
        }
        public override string GetColumnNamesFormat() 
        {
            WeatherSeason o = new WeatherSeason();
            return o.GetColumnNames();
        }
        public override void Clean() 
        {
            data.Clear();
            dataList = null;
        }
        
        /// <summary>
        /// If the Table need Parent associations, do it when the table is load
        /// </summary>
        public override void FinishLoad() {
        }
        
        private void AutoIncrement(WeatherSeason o)
        {
            au = o.AutoIncrement(au);
        }
        
        
        /// <summary>
        /// Throws on a read-only table. With autoinc, a row with id 0 gets the next id first, and
        /// an existing id replaces its row. Resetting dataList makes the next Fill see the change.
        /// </summary>
        public virtual void Save(WeatherSeason o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);
            data[o.id] = o;
            dataList = null;
        }
        
        /// <summary>
        /// Matches by id only, and returns false when no row has that id.
        /// </summary>
        public virtual bool Delete(WeatherSeason o)
        {
            if (isReadOnly)
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }
        
        public WeatherSeason GetByID(int _pk)
        {
            WeatherSeason weatherSeason = null;
            data.TryGetValue(_pk, out weatherSeason);
            return weatherSeason;
        }
        
        /// <summary>
        /// Rebuilt only when dataList is null. Callers share this list, so changing it does not
        /// change the dictionary.
        /// </summary>
        public List<WeatherSeason> Fill()
        {
            if (dataList == null)
                dataList = data.Values.ToList();
            return dataList;
        }
        
        /// <summary>
        /// Return the id list of data filtered by predicate
        /// </summary>
        public List<int> GetIdsList(Predicate<WeatherSeason> pred)
        {
            List <int> result = new List<int>();
            Fill();
            List <WeatherSeason> sdata = null;
            if (pred == null)
                sdata = dataList;
            else
                sdata = dataList.FindAll(pred);
            foreach (WeatherSeason o in sdata)
                result.Add(o.id);
            return result;
        }
        
        /// <summary>
        /// Get one data in the pred
        /// </summary>
        public WeatherSeason GetData(Predicate<WeatherSeason> pred, Comparison<WeatherSeason> comp = null, bool isShuffle = false)
        {
            // Requests one row from FillData: the first match, the first match after sorting by
            // comp, or a random match when shuffled.
            List <WeatherSeason> sdata = FillData(pred, comp, 1, isShuffle);
            if (sdata.Count > 0)
                return sdata[0];
            return null;
        }

        /// <summary>
        /// Fill a list of the data in the pred
        /// </summary>
        public List<WeatherSeason> FillData(Predicate<WeatherSeason> pred, Comparison<WeatherSeason> comp = null, int limit = -1, bool isShuffle = false)
        {
            // A null pred takes all rows. Shuffle overrides comp, and a limit of 0 or below means
            // no limit, while 10 matches with limit 3 keep the first 3. A limit of 1 without
            // reordering uses Find, which stops at the first match. The result is a new list.
            List <WeatherSeason> sdata = new List<WeatherSeason>();
            if (pred != null)
            {
                Fill();
                if (limit == 1 && !isShuffle && comp == null)
                {
                    WeatherSeason obj = dataList.Find(pred);
                    if (obj != null)
                        sdata.Add(obj);
                }
                else
                    sdata.AddRange(dataList.FindAll(pred));
            }
            else
                sdata.AddRange(Fill());
            if (isShuffle)
                sdata.Shuffle();
            else if (comp != null)
                sdata.Sort(comp);
            if (limit > 0 && limit < sdata.Count)
                sdata.RemoveRange(limit, sdata.Count - limit);
            return sdata;
        }
        
        public delegate void UpdateFunction(WeatherSeason obj);
        
        /// <summary>
        /// Return the data filtered by predicate and apply _updateFunc
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<WeatherSeason> pred)
        {
            // Rows are changed in place through shared references, so no Save follows. A null pred
            // updates every row.
            Fill();
            List <WeatherSeason> sdata = null;
            if (pred == null)
                sdata = dataList;
            else
                sdata = dataList.FindAll(pred);
            if (_updateFunc != null)
                foreach (WeatherSeason o in sdata)
                    _updateFunc(o);
        }
        public void DeleteData(Predicate<WeatherSeason> pred)
        {
            // sdata holds its own list reference, so Delete resetting dataList does not affect the
            // loop. A null pred deletes all rows.
            Fill();
            List <WeatherSeason> sdata = null;
            if (pred == null)
                sdata = dataList;
            else
                sdata = dataList.FindAll(pred);
            foreach (WeatherSeason o in sdata)
                Delete(o);
        }
        /// <summary>
        /// Returns the first match in dictionary enumeration order, or null. GetLastByWeather keeps
        /// the last match and FillByWeather collects all of them.
        /// </summary>
        public WeatherSeason GetByWeather(Weather _weather)
        {
            foreach (KeyValuePair<int, WeatherSeason> mKeyValue in data)
            {
                WeatherSeason v = mKeyValue.Value;
                if (v.weather == _weather)
                    return v;
            }
            return null;
        }
        public WeatherSeason GetLastByWeather(Weather _weather)
        {
            WeatherSeason last = null;
            foreach (KeyValuePair<int, WeatherSeason> mKeyValue in data)
            {
                WeatherSeason v = mKeyValue.Value;
                if (v.weather == _weather)
                    last = v;
            }
            return last;
        }
        public List<WeatherSeason> FillByWeather(Weather _weather)
        {
            List<WeatherSeason> result = new List<WeatherSeason>();
            foreach (KeyValuePair<int, WeatherSeason> mKeyValue in data)
            {
                WeatherSeason v = mKeyValue.Value;
                if (v.weather == _weather)
                    result.Add(v);
            }
            return result;
        }
        /// <summary>
        /// Indexes GetListData by DayOfSeason, so the result depends on dictionary enumeration
        /// order, not on ids. A day beyond the row count, or a null row, yields
        /// Weather.SunnyInPhiladelphia: with 28 rows, day 30 gets that default.
        /// </summary>
        public Weather GetDayWeather(GameDateTime currentTime)
        {
            Weather result = Weather.SunnyInPhiladelphia;
            int position = currentTime.DayOfSeason;
            
            List <WeatherSeason> ldata= GetListData();
            if (position < ldata.Count)
            {
                WeatherSeason ws = ldata[position];
                if (ws != null)
                    result = ws.weather;
            }
            return result;
        }
        /// <summary>
        /// Acts only when weatherYear tests true, and only on the first day of a season or while
        /// the table is empty. InitData runs first so that rows exist. Entry i goes to row i, extra
        /// entries are dropped, and rows past the end of the array keep their old weather.
        /// </summary>
        public void CheckGenWeather(WeatherYear weatherYear, GameDateTime currentTime)
        {
            if (weatherYear)
            {
                if (currentTime.DayOfSeason == 0 || HasToInitData())
                {
                    Weather [] swheather = weatherYear.GetSeasonWeather(currentTime.Season);
                    InitData();
                    List <WeatherSeason> ldata = GetListData();
                    for (int i=0; i< swheather.Length; ++i)
                    {
                        if (i < ldata.Count)
                        {
                            WeatherSeason ws = ldata[i];
                            if (ws != null)
                                ws.weather = swheather[i];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates WeatherYear.NUM_DAYS rows, with ids from au+1 upward, only if the table is
        /// empty.
        /// </summary>
        private void InitData(){
            if (HasToInitData())
            {
                for (int i = 0; i < WeatherYear.NUM_DAYS; ++i)
                    Save(new WeatherSeason());
            }
        }
        public bool HasToInitData()
        {
            return data.Count == 0;
        }
    }
}
