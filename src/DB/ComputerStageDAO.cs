/*
 * Holds the read-only table of computer-part upgrade levels and tracks which level each part has
 * reached. The reached level is not stored here but in the Variable table, under a key built from
 * the part's name, and a missing entry counts as level 1. GetComputerStage and
 * GetNextComputerStage combine that level with the part to find rows here. IncreaseComputerStage
 * moves the level on only while a next row exists. The load, cache and query helpers work as in
 * the other tables, but Init marks this table read-only, so Save and Delete always throw.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
	public class ComputerStageDAO: DAOTable<ComputerStage> {
		
		DB.DAO db;
		
		Dictionary<int, ComputerStage> data;

		public ComputerStageDAO (DB.DAO _db) {
			db=_db;
			data= new Dictionary<int, ComputerStage>();
			dataList=null;
			Init();
		}
		
		protected override void Init() { 
			tableName="ComputerStage";
			// Because the table is read-only, Save, Delete and DeleteData on any matching row all
			// throw ArgumentException, so rows come only from AddParseData during load.
			isReadOnly=true;
		}
						

		public override int FillTranslator(string campos, int[] translator) {
			return (new ComputerStage()).FillTranslator(campos,translator);
		}

		/// <summary>
		/// Each line's id becomes its dictionary key, and au tracks the highest id loaded.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
			ComputerStage newItem = new ComputerStage();
			if (!newItem.ParseData(lineData, translator, numberOfFields)) return;
			data[newItem.id] = newItem;
			if (newItem.id > au) {
				au = newItem.id;
			}
		}

		public override List<ComputerStage> GetListData(){
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat(){
			return (new ComputerStage()).GetColumnNames();
		}
		
		public override void Clean(){
			data.Clear();
			dataList=null;
		}

		public override void FinishLoad(){
			
		}
		
		void AutoIncrement(ComputerStage o) {
			au=o.AutoIncrement(au);
		}

		public virtual void Save(ComputerStage o,bool autoinc=true){
			if (isReadOnly==true) {
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}

			if (autoinc) {
				AutoIncrement(o);
			}
			data[o.id] = o;
			dataList=null;
		}
		public virtual bool Delete(ComputerStage o) {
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
		public ComputerStage GetByID(int _pk){
			ComputerStage value = null;
			data.TryGetValue(_pk,out value);
				
			return value;
		}
		
		#region data Methods
		/// <summary>
		/// The cached list is rebuilt from the dictionary only after Clean sets it to null, since
		/// this table's Save and Delete throw before resetting it.
		/// </summary>
		public List<ComputerStage> Fill(){
			if (dataList==null) {
				dataList=data.Values.ToList();
			}
			
			return dataList;
		}
		
		public List<int> GetIdsList(Predicate<ComputerStage> pred){
			List<int> data = new List<int>();
			Fill();

			List<ComputerStage> filtrado=null;
			if (pred==null) {
				filtrado=dataList;
			}else {
				filtrado = dataList.FindAll(pred);
			}

			foreach(ComputerStage r in filtrado) {
				data.Add(r.id);				
			}
			
			return data;
		}

		public ComputerStage GetData(Predicate<ComputerStage> pred,Comparison<ComputerStage> comp=null,bool isShuffle=false){
			List<ComputerStage> lista=FillData(pred, comp, 1, isShuffle);
			
			if (lista.Count > 0) {
				return lista[0];
			}
			
			return null;
		}
		/// <summary>
		/// A limit of -1 returns every match, and a requested sort is skipped when shuffling.
		/// </summary>
		public List<ComputerStage>FillData(Predicate<ComputerStage> pred, Comparison<ComputerStage> comp=null,int limit=-1,bool isShuffle=false) {
			List<ComputerStage> data = new List<ComputerStage> ();

			if (pred != null) {
				Fill();
				if (limit==1 && isShuffle==false && comp==null) {
					ComputerStage tmpData = dataList.Find(pred);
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
			if (limit >0 && limit<data.Count) {
				data.RemoveRange(limit,(data.Count-limit));
			}

			
			return data;
		
		}


		
		public delegate void UpdateFunction(ComputerStage obj);
			
		/// <summary>
		/// Objects are changed in place among the loaded rows, and the cache keeps pointing at
		/// those same objects.
		/// </summary>
		public void UpdateData(UpdateFunction _updateFunc,  Predicate<ComputerStage> pred){
			Fill();

			List<ComputerStage> filtrado=null;
			if (pred==null) {
				filtrado=dataList;
			}else {
				filtrado = dataList.FindAll(pred);
			}

			if (_updateFunc!=null) {
				foreach(ComputerStage r in filtrado) {
					_updateFunc(r);
				}
			}
		}


		public void DeleteData(Predicate<ComputerStage> pred) {
			Fill();

			List<ComputerStage> filtrado=null;
			if (pred == null) {
				filtrado=dataList;
			}else {
				filtrado = dataList.FindAll(pred);
			}

			foreach(ComputerStage r in filtrado) {
				Delete(r);
			}
		}
		#endregion
		
		#region index methods

		/// <summary>
		/// Every level of a part matches, so which row comes back depends on dictionary enumeration
		/// order, not on level.
		/// </summary>
		public ComputerStage GetByComputer_Part(ComputerPart _computer_part) {
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.computer_part==_computer_part) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
			
		public ComputerStage GetByLevel(int _level) {
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.level==_level) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
			
		public ComputerStage GetByMemory_Space(int _memory_space) {
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.memory_space==_memory_space) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
			
		public ComputerStage GetByComponent_Points(int _component_points) {
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.component_points==_component_points) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
			
		public ComputerStage GetByRender_Points(int _render_points) {
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.render_points==_render_points) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
			
		public ComputerStage GetByPrice(int _price) {
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.price==_price) {
					return _key.Value;
					
				}
			}
			
			
			return null;
		}
			
		/// <summary>
		/// Keeps overwriting tmp, so it returns the last match in enumeration order, or null if
		/// nothing matches.
		/// </summary>
		public ComputerStage GetLastByComputer_Part(ComputerPart _computer_part) {
			ComputerStage tmp=null;
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.computer_part==_computer_part) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
			
		public ComputerStage GetLastByLevel(int _level) {
			ComputerStage tmp=null;
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.level==_level) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
			
		public ComputerStage GetLastByMemory_Space(int _memory_space) {
			ComputerStage tmp=null;
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.memory_space==_memory_space) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
			
		public ComputerStage GetLastByComponent_Points(int _component_points) {
			ComputerStage tmp=null;
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.component_points==_component_points) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
			
		public ComputerStage GetLastByRender_Points(int _render_points) {
			ComputerStage tmp=null;
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.render_points==_render_points) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
			
		public ComputerStage GetLastByPrice(int _price) {
			ComputerStage tmp=null;
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.price==_price) {
					tmp=_key.Value;
					
				}
			}
			
			
			return tmp;
		}
					

		/// <summary>
		/// Collects every row for that part, one per level, in dictionary enumeration order rather
		/// than sorted by level.
		/// </summary>
		public List<ComputerStage> FillByComputer_Part(ComputerPart _computer_part) {
			List<ComputerStage> tmp= new List<ComputerStage>();
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.computer_part==_computer_part) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					

		public List<ComputerStage> FillByLevel(int _level) {
			List<ComputerStage> tmp= new List<ComputerStage>();
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.level==_level) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					

		public List<ComputerStage> FillByMemory_Space(int _memory_space) {
			List<ComputerStage> tmp= new List<ComputerStage>();
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.memory_space==_memory_space) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					

		public List<ComputerStage> FillByComponent_Points(int _component_points) {
			List<ComputerStage> tmp= new List<ComputerStage>();
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.component_points==_component_points) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					

		public List<ComputerStage> FillByRender_Points(int _render_points) {
			List<ComputerStage> tmp= new List<ComputerStage>();
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.render_points==_render_points) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					

		public List<ComputerStage> FillByPrice(int _price) {
			List<ComputerStage> tmp= new List<ComputerStage>();
			foreach(KeyValuePair<int, ComputerStage> _key in data) {
				if (_key.Value.price==_price) {
					tmp.Add(_key.Value);
				}
			}
			return tmp;
		}
					
		#endregion
		/// <summary>
		/// Builds the Variable key from the enum name: ComputerPart.MemorySpace gives
		/// "CurrentStageMemorySpace". Renaming an enum member therefore changes the key that saved
		/// levels are read from.
		/// </summary>
		string GetVarKey(ComputerPart part){
			return "CurrentStage"+part.ToString();
		}

		/// <summary>
		/// Reads the part's current level from the Variable table, defaulting to 1, and returns the
		/// row with that level and part. A matching row must exist, because indexing the empty
		/// result throws ArgumentOutOfRangeException.
		/// </summary>
		public ComputerStage GetComputerStage(ComputerPart part){
			int stageID=1;
			Variable stage = db.Variable.GetByID(GetVarKey(part));
			if(stage != null){
				stageID = stage.value;
			}
			return FillData(o=> o.level == stageID && o.computer_part == part)[0];

		}
		/// <summary>
		/// Does the same lookup one level higher and returns null when no row has level+1 for that
		/// part, that is, at its top level.
		/// </summary>
		public ComputerStage GetNextComputerStage(ComputerPart part){
			int stageID=1;
			Variable stage = db.Variable.GetByID(GetVarKey(part));
			if(stage != null){
				stageID = stage.value;
			}
			List<ComputerStage> v = FillData(o=> o.level == stageID+1 && o.computer_part == part);
			if(v.Count == 0){
				return null;
			}
			return v[0];
		}
		
		/// <summary>
		/// Each getter reads only its own part's current row and that row's matching column, for
		/// example render points from the RenderPoints part's row.
		/// </summary>
		public int GetRenderPoints(){
			return GetComputerStage(ComputerPart.RenderPoints).render_points;
		}
		public int GetMemorySpace(){
			return GetComputerStage(ComputerPart.MemorySpace).memory_space;
		}
		public int GetComponentPoints(){
			return GetComputerStage(ComputerPart.ComponentPoints).component_points;
		}
		
		/// <summary>
		/// With no saved level the part counts as level 1, so the first call saves a Variable with
		/// value 2 without checking that a level-2 row exists. Later calls add 1 only if a row for
		/// the next level exists, so at the top level the value stays the same.
		/// </summary>
		public void IncreaseComputerStage(ComputerPart part) {
			Variable stage = db.Variable.GetByID(GetVarKey(part));
			if(stage == null){
				stage = new Variable(){id= GetVarKey(part), value = 2};
				db.Variable.Save(stage, true);
				return;
			}
			if(FillData(o=> o.level == stage.value+1 && o.computer_part == part).Count > 0){
				// The value is changed on the object returned by GetByID, and no Save call follows
				// here.
				stage.value +=1;
			}

		}
	}
	
	
}
