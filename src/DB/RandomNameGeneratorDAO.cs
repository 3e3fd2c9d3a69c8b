/*
 * Holds a read-only table of name parts and draws names from it. Rows are loaded the same way as
 * other tables: the header fills a translator, then each line is parsed and stored by id. Lookups
 * go through the dictionary or through a cached list of its values that is discarded on change.
 * Random names come from shuffled matches by type and position. Indexed names come from two sorted
 * lists, one male and one female, built on first use and kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
using Sirenix.OdinInspector;
using Random = UnityEngine.Random;
using DB;

namespace DB
{
	public class RandomNameGeneratorDAO : DAOTable<RandomNameGenerator>
	{
		public delegate void UpdateFunction(RandomNameGenerator obj);
		private DAO db;
		private Dictionary<int, RandomNameGenerator> data;
		/// <summary>
		/// Built once by GetRandomNameIndex and never cleared, not even by Clean.
		/// </summary>
		private List<string> maleRandomNames;
		private List<string> femaleRandomNames;

		public RandomNameGeneratorDAO(DAO _db)
		{
			db = _db;
			data = new Dictionary<int, RandomNameGenerator>();
			dataList = null;
			Init();
		}

		override protected void Init()
		{
			tableName = "RandomNameGenerator";
			isReadOnly = true;
		}

		public override int FillTranslator(string campos, int[] translator)
		{
			RandomNameGenerator tp = new RandomNameGenerator();
			return tp.FillTranslator(campos, translator);
		}

		/// <summary>
		/// A line that fails to parse is skipped. A repeated id overwrites the earlier row, and au
		/// follows the highest id loaded.
		/// </summary>
		public override void AddParseData(string lineData, int[] translator, int numberOfFields)
		{
			RandomNameGenerator o = new RandomNameGenerator();
			if (!o.ParseData(lineData, translator, numberOfFields)) return;
			data[o.id] = o;
			if (o.id > au)
				au = o.id;
		}

		public override List<RandomNameGenerator> GetListData()
		{
			return data.Values.ToList();
		}


		public override string GetColumnNamesFormat()
		{
			RandomNameGenerator tc = new RandomNameGenerator();
			return tc.GetColumnNames();
		}

		public override void Clean()
		{
			data.Clear();
			dataList = null;
		}

		override public void FinishLoad()
		{
		}

		private void AutoIncrement(RandomNameGenerator o)
		{
			au = o.AutoIncrement(au);
		}

		/// <summary>
		/// While isReadOnly is set, as Init sets it, this throws before touching the row.
		/// </summary>
		virtual public void Save(RandomNameGenerator o, bool autoinc = true)
		{
			if (isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
			if (autoinc)
				AutoIncrement(o);
			data[o.id] = o;
			dataList = null;
		}

		virtual public bool Delete(RandomNameGenerator o)
		{
			if (isReadOnly)
				throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

			if (data.ContainsKey(o.id))
			{
				data.Remove(o.id);
				dataList = null;
				return true;
			}
			return false;
		}

		public RandomNameGenerator GetByID(int _pk)
		{
			RandomNameGenerator o = null;
			data.TryGetValue(_pk, out o);
			return o;
		}

		public List<RandomNameGenerator> Fill()
		{
			if (dataList == null)
				dataList = data.Values.ToList();
			return dataList;
		}

		public List<int> GetIdsList(Predicate<RandomNameGenerator> pred)
		{
			List<int> ld = new List<int>();
			Fill();
			List<RandomNameGenerator> lo = null;
			if (pred == null)
			{
				lo = dataList;
			}
			else
			{
				lo = dataList.FindAll(pred);
			}
			foreach (RandomNameGenerator o in lo)
				ld.Add(o.id);
			return ld;
		}

		public RandomNameGenerator GetData(Predicate<RandomNameGenerator> pred, Comparison<RandomNameGenerator> comp = null, bool isShuffle = false)
		{
			List<RandomNameGenerator> ld = FillData(pred, comp, 1, isShuffle);
			if (ld.Count > 0)
				return ld[0];
			return null;
		}

		/// <summary>
		/// Shuffling takes the place of sorting, so comp has no effect when isShuffle is true; a
		/// limit of 0 or less keeps all results.
		/// </summary>
		public List<RandomNameGenerator> FillData(Predicate<RandomNameGenerator> pred, Comparison<RandomNameGenerator> comp = null, int limit = -1, bool isShuffle = false)
		{
			List<RandomNameGenerator> ld = new List<RandomNameGenerator>();
			if (pred != null)
			{
				Fill();
				if (limit == 1 && !isShuffle && comp == null)
				{
					RandomNameGenerator tpdaux = dataList.Find(pred);
					if (tpdaux != null)
						ld.Add(tpdaux);
				}
				else
					ld.AddRange(dataList.FindAll(pred));
			}
			else
			{
				ld.AddRange(Fill());
			}
			if (isShuffle)
			{
				ld.Shuffle();
			}
			else
			if (comp != null)
				ld.Sort(comp);
			if (limit > 0 && limit < ld.Count)
				ld.RemoveRange(limit, ld.Count - limit);
			return ld;
		}
		
				public void UpdateData(UpdateFunction _updateFunc, Predicate<RandomNameGenerator> pred)
				{
					Fill();
					List<RandomNameGenerator> ld = null;
					if (pred == null)
					{
						ld = dataList;
					}
					else
					{
						ld = dataList.FindAll(pred);
					}
				
					if (_updateFunc != null)
					{
						foreach (RandomNameGenerator o in ld)
						{
							_updateFunc(o);
						}
					}
				}
				
				public void DeleteData(Predicate<RandomNameGenerator> pred)
				{
					Fill();
					List<RandomNameGenerator> ld = null;
					if (pred == null)
					{
						ld = dataList;
					}
					else
					{
						ld = dataList.FindAll(pred);
					}

					foreach (RandomNameGenerator o in ld)
					{
						Delete(o);
					}
				}
				/// <summary>
				/// Returns the first match in the dictionary's enumeration order; GetLast returns
				/// the final match and FillBy returns all matches.
				/// </summary>
				public RandomNameGenerator GetByType(GeneratedNameType _type)
				{
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if (o.Value.type == _type)
						{
							return o.Value;
						}
					}
				
					return null;
				}
				public RandomNameGenerator GetByPosition(int _position)
				{
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if (o.Value.position == _position)
						{
							return o.Value;
						}
					}
				
					return null;
				}
				public RandomNameGenerator GetByName(string _name)
				{
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if (o.Value.name == _name)
						{
							return o.Value;
						}
					}
				
					return null;
				}
				public RandomNameGenerator GetLastByType(GeneratedNameType _type)
				{
					RandomNameGenerator ld = null;
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if(o.Value.type == _type)
						{
							ld = o.Value;
						}
					}
					return ld;
				}
				public RandomNameGenerator GetLastByPosition(int _position)
				{
					RandomNameGenerator ld = null;
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if(o.Value.position == _position)
						{
							ld = o.Value;
						}
					}
					return ld;
				}
				public RandomNameGenerator GetLastByName(string _name)
				{
					RandomNameGenerator ld = null;
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if(o.Value.name == _name)
						{
							ld = o.Value;
						}
					}
					return ld;
				}
				public List<RandomNameGenerator> FillByType(GeneratedNameType _type)
				{
					List<RandomNameGenerator> lo = new List<RandomNameGenerator>();
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if(o.Value.type == _type)
						{
							lo.Add(o.Value);
						}
					}
					return lo;
				}
				public List<RandomNameGenerator> FillByPosition(int _position)
				{
					List<RandomNameGenerator> lo = new List<RandomNameGenerator>();
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if(o.Value.position == _position)
						{
							lo.Add(o.Value);
						}
					}
					return lo;
				}
				public List<RandomNameGenerator> FillByName(string _name)
				{
					List<RandomNameGenerator> lo = new List<RandomNameGenerator>();
					foreach (KeyValuePair<int, RandomNameGenerator> o in data)
					{
						if(o.Value.name == _name)
						{
							lo.Add(o.Value);
						}
					}
					return lo;
				}
				
		/// <summary>
		/// Only an exact name match of type CharacterNameFemale gives Female. Any other type, or a
		/// name not in the table, gives Male.
		/// </summary>
		public ESex GetRandomNameSex(string name)
		{
			Fill();
			RandomNameGenerator rng = dataList.Find(n => n.name == name);
			if (rng != null)
			{
				if (rng.type == GeneratedNameType.CharacterNameFemale)
				{
					return ESex.Female;
				}
				else
				{
					return ESex.Male;
				}
			}
			return ESex.Male;
		}

		/// <summary>
		/// Shuffles all rows of that type and position, then keeps one. If no row matches, indexing
		/// the empty result throws.
		/// </summary>
		public string GetRandomName(GeneratedNameType type, int position = 1)
		{
			return FillData(n => n.type == type && n.position == position, null, 1, true)[0].name;
		}

		/// <summary>
		/// Both lists are built on the first call from that call's position and are reused
		/// unchanged afterwards, so the type and position of later calls do not change which names
		/// are picked.
		/// </summary>
		public string GetRandomNameIndex(GeneratedNameType type, int position, int index)
		{
			if (maleRandomNames == null)
			{
				// Sorted by the name without its first character, so the order does not depend on
				// the leading letter.
				maleRandomNames = FillData(n => n.type == GeneratedNameType.CharacterNameMale && n.position == position,
                    (x, y) => x.name.Substring(1).CompareTo(y.name.Substring(1)))
                    .ConvertAll(x => x.name); ;
            }
            if (femaleRandomNames == null) {
                femaleRandomNames = FillData(n => n.type == GeneratedNameType.CharacterNameFemale && n.position == position,
                    (x, y) => x.name.Substring(1).CompareTo(y.name.Substring(1)))
                    .ConvertAll(o => o.name);
            }

            // Even indexes pick from the male list and odd ones from the female list, wrapping
            // with modulo. For example, index 5 with three female names gives 5 % 3 = 2, the third
            // female name.
            if (index % 2 == 0) {
                index %= maleRandomNames.Count;
                return maleRandomNames[index];
            } else {
                index %= femaleRandomNames.Count;
                return femaleRandomNames[index];
			}
		}
	}
}
