/*
 * Serves the HackingEffectsGameBalance table from memory, keyed by HackerEffect. Loading runs
 * FillTranslator once to map the header row, then AddParseData for each data row, which stores the
 * parsed records in data. Queries read either data directly or the dataList snapshot that Fill
 * builds on demand. Save, Delete and Clean set that snapshot to null so the next Fill rebuilds it.
 * Init marks the table read-only, so Save and Delete throw while that flag is set.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using UnityEngine;
using System.Linq.Expressions;

namespace DB
{
	///////////////////
	/// DAO (Data Access Object)
	///////////////////

	public class HackingEffectsGameBalanceDAO: DAOTable<HackingEffectsGameBalance>
	{
		private DAO db;
		/// <summary>
		/// Holds one record per id; a later row with the same id replaces the earlier one.
		/// </summary>
		private	Dictionary<HackerEffect,HackingEffectsGameBalance> data;

		public HackingEffectsGameBalanceDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<HackerEffect,HackingEffectsGameBalance>();
			// Starting with a null snapshot makes the first Fill build it from data; Init then
			// sets the table name and the read-only flag.
			dataList=null;
			Init();
		}

		protected override void Init()
		{
			tableName="HackingEffectsGameBalance";
			isReadOnly=true;
		}
		public override int FillTranslator(string campos, int[] translator)
		{
			return new HackingEffectsGameBalance().FillTranslator(campos,translator);
		}
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			HackingEffectsGameBalance o = new HackingEffectsGameBalance();
			// Rows that ParseData rejects are skipped silently and add nothing.
			if (!o.ParseData(lineData,translator,numberOfFields)) return;

			data[o.id]=o;
		}
		public override List<HackingEffectsGameBalance> GetListData()
		{
			// Builds a new list on each call, unlike Fill, which hands back the shared cached
			// list.
			return data.Values.ToList();
		}
		public override string GetColumnNamesFormat()
		{
			return new HackingEffectsGameBalance().GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			// Clearing data alone would leave Fill returning the old snapshot, so the cache is
			// reset as well.
			dataList=null;
		}

		// Tareas que se deben realizar despues de acabar de parsear 
		// un tabla, como por ejemplo preparar indexs, cambiar 
		// a estado readonly, verificar errores, etc...
		public override void FinishLoad()
		{
		}
		
		///////////////////
		/// FIX AutoIncrement
		///////////////////
		private void AutoIncrement(HackingEffectsGameBalance o)
		{			
		}

		///////////////////
		/// SAVE,DELETE
		///////////////////		
		public virtual void Save(HackingEffectsGameBalance o, bool autoinc = true)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			if (autoinc)
			{
				AutoIncrement(o);
			}

			data[o.id] = o;
			// Resetting the snapshot makes the next Fill include the new or replaced record.
			dataList=null;
		}

		public virtual bool Delete(HackingEffectsGameBalance o)
		{
			if (isReadOnly)
			{
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			// Returns false and changes nothing when no record has this id.
			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList=null;
				return true;
			}
			return false;
		}

		///////////////////
		/// PUBLIC METHODS
		///////////////////
			
			
		///////////////////
		/// GetByID
		///////////////////

		public HackingEffectsGameBalance GetByID(HackerEffect _pk)
		{
			 HackingEffectsGameBalance o = null;
			 // Leaves o null when the id is absent, so callers get null rather than an exception.
			 data.TryGetValue(_pk, out o);
			 return o;
		}

			
			
		///////////////////
		/// Fill
		///////////////////

		public List<HackingEffectsGameBalance> Fill()
		{
			// The list returned is the cache itself, so changes a caller makes to it show in later
			// queries until the next reset.
			if(dataList==null)
			{
				 dataList = data.Values.ToList();
			}
			return dataList;
		}

		public List<HackerEffect> GetIdsList(Predicate<HackingEffectsGameBalance> pred)
		{
			List<HackerEffect> list= new List<HackerEffect>();
			Fill();
			List<HackingEffectsGameBalance> 	localDataList= null;
			// A null predicate yields every id, in the order of the cached list.
			if(pred==null)
			{
				localDataList= dataList;
			}
			else
			{
				localDataList= dataList.FindAll(pred);
			}
			foreach(var item in localDataList)
			{
				list.Add(item.id);
			}
			
			return list;
		}
	


		public HackingEffectsGameBalance GetData(Predicate<HackingEffectsGameBalance> pred, Comparison<HackingEffectsGameBalance> comp = null, bool isShuffle = false)
		{
			// Asks FillData for at most one record; without a comparison or shuffle this takes
			// FillData's single-Find path.
			List<HackingEffectsGameBalance> items = FillData(pred,comp,1,isShuffle);
			if(items.Count>0)
			{
				return items[0];
			}
			return null;
		}
		
		public List<HackingEffectsGameBalance> FillData(Predicate<HackingEffectsGameBalance> pred, Comparison<HackingEffectsGameBalance> comp = null, int limit = -1, bool isShuffle = false)
		{	
			// Always returns a new list, so callers can sort or trim it without touching the
			// cache.
			List<HackingEffectsGameBalance> localDataList = new List<HackingEffectsGameBalance>();

			if(pred!=null)
			{
				Fill();
				// For a single unsorted result, Find stops at the first match instead of scanning
				// the whole list.
				if(limit == 1 && !isShuffle && comp == null)
				{
					HackingEffectsGameBalance obj = dataList.Find(pred);
					if (obj != null)
					{
						localDataList.Add(obj);
					}
				}
				else
				{
					localDataList.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				localDataList.AddRange(Fill());
			}

			// Shuffle takes precedence: when isShuffle is true, comp is never applied.
			if(isShuffle)
			{
				localDataList.Shuffle();
			}
			else if(comp!=null)
			{
				localDataList.Sort(comp);
			}

			// A limit of zero or less keeps everything; with 5 matches and limit 2, RemoveRange(2,
			// 3) keeps the first two.
			if(limit>0 && limit<localDataList.Count)
			{
				localDataList.RemoveRange(limit, localDataList.Count - limit);
			}

			
			return localDataList;
		}

		public delegate void UpdateFunction(HackingEffectsGameBalance obj);
		
		public void UpdateData(UpdateFunction _updateFunc, Predicate<HackingEffectsGameBalance> pred)
		{
			// With a null predicate the callback runs on every cached record; a null callback does
			// nothing.
			Fill();
			List<HackingEffectsGameBalance> 	localDataList= null;
			if(pred==null)
			{
				localDataList= dataList;
			}
			else
			{
				localDataList= dataList.FindAll(pred);
			}
			if(_updateFunc!=null)
			{
				foreach(var item in localDataList)
				{
					_updateFunc(item);
				}
			}
		}
		
		public void DeleteData(Predicate<HackingEffectsGameBalance> pred)
		{
			// With a null predicate every cached record is deleted.
			Fill();
			List<HackingEffectsGameBalance> 	localDataList= null;
			if(pred==null)
			{
				localDataList= dataList;
			}
			else
			{
				localDataList= dataList.FindAll(pred);
			}
			// localDataList still refers to the list taken before the loop, so Delete resetting
			// dataList does not disturb this iteration.
			foreach(var item in localDataList)
			{
				Delete(item);
			}
		}
		
			
		///////////////////
		// INDEXS
		///////////////////
		public HackingEffectsGameBalance GetByHours_Hacking_Lasts(int _hours_hacking_lasts)
		{
			// Returns the first match in the dictionary's enumeration order, or null when none
			// match.
			foreach (KeyValuePair<HackerEffect, HackingEffectsGameBalance> item in data)
			{
				if(item.Value.hours_hacking_lasts == _hours_hacking_lasts)
				{
					return item.Value;
				}
			}
			return null;
		}
		
		public HackingEffectsGameBalance GetLastByHours_Hacking_Lasts(int _hours_hacking_lasts)
		{
			HackingEffectsGameBalance obj = null;
			// Keeps overwriting obj, so the result is the last match in enumeration order.
			foreach (KeyValuePair<HackerEffect, HackingEffectsGameBalance> item in data)
			{
				if(item.Value.hours_hacking_lasts == _hours_hacking_lasts)
				{
					obj = item.Value;
				}
			}

			return obj;
		}
		
		public List<HackingEffectsGameBalance> FillByHours_Hacking_Lasts(int _hours_hacking_lasts)
		{
			List<HackingEffectsGameBalance> list = new List<HackingEffectsGameBalance>();
			// Collects every record whose hours_hacking_lasts equals the argument; the list is
			// empty when none match.
			foreach (KeyValuePair<HackerEffect, HackingEffectsGameBalance> item in data)
			{
				if(item.Value.hours_hacking_lasts == _hours_hacking_lasts)
				{
					list.Add(item.Value);
				}
			}
			
			return list;
		}

	} // class HackingEffectsGameBalanceDAO


} // namespace DB
