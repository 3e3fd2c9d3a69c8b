/*
 * Keeps an editable in-memory table of item-use records keyed by their string id, loaded one
 * tab-separated line at a time. A loader first calls FillTranslator with the header to map
 * columns, then AddParseData once per row. The base class's dataList field holds a list snapshot
 * of the dictionary: every write resets it to null and Fill rebuilds it on demand. Queries either
 * filter that snapshot with predicates or walk the dictionary directly, and Get creates a
 * zero-count record the first time an id is asked for.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
public class ItemUseDataDAO : DAOTable<ItemUseData> {
	

	#region constructores 

	private DAO db;
	
	/// <summary>
	/// Primary store with one record per id, so a later row or Save with the same id replaces the
	/// earlier one.
	/// </summary>
	private Dictionary<string, ItemUseData> data;
	
	
	public ItemUseDataDAO (DAO _db) {
		db = _db;
	
		data = new Dictionary<string, ItemUseData>();
		// A null dataList marks the snapshot as stale; Fill rebuilds it on next use.
		this.dataList = null;
		Init();
	}


	#endregion 

	protected override void Init () {
	this.tableName="ItemUseData";
	// Not read-only, so Save and Delete work on this table.
	isReadOnly = false;

	}
	
	public override int FillTranslator(string campos,int[] translator) {
		ItemUseData o = new ItemUseData();
		return o.FillTranslator( campos, translator );
	}
	
	public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
		ItemUseData o = new ItemUseData();
		// A row that fails to parse is dropped without error, and the table keeps what it had.
		if (!o.ParseData(lineData, translator, numberOfFields)) return;
		
		data[o.id] = o;
	}

	public override List<ItemUseData> GetListData() {
		return data.Values.ToList();
	}
	
	public override string GetColumnNamesFormat() {
		ItemUseData o = new ItemUseData();
		return o.GetColumnNames();
	}
	
	public override void Clean() {
		data.Clear();
		this.dataList = null;
	}
	public override void FinishLoad() {
		
	}
	#region metodos de instancia
	
	private void AutoIncrement(ItemUseData o)
	{
	}	
	
	/// <summary>
	/// The id is stored as given even with autoinc true, because AutoIncrement here does nothing;
	/// the record goes in under its id and the snapshot is reset.
	/// </summary>
	public virtual void Save( ItemUseData o, bool autoinc = true)
	{
		if(isReadOnly)
		throw new ArgumentException( "no puedes cambiar el valor de una tabla estatica","estatica");
		
		
		if(autoinc)
		AutoIncrement(o);
		
		
		data[o.id] = o;
		this.dataList = null;	
	}
	
	/// <summary>
	/// Removes by id only, so any object carrying a matching id deletes the stored one; returns
	/// false when the id is absent.
	/// </summary>
	public virtual bool Delete( ItemUseData o)
	{
		if(isReadOnly)
		throw new ArgumentException( "no puedes cambiar el valor de una tabla estatica","estatica");
		
		
		bool ret = false;
		
		if( data.ContainsKey(o.id) )
		{
			data.Remove(o.id);
			
			this.dataList = null;
			ret = true;
		}
		return ret;	
	}

public ItemUseData GetByID(  string _pk)
		{
			ItemUseData ret = null;
			
			data.TryGetValue(_pk, out ret) ;
			return ret;
			
		}

		/// <summary>
		/// Builds the snapshot once and hands back the same list instance until a write resets it,
		/// so callers should not change that list.
		/// </summary>
		public List<ItemUseData> Fill()
		{
			if(this.dataList == null)
				this.dataList = data.Values.ToList();
			return this.dataList;
		}

		public List<string> GetIdsList(Predicate<ItemUseData> pred)
		{
			List<string> list = new List<string>();

			Fill();

			List<ItemUseData> newlist = null;

			if(pred == null)
				newlist = this.dataList;
			else
				newlist = this.dataList.FindAll(pred);

			foreach(ItemUseData o in newlist)
			{
				list.Add(o.id);
			}

			return list;
		}

		public 	ItemUseData GetData(System.Predicate<ItemUseData> pred, Comparison<ItemUseData> comp = null, bool isShuffle = false)
		{
			List<ItemUseData> list = FillData(pred,comp, 1, isShuffle);
		if(list.Count>0)
			return list[0];
			return null;
		}

		/// <summary>
		/// Always returns a new list, so sorting or trimming never touches the snapshot. Example:
		/// limit 2 with five matches and a comparison sorts all five, then removes the last three.
		/// </summary>
		public 	List<ItemUseData> FillData(System.Predicate<ItemUseData> pred, Comparison<ItemUseData> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<ItemUseData> list = new List<ItemUseData>();

			if( pred != null)
		{
			Fill();

			// With one result wanted and no ordering, only the first match is needed.
			if( limit == 1 && !isShuffle && comp == null )
			{
				ItemUseData target = this.dataList.Find(pred);
				if(target != null)
					list.Add(target);
			}
			else
			{
				list.AddRange( this.dataList.FindAll(pred) );
			}
		}else{
			list.AddRange(Fill());
		}

		// Shuffle takes priority over comp when both are given.
		if (isShuffle)
			list.Shuffle();
		else if(comp!=null)
			list.Sort(comp);

			if(limit>0 && limit<list.Count)
			list.RemoveRange(limit, list.Count-limit);

		return list;
		}
		
		
			public delegate void UpdateFunction(ItemUseData obj);

		
		public void  UpdateData(  UpdateFunction _updateFunc, System.Predicate<ItemUseData> pred)
		{
			Fill();
			List<ItemUseData> datalist = null;

			if(pred == null)
				datalist = this.dataList;
			else
				datalist = this.dataList.FindAll(pred);

			
			if(_updateFunc != null) {
				foreach(ItemUseData item in datalist)
				{
					_updateFunc(item);
				}
			}
		}
		
		/// <summary>
		/// The loop walks a list captured before the first Delete nulls the snapshot, so removals
		/// from the dictionary do not disturb the iteration.
		/// </summary>
		public void  DeleteData( System.Predicate<ItemUseData> pred)
		{
			Fill();
			List<ItemUseData> datalist = null;

			if(pred == null)
				datalist = this.dataList;
			else
				datalist = this.dataList.FindAll(pred);
			
			
			foreach(ItemUseData item in datalist)
			{
				Delete(item);
			}
		}
   
	/// <summary>
	/// Which match counts as first here, and last in GetLastByNum_Videos, depends on the
	/// dictionary's enumeration order.
	/// </summary>
	public ItemUseData GetByNum_Videos(  int _num_videos)
	{
		foreach(KeyValuePair<string, ItemUseData> item in data)
		{
			if( item.Value.num_videos == _num_videos)
				return item.Value;
		}

		return null;		
	}
	
	public ItemUseData GetLastByNum_Videos(  int _num_videos)
	{
		ItemUseData ret = null;
		
		foreach(KeyValuePair<string, ItemUseData> item in data)
		{
			if( item.Value.num_videos == _num_videos )
				ret = item.Value;
		}
 		return ret;
	}
	
	public List<ItemUseData> FillByNum_Videos(  int _num_videos)
	{
		List<ItemUseData> list = new List<ItemUseData>();
		
		foreach(KeyValuePair<string, ItemUseData> item in data)
		{
			if( item.Value.num_videos == _num_videos )
		        list.Add(item.Value);
		}

 		return list;
	}
	
	public ItemUseData Get(ItemID item)
	{
		return Get(item.ToString());
	}
	
	/// <summary>
	/// Never returns null for an id: a missing one gets a new record with num_videos 0 that is
	/// saved at once.
	/// </summary>
	public ItemUseData Get(string item)
	{
		ItemUseData itemUseData = GetByID(item);

		if(itemUseData == null)
		{
			itemUseData = new ItemUseData();

			itemUseData.id = item;
			itemUseData.num_videos = 0;

			Save(itemUseData);
		}

		return itemUseData;
	}
	#endregion
}
}
