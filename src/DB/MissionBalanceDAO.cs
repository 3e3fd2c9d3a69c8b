/*
 * Loads the mission tuning table as read-only, keyed by string id, and after loading exposes
 * well-known rows as public fields. Rows arrive through FillTranslator and AddParseData.
 * FinishLoad then looks up each named entry, so those fields stay null until it runs, or when the
 * table has no row with that id. Because Init sets isReadOnly, Save and Delete throw, and
 * DeleteData throws whenever any record matches. Lookups either use the lazily rebuilt dataList
 * snapshot or scan the dictionary directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DB
{
public class MissionBalanceDAO : DAOTable<MissionBalance> {
	

	#region constructores 

	private DAO db;
	
	private Dictionary<string, MissionBalance> data;


/// <summary>
/// Named rows filled by FinishLoad; each is null if the table has no row with exactly that id.
/// </summary>
public MissionBalance 	NewOrdersRate;
public MissionBalance 	MinNewOrdersPerDay;
public MissionBalance 	MinNewOrdersForNotification;
public MissionBalance 	TerminalGapsMin;
public MissionBalance 	TerminalGapsMax;
public MissionBalance 	AppOrdersMin;
public MissionBalance 	AppOrdersMax;
public MissionBalance 	NDAPercentage;
public MissionBalance 	TimeMinOrder;
public MissionBalance 	TimeMaxOrder;
public MissionBalance 	NDATimeFactor;
public MissionBalance 	RewardScoreValueBase;
public MissionBalance 	RewardCriterialFactor;
public MissionBalance 	RewardTrendFactor;
public MissionBalance 	RewardRarityFactor;
public MissionBalance 	RewardFameFactor;
public MissionBalance 	RewardCurrencyFactor;
public MissionBalance 	RewardBrandFactor;
public MissionBalance 	DeliveryMoney;
	public MissionBalanceDAO (DAO _db) {
		db = _db;
	
		data = new Dictionary<string, MissionBalance>();
		this.dataList = null;
		Init();
	}


	#endregion 

	protected override void Init () {
	this.tableName="MissionBalance";
	// Read-only, so any call to Save or Delete throws ArgumentException.
	isReadOnly = true;

	}
	
	public override int FillTranslator(string campos,int[] translator) {
		MissionBalance o = new MissionBalance();
		return o.FillTranslator( campos, translator );
	}
	
	public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
		MissionBalance o = new MissionBalance();
		if (!o.ParseData(lineData, translator, numberOfFields)) return;
		
		// When ids repeat, the later row replaces the earlier one.
		data[o.id] = o;
	}

	public override List<MissionBalance> GetListData() {
		return data.Values.ToList();
	}
	
	public override string GetColumnNamesFormat() {
		MissionBalance o = new MissionBalance();
		return o.GetColumnNames();
	}
	
	public override void Clean() {
		data.Clear();
		this.dataList = null;
	}
	public override void FinishLoad() {
		// Exact, case-sensitive key lookups, since the dictionary uses the default string
		// comparer.
		NewOrdersRate = GetByID("NewOrdersRate");
		MinNewOrdersPerDay = GetByID("MinNewOrdersPerDay");
		MinNewOrdersForNotification = GetByID("MinNewOrdersForNotification");
		TerminalGapsMin = GetByID("TerminalGapsMin");
		TerminalGapsMax = GetByID("TerminalGapsMax");
		AppOrdersMin = GetByID("AppOrdersMin");
		AppOrdersMax = GetByID("AppOrdersMax");
		NDAPercentage = GetByID("NDAPercentage");
		TimeMinOrder = GetByID("TimeMinOrder");
		TimeMaxOrder = GetByID("TimeMaxOrder");
		NDATimeFactor = GetByID("NDATimeFactor");
		RewardScoreValueBase = GetByID("RewardScoreValueBase");
		RewardCriterialFactor = GetByID("RewardCriterialFactor");
		RewardTrendFactor = GetByID("RewardTrendFactor");
		RewardRarityFactor = GetByID("RewardRarityFactor");
		RewardFameFactor = GetByID("RewardFameFactor");
		RewardCurrencyFactor = GetByID("RewardCurrencyFactor");
		RewardBrandFactor = GetByID("RewardBrandFactor");
		DeliveryMoney = GetByID("DeliveryMoney");
	}
	#region metodos de instancia
	
	private void AutoIncrement(MissionBalance o)
	{
	}	
	
	/// <summary>
	/// Throws while isReadOnly is true, which Init sets for this table.
	/// </summary>
	public virtual void Save( MissionBalance o, bool autoinc = true)
	{
		if(isReadOnly)
		throw new ArgumentException( "no puedes cambiar el valor de una tabla estatica","estatica");
		
		
		if(autoinc)
		AutoIncrement(o);
		
		
		data[o.id] = o;
		this.dataList = null;	
	}
	
	public virtual bool Delete( MissionBalance o)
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

public MissionBalance GetByID(  string _pk)
		{
			MissionBalance ret = null;
			
			// An unknown id leaves ret null; a null id makes the dictionary lookup throw.
			data.TryGetValue(_pk, out ret) ;
			return ret;
			
		}

		/// <summary>
		/// Builds the snapshot only when a write or Clean has nulled it, and returns the shared
		/// instance.
		/// </summary>
		public List<MissionBalance> Fill()
		{
			if(this.dataList == null)
				this.dataList = data.Values.ToList();
			return this.dataList;
		}

		public List<string> GetIdsList(Predicate<MissionBalance> pred)
		{
			List<string> list = new List<string>();

			Fill();

			List<MissionBalance> newlist = null;

			if(pred == null)
				newlist = this.dataList;
			else
				newlist = this.dataList.FindAll(pred);

			foreach(MissionBalance o in newlist)
			{
				list.Add(o.id);
			}

			return list;
		}

		public 	MissionBalance GetData(System.Predicate<MissionBalance> pred, Comparison<MissionBalance> comp = null, bool isShuffle = false)
		{
			List<MissionBalance> list = FillData(pred,comp, 1, isShuffle);
		if(list.Count>0)
			return list[0];
			return null;
		}

		public 	List<MissionBalance> FillData(System.Predicate<MissionBalance> pred, Comparison<MissionBalance> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<MissionBalance> list = new List<MissionBalance>();

			if( pred != null)
		{
			Fill();

			// With one result wanted and no ordering, only the first match is needed, so the full
			// FindAll is skipped.
			if( limit == 1 && !isShuffle && comp == null )
			{
				MissionBalance target = this.dataList.Find(pred);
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

		if (isShuffle)
			list.Shuffle();
		else if(comp!=null)
			list.Sort(comp);

			// Example: limit 3 with two matches keeps both; a limit of -1 or 0 keeps everything.
			if(limit>0 && limit<list.Count)
			list.RemoveRange(limit, list.Count-limit);

		return list;
		}
		
		
			public delegate void UpdateFunction(MissionBalance obj);

		
		/// <summary>
		/// Runs the callback on each matching record. Nothing is saved or checked against
		/// isReadOnly, and the snapshot is left as it is.
		/// </summary>
		public void  UpdateData(  UpdateFunction _updateFunc, System.Predicate<MissionBalance> pred)
		{
			Fill();
			List<MissionBalance> datalist = null;

			if(pred == null)
				datalist = this.dataList;
			else
				datalist = this.dataList.FindAll(pred);

			
			if(_updateFunc != null) {
				foreach(MissionBalance item in datalist)
				{
					_updateFunc(item);
				}
			}
		}
		
		/// <summary>
		/// With the table read-only, the first matching record makes Delete throw; with no match
		/// nothing happens.
		/// </summary>
		public void  DeleteData( System.Predicate<MissionBalance> pred)
		{
			Fill();
			List<MissionBalance> datalist = null;

			if(pred == null)
				datalist = this.dataList;
			else
				datalist = this.dataList.FindAll(pred);
			
			
			foreach(MissionBalance item in datalist)
			{
				Delete(item);
			}
		}
   
	/// <summary>
	/// Compares floats for exact equality, so a value computed differently from the parsed one may
	/// not match.
	/// </summary>
	public MissionBalance GetByValue(  float _value)
	{
		foreach(KeyValuePair<string, MissionBalance> item in data)
		{
			if( item.Value.value == _value)
				return item.Value;
		}

		return null;		
	}
	
	/// <summary>
	/// Uses string equality, so null matches records whose description was never set.
	/// </summary>
	public MissionBalance GetByDescription(  string _description)
	{
		foreach(KeyValuePair<string, MissionBalance> item in data)
		{
			if( item.Value.description == _description)
				return item.Value;
		}

		return null;		
	}
	
	/// <summary>
	/// Keeps overwriting ret, so the result is the match seen last in dictionary enumeration order.
	/// </summary>
	public MissionBalance GetLastByValue(  float _value)
	{
		MissionBalance ret = null;
		
		foreach(KeyValuePair<string, MissionBalance> item in data)
		{
			if( item.Value.value == _value )
				ret = item.Value;
		}
 		return ret;
	}
	
	public MissionBalance GetLastByDescription(  string _description)
	{
		MissionBalance ret = null;
		
		foreach(KeyValuePair<string, MissionBalance> item in data)
		{
			if( item.Value.description == _description )
				ret = item.Value;
		}
 		return ret;
	}
	
	/// <summary>
	/// Collects every record whose value is exactly equal, in dictionary enumeration order.
	/// </summary>
	public List<MissionBalance> FillByValue(  float _value)
	{
		List<MissionBalance> list = new List<MissionBalance>();
		
		foreach(KeyValuePair<string, MissionBalance> item in data)
		{
			if( item.Value.value == _value )
		        list.Add(item.Value);
		}

 		return list;
	}
	
	public List<MissionBalance> FillByDescription(  string _description)
	{
		List<MissionBalance> list = new List<MissionBalance>();
		
		foreach(KeyValuePair<string, MissionBalance> item in data)
		{
			if( item.Value.description == _description )
		        list.Add(item.Value);
		}

 		return list;
	}
	#endregion 
}
}
