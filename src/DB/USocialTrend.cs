/*
 * Stores records that link a post number to a TrendName, and keeps them in an in-memory table
 * keyed by id. Rows come from tab-separated text: FillTranslator must first run on the header line
 * to map each field to its column, then ParseData or AddParseData reads each row through that map.
 * The table tracks the highest id in au so that Save can number new records. It also caches a list
 * view in dataList that Save, Delete and Clean clear and Fill rebuilds. Queries either walk the
 * dictionary directly or filter the cached list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DB {
    [Serializable]
	public class USocialTrend:DAOData {

		[SerializeField]
		private int _id;

		[SerializeField]
		private int _post;

		[SerializeField]
		private TrendName _trend;

		/// <summary>
		/// An id can be set only while it is still 0; any later assignment throws, so a stored
		/// record is never moved to another dictionary key through this setter.
		/// </summary>
		public int id{ 
			set{ 
				if(this._id==0){
					this._id=value;
				} else {
					throw new ArgumentException("no puedes cambiar el id una vez establecido","original");
				}
			}
			get{ 
				return this._id;
			} 
		}

		public int post{ 
			set{ 
				this._post=value;
			}
			get{ 
				return this._post;
			} 
		}

		public TrendName trend{ 
			set{ 
				this._trend=value;
			}
			get{ 
				return this._trend;
			} 
		}

        public USocialTrend(){

        }

        public USocialTrend(USocialTrend o) {
            this._id = o.id;
            this._post = o.post;
            this._trend = o.trend;
        }


		/// <summary>
		/// traductor holds, in the order id, post, trend, the column index of each field; -1 leaves
		/// that field at its default. Rows with fewer columns than numberOfFields are rejected.
		/// </summary>
		public override bool ParseData(string tsv,int[] traductor,int numberOfFields) {
			string[] valores = tsv.Split('\t');
			if(valores.Length<numberOfFields){
				Debug.Log("<color=yellow>Wrong parse data USocialTrend "+valores.Length+" "+numberOfFields+"</color>");
				return false;
			}

			int par = 0;

			if(traductor[par]>=0){_id = parseint(valores[traductor[par]]);}
			par++;

			if(traductor[par]>=0){_post = parseint(valores[traductor[par]]);}
			par++;

			if(traductor[par]>=0){_trend = this.parseenum<TrendName>(valores[traductor[par]]);}
			par++;


			return true;
		}

		/// <summary>
		/// Takes the table's counter and returns its new value. With au=5, an id of 0 becomes 6 and
		/// 6 is returned; an existing id of 9 leaves the id alone and returns 10; an id of 3
		/// returns 5 unchanged.
		/// </summary>
		public int AutoIncrement(int au){
			if(this._id==0){
				this._id=++au;
			}else if(this._id>=au){
				au=this._id+1;
			}

			return au;
		}


        /// <summary>
        /// Resets every slot to -1 first, so a column missing from the header stays skipped.
        /// translator needs at least three slots, and the return value is the header's column
        /// count.
        /// </summary>
        public override int FillTranslator(string campos, int[] translator) {

            List<string> l = new List<string>(campos.Trim().Split('\t'));

			for(int i=0;i<translator.Length;i++){
				translator[i]=-1;
			}

			int par=0;

			translator[par]=l.IndexOf("id");par++;
			translator[par]=l.IndexOf("post");par++;
			translator[par]=l.IndexOf("trend");par++;


            return l.Count;
        }

        /// <summary>
        /// Fields are written in the same order as GetColumnNames, each followed by a tab,
        /// including the last; the enum is written by its name.
        /// </summary>
        public override string FormatData() {

            StringBuilder sb = new StringBuilder();

			sb.Append(this._id);
			sb.Append('\t');
			sb.Append(this._post);
			sb.Append('\t');
			sb.Append(this._trend);
			sb.Append('\t');


            return sb.ToString();
        }

        public override string GetColumnNames() {
            StringBuilder sb = new StringBuilder();

			sb.Append("id");
			sb.Append('\t');

			sb.Append("post");
			sb.Append('\t');

			sb.Append("trend");
			sb.Append('\t');


            return sb.ToString();
        }

	}


	public class USocialTrendDAO:DAOTable<USocialTrend> {

		public delegate void UpdateFunction(USocialTrend obj);

		private DAO db;

		/// <summary>
		/// Primary store, keyed by id; a second record with the same id replaces the first.
		/// </summary>
		private Dictionary<int,USocialTrend> data;

		public USocialTrendDAO(DAO _db){
			this.db=_db;
			this.data=new Dictionary<int,USocialTrend>();
			this.dataList=null;
			Init();
		}

		protected override void Init(){
			tableName="USocialTrend";
			isReadOnly=false;
		}

		public override int FillTranslator(string campos, int[] translator) {
			return new USocialTrend().FillTranslator(campos,translator);
		}

		/// <summary>
		/// Rows that fail to parse are dropped silently. au only rises to the largest id read, so
		/// the next AutoIncrement of a new record gives max+1.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
			USocialTrend o=new USocialTrend();
			if(!o.ParseData(lineData,translator,numberOfFields)){
				return;
			}
			data[o.id]=o;
			if(o.id>au){
				au=o.id;
			}
		}

		public override List<USocialTrend> GetListData() {
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat() {
			return new USocialTrend().GetColumnNames();
		}

		public override void Clean() {
			data.Clear();
			dataList=null;
		}

		public override void FinishLoad() {

		}

		private void AutoIncrement(USocialTrend o){
			au=o.AutoIncrement(au);
		}

		/// <summary>
		/// With autoinc off, the record is stored under whatever id it already has, including 0,
		/// replacing any record with that key.
		/// </summary>
		public virtual void Save(USocialTrend o,bool autoinc=true){
			if(isReadOnly){
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			}
			if(autoinc){
				AutoIncrement(o);
			}
			data[o.id]=o;
			dataList=null;
		}

		/// <summary>
		/// Matches on the id key, not on the object, so any record with the same id is removed.
		/// </summary>
		public virtual bool Delete(USocialTrend o){
			if(isReadOnly){
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			}
			if(data.ContainsKey(o.id)){
				data.Remove(o.id);
				dataList=null;
				return true;
			}
			return false;
		}

		public USocialTrend GetByID(int _pk){
			USocialTrend o=null;
			data.TryGetValue(_pk,out o);
			return o;
		}

		/// <summary>
		/// Returns the cached list itself, not a copy; it stays in use until a change clears
		/// dataList.
		/// </summary>
		public List<USocialTrend> Fill(){
			if(dataList==null){
				dataList=data.Values.ToList();
			}
			return dataList;
		}

		public List<int> GetIdsList(Predicate<USocialTrend> pred){
			List<int> ids=new List<int>();
			Fill();
			List<USocialTrend> l=null;
			if(pred==null){
				l=dataList;
			} else {
				l=dataList.FindAll(pred);
			}
			foreach(USocialTrend o in l){
				ids.Add(o.id);
			}
			return ids;
		}

		public USocialTrend GetData(Predicate<USocialTrend> pred,Comparison<USocialTrend> comp=null,bool isShuffle=false){
			List<USocialTrend> l=FillData(pred,comp,1,isShuffle);
			if(l.Count>0){
				return l[0];
			}
			return null;
		}

		/// <summary>
		/// A limit of 0 or less means no limit. With limit 1, no shuffle and no comparison, only
		/// the first match is looked up. When isShuffle is set, comp is ignored. The result is
		/// always a new list.
		/// </summary>
		public List<USocialTrend> FillData(Predicate<USocialTrend> pred,Comparison<USocialTrend> comp=null,int limit=-1,bool isShuffle=false){
			List<USocialTrend> l=new List<USocialTrend>();
			if(pred!=null){
				Fill();
				if(limit==1 && !isShuffle && comp==null){
					USocialTrend o=dataList.Find(pred);
					if(o!=null){
						l.Add(o);
					}
				} else {
					l.AddRange(dataList.FindAll(pred));
				}
			} else {
				l.AddRange(Fill());
			}
			if(isShuffle){
				Extensions.Shuffle<USocialTrend>(l);
			} else if(comp!=null){
				l.Sort(comp);
			}
			if(limit>0 && limit<l.Count){
				l.RemoveRange(limit,l.Count-limit);
			}
			return l;
		}

		/// <summary>
		/// Records are changed in place through the same references the dictionary holds, so the
		/// cache is not cleared.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc,Predicate<USocialTrend> pred){
			Fill();
			List<USocialTrend> l=null;
			if(pred==null){
				l=dataList;
			} else {
				l=dataList.FindAll(pred);
			}
			if(_updateFunc!=null){
				foreach(USocialTrend o in l){
					_updateFunc(o);
				}
			}
		}

		/// <summary>
		/// Deleting while looping works because Delete removes from the dictionary and drops the
		/// cache reference, leaving the list being walked unchanged.
		/// </summary>
		public void DeleteData(Predicate<USocialTrend> pred){
			Fill();
			List<USocialTrend> l=null;
			if(pred==null){
				l=dataList;
			} else {
				l=dataList.FindAll(pred);
			}
			foreach(USocialTrend o in l){
				Delete(o);
			}
		}

		/// <summary>
		/// Returns the first match in dictionary enumeration order, or null.
		/// </summary>
		public USocialTrend GetByPost(int _post){
			foreach(KeyValuePair<int,USocialTrend> kv in data){
				if(kv.Value.post==_post){
					return kv.Value;
				}
			}
			return null;
		}

		public USocialTrend GetByTrend(TrendName _trend){
			foreach(KeyValuePair<int,USocialTrend> kv in data){
				if(kv.Value.trend==_trend){
					return kv.Value;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike GetByPost, keeps scanning and returns the last match in enumeration order.
		/// </summary>
		public USocialTrend GetLastByPost(int _post){
			USocialTrend last=null;
			foreach(KeyValuePair<int,USocialTrend> kv in data){
				if(kv.Value.post==_post){
					last=kv.Value;
				}
			}
			return last;
		}

		public USocialTrend GetLastByTrend(TrendName _trend){
			USocialTrend last=null;
			foreach(KeyValuePair<int,USocialTrend> kv in data){
				if(kv.Value.trend==_trend){
					last=kv.Value;
				}
			}
			return last;
		}

		public List<USocialTrend> FillByPost(int _post){
			List<USocialTrend> l=new List<USocialTrend>();
			foreach(KeyValuePair<int,USocialTrend> kv in data){
				if(kv.Value.post==_post){
					l.Add(kv.Value);
				}
			}
			return l;
		}

		public List<USocialTrend> FillByTrend(TrendName _trend){
			List<USocialTrend> l=new List<USocialTrend>();
			foreach(KeyValuePair<int,USocialTrend> kv in data){
				if(kv.Value.trend==_trend){
					l.Add(kv.Value);
				}
			}
			return l;
		}

	}


}
