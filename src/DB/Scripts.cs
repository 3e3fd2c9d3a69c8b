/*
 * Holds in-memory game data tables that are loaded from tab-separated text and then queried by id,
 * by field value or by predicate. Each DAO keeps its rows in a dictionary keyed by id.
 * FillTranslator maps a header's column names to positions, and AddParseData then turns each line
 * into a row object and stores it. A lazily built list, dataList, is shared by Fill, GetIdsList,
 * FillData, UpdateData and DeleteData, and Save, Delete and Clean set it back to null whenever
 * they change the dictionary. The row classes convert between one line and their fields through
 * ParseData, FormatData and GetColumnNames, which keep the same column order; the ItemSets table
 * is marked read-only while ItemSetsUnlocked accepts writes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB {
    /// <summary>
    /// Table of ItemSets rows keyed by their id string. Every query below reads the data
    /// dictionary, either directly or through the cached dataList.
    /// </summary>
    public class ItemSetsDAO : DAOTable<ItemSets> {
        DAO db;
        /// <summary>
        /// Primary store with one row per id: a later line with the same id overwrites the earlier
        /// one in AddParseData. Its enumeration order decides which row the GetBy and GetLastBy
        /// scans return.
        /// </summary>
        private Dictionary<string, ItemSets> data;
        /// <summary>
        /// Named shortcuts to specific rows. They stay null until FinishLoad sets them, and
        /// afterwards stay null for any id the loaded data lacks.
        /// </summary>
        public ItemSets TT_Set_BeardPack_01;
        public ItemSets TT_Set_BoardGamesBundle_01;
        public ItemSets TT_Set_CasualPackage_01;
        public ItemSets TT_Set_ComicsPack_01;
        public ItemSets TT_Set_ComputerBundle_01;
        public ItemSets TT_Set_ComputerBundle_02;
        public ItemSets TT_Set_ComputerBundle_03;
        public ItemSets TT_Set_ComputerBundle_04;
        public ItemSets TT_Set_ComputerBundle_05;
        public ItemSets TT_Set_ComputerBundle_06;
        public ItemSets TT_Set_CyberTattooPack_01;
        public ItemSets TT_Set_DecorationPack_01;
        public ItemSets TT_Set_DecorationPack_02;
        public ItemSets TT_Set_DigitalPackage_01;
        public ItemSets TT_Set_DrillingPackage_01;
        public ItemSets TT_Set_DronePack_01;
        public ItemSets TT_Set_DronePack_02;
        public ItemSets TT_Set_DronePack_03;
        public ItemSets TT_Set_ElegantPackage_01;
        public ItemSets TT_Set_FuturisticSet_01;
        public ItemSets TT_Set_GamePack_01;
        public ItemSets TT_Set_GamePack_02;
        public ItemSets TT_Set_GamePack_03;
        public ItemSets TT_Set_GamePack_04;
        public ItemSets TT_Set_GianniExecutivePack_01;
        public ItemSets TT_Set_GianniExecutivePack_02;
        public ItemSets TT_Set_GianniVipPack_01;
        public ItemSets TT_Set_GianniVipPack_02;
        public ItemSets TT_Set_GothicSet_01;
        public ItemSets TT_Set_GothicSet_02;
        public ItemSets TT_Set_GuitarPack_01;
        public ItemSets TT_Set_HairstylesPack_01;
        public ItemSets TT_Set_HairstylesPack_02;
        public ItemSets TT_Set_HelmetPack_01;
        public ItemSets TT_Set_HighGianniPack_01;
        public ItemSets TT_Set_HighGianniPack_02;
        public ItemSets TT_Set_KanjiTattooPack_01;
        public ItemSets TT_Set_KiwiPack_01;
        public ItemSets TT_Set_KiwiPack_02;
        public ItemSets TT_Set_MaoriTattooPack_01;
        public ItemSets TT_Set_MarinePack_01;
        public ItemSets TT_Set_MusicPack_01;
        public ItemSets TT_Set_NinjaPack_01;
        public ItemSets TT_Set_PackFigures_01;
        public ItemSets TT_Set_PackJackets_01;
        public ItemSets TT_Set_PackLamps_01;
        public ItemSets TT_Set_PalacePack_01;
        public ItemSets TT_Set_PanelPack_01;
        public ItemSets TT_Set_PianoSet_01;
        public ItemSets TT_Set_PlayerPack_01;
        public ItemSets TT_Set_PlaySpecialPack_01;
        public ItemSets TT_Set_RefreshingPack_01;
        public ItemSets TT_Set_Relax_01;
        public ItemSets TT_Set_RugPack_01;
        public ItemSets TT_Set_RugPack_02;
        public ItemSets TT_Set_Sequoia_01;
        public ItemSets TT_Set_Sphere_01;
        public ItemSets TT_Set_StormPack_01;
        public ItemSets TT_Set_TropicalSet_01;
        public ItemSets TT_Set_TropicalSet_02;
        public ItemSets TT_Set_UnicornPack_01;
        public ItemSets TT_Set_UtilityPackage_01;
        public ItemSets TT_Set_WindowsPack_01;
        /// <summary>
        /// Starts with an empty dictionary and no cached list; Init then names the table and marks
        /// it read-only.
        /// </summary>
        public ItemSetsDAO( DAO _db) {
            db = _db;
            data = new Dictionary<string, ItemSets>();
            dataList = null;
            Init();
        }
        /// <summary>
        /// Setting isReadOnly here makes Save and Delete throw for this table.
        /// </summary>
        protected override void Init() {
            tableName = "ItemSets";
            isReadOnly = true;
        }

        /// <summary>
        /// Hands header mapping to a throwaway ItemSets row, because the column layout lives in the
        /// row class; it returns whatever count that row's FillTranslator reports.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator) {
            ItemSets tmp = new ItemSets();
            return tmp.FillTranslator(campos, translator);
        }
        /// <summary>
        /// Parses one line into a fresh row. A line the row rejects is dropped without error, and
        /// an accepted row replaces any row already stored under the same id. dataList is not reset
        /// here, so a list cached by Fill before loading will not show rows added afterwards unless
        /// Clean ran first.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
            ItemSets tmp = new ItemSets();
            if(!tmp.ParseData(lineData, translator, numberOfFields)) return;
            data[tmp.id] = tmp;
        }
        /// <summary>
        /// Builds a new list on every call, unlike Fill, which reuses its cached list.
        /// </summary>
        public override List<ItemSets> GetListData() {
            return data.Values.ToList();
        }
        /// <summary>
        /// Takes the header text from a throwaway row, since the column names are defined by the
        /// row class.
        /// </summary>
        public override string GetColumnNamesFormat()
        {
            ItemSets tmp = new ItemSets();
            return tmp.GetColumnNames();
        }
        /// <summary>
        /// Empties the dictionary and drops the cached list, so the next Fill starts from nothing;
        /// the named fields set by FinishLoad keep their old rows until FinishLoad runs again.
        /// </summary>
        public override void Clean() {
            this.data.Clear();
            dataList = null;
        }
        /// <summary>
        /// Resolves each named field through GetByID, so it must run after the rows are parsed. An
        /// id absent from the data leaves its field null instead of throwing.
        /// </summary>
        public override void FinishLoad() {
    		                    TT_Set_BeardPack_01 = GetByID("TT_Set_BeardPack_01");
                    TT_Set_BoardGamesBundle_01 = GetByID("TT_Set_BoardGamesBundle_01");
                    TT_Set_CasualPackage_01 = GetByID("TT_Set_CasualPackage_01");
                    TT_Set_ComicsPack_01 = GetByID("TT_Set_ComicsPack_01");
                    TT_Set_ComputerBundle_01 = GetByID("TT_Set_ComputerBundle_01");
                    TT_Set_ComputerBundle_02 = GetByID("TT_Set_ComputerBundle_02");
                    TT_Set_ComputerBundle_03 = GetByID("TT_Set_ComputerBundle_03");
                    TT_Set_ComputerBundle_04 = GetByID("TT_Set_ComputerBundle_04");
                    TT_Set_ComputerBundle_05 = GetByID("TT_Set_ComputerBundle_05");
                    TT_Set_ComputerBundle_06 = GetByID("TT_Set_ComputerBundle_06");
                    TT_Set_CyberTattooPack_01 = GetByID("TT_Set_CyberTattooPack_01");
                    TT_Set_DecorationPack_01 = GetByID("TT_Set_DecorationPack_01");
                    TT_Set_DecorationPack_02 = GetByID("TT_Set_DecorationPack_02");
                    TT_Set_DigitalPackage_01 = GetByID("TT_Set_DigitalPackage_01");
                    TT_Set_DrillingPackage_01 = GetByID("TT_Set_DrillingPackage_01");
                    TT_Set_DronePack_01 = GetByID("TT_Set_DronePack_01");
                    TT_Set_DronePack_02 = GetByID("TT_Set_DronePack_02");
                    TT_Set_DronePack_03 = GetByID("TT_Set_DronePack_03");
                    TT_Set_ElegantPackage_01 = GetByID("TT_Set_ElegantPackage_01");
                    TT_Set_FuturisticSet_01 = GetByID("TT_Set_FuturisticSet_01");
                    TT_Set_GamePack_01 = GetByID("TT_Set_GamePack_01");
                    TT_Set_GamePack_02 = GetByID("TT_Set_GamePack_02");
                    TT_Set_GamePack_03 = GetByID("TT_Set_GamePack_03");
                    TT_Set_GamePack_04 = GetByID("TT_Set_GamePack_04");
                    TT_Set_GianniExecutivePack_01 = GetByID("TT_Set_GianniExecutivePack_01");
                    TT_Set_GianniExecutivePack_02 = GetByID("TT_Set_GianniExecutivePack_02");
                    TT_Set_GianniVipPack_01 = GetByID("TT_Set_GianniVipPack_01");
                    TT_Set_GianniVipPack_02 = GetByID("TT_Set_GianniVipPack_02");
                    TT_Set_GothicSet_01 = GetByID("TT_Set_GothicSet_01");
                    TT_Set_GothicSet_02 = GetByID("TT_Set_GothicSet_02");
                    TT_Set_GuitarPack_01 = GetByID("TT_Set_GuitarPack_01");
                    TT_Set_HairstylesPack_01 = GetByID("TT_Set_HairstylesPack_01");
                    TT_Set_HairstylesPack_02 = GetByID("TT_Set_HairstylesPack_02");
                    TT_Set_HelmetPack_01 = GetByID("TT_Set_HelmetPack_01");
                    TT_Set_HighGianniPack_01 = GetByID("TT_Set_HighGianniPack_01");
                    TT_Set_HighGianniPack_02 = GetByID("TT_Set_HighGianniPack_02");
                    TT_Set_KanjiTattooPack_01 = GetByID("TT_Set_KanjiTattooPack_01");
                    TT_Set_KiwiPack_01 = GetByID("TT_Set_KiwiPack_01");
                    TT_Set_KiwiPack_02 = GetByID("TT_Set_KiwiPack_02");
                    TT_Set_MaoriTattooPack_01 = GetByID("TT_Set_MaoriTattooPack_01");
                    TT_Set_MarinePack_01 = GetByID("TT_Set_MarinePack_01");
                    TT_Set_MusicPack_01 = GetByID("TT_Set_MusicPack_01");
                    TT_Set_NinjaPack_01 = GetByID("TT_Set_NinjaPack_01");
                    TT_Set_PackFigures_01 = GetByID("TT_Set_PackFigures_01");
                    TT_Set_PackJackets_01 = GetByID("TT_Set_PackJackets_01");
                    TT_Set_PackLamps_01 = GetByID("TT_Set_PackLamps_01");
                    TT_Set_PalacePack_01 = GetByID("TT_Set_PalacePack_01");
                    TT_Set_PanelPack_01 = GetByID("TT_Set_PanelPack_01");
                    TT_Set_PianoSet_01 = GetByID("TT_Set_PianoSet_01");
                    TT_Set_PlayerPack_01 = GetByID("TT_Set_PlayerPack_01");
                    TT_Set_PlaySpecialPack_01 = GetByID("TT_Set_PlaySpecialPack_01");
                    TT_Set_RefreshingPack_01 = GetByID("TT_Set_RefreshingPack_01");
                    TT_Set_Relax_01 = GetByID("TT_Set_Relax_01");
                    TT_Set_RugPack_01 = GetByID("TT_Set_RugPack_01");
                    TT_Set_RugPack_02 = GetByID("TT_Set_RugPack_02");
                    TT_Set_Sequoia_01 = GetByID("TT_Set_Sequoia_01");
                    TT_Set_Sphere_01 = GetByID("TT_Set_Sphere_01");
                    TT_Set_StormPack_01 = GetByID("TT_Set_StormPack_01");
                    TT_Set_TropicalSet_01 = GetByID("TT_Set_TropicalSet_01");
                    TT_Set_TropicalSet_02 = GetByID("TT_Set_TropicalSet_02");
                    TT_Set_UnicornPack_01 = GetByID("TT_Set_UnicornPack_01");
                    TT_Set_UtilityPackage_01 = GetByID("TT_Set_UtilityPackage_01");
                    TT_Set_WindowsPack_01 = GetByID("TT_Set_WindowsPack_01");
        		}
        //--- INSERT / UPDATE -------

        // funcion interna
        private void AutoIncrement(ItemSets o) {
        }

        // guards data
        public virtual void Save(ItemSets o, bool autoinc = true) {
            // Init sets isReadOnly to true for this table, so while that holds this check rejects
            // the save with an ArgumentException before anything changes.
            if( isReadOnly ) {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            if( autoinc ) {
                AutoIncrement(o);
            }

            // Insert or replace by id: an existing row with the same id is overwritten, and the
            // cached list is dropped so Fill picks up the change.
            data[o.id] = o;   
            dataList = null;
        }

        //--- DELETE --------

        // delete by primary key
        public virtual bool Delete(ItemSets o) {
            // Same read-only guard as Save, so deletes throw here while isReadOnly stays as Init
            // set it.
            if( isReadOnly ) {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            // Returns false without touching the cache when no row has this id; otherwise it
            // removes the row and drops the cached list.
            if( data.ContainsKey(o.id) ) {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }

        //--- index primario: id --------

        public ItemSets GetByID(string _pk) {
            // TryGetValue leaves result null for an unknown id, so a missing key yields null,
            // while a null key makes the dictionary throw ArgumentNullException.
            ItemSets result = null;
            data.TryGetValue(_pk, out result);
            return result;
        }

        //--- fills map with all elements

        public List<ItemSets> Fill() {
            // Reuses the cached list until Save, Delete or Clean nulls it. Callers receive the
            // shared list itself, so adding to or removing from it changes what later calls see.
            if( dataList != null ) return dataList;
            dataList = data.Values.ToList();
            return dataList;
        }

        //--- GetIDS returns a list with the iteration of the object
        public List<string> GetIdsList( System.Predicate<ItemSets> pred ) {
            List<string> newList = new List<string>();
            Fill();

            List<ItemSets> fList = null;

            // A null predicate selects every row, and the ids come out in the cached list's order.
            if( pred == null ) {
                fList = dataList;
            } else {
                fList = dataList.FindAll(pred);
            }

            foreach( ItemSets obj in fList) {
                newList.Add(obj.id);
            }
            return newList;
        }

        //get the first item of the list,
        public ItemSets GetData( System.Predicate<ItemSets> pred, System.Comparison<ItemSets> comp = null, bool isShuffle = false) {
            // Asks FillData for at most one row, so with no comparison and no shuffle it takes the
            // Find fast path and never builds the full match list.
            List<ItemSets> listData = FillData(pred, comp, 1, isShuffle);
            if(listData.Count > 0) return listData[0];
            return null;
        }

        // returns a list with a functor pattern
        public List<ItemSets> FillData( System.Predicate<ItemSets> pred, System.Comparison<ItemSets> comp = null, int limit=-1, bool isShuffle = false){
            List<ItemSets> newList = new List<ItemSets>();

            // fast copy
            if( pred != null ) {
                Fill();
                // Fast path: when only the first match is wanted and neither a shuffle nor a sort
                // could reorder rows, List.Find stops at the first hit instead of collecting every
                // match.
                if( limit == 1 && !isShuffle && comp == null ){
                    ItemSets objaux = dataList.Find(pred);
                    if(objaux != null) {
                        newList.Add(objaux);
                    }
                } else {
                    newList.AddRange(dataList.FindAll(pred));
                }
            } else {
                // Without a predicate every row is copied and the limit is applied only
                // afterwards; for example, limit 1 over 50 rows copies 50 and then removes 49.
                newList.AddRange(Fill());
            }

            // Shuffle takes precedence over sorting: when isShuffle is true, comp is ignored
            // entirely.
            if( isShuffle ) {
                newList.Shuffle();
            }else
            if( comp != null ) {
                newList.Sort(comp);
            }

            // Trims to the limit after reordering, so the rows kept are the first ones after the
            // shuffle or sort. With 10 matches and limit 3, RemoveRange(3, 7) keeps three; a limit
            // of zero or less, such as the default -1, keeps everything.
            if(limit > 0 && limit < newList.Count ) {
                newList.RemoveRange(limit, newList.Count - limit);
            }

            return newList;
        }
        /// <summary>
        /// Callback signature that UpdateData applies to each selected row.
        /// </summary>
        public delegate void UpdateFunction(ItemSets obj);

        // update functor pattern!
        public void UpdateData(UpdateFunction _updateFunc, System.Predicate<ItemSets> pred) {
            Fill();

            // Find all de predicados
            List<ItemSets> fList = null;

            // With no predicate, fList is the cached list itself rather than a copy; FindAll
            // returns a new list that holds the same row objects.
            if( pred == null ) {
                fList = dataList;
            } else {
                fList = dataList.FindAll(pred);
            }


            // apply to all data
            if( _updateFunc != null ) {
                foreach( ItemSets obj in fList) {
                    _updateFunc(obj);
                }
            }
    	}
        // delete functor patter!
        public void DeleteData( System.Predicate<ItemSets> pred ) {
            Fill();

            // Find all de predicados
            List<ItemSets> fList = null;

            // Rows are picked from the cached list, so the selection matches what Fill currently
            // returns.
            if( pred == null ) {
                fList = dataList;
            } else {
                fList = dataList.FindAll(pred);
            }

            // Each Delete nulls dataList, but the loop keeps walking the list it started with,
            // which Delete never modifies. In this read-only table, the first selected row makes
            // Delete throw.
            foreach( ItemSets obj in fList) {
                Delete(obj);
            }
        }
        //--- index secundarios --------

        public ItemSets GetByAsset_Key(string _asset_key) {
            // Linear scan that returns the first match in dictionary enumeration order, or null.
            // When several rows share the value, which one comes back depends on that order.
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.asset_key == _asset_key) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Same first-match scan, comparing the unlock_type enum with ==.
        /// </summary>
        public ItemSets GetByUnlock_Type(UnlockType _unlock_type) {
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.unlock_type == _unlock_type) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact integer match on the price field; among rows with equal prices, the one the
        /// dictionary yields first is returned.
        /// </summary>
        public ItemSets GetByTubi_Tickets_Price(int _tubi_tickets_price) {
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.tubi_tickets_price == _tubi_tickets_price) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// String == compares by value, so a null argument matches a row whose name is null.
        /// </summary>
        public ItemSets GetByName(string _name) {
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.name == _name) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// First row whose scene equals the given enum value, or null.
        /// </summary>
        public ItemSets GetByScene(SceneType _scene) {
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.scene == _scene) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// First row whose item_type equals the given enum value, or null.
        /// </summary>
        public ItemSets GetByItem_Type(InventoryItemType _item_type) {
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.item_type == _item_type) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// First row whose furniture_type equals the given enum value, or null.
        /// </summary>
        public ItemSets GetByFurniture_Type(FurnitureItemType _furniture_type) {
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.furniture_type == _furniture_type) {
                    return item.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Scans every row and keeps overwriting result, so it returns the last match in
        /// enumeration order, or null when none match; it never stops early.
        /// </summary>
        public ItemSets GetLastByAsset_Key(string _asset_key) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.asset_key == _asset_key) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last-match scan on unlock_type, with the same ordering rule as GetLastByAsset_Key.
        /// </summary>
        public ItemSets GetLastByUnlock_Type(UnlockType _unlock_type) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.unlock_type == _unlock_type) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last row with exactly this price, or null when no row has it.
        /// </summary>
        public ItemSets GetLastByTubi_Tickets_Price(int _tubi_tickets_price) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.tubi_tickets_price == _tubi_tickets_price) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last row whose name equals the argument by value, or null.
        /// </summary>
        public ItemSets GetLastByName(string _name) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.name == _name) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last row in enumeration order whose scene equals the argument.
        /// </summary>
        public ItemSets GetLastByScene(SceneType _scene) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.scene == _scene) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last row in enumeration order whose item_type equals the argument.
        /// </summary>
        public ItemSets GetLastByItem_Type(InventoryItemType _item_type) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.item_type == _item_type) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Last row in enumeration order whose furniture_type equals the argument.
        /// </summary>
        public ItemSets GetLastByFurniture_Type(FurnitureItemType _furniture_type) {
            ItemSets result = null;
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.furniture_type == _furniture_type) {
                    result = item.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// Collects every row whose asset_key equals the argument into a new list, which is empty
        /// rather than null when nothing matches.
        /// </summary>
        public List<ItemSets> FillByAsset_Key(string _asset_key) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.asset_key == _asset_key) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// All rows with this unlock_type, in enumeration order; the returned list is new on each
        /// call.
        /// </summary>
        public List<ItemSets> FillByUnlock_Type(UnlockType _unlock_type) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.unlock_type == _unlock_type) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// All rows with exactly this price; an empty list means no row has it.
        /// </summary>
        public List<ItemSets> FillByTubi_Tickets_Price(int _tubi_tickets_price) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.tubi_tickets_price == _tubi_tickets_price) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// All rows whose name equals the argument by value.
        /// </summary>
        public List<ItemSets> FillByName(string _name) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.name == _name) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// All rows belonging to the given scene.
        /// </summary>
        public List<ItemSets> FillByScene(SceneType _scene) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.scene == _scene) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// All rows with the given item_type.
        /// </summary>
        public List<ItemSets> FillByItem_Type(InventoryItemType _item_type) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.item_type == _item_type) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// All rows with the given furniture_type.
        /// </summary>
        public List<ItemSets> FillByFurniture_Type(FurnitureItemType _furniture_type) {
            List<ItemSets> result = new List<ItemSets>();
            foreach (KeyValuePair<string, ItemSets> item in data) {
                if (item.Value.furniture_type == _furniture_type) {
                    result.Add(item.Value);
                }
            }
            return result;
        }

    }
    // -----------------------------
    // Auto manted Table ItemSetsUnlocked
    // by Unit Framework generator: v1.7.1
    // -----------------------------
    [System.Serializable]
    public class ItemSetsUnlocked :DAOData {
        /// <summary>
        /// Backing field for id; SerializeField lets Unity serialize this private field.
        /// </summary>
        [SerializeField] string _id;

        /// <summary>
        /// Write-once: the setter stores a value only while the id is still null and throws
        /// ArgumentException afterwards, so the key a DAO filed the row under cannot change through
        /// this property.
        /// </summary>
        public string id {
            get {
                return _id;
            }
            set {
                if (_id == null) {
                    _id = value;
                } else {
                    throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
                }
            }
        }

        public ItemSetsUnlocked() {
        }

        /// <summary>
        /// The copy constructor writes _id directly, so it does not go through the write-once
        /// setter.
        /// </summary>
        public ItemSetsUnlocked(ItemSetsUnlocked o) {
            _id = o.id;
        }

        /// <summary>
        /// Splits one line on tabs and rejects it, logging a yellow message, when it has fewer
        /// pieces than numberOfFields; extra pieces are ignored. traductor[0] holds the column
        /// index of id, or -1 to leave id unset.
        /// </summary>
        public override bool ParseData( string tsv, int[] traductor, int numberOfFields ) {
            string[] trozos = tsv.Split('\t');
            if( trozos.Length < numberOfFields ) {
                UnityEngine.Debug.Log( "<color=yellow>Wrong parse data ItemSetsUnlocked " + trozos.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int contador = 0;
            // Example: header "x\tid" gives translator {1}, so the line "a\tb" stores the
            // parsestring result of "b" as the id.
            if( traductor[contador] >= 0) _id = parsestring(trozos[traductor[contador]]);
            contador++;
            return true;
        }

        public int AutoIncrement(int au){
        	return au;
        }

        /// <summary>
        /// Maps the header to positions: slot 0 gets the index of the id column, or -1 if there is
        /// none. It returns the header's column count, and the translator needs at least one slot.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator) {
            List<string> aux = new List<string>(campos.Trim().Split('\t'));
            // Resetting every slot first keeps indexes left over from a previous header from
            // reaching ParseData.
            for( int i = 0; i < translator.Length; i++ ) translator[i] = -1;
            int contador = 0;
            translator[contador] = aux.IndexOf("id");
            contador++;

            return aux.Count;
        }

        /// <summary>
        /// Writes the fields in the same order as GetColumnNames, each followed by a tab. Newlines
        /// in id become a backslash-n pair so a row stays on one line, and a null id gives an empty
        /// field.
        /// </summary>
        public override string FormatData() {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            if (_id != null) str.Append(_id.Replace("\n", "\\n"));
            str.Append('\t');
            return str.ToString();
        }

        /// <summary>
        /// Header text matching FormatData's layout, including the trailing tab.
        /// </summary>
        public override string GetColumnNames() {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append("id");
            str.Append('\t');
            return str.ToString();
        }

    }

    // ------------
    // DB item ItemSetsUnlocked
    // ------------
    public class ItemSetsUnlockedDAO : DAOTable<ItemSetsUnlocked> {
        DAO db;
        /// <summary>
        /// Rows of ItemSetsUnlocked keyed by id, like the ItemSets table; here Init leaves
        /// isReadOnly false, so Save and Delete change the dictionary.
        /// </summary>
        private Dictionary<string, ItemSetsUnlocked> data;
        public ItemSetsUnlockedDAO( DAO _db) {
            db = _db;
            data = new Dictionary<string, ItemSetsUnlocked>();
            dataList = null;
            Init();
        }
        protected override void Init() {
            tableName = "ItemSetsUnlocked";
            isReadOnly = false;
        }

        public override int FillTranslator(string campos, int[] translator) {
            ItemSetsUnlocked tmp = new ItemSetsUnlocked();
            return tmp.FillTranslator(campos, translator);
        }
        /// <summary>
        /// A line with no id column leaves id null, and a null key cannot go into the dictionary,
        /// so the header must include an id column.
        /// </summary>
        public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
            ItemSetsUnlocked tmp = new ItemSetsUnlocked();
            if(!tmp.ParseData(lineData, translator, numberOfFields)) return;
            data[tmp.id] = tmp;
        }
        public override List<ItemSetsUnlocked> GetListData() {
            return data.Values.ToList();
        }
        public override string GetColumnNamesFormat()
        {
            ItemSetsUnlocked tmp = new ItemSetsUnlocked();
            return tmp.GetColumnNames();
        }
        public override void Clean() {
            this.data.Clear();
            dataList = null;
        }
        /// <summary>
        /// Nothing to resolve after loading, because this table has no named row fields.
        /// </summary>
        public override void FinishLoad() {
        }
        //--- INSERT / UPDATE -------

        // funcion interna
        private void AutoIncrement(ItemSetsUnlocked o) {
        }

        // guards data
        public virtual void Save(ItemSetsUnlocked o, bool autoinc = true) {
            // isReadOnly is false for this table, so the check passes and the row is stored.
            if( isReadOnly ) {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            if( autoinc ) {
                AutoIncrement(o);
            }

            // Saving an id that is already present replaces that row, and the cached list is
            // dropped so Fill rebuilds it.
            data[o.id] = o;   
            dataList = null;
        }

        //--- DELETE --------

        // delete by primary key
        public virtual bool Delete(ItemSetsUnlocked o) {
            if( isReadOnly ) {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

            // Unknown ids return false and leave the cache alone.
            if( data.ContainsKey(o.id) ) {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            return false;
        }

        //--- index primario: id --------

        public ItemSetsUnlocked GetByID(string _pk) {
            ItemSetsUnlocked result = null;
            // Null for an unknown id; a null id makes the dictionary throw.
            data.TryGetValue(_pk, out result);
            return result;
        }

        //--- fills map with all elements

        public List<ItemSetsUnlocked> Fill() {
            // Lazily rebuilt after any Save, Delete or Clean; the list returned is the shared
            // cache.
            if( dataList != null ) return dataList;
            dataList = data.Values.ToList();
            return dataList;
        }

        //--- GetIDS returns a list with the iteration of the object
        public List<string> GetIdsList( System.Predicate<ItemSetsUnlocked> pred ) {
            List<string> newList = new List<string>();
            Fill();

            List<ItemSetsUnlocked> fList = null;

            // A null predicate returns the id of every stored row.
            if( pred == null ) {
                fList = dataList;
            } else {
                fList = dataList.FindAll(pred);
            }

            foreach( ItemSetsUnlocked obj in fList) {
                newList.Add(obj.id);
            }
            return newList;
        }

        //get the first item of the list,
        public ItemSetsUnlocked GetData( System.Predicate<ItemSetsUnlocked> pred, System.Comparison<ItemSetsUnlocked> comp = null, bool isShuffle = false) {
            // At most one row; null when nothing matches.
            List<ItemSetsUnlocked> listData = FillData(pred, comp, 1, isShuffle);
            if(listData.Count > 0) return listData[0];
            return null;
        }

        // returns a list with a functor pattern
        public List<ItemSetsUnlocked> FillData( System.Predicate<ItemSetsUnlocked> pred, System.Comparison<ItemSetsUnlocked> comp = null, int limit=-1, bool isShuffle = false){
            List<ItemSetsUnlocked> newList = new List<ItemSetsUnlocked>();

            // fast copy
            if( pred != null ) {
                Fill();
                // Stops at the first match when no reordering is requested.
                if( limit == 1 && !isShuffle && comp == null ){
                    ItemSetsUnlocked objaux = dataList.Find(pred);
                    if(objaux != null) {
                        newList.Add(objaux);
                    }
                } else {
                    newList.AddRange(dataList.FindAll(pred));
                }
            } else {
                newList.AddRange(Fill());
            }

            // When isShuffle is true, comp is ignored.
            if( isShuffle ) {
                newList.Shuffle();
            }else
            if( comp != null ) {
                newList.Sort(comp);
            }

            // Keeps the first limit rows after reordering; a limit of zero or less keeps all of
            // them.
            if(limit > 0 && limit < newList.Count ) {
                newList.RemoveRange(limit, newList.Count - limit);
            }

            return newList;
        }
        public delegate void UpdateFunction(ItemSetsUnlocked obj);

        // update functor pattern!
        public void UpdateData(UpdateFunction _updateFunc, System.Predicate<ItemSetsUnlocked> pred) {
            Fill();

            // Find all de predicados
            List<ItemSetsUnlocked> fList = null;

            if( pred == null ) {
                // Without a predicate the callback runs over the shared cached list, editing each
                // stored row in place.
                fList = dataList;
            } else {
                fList = dataList.FindAll(pred);
            }


            // apply to all data
            if( _updateFunc != null ) {
                foreach( ItemSetsUnlocked obj in fList) {
                    _updateFunc(obj);
                }
            }
    	}
        // delete functor patter!
        public void DeleteData( System.Predicate<ItemSetsUnlocked> pred ) {
            Fill();

            // Find all de predicados
            List<ItemSetsUnlocked> fList = null;

            if( pred == null ) {
                fList = dataList;
            } else {
                fList = dataList.FindAll(pred);
            }

            // Delete succeeds here, so every selected row leaves the dictionary, and a null
            // predicate empties the table; the loop still walks the list it started with after
            // Delete nulls dataList.
            foreach( ItemSetsUnlocked obj in fList) {
                Delete(obj);
            }
        }
    }
    // -----------------------------
    // Auto manted Table ItemUseData
    // by Unit Framework generator: v1.7.1
    // -----------------------------
    [System.Serializable]
    public class ItemUseData :DAOData {
        [SerializeField] string _id;
        /// <summary>
        /// Stays 0 for a new row unless a num_videos column is present.
        /// </summary>
        [SerializeField] int _num_videos;

        /// <summary>
        /// Same write-once rule as ItemSetsUnlocked.id: a second assignment throws.
        /// </summary>
        public string id {
            get {
                return _id;
            }
            set {
                if (_id == null) {
                    _id = value;
                } else {
                    throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
                }
            }
        }

        /// <summary>
        /// Unlike id, this can be set any number of times.
        /// </summary>
        public int num_videos {
            get {
                return _num_videos;
            }
            set {
                _num_videos = value;
            }
        }

        public ItemUseData() {
        }

        /// <summary>
        /// Copies both fields directly, without going through the write-once id setter.
        /// </summary>
        public ItemUseData(ItemUseData o) {
            _id = o.id;
            _num_videos = o.num_videos;
        }

        /// <summary>
        /// Same length check as ItemSetsUnlocked. Slot 0 is the id column and slot 1 the num_videos
        /// column, and each is skipped when it holds -1. With header "num_videos\tid" the
        /// translator is {1, 0}, so the line "3\tabc" yields id from "abc" and num_videos from "3".
        /// </summary>
        public override bool ParseData( string tsv, int[] traductor, int numberOfFields ) {
            string[] trozos = tsv.Split('\t');
            if( trozos.Length < numberOfFields ) {
                UnityEngine.Debug.Log( "<color=yellow>Wrong parse data ItemUseData " + trozos.Length + " " + numberOfFields + "</color>");
                return false;
            }
            int contador = 0;
            if( traductor[contador] >= 0) _id = parsestring(trozos[traductor[contador]]);
            contador++;
            if( traductor[contador] >= 0) _num_videos = parseint(trozos[traductor[contador]]);
            contador++;
            return true;
        }

        public int AutoIncrement(int au){
        	return au;
        }

        /// <summary>
        /// Needs a translator with at least two slots: slot 0 for id and slot 1 for num_videos.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator) {
            List<string> aux = new List<string>(campos.Trim().Split('\t'));
            for( int i = 0; i < translator.Length; i++ ) translator[i] = -1;
            int contador = 0;
            translator[contador] = aux.IndexOf("id");
            contador++;
            translator[contador] = aux.IndexOf("num_videos");
            contador++;

            return aux.Count;
        }

        /// <summary>
        /// num_videos is written as decimal text; only the id gets newline escaping.
        /// </summary>
        public override string FormatData() {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            if (_id != null) str.Append(_id.Replace("\n", "\\n"));
            str.Append('\t');
            str.Append(_num_videos);
            str.Append('\t');
            return str.ToString();
        }

        /// <summary>
        /// Column order here must match FormatData and FillTranslator, or written rows would read
        /// back into the wrong fields.
        /// </summary>
        public override string GetColumnNames() {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.Append("id");
            str.Append('\t');
            str.Append("num_videos");
            str.Append('\t');
            return str.ToString();
        }

    }

}
