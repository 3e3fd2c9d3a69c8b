/*
 * Keeps FountainAmount rows in a dictionary keyed by id, with a cached list for predicate queries.
 * Loading goes through FillTranslator and then AddParseData for each line, which keeps au at the
 * highest id seen. Save, Delete, Clean and the constructor null the cached list, so the next Fill
 * rebuilds it. AddTimes and GetAmounts reach the table through db and use the day from TimeManager
 * to keep one running total for the current day.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DB
{
	public class FountainAmountDAO : DAOTable<FountainAmount>
	{

		private DAO db;

		/// <summary>
		/// Rows are keyed by id, so a second row with the same id replaces the first.
		/// </summary>
		private Dictionary<int, FountainAmount> data;


		public delegate void UpdateFunction(FountainAmount obj);


		public FountainAmountDAO(DAO _db)
		{
			db = _db;

			data = new Dictionary<int, FountainAmount>();
			dataList = null;
			Init();

		}

		protected override void Init()
		{

			tableName = "FountainAmount";
			isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			return new FountainAmount().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator,int numberOfFields)
		{
			FountainAmount tempData = new FountainAmount();
			// A line ParseData rejects is skipped.
			if (!tempData.ParseData(lineData, translator,numberOfFields)) return;
			data[tempData.id] = tempData;
			if (tempData.id > au)
				au = tempData.id;
		}

		public override List<FountainAmount> GetListData()
		{
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new FountainAmount().GetColumnNames();
		}



		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		public override void FinishLoad()
		{

		}


		#region Interfaz



		private void AutoIncrement(FountainAmount o) {
			au = o.AutoIncrement(au);
		}


		public virtual void Save(FountainAmount o,bool autoinc = true) {

			if (isReadOnly)
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if(autoinc)
				AutoIncrement(o);
			// Once AutoIncrement has run, an id of 0 has been replaced, so new rows do not
			// overwrite each other under key 0.
			data[o.id] = o;
			dataList = null;

			
		}

		public virtual bool Delete(FountainAmount o) {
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

		public FountainAmount GetByID(int _pk) {

            FountainAmount o = null;
            data.TryGetValue(_pk, out o);
            return (o);
		}

		public List<FountainAmount> Fill()
		{
			// The same cached list instance is returned until a Save, Delete or Clean nulls it.
			if (dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}

		public List<int> GetIdsList(Predicate<FountainAmount> pred)
		{
			List<int> ids = new List<int>();
			Fill();
			List<FountainAmount> temp = null;
			if (pred == null)
			{
				temp = dataList;
			}
			else
			{
				temp = dataList.FindAll(pred);
			}

			foreach (var element in temp)
			{
				ids.Add(element.id);
			}
			return ids;
		}


		public FountainAmount GetData(Predicate<FountainAmount> pred, Comparison<FountainAmount> comp = null, bool isShuffle = false)
		{
			List<FountainAmount> result = FillData(pred, comp, 1, isShuffle);
			if (result.Count >0)
				return result[0];

			return null;
		}

		public List<FountainAmount> FillData(Predicate<FountainAmount> pred, Comparison<FountainAmount> comp = null, int limit= -1, bool isShuffle = false)
		{
			List<FountainAmount> result = new List<FountainAmount>();
			if (pred != null)
			{
				Fill();
				// With a limit of 1 and no sorting or shuffling, Find stops at the first match
				// instead of collecting every match.
				if(limit==1 && !isShuffle && comp == null)
				{
					var r = dataList.Find(pred);
					if (r != null)
						result.Add(r);
				}
				else
					result.AddRange(dataList.FindAll(pred));
			}
			else
			{
				result.AddRange(Fill());
			}

			if(isShuffle)
				result.Shuffle();
			else if(comp != null)
				result.Sort(comp);
			// A limit of -1 or 0 never trims the result. For example, a limit of 3 with 5 matches
			// removes the last 2.
			if (limit > 0 && limit < result.Count)
				result.RemoveRange(limit, result.Count - limit);

			return result;
		}


		public void UpdateData(UpdateFunction _updateFunc, Predicate<FountainAmount> pred)
		{
			Fill();
			List<FountainAmount> temp = null;
			if (pred == null)
			{
				temp = dataList;
			}
			else
			{
				temp = dataList.FindAll(pred);
			}
			if (_updateFunc != null)
			{
				foreach (FountainAmount o in temp)
				{
					_updateFunc(o);

				}
			}

			
		}

		public void DeleteData(Predicate<FountainAmount> pred)
		{
			Fill();
			List<FountainAmount> temp = null;
			if (pred == null)
			{
				temp = dataList;
			}
			else
			{
				temp = dataList.FindAll(pred);
			}

			// Delete only nulls the dataList field, and temp still points to the old list, so this
			// loop is not disturbed.
			foreach (FountainAmount o in temp)
			{
				Delete(o);
			}


		}
		// campo day
		public FountainAmount GetByDay(int _day)
		{
			foreach (var o in data)
				if (o.Value.day == _day)
					return o.Value;
			return null;
		}

		// campo amount
		public FountainAmount GetByAmount(int _amount)
		{
			foreach (var o in data)
				if (o.Value.amount == _amount)
					return o.Value;
			return null;
		}

		// campo day
		public FountainAmount GetLastByDay(int _day)
		{
			FountainAmount lastO = null;
			foreach (var o in data)
			if (o.Value.day == _day)
					lastO = o.Value;
			return lastO;
		}

		// campo amount
		public FountainAmount GetLastByAmount(int _amount)
		{
			FountainAmount lastO = null;
			foreach (var o in data)
				if (o.Value.amount == _amount)
					lastO = o.Value;
			return lastO;
		}


		// campo day
		public List<FountainAmount> FillByDay(int _day)
		{
			List<FountainAmount> listO = new List<FountainAmount>();
			foreach (var o in data)
				if (o.Value.day == _day)
					listO.Add(o.Value);
			return listO;
		}

		// campo amount
		public List<FountainAmount> FillByAmount(int _amount)
		{
			List<FountainAmount> listO = new List<FountainAmount>();
			foreach (var o in data)
				if (o.Value.amount == _amount)
					listO.Add(o.Value);
			return listO;
		}


		public void AddTimes(FountainAmount f, int amount)
		{
			// The current time value is cast to int and compared with each row's day.
			List<FountainAmount> l = db.FountainAmount.FillData(o => o.day == (int)ManagerSingleton<TimeManager>.get.Time.Value);

			if (l.Count == 0)
			{
				// When no row exists for today, f itself becomes today's row and gets a fresh id
				// through Save.
				l = new List<FountainAmount>();
				l.Add(f);
				l[0].day = (int)ManagerSingleton<TimeManager>.get.Time.Value;
				l[0].amount = amount;
				Save(l[0], true);
				return;
			}

			
			// For an existing row, f is ignored and the amount is added in place. The cached list
			// holds the same object, so it stays current without a Save.
			l[0].amount += amount;

		}

		public int GetAmounts()
		{
			List<FountainAmount> l = db.FountainAmount.FillData(o =>
																o.day == (int)ManagerSingleton<TimeManager>.get.Time.Value);

			if (l.Count > 0)
			{
				// If several rows share today's day, only the first one found is read.
				return l[0].amount;
			}

			return 0;
		}

		#endregion

	}

}
