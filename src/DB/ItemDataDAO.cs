using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DB
{
    public class ItemDataDAO : DAOTable<ItemData>
    {
        private DAO db;

        public delegate void UpdateFunction(ItemData obj);
        Dictionary<string, ItemData> data;

        public ItemDataDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<string, ItemData>();
			dataList = null;
            Init();
        }
		
		protected override void Init()
		{
			tableName = "ItemData";
			isReadOnly = true;
		}
		

        public override int FillTranslator(string campos, int[] translator)
        {
            return new ItemData().FillTranslator(campos, translator);
        }

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            var raw = new ItemData();
            if (!raw.ParseData(lineData, translator, numberOfFields)) return;
            data[raw.id] = raw;
        }

        public override List<ItemData> GetListData()
        {
            return data.Values.ToList();
        }
        public override string GetColumnNamesFormat()
        {
            return new ItemData().GetColumnNames();
        }

        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }
        public override void FinishLoad()
        {
        }

        #region Generate Code By @Tools/Database/DataBase Generator


        void AutoIncrement(ItemData o)
        {
        }

        public virtual void Save(ItemData o, bool autoinc = true)
        {
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            if (autoinc)
            {
                AutoIncrement(o);
            }

            data[o.id] = o;
            dataList = null;
        }

        public virtual bool Delete(ItemData o)
        {
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }
        #endregion

        public ItemData GetByID(string _pk)
        {
            ItemData ret = null;
            data.TryGetValue(_pk, out ret);
            return ret;
        }


        /// <summary>
        /// Retorna el listado de todos los datos del DAO
        /// </summary>
        public List<ItemData> Fill()
        {
            if (dataList == null)
            {
                dataList = data.Values.ToList();
            }
            return dataList;
        }
        /// <summary>
        /// Retorna un listado con todos los IDs de los datos
        /// </summary>
        public List<string> GetIdsList(Predicate<ItemData> pred)
        {
            List<string> retorno = new List<string>();
            Fill();
            List<ItemData> fd = null;
            if (pred == null)
            {
                fd = dataList;
            }
            else
            {
                fd = dataList.FindAll(pred);
            }
            foreach (ItemData o in fd)
            {
                retorno.Add(o.id);
            }
            return retorno;
        }


        /// <summary>
        /// Retorna un elemento del DAO con cierto predicado asociado
        /// </summary>
        public ItemData GetData(Predicate<ItemData> pred, Comparison<ItemData> comp = null, bool isShuffle = false)
        {

            List<ItemData> lista = FillData(pred, comp, 1, isShuffle);
            if (lista.Count > 0)
            {
                return lista[0];
            }
            return null;
        }


        /// <summary>
        /// Retorna una lista de elementos del DAO con cierto predicado asociado
        /// </summary>
        public List<ItemData> FillData(Predicate<ItemData> pred, Comparison<ItemData> comp = null, int limit = -1, bool isShuffle = false)
        {
            var retorno = new List<ItemData>();
            if (pred != null)
            {
                Fill();
                if (limit == 1 && !isShuffle && comp == null)
                {
                    ItemData uno = dataList.Find(pred);
                    if (uno != null)
                    {
                        retorno.Add(uno);
                    }
                }
                else
                {
                    retorno.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                retorno.AddRange(Fill());
            }

            if (isShuffle)
            {
                retorno.Shuffle();
            }
            else if (comp != null)
            {
                retorno.Sort(comp);
            }

            if (limit > 0 && limit < retorno.Count)
            {
                retorno.RemoveRange(limit, retorno.Count - limit);
            }
            return retorno;
        }


        /// <summary>
        /// Actualiza  todos los valores de cierto data con 1 solo predicado asociado
        /// </summary>
        public void UpdateData(UpdateFunction _updateFunc, Predicate<ItemData> pred)
        {
            Fill();
            List<ItemData> fd = null;
            if (pred == null)
            {
                fd = dataList;
            }
            else
            {
                fd = dataList.FindAll(pred);
            }
            if (_updateFunc != null)
            {
                foreach (ItemData o in fd)
                {
                    _updateFunc(o);
                }
            }
        }


        /// <summary>
        /// Elimina todos los valores del DAO con cierto predicado asociado
        /// </summary>
        public void DeleteData(Predicate<ItemData> pred)
        {
            Fill();
            List<ItemData> fd = null;
            if (pred == null)
            {
                fd = dataList;
            }
            else
            {
                fd = dataList.FindAll(pred);
            }
            foreach (ItemData o in fd)
            {
                this.Delete(o);
            }
        }

        public ItemData GetByType(InventoryItemType _type)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.type == _type)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetBySub_Type(FurnitureItemType _sub_type)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.sub_type == _sub_type)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByPrice(int _price)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.price == _price)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetBySex(int _sex)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.sex == _sex)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByRequired_Level(YoutuberLevel _required_level)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.required_level == _required_level)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByTrend_0(TrendName _trend_0)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_0 == _trend_0)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByTrend_1(TrendName _trend_1)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_1 == _trend_1)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByTrend_2(TrendName _trend_2)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_2 == _trend_2)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByTier(ItemTier _tier)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.tier == _tier)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByBrand(BrandID _brand)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.brand == _brand)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByUnlock(UnlockType _unlock)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.unlock == _unlock)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByRelease_Day(int _release_day)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_day == _release_day)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByRelease_Season(ESeasonOfYear _release_season)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_season == _release_season)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByRelease_Year(int _release_year)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_year == _release_year)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByTimeframe_Style(TimeFrame.ETimeFrameStyle _timeframe_style)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.timeframe_style == _timeframe_style)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByStart_Day(int _start_day)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_day == _start_day)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByStart_Season(ESeasonOfYear _start_season)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_season == _start_season)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByStart_Year(int _start_year)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_year == _start_year)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByEnd_Day(int _end_day)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_day == _end_day)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByEnd_Season(ESeasonOfYear _end_season)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_season == _end_season)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByEnd_Year(int _end_year)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_year == _end_year)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByDays(string _days)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.days == _days)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByWeeks(string _weeks)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.weeks == _weeks)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetBySeasons(ESeasonOfYear _seasons)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.seasons == _seasons)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByYears(string _years)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.years == _years)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByReceiver(string _receiver)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.receiver == _receiver)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetBySorting_Order(int _sorting_order)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.sorting_order == _sorting_order)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByAsset_Key(string _asset_key)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.asset_key == _asset_key)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByValid_For_Randoms(bool _valid_for_randoms)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.valid_for_randoms == _valid_for_randoms)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByAvailable_At_Startup(bool _available_at_startup)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.available_at_startup == _available_at_startup)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByFilter_Tags(string _filter_tags)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.filter_tags == _filter_tags)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByTubi_Tickets_Price(int _tubi_tickets_price)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.tubi_tickets_price == _tubi_tickets_price)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByUsing_Specified_Hour(bool _using_specified_hour)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_hour == _using_specified_hour)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByUsing_Specified_Day(bool _using_specified_day)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_day == _using_specified_day)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByUsing_Specified_Week(bool _using_specified_week)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_week == _using_specified_week)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByUsing_Specified_Season(bool _using_specified_season)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_season == _using_specified_season)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByUsing_Specified_Year(bool _using_specified_year)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_year == _using_specified_year)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByBadge_Type(BadgeType _badge_type)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.badge_type == _badge_type)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByHome_Points(int _home_points)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.home_points == _home_points)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByCollection(ItemCollection _collection)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.collection == _collection)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByWidth(int _width)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.width == _width)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByHeight(int _height)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.height == _height)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByIs_Wall_Item(bool _is_wall_item)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.is_wall_item == _is_wall_item)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetByIs_Decoration(bool _is_decoration)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.is_decoration == _is_decoration)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }
        public ItemData GetById_Item_Required(string _id_item_required)
        {
            foreach (var _kvp in data)
            {
                if (_kvp.Value.id_item_required == _id_item_required)
                {
                    return _kvp.Value;
                }
            }
            return null;
        }

        public ItemData GetLastByType(InventoryItemType _type)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.type == _type)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastBySub_Type(FurnitureItemType _sub_type)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.sub_type == _sub_type)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByPrice(int _price)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.price == _price)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastBySex(int _sex)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.sex == _sex)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByRequired_Level(YoutuberLevel _required_level)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.required_level == _required_level)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByTrend_0(TrendName _trend_0)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_0 == _trend_0)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByTrend_1(TrendName _trend_1)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_1 == _trend_1)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByTrend_2(TrendName _trend_2)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_2 == _trend_2)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByTier(ItemTier _tier)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.tier == _tier)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByBrand(BrandID _brand)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.brand == _brand)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByUnlock(UnlockType _unlock)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.unlock == _unlock)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByRelease_Day(int _release_day)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_day == _release_day)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByRelease_Season(ESeasonOfYear _release_season)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_season == _release_season)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByRelease_Year(int _release_year)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_year == _release_year)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByTimeframe_Style(TimeFrame.ETimeFrameStyle _timeframe_style)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.timeframe_style == _timeframe_style)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByStart_Day(int _start_day)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_day == _start_day)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByStart_Season(ESeasonOfYear _start_season)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_season == _start_season)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByStart_Year(int _start_year)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_year == _start_year)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByEnd_Day(int _end_day)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_day == _end_day)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByEnd_Season(ESeasonOfYear _end_season)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_season == _end_season)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByEnd_Year(int _end_year)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_year == _end_year)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByDays(string _days)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.days == _days)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByWeeks(string _weeks)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.weeks == _weeks)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastBySeasons(ESeasonOfYear _seasons)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.seasons == _seasons)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByYears(string _years)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.years == _years)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByReceiver(string _receiver)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.receiver == _receiver)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastBySorting_Order(int _sorting_order)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.sorting_order == _sorting_order)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByAsset_Key(string _asset_key)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.asset_key == _asset_key)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByValid_For_Randoms(bool _valid_for_randoms)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.valid_for_randoms == _valid_for_randoms)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByAvailable_At_Startup(bool _available_at_startup)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.available_at_startup == _available_at_startup)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByFilter_Tags(string _filter_tags)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.filter_tags == _filter_tags)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByTubi_Tickets_Price(int _tubi_tickets_price)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.tubi_tickets_price == _tubi_tickets_price)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByUsing_Specified_Hour(bool _using_specified_hour)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_hour == _using_specified_hour)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByUsing_Specified_Day(bool _using_specified_day)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_day == _using_specified_day)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByUsing_Specified_Week(bool _using_specified_week)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_week == _using_specified_week)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByUsing_Specified_Season(bool _using_specified_season)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_season == _using_specified_season)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByUsing_Specified_Year(bool _using_specified_year)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_year == _using_specified_year)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByBadge_Type(BadgeType _badge_type)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.badge_type == _badge_type)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByHome_Points(int _home_points)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.home_points == _home_points)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByCollection(ItemCollection _collection)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.collection == _collection)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByWidth(int _width)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.width == _width)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByHeight(int _height)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.height == _height)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByIs_Wall_Item(bool _is_wall_item)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.is_wall_item == _is_wall_item)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastByIs_Decoration(bool _is_decoration)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.is_decoration == _is_decoration)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }
        public ItemData GetLastById_Item_Required(string _id_item_required)
        {
            ItemData last = null;
            foreach (var _kvp in data)
            {
                if (_kvp.Value.id_item_required == _id_item_required)
                {
                    last = _kvp.Value;
                }
            }
            return last;
        }

        public List<ItemData> FillByType(InventoryItemType _type)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.type == _type)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillBySub_Type(FurnitureItemType _sub_type)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.sub_type == _sub_type)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByPrice(int _price)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.price == _price)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillBySex(int _sex)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.sex == _sex)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByRequired_Level(YoutuberLevel _required_level)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.required_level == _required_level)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByTrend_0(TrendName _trend_0)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_0 == _trend_0)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByTrend_1(TrendName _trend_1)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_1 == _trend_1)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByTrend_2(TrendName _trend_2)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.trend_2 == _trend_2)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByTier(ItemTier _tier)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.tier == _tier)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByBrand(BrandID _brand)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.brand == _brand)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByUnlock(UnlockType _unlock)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.unlock == _unlock)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByRelease_Day(int _release_day)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_day == _release_day)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByRelease_Season(ESeasonOfYear _release_season)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_season == _release_season)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByRelease_Year(int _release_year)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.release_year == _release_year)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByTimeframe_Style(TimeFrame.ETimeFrameStyle _timeframe_style)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.timeframe_style == _timeframe_style)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByStart_Day(int _start_day)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_day == _start_day)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByStart_Season(ESeasonOfYear _start_season)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_season == _start_season)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByStart_Year(int _start_year)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.start_year == _start_year)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByEnd_Day(int _end_day)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_day == _end_day)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByEnd_Season(ESeasonOfYear _end_season)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_season == _end_season)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByEnd_Year(int _end_year)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.end_year == _end_year)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByDays(string _days)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.days == _days)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByWeeks(string _weeks)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.weeks == _weeks)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillBySeasons(ESeasonOfYear _seasons)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.seasons == _seasons)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByYears(string _years)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.years == _years)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByReceiver(string _receiver)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.receiver == _receiver)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillBySorting_Order(int _sorting_order)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.sorting_order == _sorting_order)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByAsset_Key(string _asset_key)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.asset_key == _asset_key)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByValid_For_Randoms(bool _valid_for_randoms)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.valid_for_randoms == _valid_for_randoms)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByAvailable_At_Startup(bool _available_at_startup)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.available_at_startup == _available_at_startup)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByFilter_Tags(string _filter_tags)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.filter_tags == _filter_tags)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByTubi_Tickets_Price(int _tubi_tickets_price)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.tubi_tickets_price == _tubi_tickets_price)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByUsing_Specified_Hour(bool _using_specified_hour)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_hour == _using_specified_hour)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByUsing_Specified_Day(bool _using_specified_day)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_day == _using_specified_day)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByUsing_Specified_Week(bool _using_specified_week)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_week == _using_specified_week)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByUsing_Specified_Season(bool _using_specified_season)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_season == _using_specified_season)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByUsing_Specified_Year(bool _using_specified_year)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.using_specified_year == _using_specified_year)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByBadge_Type(BadgeType _badge_type)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.badge_type == _badge_type)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByHome_Points(int _home_points)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.home_points == _home_points)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByCollection(ItemCollection _collection)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.collection == _collection)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByWidth(int _width)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.width == _width)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByHeight(int _height)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.height == _height)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByIs_Wall_Item(bool _is_wall_item)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.is_wall_item == _is_wall_item)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillByIs_Decoration(bool _is_decoration)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.is_decoration == _is_decoration)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }
        public List<ItemData> FillById_Item_Required(string _id_item_required)
        {
            List<ItemData> retorno = new List<ItemData>();

            foreach (var _kvp in data)
            {
                if (_kvp.Value.id_item_required == _id_item_required)
                {
                    retorno.Add(_kvp.Value);
                }
            }
            return retorno;
        }

        /*LOCALE*/
        public string NameLocale(ItemData data)
        {
            return data.NameLocale;
        }
        public string DetailsLocale(ItemData data)
        {
            return data.DetailsLocale;
        }

        public ItemData GetByTrend(TrendName trend)
        {
            TrendData trendData = db.TrendData.GetByTrend(trend);
            if (trendData == null)
                return null;
            if (trendData.type != TrendType.Item)
                return null;

            ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByTrend_0(trend);
            if(itemData == null)
            {
                itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByTrend_1(trend);
            }
            if (itemData == null)
            {
                itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByTrend_2(trend);
            }
            return itemData;
        }


        public IEnumerator CheckReleaseDates()
        {
            if (ManagerSingleton<TimeManager>.get == null)
                yield break;
            if (ManagerSingleton<DataManager>.get == null)
                yield break;

            GameDateTime gdt = ManagerSingleton<TimeManager>.get.Time;
            var items = ManagerSingleton<DataManager>.get.db.ItemData.FillData(x =>
            {
                if (x.unlock != UnlockType.Calendar)
                    return false;
                if (x.tier < ItemTier.Poor)
                    return false;
                return true;
            });

            if (Application.isEditor)
            {
                Debug.Log(gdt.GetfullDateSeasonString() + " " + gdt.Value);
            }

            WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
            yield return endFrame;
            float initTime = Time.realtimeSinceStartup;
            foreach (var item in items)
            {
                if ((int)gdt.Value + ManagerSingleton<TimeManager>.get.DaysPerWeek == (int)(item.ReleaseDate).Value)
                {
                    ManagerSingleton<DataManager>.get.db.USocialPostDB.PostPromotion(item, item.brand);
                }
                else if ((int)gdt.Value == (int)(item.ReleaseDate).Value)
                {
                    ManagerSingleton<DataManager>.get.db.USocialPostDB.PostPromotion(item, item.brand);
                }

                if (Time.realtimeSinceStartup - initTime > 0.04347826f)
                {
                    yield return endFrame;
                    initTime = Time.realtimeSinceStartup;
                }
            }
        }


        public bool CanGiveIt(string itemId, YoutuberID youtuber)
        {
            ItemData item = GetByID(itemId);
            return item != null && item.CanGiveIt(youtuber);
        }

        public bool CanDeleteIt(string itemId)
        {
            ItemData item = GetByID(itemId);
            return item != null && item.CanDeleteIt();
        }
    }
}
