/*
 * Keeps the owned-collection rows in memory, keyed by id, and offers save, delete and query
 * helpers over them. Loading calls FillTranslator once for the header, then AddParseData for each
 * line, which also raises the shared counter au to the highest id seen. Save and Delete change the
 * dictionary and drop the list cached by Fill, so the next query rebuilds it. The query, update
 * and delete helpers all read through that cache.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
	public class CollectionsInventoryDAO: DAOTable<CollectionsInventory> {
		
		DB.DAO db;
		
		Dictionary<int, CollectionsInventory> data;

		public CollectionsInventoryDAO (DB.DAO _db) {
			db=_db;
			data= new Dictionary<int, CollectionsInventory>();
			dataList=null;
			Init();
		}
		
		protected override void Init() { 
			tableName="CollectionsInventory";
			isReadOnly=false;
			
		}
				
		public override int FillTranslator(string campos, int[] translator) {
			return (new CollectionsInventory()).FillTranslator(campos,translator);
		}

		/// <summary>
		/// A line that fails to parse is skipped. A later line with the same id replaces the
		/// earlier one.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
			CollectionsInventory newItem = new CollectionsInventory();
			if (!newItem.ParseData(lineData, translator, numberOfFields)) return;
			data[newItem.id] = newItem;
			if (newItem.id > au) {
				au = newItem.id;
			}
		}

		public override List<CollectionsInventory> GetListData(){
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat(){
			return (new CollectionsInventory()).GetColumnNames();
		}
		
		public override void Clean(){
			data.Clear();
			dataList=null;
		}

		public override void FinishLoad(){
		}
		
		void AutoIncrement(CollectionsInventory o) {
			au=o.AutoIncrement(au);
		}

		/// <summary>
		/// With autoinc, an id of 0 gets au+1 first, while an existing id is kept and only raises
		/// au if needed. The indexer then overwrites any row already stored under that id.
		/// </summary>
		public virtual void Save(CollectionsInventory o,bool autoinc=true){
			if (isReadOnly==true) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (autoinc) {
				AutoIncrement(o);
			}
			data[o.id] = o;
			dataList=null;
		}
		public virtual bool Delete(CollectionsInventory o) {
			if (isReadOnly==true) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (data.ContainsKey(o.id)) {
				data.Remove(o.id);
				dataList=null;
				return true;
			}
			return false;
		}
		public CollectionsInventory GetByID(int _pk){
			CollectionsInventory value = null;
			data.TryGetValue(_pk,out value);
				
			return value;
		}
		
		#region data Methods
		/// <summary>
		/// Builds the list from the dictionary once and reuses it until Save, Delete or Clean set
		/// it back to null. Callers get the cached list itself, not a copy.
		/// </summary>
		public List<CollectionsInventory> Fill(){
			if (dataList==null) {
				dataList=data.Values.ToList();
			}
			
			return dataList;
		}
		
		public List<int> GetIdsList(Predicate<CollectionsInventory> pred){
			List<int> data = new List<int>();
			Fill();

			List<CollectionsInventory> filtrado=null;
			if (pred==null) {
				filtrado=dataList;
			}else {
				filtrado = dataList.FindAll(pred);
			}

			foreach(CollectionsInventory r in filtrado) {
				data.Add(r.id);				
			}
			
			return data;
		}

		public CollectionsInventory GetData(Predicate<CollectionsInventory> pred,Comparison<CollectionsInventory> comp=null,bool isShuffle=false){
			List<CollectionsInventory> lista=FillData(pred, comp, 1, isShuffle);
			
			if (lista.Count > 0) {
				return lista[0];
			}
			
			return null;
		}
		public List<CollectionsInventory>FillData(Predicate<CollectionsInventory> pred, Comparison<CollectionsInventory> comp=null,int limit=-1,bool isShuffle=false) {
			List<CollectionsInventory> data = new List<CollectionsInventory> ();

			if (pred != null) {
				Fill();
				if (limit==1 && isShuffle==false && comp==null) {
					CollectionsInventory tmpData = dataList.Find(pred);
					if (tmpData!=null) {
						data.Add(tmpData);
					}
				}else {
					data.AddRange(dataList.FindAll (pred));
				}
			} else {
				data.AddRange(Fill());
			}

			if (isShuffle) {
				data.Shuffle();
			}else if (comp != null) {
				data.Sort(comp);
			}
			// Trimming runs only for limits above 0: limit 3 with 5 matches removes 2 items from
			// index 3, and -1 keeps everything.
			if (limit >0 && limit<data.Count) {
				data.RemoveRange(limit,(data.Count-limit));
			}

			
			return data;
		
		}


		
		public delegate void UpdateFunction(CollectionsInventory obj);
			
		/// <summary>
		/// The update function changes the stored objects in place, so the cache needs no reset. A
		/// null predicate applies the function to every row, and a null function does nothing.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc,  Predicate<CollectionsInventory> pred){
			Fill();

			List<CollectionsInventory> filtrado=null;
			if (pred==null) {
				filtrado=dataList;
			}else {
				filtrado = dataList.FindAll(pred);
			}

			if (_updateFunc!=null) {
				foreach(CollectionsInventory r in filtrado) {
					_updateFunc(r);
				}
			}
		}


		public void DeleteData(Predicate<CollectionsInventory> pred) {
			Fill();

			List<CollectionsInventory> filtrado=null;
			if (pred == null) {
				filtrado=dataList;
			}else {
				filtrado = dataList.FindAll(pred);
			}

			// Looping over the captured list stays valid while Delete runs, because Delete only
			// sets the cached reference to null and leaves this list object unchanged.
			foreach(CollectionsInventory r in filtrado) {
				Delete(r);
			}
		}
		#endregion
		
		#region index methods

		public CollectionsInventory GetByCollection(ItemCollection _collection) {
			foreach(KeyValuePair<int, CollectionsInventory> _key in data) {
				if (_key.Value.collection==_collection) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
		/// <summary>
		/// Returns the last match in dictionary enumeration order, which .NET does not specify, so
		/// first and last are not tied to id order.
		/// </summary>
		public CollectionsInventory GetLastByCollection(ItemCollection _collection) {
			CollectionsInventory tmp=null;
			foreach(KeyValuePair<int, CollectionsInventory> _key in data) {
				if (_key.Value.collection==_collection) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
					

		public List<CollectionsInventory> FillByCollection(ItemCollection _collection) {
			List<CollectionsInventory> tmp= new List<CollectionsInventory>();
			foreach(KeyValuePair<int, CollectionsInventory> _key in data) {
				if (_key.Value.collection==_collection) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					
		#endregion

	}
	
	
}
