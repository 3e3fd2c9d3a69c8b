/*
 * Holds one unlocked network upgrade record, with its id, upgrade, level and build start and
 * finish times, and converts it to and from a tab-separated row. FillTranslator must run on the
 * header line first so ParseData knows which column feeds each field; both walk the fields in the
 * same fixed order: id, upgrade_id, level_id, start_building_time, finish_building_time.
 * FormatData and GetColumnNames write that same order, so a header and rows they produce read back
 * through the same pair.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using DB;

namespace DB {
    [System.Serializable]
    public partial class NetworkUpgradeUnlocked : DAOData
    {
        [SerializeField]
        int _id;

        [SerializeField]
        NetworkUpgradeId _upgrade_id;

        [SerializeField]
        int _level_id;

        [SerializeField]
        float _start_building_time;

        [SerializeField]
        float _finish_building_time;

        /// <summary>
        /// The id can be set only while it is 0; any later set throws, even with the same value.
        /// </summary>
        public int id { 
		    get {
		        return _id;
		    }
		    set {
		        if (this._id == 0) {
                    this._id = value;
                } else {
                    throw new System.ArgumentException("no puedes cambiar el id una vez establecido", "original");
                }
            }
		}

		public NetworkUpgradeId upgrade_id { 
		    get {
		        return _upgrade_id;
		    }
		    set {
                this._upgrade_id = value;
            }
		}

		public int level_id { 
		    get {
		        return _level_id;
		    }
		    set {
                this._level_id = value;
            }
		}

		public float start_building_time { 
		    get {
		        return _start_building_time;
		    }
		    set {
                this._start_building_time = value;
            }
		}

		public float finish_building_time { 
		    get {
		        return _finish_building_time;
		    }
		    set {
                this._finish_building_time = value;
            }
		}

        public NetworkUpgradeUnlocked() : base() {
        }

        /// <summary>
        /// Copies into the fields directly, so the copy takes the source id without going through
        /// the setter's once-only rule.
        /// </summary>
        public NetworkUpgradeUnlocked(NetworkUpgradeUnlocked o) : base() {
            _id = o.id;
            _upgrade_id = o.upgrade_id;
            _level_id = o.level_id;
            _start_building_time = o.start_building_time;
            _finish_building_time = o.finish_building_time;
        }

        /// <summary>
        /// traductor[i] is the column index for the i-th field, or -1 when the header lacks that
        /// column; such a field keeps its current value.
        /// </summary>
        override public bool ParseData(string tsv, int[] traductor, int numberOfFields){
            string[] fields = tsv.Split('\t');

            // A short row is logged and rejected before any field changes.
            if (fields.Length<numberOfFields) {
                Debug.Log("<color=yellow>Wrong parse data NetworkUpgradeUnlocked "+fields.Length+" "+numberOfFields+"</color>");		
                return false;	
            }

            int field = 0;

            if (traductor[field] >= 0)
                _id = parseint(fields[traductor[field]]);
            field++;
            if (traductor[field] >= 0)
                _upgrade_id = this.parseenum<NetworkUpgradeId>(fields[traductor[field]]);
            field++;
            if (traductor[field] >= 0)
                _level_id = parseint(fields[traductor[field]]);
            field++;
            if (traductor[field] >= 0)
                _start_building_time = parsefloat(fields[traductor[field]]);
            field++;
            if (traductor[field] >= 0)
                _finish_building_time = parsefloat(fields[traductor[field]]);
            field++;
            return true;
        }

    	/// <summary>
    	/// Returns the new counter: with au 7, an unset id becomes 8 and 8 is returned; an id of 12
    	/// returns 13; an id of 5 leaves 7 unchanged.
    	/// </summary>
    	public int AutoIncrement(int au){

			if (_id == 0) {
				_id = ++au;
			} else if (_id >= au)
				au = _id+1;

			return au;
		}

        override public int FillTranslator(string campos, int[] translator) {
            // Trim drops the trailing tab GetColumnNames writes, which would otherwise add an
            // empty column name.
            string [] split = campos.Trim().Split('\t');
            List<string> collist = new List<string>(split);
            int field = 0;
            // Resetting to -1 first marks every field as absent until its name is found;
            // translator needs at least five slots.
            for (int i = 0; i < translator.Length; i++) {
                translator[i] = -1;
            }

			field = 0;

            // IndexOf gives -1 for a missing name, e.g. header "level_id\tid" gives 1 for id, -1
            // for upgrade_id and 0 for level_id, and the method returns 2.
            translator[field] = collist.IndexOf("id");
            field++;
            translator[field] = collist.IndexOf("upgrade_id");
            field++;
            translator[field] = collist.IndexOf("level_id");
            field++;
            translator[field] = collist.IndexOf("start_building_time");
            field++;
            translator[field] = collist.IndexOf("finish_building_time");
            field++;
			return collist.Count;

        }

        /// <summary>
        /// Each value is followed by a tab, including the last, matching GetColumnNames; the enum
        /// is written through its ToString.
        /// </summary>
        override public string FormatData(){
			StringBuilder sb = new StringBuilder();
            sb.Append(_id);
            sb.Append('\t');
            sb.Append(_upgrade_id);
            sb.Append('\t');
            sb.Append(_level_id);
            sb.Append('\t');
            sb.Append(_start_building_time);
            sb.Append('\t');
            sb.Append(_finish_building_time);
            sb.Append('\t');
			return sb.ToString();
        }

        override public string GetColumnNames(){
			System.Text.StringBuilder sb = new StringBuilder();
            sb.Append("id");
            sb.Append('\t');
            sb.Append("upgrade_id");
            sb.Append('\t');
            sb.Append("level_id");
            sb.Append('\t');
            sb.Append("start_building_time");
            sb.Append('\t');
            sb.Append("finish_building_time");
            sb.Append('\t');
			return sb.ToString();
		}
    }
}
