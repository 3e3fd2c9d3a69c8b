/*
 * Holds inventory records in memory, keyed by id, and answers queries over them for the game's
 * storage spaces. Records enter through AddParseData during loading or through Save, and leave
 * through Delete. Every write drops the cached list dataList, which Fill rebuilds from the
 * dictionary on the next read, so each list-based query calls Fill first. FillData is the general
 * query behind GetData, GetInventory and most helpers: it filters, orders and trims a fresh list.
 * AddItem tops up a partly filled stack in the target space or places the item at the first free
 * position, RemoveInv takes amounts off stacks and deletes emptied ones, and capacity, prices and
 * trends are read through ManagerSingleton<DataManager>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DB
{
	/// <summary>
	/// Records live only in the data dictionary; dataList is a lazily built snapshot of its values
	/// and has to be reset to null after any change to data.
	/// </summary>
	public class InventoryDAO : DAOTable<Inventory>
	{
		private DAO db;
		/// <summary>
		/// Maps each record's id to the record, so a second record stored under the same id
		/// replaces the first.
		/// </summary>
		private Dictionary<int, Inventory> data;

		public InventoryDAO(DAO _db)
		{
			db=_db;
			// Starts with no records and no cached list; Init then names the table and leaves it
			// writable, which Save and Delete check before changing anything.
			data = new Dictionary<int, Inventory>();
			dataList = null;

			Init();
		}
		protected override void Init()
		{
			tableName = "Inventory";
			isReadOnly = false;
		}
		public override int FillTranslator(string campos, int[] translator)
		{
			// A throwaway Inventory fills the translator from the header names, and AddParseData
			// later passes that same array to ParseData for every line.
			return new Inventory().FillTranslator(campos, translator);
		}
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			// Each parsed line becomes a new record, and the translator tells ParseData which
			// column goes to which field.
			var t = new Inventory();
			if (!t.ParseData(lineData, translator, numberOfFields)) return;

			// Assigning by key means a repeated id in the loaded data keeps the last line read.
			data[t.id] = t;
			// After loading, au equals the largest id parsed, and Save later passes that value to
			// the record's AutoIncrement.
			if (t.id > au)
			{
				au = t.id;
			}
		}
		public override List<Inventory> GetListData()
		{
			// Returns a new list on every call, built straight from the dictionary without
			// touching the dataList cache.
			return data.Values.ToList();
		}
    
		public override string GetColumnNamesFormat()
		{
			return new Inventory().GetColumnNames();
		}
		
		public override void Clean()
		{
			// Both the records and the cached list go, so the next Fill builds an empty list.
			data.Clear();
			dataList = null;
		}
    
		public override void FinishLoad()
		{
		}

		private void AutoIncrement(Inventory o)
		{
			// The record's AutoIncrement receives the current au, and its return value becomes the
			// new au.
			au=o.AutoIncrement(au);
		}
		public virtual void Save(Inventory o, bool autoinc=true)
		{
			if(isReadOnly == true)
			{
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			// AutoIncrement runs before the record is stored, so the key below is whatever id the
			// record holds after that call. With autoinc false the caller's id is used as is and
			// overwrites any record already stored under it.
			if (autoinc)
			{
				AutoIncrement(o);
			}
			data[o.id]=o;
			// Dropping the cache makes the next Fill include this record; lists handed out earlier
			// keep their old contents.
			dataList = null;
		}
		public virtual bool Delete(Inventory o)
		{
			if(isReadOnly == true)
			{
				throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			}
			// Removal goes by id, so whatever record holds o's id is removed, even a different
			// object. When the id is absent the method returns false and leaves the cache alone.
			if (data.ContainsKey (o.id))
			{
				data.Remove (o.id);
				dataList = null;
				return true;
			}

			return false;
		}
		//POR CADA PK UN GET
		public Inventory GetByID(int _pk)
		{
			// Direct dictionary lookup by primary key; null when no record has that id.
			Inventory found = null;
			data.TryGetValue(_pk, out found);
			return found;
		}
    
		public List<Inventory> Fill()
		{
			// The cached list is rebuilt only after Save, Delete or Clean reset it, so callers get
			// the same list object between changes, and anything they change in it shows up in
			// later queries.
			if (dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}
		
		//GET DE LA LISTA DE IDS QUE CUMPLE UN PREDICADO
		public List <int> GetIdsList(Predicate<Inventory> pred)
		{
			// With a null predicate the ids of every record come back, in the cached list's order.
			List<int> listaIDs = new List <int>();
			Fill();
			List<Inventory> copyList = null;

      if (pred == null)
      {
        copyList = dataList;
      }
      else
      {
        // FindAll copies the matches into a new list, so only the null-predicate path walks the
        // cache itself.
        copyList = dataList.FindAll(pred);
      }

			foreach(Inventory o in copyList)
			{
				listaIDs.Add(o.id);
			}

			return listaIDs;
		}
      /// <summary>
    /// Fill inventory with the given predicate and get the first one found, use FillInventory if you want to get the first x objects.
    /// </summary>
    /// <param name="pred">Predicate to compare.</param>
    /// <param name="comp">Comparision setting for Sort function, will not work if you want to get the shuffled data.</param>
    /// <param name="isShuffle">Shuffle the data before getting the first object.</param>
    /// <returns>Returns first object of the filled inventory, will return null if no object found.</returns>
		public Inventory GetData(Predicate<Inventory> pred, Comparison<Inventory> comp=null, bool isShuffle=false)
		{
      // Asks FillData for at most one match. Without comp or shuffle this uses FillData's Find
      // path; otherwise the whole filtered list is ordered first and element 0 is taken, for
      // example the lowest position when comp compares positions.
      var data = FillData(pred, comp, 1, isShuffle);
      if (data.Count > 0)
      {
        return data[0];
      }

      return null;
		}
    /// <summary>
    /// Fill inventory with the conditions in the predicate, given limit, and with the shuffle.
    /// </summary>
    /// <param name="pred">Predicate to compare.</param>
    /// <param name="comp">Comparision setting for Sort function, will not work if you want to get the shuffled data.</param>
    /// <param name="limit">Limit size of the filling, if the limit is bigger than the inventory size, then the whole data will be returned.</param>
    /// <param name="isShuffle">Randomize the return data.</param>
    /// <returns>Inventory data.</returns>
    public List<Inventory> FillData(Predicate<Inventory> pred, Comparison<Inventory> comp=null, int limit=-1, bool isShuffle=false)
		{
			// The result is always a new list, so callers may reorder or shrink it without
			// touching the cache.
			List<Inventory> listFinal = new List<Inventory>();
			
      if(pred != null)
			{
				Fill();

				// Only this combination can stop at the first match, because ordering or shuffling
				// needs every match before one can be picked.
				if (limit == 1 && !isShuffle && comp == null)
				{
					Inventory t = dataList.Find(pred);
					if (t != null)
					{
						listFinal.Add(t);
					}
				}
				else
				{
					listFinal.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				// A null predicate copies every record into the result.
				listFinal.AddRange(Fill());
			}

      // Shuffling takes priority: when isShuffle is true the comparison is never applied.
      if (isShuffle == true)
      {
        listFinal.Shuffle();
      }
      else if(comp != null)
      {
        // List.Sort is not stable, so records that compare equal may come back in any order.
        listFinal.Sort(comp);
      }

      // Only limits above 0 trim the list. A limit of -1 or 0 keeps everything, and limit 1 with a
      // comparison or shuffle keeps the front of the ordered list. With limit 3 and 5 matches,
      // RemoveRange(3, 2) leaves the first three.
      if (limit > 0)
      {
        if (limit < listFinal.Count)
        {
          listFinal.RemoveRange(limit, listFinal.Count - limit);
        }
      }

      return listFinal;
		}

		/// <summary>
		/// The function receives each stored record itself, so the changes it makes land in the
		/// table without a Save.
		/// </summary>
		public delegate void UpdateFunction (Inventory obj);
		public void UpdateData(UpdateFunction _updateFunc, Predicate<Inventory> pred)
		{
			Fill();

			List<Inventory> copyList = null;

			// A null predicate hands every record to the update function, and a null function
			// leaves everything untouched.
			if (pred == null)
			{
				copyList = dataList;
			}
			else
			{
				copyList = dataList.FindAll(pred);
			}

			if (_updateFunc != null)
			{
				foreach (Inventory o in copyList)
				{
					_updateFunc (o);
				}
			}
		}

      /// <summary>
    /// Just clear the filled inventory from a predicate.
    /// </summary>
    /// <param name="pred">Predicate to compare.</param>
    public void DeleteData(Predicate<Inventory> pred)
		{
			// Matches are gathered before any removal, and Delete only resets the dataList field,
			// not the list object being walked, so the loop sees every match. A null predicate
			// removes every record.
			Fill();

			List<Inventory> copyList = null;
			
      if (pred == null)
			{
				copyList = dataList;
			}
			else
			{
				copyList = dataList.FindAll(pred);
			}

			foreach (Inventory o in copyList)
			{
				Delete(o);
			}
    }
		//POR CADA FIELD UN GET
		public Inventory GetById_Item(string _id_item)
		{
			// Scans the dictionary and returns the first record whose id_item equals the string,
			// in the dictionary's enumeration order and from any space. Each GetBy method below
			// does the same for one field and returns null when nothing matches.
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.id_item == _id_item)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByAmount(int _amount)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.amount == _amount)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByPosition(int _position)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.position == _position)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByPurchase_State(PurchaseState _purchase_state)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.purchase_state == _purchase_state)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetBySpace(InventorySpace _space)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.space == _space)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByEquiped(bool _equiped)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.equiped == _equiped)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByParent_Id(int _parent_id)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.parent_id == _parent_id)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByX(int _x)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.x == _x)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByY(int _y)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.y == _y)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByLevel(int _level)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.level == _level)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByRotation(int _rotation)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.rotation == _rotation)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByType(InventoryItemType _type)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.type == _type)
				{
					return entry.Value;
				}
			}
			return null;
		}
		/// <summary>
		/// The float comparison is exact, so only an identical stored value matches;
		/// GetLastByPurchase_Date, the obsolescence variants and the matching FillBy methods behave
		/// the same way.
		/// </summary>
		public Inventory GetByPurchase_Date(float _purchase_date)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.purchase_date == _purchase_date)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByObsolescence_Date(float _obsolescence_date)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.obsolescence_date == _obsolescence_date)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByItem_State(ItemState _item_state)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.item_state == _item_state)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetBySkin_Variant(int _skin_variant)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.skin_variant == _skin_variant)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByIs_New(bool _is_new)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.is_new == _is_new)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByMessage_Author(string _message_author)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.message_author == _message_author)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByPackage_Message(string _package_message)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.package_message == _package_message)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByLuminosity(int _luminosity)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.luminosity == _luminosity)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByIsnewcloth(bool _isNewCloth)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.isNewCloth == _isNewCloth)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByIs_Item_Bought(bool _is_item_bought)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.is_item_bought == _is_item_bought)
				{
					return entry.Value;
				}
			}
			return null;
		}
		public Inventory GetByCurrent_Room(Room _current_room)
		{
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.current_room == _current_room)
				{
					return entry.Value;
				}
			}
			return null;
		}
		
		//GET DE FILTRADO POR CAMPOS, EL ÚLTIMO (MÁS NUEVO) REGISTRO QUE CUMPLA LA CONDICIÓN
		public Inventory GetLastById_Item(string _id_item)
		{
			// Walks every record and keeps overwriting last, so the result is the last match in the
			// dictionary's enumeration order; no id or date is compared. The GetLastBy methods
			// below all follow this pattern.
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.id_item == _id_item)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByAmount(int _amount)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.amount == _amount)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByPosition(int _position)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.position == _position)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByPurchase_State(PurchaseState _purchase_state)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.purchase_state == _purchase_state)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastBySpace(InventorySpace _space)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.space == _space)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByEquiped(bool _equiped)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.equiped == _equiped)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByParent_Id(int _parent_id)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.parent_id == _parent_id)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByX(int _x)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.x == _x)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByY(int _y)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.y == _y)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByLevel(int _level)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.level == _level)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByRotation(int _rotation)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.rotation == _rotation)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByType(InventoryItemType _type)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.type == _type)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByPurchase_Date(float _purchase_date)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.purchase_date == _purchase_date)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByObsolescence_Date(float _obsolescence_date)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.obsolescence_date == _obsolescence_date)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByItem_State(ItemState _item_state)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.item_state == _item_state)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastBySkin_Variant(int _skin_variant)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.skin_variant == _skin_variant)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByIs_New(bool _is_new)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.is_new == _is_new)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByMessage_Author(string _message_author)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.message_author == _message_author)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByPackage_Message(string _package_message)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.package_message == _package_message)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByLuminosity(int _luminosity)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.luminosity == _luminosity)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByIsnewcloth(bool _isNewCloth)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.isNewCloth == _isNewCloth)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByIs_Item_Bought(bool _is_item_bought)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.is_item_bought == _is_item_bought)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		public Inventory GetLastByCurrent_Room(Room _current_room)
		{
			Inventory last = null;
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.current_room == _current_room)
				{
					 last = entry.Value;
				}
			}
			return last;
		}
		
		//GET DE FILTRADO POR CAMPOS, TODOS LOS REGISTROS QUE CUMPLA LAS CONDICIONES
		public List <Inventory> FillById_Item(string _id_item)
		{
			// Collects every record whose field matches into a new list, in dictionary order,
			// across all spaces and including stacks at zero. The FillBy methods below repeat this
			// for one field each.
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.id_item == _id_item)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByAmount(int _amount)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.amount == _amount)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByPosition(int _position)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.position == _position)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByPurchase_State(PurchaseState _purchase_state)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.purchase_state == _purchase_state)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillBySpace(InventorySpace _space)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.space == _space)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByEquiped(bool _equiped)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.equiped == _equiped)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByParent_Id(int _parent_id)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.parent_id == _parent_id)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByX(int _x)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.x == _x)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByY(int _y)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.y == _y)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByLevel(int _level)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.level == _level)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByRotation(int _rotation)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.rotation == _rotation)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByType(InventoryItemType _type)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.type == _type)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByPurchase_Date(float _purchase_date)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.purchase_date == _purchase_date)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByObsolescence_Date(float _obsolescence_date)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.obsolescence_date == _obsolescence_date)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByItem_State(ItemState _item_state)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.item_state == _item_state)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillBySkin_Variant(int _skin_variant)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.skin_variant == _skin_variant)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByIs_New(bool _is_new)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.is_new == _is_new)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByMessage_Author(string _message_author)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.message_author == _message_author)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByPackage_Message(string _package_message)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.package_message == _package_message)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByLuminosity(int _luminosity)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.luminosity == _luminosity)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByIsnewcloth(bool _isNewCloth)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.isNewCloth == _isNewCloth)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByIs_Item_Bought(bool _is_item_bought)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.is_item_bought == _is_item_bought)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}
		public List <Inventory> FillByCurrent_Room(Room _current_room)
		{
			List <Inventory> matches = new List <Inventory> ();
			foreach(KeyValuePair<int, Inventory> entry in data)
			{
				if (entry.Value.current_room == _current_room)
				{
					 matches.Add(entry.Value);
				}
			}
			return matches;
		}

        /// <summary>
        /// For an unknown itemID this returns 0, and for any other item its catalogue price. The
        /// exception is an equipped Workbench whose equipped parts have a nonzero total: then that
        /// parts total is returned in place of the catalogue price.
        /// </summary>
        public int GetWorkbenchPartsTotalPrice(string itemID)
		{
			ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(itemID);
			if(itemData != null && itemData.type == InventoryItemType.Workbench)
			{
				int basePrice = itemData.price;

				// Obtenemos el Workbench (en caso de tenerlo) ya equipado, es necesario si no se puede comprar el mismo en la tienda.
				Inventory inv = ManagerSingleton<DataManager>.get.db.Inventory.GetData(o => o.equiped == true && o.id_item == itemData.id);
				// GetData takes the first equipped record of this item in cache order, so when
				// several copies are equipped only that one's parts are priced.
				if(inv != null)
				{
					int ownedPartsPrice = GetOwnedWorkbenchPartsPrice(itemData.id, inv.id);
					// A zero total, from no equipped parts or from parts priced at zero, falls
					// back to the item's own price.
					if(ownedPartsPrice != 0)
					{
						return ownedPartsPrice;
					}
				}
			}

			return itemData != null ? itemData.price : 0;
		}

		private int GetOwnedWorkbenchPartsPrice(string itemID, int invID)
		{
			int price = 0;

			// Parts are the equipped records whose parent_id is the workbench record's id, priced
			// through ItemData; a part with no ItemData entry adds nothing. Parts priced 100 and
			// 250 give 350.
			var list = ManagerSingleton<DataManager>.get.db.Inventory.FillData(o => o.equiped == true && o.parent_id == invID);

			for(int i = 0; i < list.Count; i++)
			{
				ItemData inInvItemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(list[i].id_item);
				if(inInvItemData != null)
				{
					price += inInvItemData.price;
				}
			}

			return price;
		}

		public int GetWorkbenchStorageSpace(WorkbenchParamKey storageParamKey)
		{
			// Stays 0 when no WorkbenchConfig row has the key, which gives that workbench space no
			// slots, so AddItem finds no free position there.
			int result = 0;

			// Obtenemos el tamaño de almacenamiento.
			WorkbenchConfig storageSizeData = ManagerSingleton<DataManager>.get.db.WorkbenchConfig.GetData(o => o.key == storageParamKey);
			if(storageSizeData != null)
			{
				result = storageSizeData.value;
			}

			return result;
		}
		public int GetCurrentStorageSize(InventorySpace space)
		{
			// These sizes are slot counts for GetSpaceFirstEmptySlotPosition and
			// GetEmptySlotsNumber. With 99999999 the slot search still ends quickly, because it
			// returns at the first gap after the filled positions.
			switch(space)
			{
				case InventorySpace.Bag:
					return ManagerSingleton<DataManager>.get.inventory.GetCurrentBagConfig().numSlots;
				case InventorySpace.WorkbenchGaming:
					return GetWorkbenchStorageSpace(WorkbenchParamKey.GamingStorageSpace);
				case InventorySpace.WorkbenchDressing:
					return GetWorkbenchStorageSpace(WorkbenchParamKey.ClosetStorageSpace);
				case InventorySpace.WorkbenchCooking:
					return GetWorkbenchStorageSpace(WorkbenchParamKey.CookingStorageSpace);
				case InventorySpace.WorkbenchConsole:
					return GetWorkbenchStorageSpace(WorkbenchParamKey.ConsoleStorageSpace);
				case InventorySpace.HomeSpace:
					return 99999999; //Funciona como un espacio infinito, ya que en Home tenemos un caso en el que no queremos que nos cambie la posición del item nunca y en el cálculo del tamaño usualmente nos interesa el número de slots libres y eso es parte de como se calcula el espacio vacío. Devolvemos un número infinito para que nunca se quede sin "slots libres" la comprobación y poder permitir el almacenamiento hecho.
				case InventorySpace.Drones:
					return 1; // Hay un límite de número de drones equipados que se puede tener, por el momento se establece a 1.
				case InventorySpace.CurrentDressing:
					return 99999999; // El número de clothes equipados en CurrentDressing no es limitado
				case InventorySpace.WorkbenchComputer:
					// The computer size is the configured workbench value passed through the
					// inventory's GetHardwareMaxStorage, not the configured value alone.
					return ManagerSingleton<DataManager>.get.inventory.GetHardwareMaxStorage(GetWorkbenchStorageSpace(WorkbenchParamKey.ComputerStorageSpace));
				case InventorySpace.Storage:
					return ManagerSingleton<DataManager>.get.inventory.GetCurrentstorageSize();
				case InventorySpace.DroneHousing:
					return 99999999; // El número de drones no está limitado
				case InventorySpace.DroneFeature:
					return 99999999; // El número de drone features no está limitado
				case InventorySpace.WorkbenchUnused:
					return 99999999; // El número de items en este espacio no tiene límite. En teoría esta forma de guardar no se utilizará. Si se llega a usar habría que definir un límite aquí y además añadir un caso de exception a AddItem con lo que harías en los casos de storage para que avance de nivel si estas en el numero máximo de storage.
				case InventorySpace.Wallet:
					return 99999999; // El número de special items y todos los items de ese tipo (Medal, DailyMessage, TimeStep, Prize) no tiene límite. Los items en este espacio son items que el jugador no puede tirar.
				case InventorySpace.Fridge:
					return 30; // El numero máximo de items en el frigo es de 30.
				default:
					return 99999999; // Los demás espacios de inventory no tienen límite
			}
		}
		public Inventory GetSlot(ItemID item, InventorySpace space)
		{
      // Only stacks with a positive amount count, so an emptied record left in the space is never
      // returned.
      return GetData(o => o.space == space && o.amount > 0 && o.id_item == item.ToString());
		}
		public int GetOwnedAmount(ItemID item)
		{
			// Sums amounts across every space and every stack with this id: stacks of 5 in Bag and
			// 3 in Storage give 8. GetAmount reads a single stack instead.
			Fill();
			int result = 0;

			string itemName = item.ToString();
			for (int i = 0; i < dataList.Count; i++)
			{
				if (itemName == dataList[i].id_item)
				{
					result += dataList[i].amount;
				}
			}

			return result;
		}
		private int GetBagEmptySlots()
		{
			BagLevel currentBagData = ManagerSingleton<DataManager>.get.inventory.GetCurrentBagConfig();

			// Counts every Bag record, including those at amount 0, so the result can fall below
			// GetEmptySlotsNumber for Bag, and below zero when records outnumber the bag's slots.
			List<Inventory> filledSlots = FillData(i => i.space == InventorySpace.Bag);

			return (currentBagData.numSlots - filledSlots.Count);
		}
		private int GetFirstEmptySlotPosition(InventorySpace space)
		{
			// Uses the size GetCurrentStorageSize reports at this moment, so a bag or storage
			// upgrade changes the answer without any record changing.
			return GetSpaceFirstEmptySlotPosition(space, GetCurrentStorageSize(space));
		}

		public int GetSpaceFirstEmptySlotPosition(InventorySpace space, int storageSize)
		{
			// Todo el inventario del espacio
			List<Inventory> filledSlots = GetInventory(space);

			// Relies on GetInventory sorting by position. Walking i upward from 0, each filled
			// position equal to i moves the pointer on, and the first i without a match is free.
			// With positions 0, 1, 3 and size 5, i = 0 and 1 match and 2 is returned.
			int currentSearchIndex = 0;

			// Iteramos sobre los slots totales posibles
			for (int i = 0; i < storageSize; i++)
			{
				// Revisamos si nuestro current inventory item está antes del index actual, para luego poder continuar con el siguiente en la lista
				if (currentSearchIndex < filledSlots.Count && filledSlots[currentSearchIndex].position == i)
				{ 
					currentSearchIndex++; 
				}
				else
				{ // Si no es el caso entonces este es una posición válida donde podemos colocar items
					return i;
				}
			}
			// Reached when every index below storageSize is taken, and at once when storageSize is
			// 0 or negative.
			return -1; // Space Full
		}
		public bool SpaceIsFull(InventorySpace space = InventorySpace.Bag)
		{
			// A space counts as full only when the slot search returns -1.
			if (GetFirstEmptySlotPosition(space) == -1) { return true; }
			return false;
		}
		public int GetEmptySlotsNumber(InventorySpace space, int storageSize)
		{
			// Todo el inventario del espacio
			List<Inventory> filledSlots = GetInventory(space);

			// Counts only records with an amount above 0, and a record placed beyond storageSize
			// still counts against the size.
			return (storageSize - filledSlots.Count);
		}

		public InventorySpace GetSpaceForType(InventoryItemType type)
		{
			// The checks run in order, so Special takes priority over the other rules. AddItem
			// repeats the Special and body-part rules itself; the drone spaces come only from
			// here.
			if(type == InventoryItemType.Special) { return InventorySpace.Wallet; }
			if(BodyPart.IsBodyPart(type)) { return InventorySpace.CurrentDressing; }
			if(type == InventoryItemType.Drone){ return InventorySpace.DroneHousing; }
			if(type == InventoryItemType.DroneFeature){ return InventorySpace.DroneFeature; }
			return InventorySpace.Bag;
		}
		public bool AddItem(ItemID item, int amount=1, InventorySpace space=InventorySpace.Bag, 
			bool equipped=false, int variant=-1, float obsolescence_date = 0f, 
			ItemState itemState = ItemState.Fine, bool is_new = true, float purchaseDateDelay = 0f, bool addNotification = true,
			bool checkClothDuplication = true, bool isItemBought = false)
		{
			// An item with no ItemData is rejected before anything changes.
			ItemData itemData = Inventory.LoadItemData(item);
			if(itemData == null)
			{
				return false;
			}

			// Límite de seguridad
			if (space == InventorySpace.Storage)
			{
				// Runs before any lookup, so the Storage size read later already reflects any
				// increase the inventory applies.
				ManagerSingleton<DataManager>.get.inventory.CheckIncreaseStorageSize();
			}

			// The stack limit comes from the item's type; the space overrides below do not change
			// it.
			int maxStack = ManagerSingleton<DataManager>.get.inventory.GetMaxStack(itemData.type);
			if(itemData.type == InventoryItemType.Special)
			{
				space = InventorySpace.Wallet;
			}
			if (BodyPart.IsBodyPart(itemData.type) )
			{
				space = InventorySpace.CurrentDressing;
			}
			if(itemData.type == InventoryItemType.Workbench)
			{
				// A Workbench headed for Storage or FurnitureUnused goes to WorkbenchUnused
				// instead, whose size has no practical limit.
				if(space == InventorySpace.Storage || space == InventorySpace.FurnitureUnused)
				{
					space = InventorySpace.WorkbenchUnused;
				}
			}
			// A stack is topped up only when it is in the final space, still has room and is not
			// empty; full stacks and zero-amount records are skipped. With maxStack 10, between
			// stacks of 10 and 6 the 6 becomes the target.
			Inventory currentInventory = GetData(i => i.space == space && i.amount < maxStack && i.amount > 0 && i.id_item == item.ToString());
			if (currentInventory == null)
			{
				// Called on every new-stack path, whatever the space, before the free position is
				// looked up.
				ManagerSingleton<DataManager>.get.inventory.CheckIncreaseStorageSize();

				int slotPosition = GetSpaceFirstEmptySlotPosition(space, GetCurrentStorageSize(space));
				// Hay espacio
				if (slotPosition >= 0)
				{
					float currentTimeStep = 0f;
					if (ManagerSingleton<TimeManager>.get != null)
					{
						currentTimeStep = ManagerSingleton<TimeManager>.get.Time.Value;
					}
					
					// The amount may exceed maxStack here; the overflow step after this branch
					// splits it. Save below runs with autoinc on, so the record's AutoIncrement
					// runs before the record is stored.
					currentInventory = new Inventory() { id = 0, id_item = item.ToString(), amount = amount, position = slotPosition, space = space, 
						equiped = equipped, type = itemData.type, skin_variant = variant, 
						purchase_state = (space == InventorySpace.Ordered ? PurchaseState.Preordered : PurchaseState.Purchased), 
						obsolescence_date = obsolescence_date, item_state = itemState,
						is_new = is_new, is_item_bought = isItemBought };

					// Si el item no tiene trends entonces el is_new se pone como falso para que no sea visible en la ui o tenga comportamiento especial en el mundo
					if(itemData.trend_0 == TrendID.Trend_None && itemData.trend_1 == TrendID.Trend_None && itemData.trend_2 == TrendID.Trend_None)
					{
						currentInventory.is_new = false;
					}
					// Establecemos la purchase date
					if (ManagerSingleton<TimeManager>.get != null)
					{
						// The purchase date is the current game time plus the requested delay;
						// without a TimeManager it stays 0 and the delay is ignored.
						currentInventory.purchase_date = currentTimeStep + purchaseDateDelay;
					}
					else
					{
						currentInventory.purchase_date = 0f;
					}

					// Revisamos si ya tenemos el mismo traje guardado en el inventario
					if(checkClothDuplication && space == InventorySpace.CurrentDressing)
					{
						// The new record is not saved yet, so this list holds only earlier
						// dressing records, and isNewCloth ends up true only when none of them
						// shares its id_item.
						var currentDressing = ManagerSingleton<DataManager>.get.inventory.GetInventory(InventorySpace.CurrentDressing);

						bool duplicated = false;
						for(int i = 0; i < currentDressing.Count; i++)
						{
							if(currentInventory.id_item == currentDressing[i].id_item)
							{
								currentInventory.isNewCloth = false;
								duplicated = true;
							}
						}
						if(!duplicated)
						{
							currentInventory.isNewCloth = true;
						}
					}

					// Saved before the overflow check, and the dictionary holds this same object,
					// so a later clamp of amount changes the stored record too.
					Save(currentInventory);

					// Añadimos la notificación de que ha llegado un nuevo item
					if (ManagerSingleton<NotificationManager>.get != null && addNotification && ManagerSingleton<GameStateManager>.get != null && ManagerSingleton<GameStateManager>.get.currentState != null && ManagerSingleton<GameStateManager>.get.currentState.name.CompareTo("GameStateUIHairDresser")!=0)
					{
						if (space == InventorySpace.CurrentDressing)
						{
							// Dressing notifications wait until the variable
							// intro_user_creation_complete is nonzero, so clothes given before
							// then stay silent; spaces other than CurrentDressing and Wallet never
							// notify.
							int introComplete = ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_user_creation_complete", 0);
							if (introComplete != 0)
							{	
								ManagerSingleton<NotificationManager>.get.AddNotification(new Notification { text = "", param1 = "GameStateUIDresser", notification_queue = NotificationQueueType.NotificationApp, expiry_date = currentTimeStep + 1f, extra_data = string.Empty }, true); // 1 sg a partir del TimeStep actual
							}
						}
						else if (space == InventorySpace.Wallet)
						{
							ManagerSingleton<NotificationManager>.get.AddNotification(new Notification { text = "", param1 = "GameStateUIProfile", notification_queue = NotificationQueueType.NotificationApp, expiry_date = currentTimeStep + 1f, extra_data = string.Empty }, true); // 1 sg a partir del TimeStep actual
						}
					}
				}
				else
				{
					// Nothing from this call is stored when the space has no free position.
					return false;
				}
			}
			else
			{
				// Topping up may push the stack past maxStack; the step below passes the surplus
				// back to AddItem.
				currentInventory.amount += amount;
			}

			// For example, with maxStack 10 and a stack of 7, adding 5 gives 12: the stack is set
			// to 10 and AddItem runs again with 2, which opens a new stack.
			bool exceedStack = (currentInventory.amount > maxStack);
			
			// Excedemos el stack
			if (exceedStack != false)
			{
				// Excedente que no hemos colocado
				int exceedingStack = (currentInventory.amount - maxStack);

				// The return value is that of the last call, so false can mean the surplus found
				// no room while the earlier part stayed added. The repeat call resets the variant,
				// obsolescence date, item state, is_new, purchase delay and notification settings
				// to their defaults.
				currentInventory.amount = maxStack;
				
				// De este modo intentará introducir de nuevo el item en el inventario y se realimentará
				return AddItem(item, exceedingStack, space, equipped, -1, 0f, ItemState.Fine, true, 0f, true, true, isItemBought);
			}

			return true;
		}
		public Inventory GetInventory(ItemID item, InventorySpace space=InventorySpace.Bag)
		{
      return GetData(i => i.space == space && i.amount > 0 && i.id_item == item.ToString());
		}
		public bool RemoveInv(Inventory inv, ItemID item, int amount)
		{
			if(inv != null)
			{
				// The amount comes off this one stack first; only a shortfall moves on to other
				// records.
				inv.amount -= amount;
				if(inv.amount<0)
				{
					// The shortfall goes to whichever record GetById_Item finds next, in any
					// space, not only this record's. With a stack of 3 and an amount of 5, this
					// stack is deleted and 2 comes off the next; when no record of the item
					// remains, the chain ends by returning false.
					int negativeValue = -inv.amount;
					//borramos
					inv.amount=0;
					Delete(inv);
					if(item.IsDynamicItem())
					{
						ManagerSingleton<DataManager>.get.db.ItemDynamicData.RemoveDynamicParameters(item.ToString());
					}
					return RemoveInv(GetById_Item(item.ToString()), item, negativeValue);// si la cantidad es 0 no hace nada, si es manor de 0 busca el siguiente item del mismo tipo y le resta lo que hemos restado a este.
				}else if(inv.amount==0)
				{
					// An exact removal deletes the record rather than keeping a zero stack. For
					// dynamic items the parameters keyed by the item id are removed as well once no
					// record of the item remains (a move adds its new record first).
					Delete(inv);
					if(item.IsDynamicItem() && GetById_Item(item.ToString()) == null)
					{
						ManagerSingleton<DataManager>.get.db.ItemDynamicData.RemoveDynamicParameters(item.ToString());
					}
				}
				return true;
			}
			return false;
		}
		public int GetAmount(ItemID item)
		{
			// Reads only the first record with this id in dictionary order, from any space;
			// GetOwnedAmount sums all of them.
			Inventory i=GetById_Item(item.ToString());			
			if (i != null)
			{
				return i.amount;
			}
			return 0;
		}
		public List<Inventory> GetInventory(InventorySpace space)
		{
			// Empty records are left out and the rest come back ordered by position, the order
			// GetSpaceFirstEmptySlotPosition depends on.
			return FillData(ii => ii.space == space && ii.amount > 0, (Inventory a, Inventory b) => a.position.CompareTo(b.position));
		}

		public List<Inventory> GetInventoryByType(InventorySpace space, params InventoryItemType[] types)
		{
			return FillData(x => 
				{
					bool found = x.space == space && x.amount > 0;
					// With no types given, every non-empty record of the space passes; otherwise
					// the record's type must equal one of them.
					if (types == null || types.Length == 0)
					{
						return found;
					}
					if (found)
					{
						found = false;
						for (int i = 0; i < types.Length; ++i)
						{
							if (types[i] == x.type)
							{
								found = true;
							}
						}
					}
					return found;
				}
				, (Inventory a, Inventory b) => a.position.CompareTo(b.position)
			);
		}

		public Inventory GetInventoryByItem(InventorySpace space, ItemID itemid)
		{
			// Matches are ordered by position before the first is taken, so among several stacks
			// the one at the lowest position is returned.
			return GetData(ii => ii.space == space && ii.amount > 0 && ii.id_item == itemid.ToString(), (Inventory a, Inventory b) => a.position.CompareTo(b.position));
		}
		public void CleanEmpty(InventorySpace space)
		{
			// Removes the zero or negative records that GetInventory and the slot search already
			// ignore.
			DeleteData(x => x.space == space && x.amount <= 0);
		}
		
		// Esto retorna un listado de trends dependiendo del criterio del InventorySpace. 
		public List<TrendData> GetTrends(params InventorySpace[] spaces)
		{
			// Concatenates each space's trends in the order given, without merging, so a trend
			// shared by two items, or a space listed twice, appears more than once. Null or no
			// spaces give an empty list.
			if(spaces == null || spaces.Length == 0) { return new List<TrendData>(); }

			List<TrendData> trends = new List<TrendData>();

			for(int i = 0; i < spaces.Length; i++)
			{
				List<Inventory> inventories = GetInventory(spaces[i]);

				List<TrendData> currentTrends = GetTrends(inventories);
				if(currentTrends.Count > 0)
				{
					trends.AddRange(currentTrends);	
				}
			}

			return trends;
		}

		private List<TrendData> GetTrends(List<Inventory> inventories)
		{
			List<TrendData> trends = new List<TrendData>();

			// Revisamos los items del equipo para ver que trends identificamos como desbloqueadas
			for(int i = 0; i < inventories.Count; i++)
			{
				// Each item adds up to three trends, one per trend slot, and only trends whose
				// TrendData exists with type Item. An id unknown to ItemData adds none.
				ItemData itemData = ManagerSingleton<DataManager>.get.db.ItemData.GetByID(inventories[i].id_item);
				// En esta función consideraremos sólo trends de item para el profiling principal
				if(itemData != null)
				{
					TrendData itemTrend = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(itemData.trend_0);
					if(itemTrend != null && itemTrend.type == TrendType.Item)
					{
						trends.Add(itemTrend);
					}
					itemTrend = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(itemData.trend_1);
					if(itemTrend != null && itemTrend.type == TrendType.Item)
					{
						trends.Add(itemTrend);
					}
					itemTrend = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(itemData.trend_2);
					if(itemTrend != null && itemTrend.type == TrendType.Item)
					{
						trends.Add(itemTrend);
					}
				}
			}

			return trends;
		}

		public void LoadInventories(Predicate<Inventory> pred, Action<Inventory> onItemLoaded, Action<List<Inventory>> onCompleted = null)
		{
			// FillData returns a new list, so entries removed from it during loading leave the
			// cache intact.
			List<Inventory> copyList = FillData(pred);

			LoadInventories(copyList, onItemLoaded, onCompleted);
		}

		public void LoadInventories(List<Inventory> invs, Action<Inventory> onItemLoaded, Action<List<Inventory>> onCompleted)
		{
			if(invs != null)
			{
				// The count is taken before any load starts, so it stays the number of callbacks
				// to wait for even as failed items are removed from invs.
				int itemsToLoad = invs.Count;
				int itemsLoaded = 0;
				if(invs.Count > 0 ) 
				{
					// Going from the end means a callback that runs at once and removes invs[i]
					// leaves the indices still to visit unchanged.
					for (int i = invs.Count - 1; i >= 0; i--)
					{
						Inventory itemInv = invs[i];
						itemInv.LoadItem((_item)=>{
							if(_item != null)
							{
								onItemLoaded?.Invoke(itemInv);
							}
							else
							{
								// An item whose load gives null is dropped from invs and skips
								// onItemLoaded, so onCompleted receives only the items that
								// loaded.
								invs.Remove(itemInv);
							}
							
							itemsLoaded++;

							if(onCompleted != null) // si necesitamos esperar a que los items se carguen para realizar acciones
							{
								// onCompleted fires once, on the callback that brings itemsLoaded
								// up to the starting count; if any load never calls back, it never
								// fires.
								if(itemsLoaded == itemsToLoad) // revisamos si es el último item y ya hemos cargado todos
								{
									onCompleted?.Invoke(invs);
								}
							}
						});
					}	
				}
				else
				{
					// An empty list completes at once, while a null list calls neither callback.
					onCompleted?.Invoke(invs);
				}
			}
		}
	}
}
