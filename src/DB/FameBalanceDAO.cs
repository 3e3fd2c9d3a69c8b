/*
 * Holds a read-only, in-memory table of FameBalance rows keyed by string id. The table is filled
 * row by row from tab-separated text through FillTranslator and AddParseData, and FinishLoad then
 * resolves the rows into named public fields. GetByID reads the dictionary directly. Fill builds a
 * cached list of the dictionary's values, which GetIdsList, FillData, UpdateData and DeleteData
 * search. Save, Delete and Clean drop that cache so the next Fill rebuilds it, and because Init
 * marks the table read-only, Save and Delete throw instead of changing anything.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using TMPro;
using UnityEngine;

namespace DB
{
	public class FameBalanceDAO: DAOTable<FameBalance>
	{
		DAO db;

		/// <summary>
		/// Rows by id; a later parsed row with the same id replaces the one stored before it.
		/// </summary>
		Dictionary<string, FameBalance> data;
		/// <summary>
		/// Each of these fields is null until FinishLoad runs, and stays null if no row carries its
		/// id.
		/// </summary>
		public FameBalance  Fame_BaseExponent;
		public FameBalance  Phase1;
		public FameBalance  Phase2;
		public FameBalance  MaxFameLevel;
		public FameBalance  Fame_M1_UnderPhase1;
		public FameBalance  Fame_M1_UnderPhase2;
		public FameBalance  Fame_M2_UnderPhase2;
		public FameBalance  Fame_M3_UnderPhase2;
		public FameBalance  Fame_M1_OverPhase2;
		public FameBalance  Fame_M2_OverPhase2;
		public FameBalance  Fame_M3_OverPhase2;
		public FameBalance  SkillPointsPerLevel_Base;
		public FameBalance  SkillPointsPerLevel_Extra;
		public FameBalance  SkillPointsPerLevel_Final;
		public FameBalance  MaxKarma_Selfless;
		public FameBalance  MaxKarma_Greedy;
		public FameBalance  KarmaSelfless_Rank1;
		public FameBalance  KarmaSelfless_Rank2;
		public FameBalance  KarmaSelfless_Rank3;
		public FameBalance  KarmaGreedy_Rank1;
		public FameBalance  KarmaGreedy_Rank2;
		public FameBalance  KarmaGreedy_Rank3;
		public FameBalance  Fame_VideoScore_F;
		public FameBalance  Fame_VideoScore_E;
		public FameBalance  Fame_VideoScore_D;
		public FameBalance  Fame_VideoScore_C;
		public FameBalance  Fame_VideoScore_B;
		public FameBalance  Fame_VideoScore_A;
		public FameBalance  Fame_VideoScore_S;
		public FameBalance  Fame_Streaming_F;
		public FameBalance  Fame_Streaming_E;
		public FameBalance  Fame_Streaming_D;
		public FameBalance  Fame_Streaming_C;
		public FameBalance  Fame_Streaming_B;
		public FameBalance  Fame_Streaming_A;
		public FameBalance  Fame_Streaming_S;
		public FameBalance  Fame_Relation_Points;
		public FameBalance  Fame_Relation_Hater;
		public FameBalance  Fame_Relation_Unknown;
		public FameBalance  Fame_Relation_Acquaintance;
		public FameBalance  Fame_Relation_Buddy;
		public FameBalance  Fame_Relation_Friend;
		public FameBalance  Fame_Relation_Collaborator;
		public FameBalance  Fame_Relation_GoodFriend;
		public FameBalance  Fame_Relation_BestFriend;
		public FameBalance  Fame_Relation_Lover;
		public FameBalance  Fame_Relation_Mate;
		public FameBalance  Fame_Relation_Married;
		public FameBalance  Karma_Mood_Checking;
		public FameBalance  Karma_Mood_Probability;
		public FameBalance  Karma_Mood_Resignation;

		/// <summary>
		/// Starts with an empty dictionary and no cached list; Init then names the table and marks
		/// it read-only, which later makes Save and Delete throw.
		/// </summary>
		public FameBalanceDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<string, FameBalance>();
			dataList = null;
			Init();
		}

		protected override void Init()
		{
			tableName = "FameBalance";
			isReadOnly = true;
		}

		/// <summary>
		/// Column mapping is handed to a blank FameBalance, so that type, not this table, decides
		/// which header columns are read.
		/// </summary>
		public override int FillTranslator(string campos, int[] translator)
		{
			return new FameBalance().FillTranslator(campos, translator);
		}

		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			FameBalance obj = new FameBalance();
			// A row that fails to parse is skipped here; a duplicate id overwrites the row stored
			// earlier under it.
			if (!obj.ParseData(lineData, translator, numberOfFields)) return;
			data[obj.id] = obj;
		}

		public override List<FameBalance> GetListData()
		{
			// Builds a new list on each call, unlike Fill, which returns the shared cached list.
			return data.Values.ToList();
		}

		public override string GetColumnNamesFormat()
		{
            return new FameBalance().GetColumnNames();
        }

		public override void Clean()
		{
			data.Clear();
			// Dropping the cache keeps Fill from returning rows that were just cleared.
			dataList = null;
		}

		public override void FinishLoad()
		{
			// Must run after every row has been added, since each field is read from the
			// dictionary; after a Clean and reload these references point at the old rows until
			// FinishLoad runs again.
			Fame_BaseExponent = GetByID("Fame_BaseExponent");
			Phase1 = GetByID("Phase1");
			Phase2 = GetByID("Phase2");
			MaxFameLevel = GetByID("MaxFameLevel");
			Fame_M1_UnderPhase1 = GetByID("Fame_M1_UnderPhase1");
			Fame_M1_UnderPhase2 = GetByID("Fame_M1_UnderPhase2");
			Fame_M2_UnderPhase2 = GetByID("Fame_M2_UnderPhase2");
			Fame_M3_UnderPhase2 = GetByID("Fame_M3_UnderPhase2");
			Fame_M1_OverPhase2 = GetByID("Fame_M1_OverPhase2");
			Fame_M2_OverPhase2 = GetByID("Fame_M2_OverPhase2");
			Fame_M3_OverPhase2 = GetByID("Fame_M3_OverPhase2");
			SkillPointsPerLevel_Base = GetByID("SkillPointsPerLevel_Base");
			SkillPointsPerLevel_Extra = GetByID("SkillPointsPerLevel_Extra");
			SkillPointsPerLevel_Final = GetByID("SkillPointsPerLevel_Final");
			MaxKarma_Selfless = GetByID("MaxKarma_Selfless");
			MaxKarma_Greedy = GetByID("MaxKarma_Greedy");
			KarmaSelfless_Rank1 = GetByID("KarmaSelfless_Rank1");
			KarmaSelfless_Rank2 = GetByID("KarmaSelfless_Rank2");
			KarmaSelfless_Rank3 = GetByID("KarmaSelfless_Rank3");
			KarmaGreedy_Rank1 = GetByID("KarmaGreedy_Rank1");
			KarmaGreedy_Rank2 = GetByID("KarmaGreedy_Rank2");
			KarmaGreedy_Rank3 = GetByID("KarmaGreedy_Rank3");
			Fame_VideoScore_F = GetByID("Fame_VideoScore_F");
			Fame_VideoScore_E = GetByID("Fame_VideoScore_E");
			Fame_VideoScore_D = GetByID("Fame_VideoScore_D");
			Fame_VideoScore_C = GetByID("Fame_VideoScore_C");
			Fame_VideoScore_B = GetByID("Fame_VideoScore_B");
			Fame_VideoScore_A = GetByID("Fame_VideoScore_A");
			Fame_VideoScore_S = GetByID("Fame_VideoScore_S");
			Fame_Streaming_F = GetByID("Fame_Streaming_F");
			Fame_Streaming_E = GetByID("Fame_Streaming_E");
			Fame_Streaming_D = GetByID("Fame_Streaming_D");
			Fame_Streaming_C = GetByID("Fame_Streaming_C");
			Fame_Streaming_B = GetByID("Fame_Streaming_B");
			Fame_Streaming_A = GetByID("Fame_Streaming_A");
			Fame_Streaming_S = GetByID("Fame_Streaming_S");
			Fame_Relation_Points = GetByID("Fame_Relation_Points");
			Fame_Relation_Hater = GetByID("Fame_Relation_Hater");
			Fame_Relation_Unknown = GetByID("Fame_Relation_Unknown");
			Fame_Relation_Acquaintance = GetByID("Fame_Relation_Acquaintance");
			Fame_Relation_Buddy = GetByID("Fame_Relation_Buddy");
			Fame_Relation_Friend = GetByID("Fame_Relation_Friend");
			Fame_Relation_Collaborator = GetByID("Fame_Relation_Collaborator");
			Fame_Relation_GoodFriend = GetByID("Fame_Relation_GoodFriend");
			Fame_Relation_BestFriend = GetByID("Fame_Relation_BestFriend");
			Fame_Relation_Lover = GetByID("Fame_Relation_Lover");
			Fame_Relation_Mate = GetByID("Fame_Relation_Mate");
			Fame_Relation_Married = GetByID("Fame_Relation_Married");
			Karma_Mood_Checking = GetByID("Karma_Mood_Checking");
			Karma_Mood_Probability = GetByID("Karma_Mood_Probability");
			Karma_Mood_Resignation = GetByID("Karma_Mood_Resignation");
        }

		void AutoIncrement(FameBalance o)
        {
		}

		//save en cache
		public virtual void Save(FameBalance o, bool autoinc = true)
		{
            // The check comes first, so on a read-only table neither the dictionary nor the cache
            // is touched before the exception.
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }
            if (autoinc)
            {
                AutoIncrement(o);
            }

			// Adds or replaces by id, then invalidates the cached list so the next Fill sees the
			// change.
			data[o.id] = o;
			dataList = null;
		}

		//save en cache
		public virtual bool Delete(FameBalance o)
		{
            if (isReadOnly)
            {
                throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            }

			// When the id is absent, returns false and leaves the cache intact.
			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}

			return false;
		}

		public FameBalance GetByID(string _pk)
		{
			FameBalance o = null;
			// TryGetValue leaves o null on a miss, so callers get null rather than an exception.
			data.TryGetValue(_pk, out o);
			return o;
		}

		/// <summary>
		/// Cached snapshot of data.Values; null means stale, and Fill rebuilds it on demand.
		/// </summary>
		List<FameBalance> dataList = null;
		public List<FameBalance> Fill()
		{
			// Callers receive the shared cached list itself, so changing it changes what later
			// queries see until the cache is reset.
			if (dataList == null)
			{
				dataList = data.Values.ToList();
			}
			return dataList;
		}

		public List<string> GetIdsList(Predicate<FameBalance> pred)
		{
			List<string> o = new List<string>();
			Fill();
			List<FameBalance> found = null;
			// A null predicate selects every row.
			if (pred == null)
			{
				found = dataList;
			}
			else
			{
				found = dataList.FindAll(pred);
			}
			foreach (FameBalance obj in found)
			{
				o.Add(obj.id);
			}

			return o;
		}

		public FameBalance GetData(Predicate<FameBalance> pred, Comparison<FameBalance> comp = null, bool isShuffle = false)
		{
			// Passing limit 1 lets FillData take its single-Find shortcut when no comparison or
			// shuffle is requested.
			List<FameBalance> found = FillData(pred, comp, 1, isShuffle);
			if (found.Count > 0)
			{
				return found[0];
			}

			return null;
		}

		public List<FameBalance> FillData(Predicate<FameBalance> pred, Comparison<FameBalance> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<FameBalance> o = new List<FameBalance>();
			if (pred != null)
			{
				Fill();
				// Only the first match is needed here, so Find stops at it instead of FindAll
				// scanning every row.
				if (limit == 1 && isShuffle == false && comp == null)
				{
					FameBalance obj = dataList.Find(pred);
					if (obj != null)
					{
						o.Add(obj);
					}
				}
				else
				{
					o.AddRange(dataList.FindAll(pred));
				}
			}
			else
			{
				// Copies the cached rows into a new list, so the sort or trim below never reorders
				// the cache.
				o.AddRange(Fill());
			}

			// Shuffle takes precedence: when isShuffle is true, comp is never applied.
			if(isShuffle)
			{
				o.Shuffle();
			}
			else if(comp != null)
			{
				o.Sort(comp);
			}


			// A limit of zero or below means no limit. Example: with 5 matches and limit 2,
			// RemoveRange(2, 3) keeps the first two after shuffling or sorting.
			if (limit > 0 && limit < o.Count)
			{
				o.RemoveRange(limit, o.Count - limit);
			}

			return o;
		}

		//update lo podemos implementar como deseemos
		public delegate void UpdateFunction(FameBalance obj);
		public void UpdateData(UpdateFunction _updateFunc, Predicate<FameBalance> pred)
		{
			Fill();
			List<FameBalance> found = null;
			// With no predicate the callback walks the cached list directly; rows are the same
			// objects held in the dictionary, so changes made by the callback show in every later
			// lookup.
			if (pred == null)
			{
				found = dataList;
			}
			else
			{
				found = dataList.FindAll(pred);
			}

			if (_updateFunc != null)
			{
				foreach(FameBalance obj in found)
                {
					_updateFunc(obj);
                }
			}
		}

		public void DeleteData(Predicate<FameBalance> pred)
		{
			Fill();
			List<FameBalance> found = null;
			if (pred == null)
			{
				found = dataList;
			}
			else
			{
				found = dataList.FindAll(pred);
			}

            // The loop walks a separate list, so removals from the dictionary do not disturb it;
            // Delete throws while isReadOnly is true, so rows are only removed from a writable
            // table.
            foreach (FameBalance obj in found)
            {
                Delete(obj);
            }
		}

		//select por indice
		//GetByID
		//select por campos sin indice
		public FameBalance GetByValue(float _value)
		{
			// Linear scan in dictionary enumeration order; the float comparison is exact, so only
			// an identical value matches, and the first hit is returned.
			foreach(KeyValuePair<string, FameBalance> kv in data)
			{
				if (kv.Value.value == _value)
				{
					return kv.Value;
				}
			}

			return null;
		}
		public FameBalance GetByDescription(string _description)
		{
			// String equality is ordinal and case-sensitive; null matches only a row whose
			// description is null.
			foreach(KeyValuePair<string, FameBalance> kv in data)
			{
				if (kv.Value.description == _description)
				{
					return kv.Value;
				}
			}

			return null;
		}
		//last
		public FameBalance GetLastByValue(float _value)
		{
			FameBalance obj = null;
			// Keeps scanning and overwrites obj on each match, so the last match in enumeration
			// order is returned, or null if none.
			foreach(KeyValuePair<string, FameBalance> kv in data)
			{
				if (kv.Value.value == _value)
				{
					obj = kv.Value;
				}
			}

			return obj;
		}
		public FameBalance GetLastByDescription(string _description)
		{
			FameBalance obj = null;
			foreach(KeyValuePair<string, FameBalance> kv in data)
			{
				if (kv.Value.description == _description)
				{
					obj = kv.Value;
				}
			}

			return obj;
		}
		//fill
		public List<FameBalance> FillByValue(float _value)
		{
			// Returns an empty list, never null, when nothing matches.
			List<FameBalance> o = new List<FameBalance>();
			foreach(KeyValuePair<string, FameBalance> kv in data)
			{
				if (kv.Value.value == _value)
				{
					o.Add(kv.Value);
				}
			}

			return o;
		}
		public List<FameBalance> FillByDescription(string _description)
		{
			List<FameBalance> o = new List<FameBalance>();
			foreach(KeyValuePair<string, FameBalance> kv in data)
			{
				if (kv.Value.description == _description)
				{
					o.Add(kv.Value);
				}
			}

			return o;
		}
	}

}
