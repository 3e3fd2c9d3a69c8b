using System;
using System.Collections.Generic;
using System.Linq;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace DB
{
	 public class SaveGameEnergyDAO : DAOTable<SaveGameEnergy> {
		private DAO db;
		private Dictionary<int, SaveGameEnergy> data;

		public SaveGameEnergyDAO(DAO _db) {
			this.db = _db;
			data = new Dictionary<int, SaveGameEnergy>();
			this.dataList = null;
			this.Init();
		}

		protected override  void Init() {
			this.tableName = "SaveGameEnergy";
			this.isReadOnly = false;
		}

		public override int FillTranslator(string campos, int[] translator) {
			return new SaveGameEnergy().FillTranslator(campos,  translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
			SaveGameEnergy o = new SaveGameEnergy();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			this.data[o.id] = o;
			if ( o.id > au)
				au = o.id;
		}

		public override List<SaveGameEnergy> GetListData()
		{
			return this.data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
			return new SaveGameEnergy().GetColumnNames();
		}

		public override void Clean()
		{
			this.data.Clear();
			this.dataList = null;
		}

		public override void FinishLoad()
		{
		}

		private void AutoIncrement(SaveGameEnergy o)
		{
			au = o.AutoIncrement(au);
		}

		public virtual void Save(SaveGameEnergy o, bool autoinc=true) {
			if ( isReadOnly )
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			if ( autoinc) AutoIncrement(o);
			this.data[o.id] = o;
			this.dataList = null;
		}

		public virtual bool Delete(SaveGameEnergy o) {
			if ( isReadOnly )
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");
			if ( this.data.ContainsKey( o.id ) ) {
				this.data.Remove( o.id );
				this.dataList = null;
				return true;
			} else {
				return false;
			}
		}

		public SaveGameEnergy GetByID(int _pk)
		{
			SaveGameEnergy _data = null;
			data.TryGetValue(_pk, out _data);
			return _data;
		}

		public List<SaveGameEnergy> Fill()
		{
			if ( this.dataList == null ) {
				this.dataList = this.data.Values.ToList();
			}
			return this.dataList;
		}

		public List<int> GetIdsList(Predicate<SaveGameEnergy> pred)
		{
			List<int> lista = new List<int>();
			this.Fill();
			List<SaveGameEnergy> dataList = null;
			if ( pred == null )
				dataList = this.dataList;
			else
				dataList = this.dataList.FindAll(pred);
			foreach (SaveGameEnergy o in dataList)
			{
				lista.Add(o.id);
			}
			return lista;
		}

		public SaveGameEnergy GetData(Predicate<SaveGameEnergy> pred, Comparison<SaveGameEnergy> comp = null ,bool isShuffle = false)
		{
			List<SaveGameEnergy> lista = FillData(pred, comp,1, isShuffle);
			if ( lista.Count > 0)
				return lista[0];
			else
				return null;
		}

		public List<SaveGameEnergy> FillData(Predicate<SaveGameEnergy> pred, Comparison<SaveGameEnergy> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			if ( pred != null ) {
				this.Fill();
				if ( limit==1 && !isShuffle && comp==null)
				{
					SaveGameEnergy o = this.dataList.Find(pred);
					if ( o !=null )
						lista.Add(o);
				}
				else
				{
					lista.AddRange( this.dataList.FindAll(pred));
				}
			}
			else
			{
				lista.AddRange(this.Fill());
			}
			if ( isShuffle )
			{
				lista.Shuffle();
			}
			else if ( comp != null)
			{
					lista.Sort(comp);
			}
			if ( limit > 0 && limit < lista.Count)
			{
				lista.RemoveRange(limit, lista.Count - limit);
			}
			
			return lista;
		}

		public delegate void UpdateFunction(SaveGameEnergy obj);

		public void UpdateData(UpdateFunction _updateFunc, Predicate<SaveGameEnergy> pred)
		{
			this.Fill();
			List<SaveGameEnergy> dataList = null;
			if ( pred == null )
				dataList = this.dataList;
			else
				dataList = this.dataList.FindAll(pred);

			if ( _updateFunc != null )
			{
				foreach (SaveGameEnergy o in dataList)
				{
					_updateFunc(o);
				}
			}
		}

		public void DeleteData(Predicate<SaveGameEnergy> pred)
		{
			this.Fill();
			List<SaveGameEnergy> dataList = null;
			if ( pred == null )
				dataList = this.dataList;
			else
				dataList = this.dataList.FindAll(pred);
			foreach (SaveGameEnergy o in dataList)
			{
				Delete( o);
			}
		}

		public SaveGameEnergy GetByEnergy_Max( int _energy_max)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max==_energy_max)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetByEnergy_Current( float _energy_current)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_current==_energy_current)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetByEnergy_Max_Temp( int _energy_max_temp)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max_temp==_energy_max_temp)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetByEnergy_Max_Endtime( float _energy_max_endtime)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max_endtime==_energy_max_endtime)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetByEnergy_Expense_Mult( float _energy_expense_mult)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult==_energy_expense_mult)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetByEnergy_Expense_Mult_Temp( float _energy_expense_mult_temp)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult_temp==_energy_expense_mult_temp)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetByEnergy_Expense_Mult_Endtime( float _energy_expense_mult_endtime)
		{
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult_endtime==_energy_expense_mult_endtime)
					return keyvalue.Value;
			}
			return null;
		}

		public SaveGameEnergy GetLastByEnergy_Max( int _energy_max)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max==_energy_max)
					o = keyvalue.Value;
			}
			return o;
		}

		public SaveGameEnergy GetLastByEnergy_Current( float _energy_current)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_current==_energy_current)
					o = keyvalue.Value;
			}
			return o;
		}

		public SaveGameEnergy GetLastByEnergy_Max_Temp( int _energy_max_temp)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max_temp==_energy_max_temp)
					o = keyvalue.Value;
			}
			return o;
		}

		public SaveGameEnergy GetLastByEnergy_Max_Endtime( float _energy_max_endtime)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max_endtime==_energy_max_endtime)
					o = keyvalue.Value;
			}
			return o;
		}

		public SaveGameEnergy GetLastByEnergy_Expense_Mult( float _energy_expense_mult)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult==_energy_expense_mult)
					o = keyvalue.Value;
			}
			return o;
		}

		public SaveGameEnergy GetLastByEnergy_Expense_Mult_Temp( float _energy_expense_mult_temp)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult_temp==_energy_expense_mult_temp)
					o = keyvalue.Value;
			}
			return o;
		}

		public SaveGameEnergy GetLastByEnergy_Expense_Mult_Endtime( float _energy_expense_mult_endtime)
		{
			SaveGameEnergy o = null;
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult_endtime==_energy_expense_mult_endtime)
					o = keyvalue.Value;
			}
			return o;
		}

		public List<SaveGameEnergy> FillByEnergy_Max( int _energy_max)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max==_energy_max)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

		public List<SaveGameEnergy> FillByEnergy_Current( float _energy_current)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_current==_energy_current)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

		public List<SaveGameEnergy> FillByEnergy_Max_Temp( int _energy_max_temp)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max_temp==_energy_max_temp)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

		public List<SaveGameEnergy> FillByEnergy_Max_Endtime( float _energy_max_endtime)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_max_endtime==_energy_max_endtime)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

		public List<SaveGameEnergy> FillByEnergy_Expense_Mult( float _energy_expense_mult)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult==_energy_expense_mult)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

		public List<SaveGameEnergy> FillByEnergy_Expense_Mult_Temp( float _energy_expense_mult_temp)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult_temp==_energy_expense_mult_temp)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

		public List<SaveGameEnergy> FillByEnergy_Expense_Mult_Endtime( float _energy_expense_mult_endtime)
		{
			List<SaveGameEnergy> lista = new List<SaveGameEnergy>();
			foreach (var keyvalue in this.data)
			{
				if ( keyvalue.Value.energy_expense_mult_endtime==_energy_expense_mult_endtime)
					lista.Add(keyvalue.Value);
			}
			return lista;
		}

	}
	
}
