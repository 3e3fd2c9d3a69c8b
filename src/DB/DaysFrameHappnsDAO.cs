/*
 * Keeps an editable in-memory table of DaysFrameHappns records keyed by string id, filled from
 * tab-separated lines through FillTranslator and AddParseData, and answers predicate queries from
 * a list cache that Save, Delete and Clean reset. IsValid decides whether a named condition is
 * active on a given game day. It reads or creates that name's record, rebuilds the record's
 * comma-separated start days once the last start plus the cooldown has passed, and then tests the
 * day against those starts. The start days live in the shared initDaysHappns list, so CheckActive
 * only sees whatever the last load or rebuild left there.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace DB
{
    public class DaysFrameHappnsDAO : DAOTable<DaysFrameHappns>
    {
        private DAO db;
        public delegate void UpdateFunction(DaysFrameHappns obj);
        private Dictionary<string, DaysFrameHappns> data;
        /// <summary>
        /// Scratch list of window start days for the record IsValid is working on; each load or
        /// rebuild clears it and fills it again before it is read.
        /// </summary>
        private List<int> initDaysHappns = new List<int>();

        public DaysFrameHappnsDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<string, DaysFrameHappns>();
            dataList = null;
            Init();
        }
        protected override void Init()
        {
            tableName = "DaysFrameHappns";
            isReadOnly = false;
        }

        public override int FillTranslator(string campos, int[] translator)
        {
            return new DaysFrameHappns().FillTranslator(campos, translator);
        }
        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            DaysFrameHappns obj = new DaysFrameHappns();
            if (!obj.ParseData(lineData, translator, numberOfFields)) return;
            // A later line with the same id replaces the earlier one; lines that fail to parse are
            // skipped.
            data[obj.id] = obj;
        }
        public override List<DaysFrameHappns> GetListData()
        {
            return data.Values.ToList<DaysFrameHappns>();
        }

        public override string GetColumnNamesFormat()
        {
            return new DaysFrameHappns().GetColumnNames();
        }
        public override void Clean()
        {
            data.Clear();
            dataList = null;
        }
        public override void FinishLoad()
        {
        }
        private void AutoIncrement(DaysFrameHappns o)
        {
        }
        /// <summary>
        /// Throws ArgumentException on a read-only table. The object is stored by reference under
        /// its id, replacing any entry with that id, and the list cache is dropped so the next Fill
        /// includes it.
        /// </summary>
        public virtual void Save(DaysFrameHappns o, bool autoinc = true)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (autoinc)
                AutoIncrement(o);
            data[o.id] = o;
            dataList = null;
        }
        public virtual bool Delete(DaysFrameHappns o)
        {
            if (isReadOnly)
                throw new ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");
            if (data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList = null;
                return true;
            }
            else
            {
                return false;
            }
        }

        public DaysFrameHappns GetByID(string _pk)
        {
            DaysFrameHappns o = null;
            // Returns null when no record has that id; a null key throws, as Dictionary lookups
            // do.
            data.TryGetValue(_pk, out o);
            return o;
        }

        public List<DaysFrameHappns> Fill()
        {
            // The cached list is rebuilt only after Save, Delete or Clean set it to null, and
            // callers get the cache itself, not a copy.
            if (dataList == null)
            {
                dataList = data.Values.ToList<DaysFrameHappns>();
            }
            return dataList;
        }
        public List<string> GetIdsList(Predicate<DaysFrameHappns> pred)
        {
            List<string> ret = new List<string>();
            Fill();
            List<DaysFrameHappns> _dataList = null;
            if(pred == null)
            {
                _dataList = dataList;
            }
            else
            {
                _dataList = dataList.FindAll(pred);
            }
            foreach (DaysFrameHappns o in _dataList)
            {
                ret.Add(o.id);
            }
            return ret;
        }

        /// <summary>
        /// Takes the first element of a one-item FillData result, or null when nothing matches.
        /// </summary>
        public DaysFrameHappns GetData( Predicate<DaysFrameHappns> pred, Comparison<DaysFrameHappns> comp = null, bool isShuffle = false)
        {
            List<DaysFrameHappns> r = FillData(pred, comp, 1, isShuffle);
            if (r.Count > 0)
            {
                return r[0];
            }
            else
            {
                return null;
            }
        }

        public List<DaysFrameHappns> FillData(Predicate<DaysFrameHappns> pred, Comparison<DaysFrameHappns> comp = null, int limit = -1, bool isShuffle = false)
        {
            List<DaysFrameHappns> retList = new List<DaysFrameHappns>();
            if (pred != null)
            {
                Fill();
                // When one unordered result is wanted, Find stops at the first match instead of
                // scanning every record.
                if (limit == 1 && !isShuffle && comp == null)
                {
                    DaysFrameHappns retData = dataList.Find(pred);
                    if (retData != null)
                    {
                        retList.Add(retData);
                    }
                }
                else
                {
                    retList.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                retList.AddRange(Fill());
            }
            // Shuffling takes precedence, so comp is ignored when isShuffle is set.
            if (isShuffle)
            {
                retList.Shuffle();
            }
            else if (comp != null)
            {
                retList.Sort(comp);
            }
            // A limit of zero or below keeps every match; for example, limit 3 on 5 results
            // removes the last 2.
            if (limit >= 1 && limit < retList.Count)
            {
                retList.RemoveRange(limit, retList.Count - limit);
            }
            return retList;
        }
        public void UpdateData(UpdateFunction _updateFunc, Predicate<DaysFrameHappns> pred)
        {
            Fill();
            List<DaysFrameHappns> _dataList = null;
            if (pred == null)
            {
                _dataList = dataList;
            }
            else
            {
                _dataList = dataList.FindAll(pred);
            }
            // The callback changes the stored objects in place; a null callback leaves everything
            // untouched, and a null predicate selects every record.
            if (_updateFunc != null)
            {
                foreach (DaysFrameHappns o in _dataList)
                {
                    _updateFunc(o);
                }
            }
        }
        public void DeleteData(Predicate<DaysFrameHappns> pred)
        {
            Fill();
            List<DaysFrameHappns> _dataList = null;
            if (pred == null)
            {
                _dataList = dataList;
            }
            else
            {
                _dataList = dataList.FindAll(pred);
            }
            // The loop holds its own list reference, so Delete setting the cache field to null
            // does not disturb it; a null predicate deletes every record.
            foreach (DaysFrameHappns o in _dataList)
            {
                Delete(o);
            }
        }
        public DaysFrameHappns GetByOccurrences(string _occurrences)
        {
            // Returns the first match in the dictionary's enumeration order; GetLastByOccurrences
            // below keeps the last one instead.
            foreach (var pair in data)
            {
                if (pair.Value.occurrences == _occurrences)
                {
                    return pair.Value;
                }
            }
            return null;
        }

        public DaysFrameHappns GetLastByOccurrences(string _occurrences)
        {
            DaysFrameHappns retObject = null;
            foreach (var pair in data)
            {
                if (pair.Value.occurrences == _occurrences)
                {
                    retObject = pair.Value;
                }
            }
            return retObject;
        }

        public List<DaysFrameHappns> FillByOccurrences(string _occurrences)
        {
            List<DaysFrameHappns> retList = new List<DaysFrameHappns>();
            foreach (var pair in data)
            {
                if (pair.Value.occurrences == _occurrences)
                {
                    retList.Add(pair.Value);
                }
            }
            return retList;
        }

        /// <summary>
        /// Works on whole days: a time of 12.7 gives day 12.
        /// </summary>
        public bool IsValid(CustomFilter.CustomConditionDaysFrame conditionFrame, string nameCysania, GameDateTime time)
        {
            DaysFrameHappns daysFrame = GetByID(nameCysania);
            int day = Mathf.FloorToInt(time.Value);
            int duration = conditionFrame.daysDuration;
            if (daysFrame != null)
            {
                LoadInitDaysHappns(daysFrame.occurrences);
                int currentInitsCount = initDaysHappns.Count;
                // The cooldown between windows is the window length plus the minimum gap. With
                // duration 2 and gap 3, starts 102 and 108 are kept until day 113 and then
                // regenerated; an empty start list is also regenerated.
                int cysaniaOffSet = conditionFrame.minDaysToHappenAgain + duration;
                if (currentInitsCount == 0 || day >= initDaysHappns[currentInitsCount - 1] + cysaniaOffSet)
                {
                    // Random frames spread several starts over a span, and any other condition
                    // gets a single start on the current day. The rebuilt occurrences are written
                    // onto the stored object, which is already in the table.
                    CustomFilter.CustomConditionRandDaysFrame randDaysFrame = conditionFrame as CustomFilter.CustomConditionRandDaysFrame;
                    if (randDaysFrame != null)
                    {
                        CreateDaysFrame(daysFrame, randDaysFrame, day);
                    }
                    else
                    {
                        CreateDaysFrame(daysFrame, day);
                    }
                }
            }
            else
            {
                // A name seen for the first time gets a new record and its starts, and it is
                // stored without auto-numbering so its id stays the name.
                daysFrame = new DaysFrameHappns();
                daysFrame.id = nameCysania;
                CustomFilter.CustomConditionRandDaysFrame randDaysFrame = conditionFrame as CustomFilter.CustomConditionRandDaysFrame;
                if (randDaysFrame != null)
                {
                    CreateDaysFrame(daysFrame, randDaysFrame, day);
                }
                else
                {
                    CreateDaysFrame(daysFrame, day);
                }
                Save(daysFrame, false);
            }
            return CheckActive(day, duration);
        }

        private void CreateDaysFrame(DaysFrameHappns daysFrame, CustomFilter.CustomConditionRandDaysFrame conditionFrame,int day)
        {
            initDaysHappns.Clear();
            int timesPerDayFrame = conditionFrame.timesPerDayFrame;
            // With zero starts per frame the list stays empty and occurrences is left as it was,
            // so CheckActive returns false. The check also keeps the division below from dividing
            // by zero.
            if (timesPerDayFrame == 0) return;

            // Integer division splits the frame into equal slices; for example, a 10-day frame
            // with 3 starts gives slices of 3 days.
            int sliceFrame = conditionFrame.daysFrame / timesPerDayFrame;
            int cysaniaOffSet = conditionFrame.minDaysToHappenAgain + conditionFrame.daysDuration;
            // Begins one cooldown before day, so the first slice can start on day itself.
            int lastDayInit = day - cysaniaOffSet;
            for (int i = 0; i < timesPerDayFrame; i++)
            {
                int sliceInit = lastDayInit + cysaniaOffSet;
                int sliceEnd = day + sliceFrame + i * sliceFrame;
                // Range with int bounds excludes the upper bound. For day 100, frame 10, 2 starts,
                // gap 3 and duration 2, the slice is 5 and the cooldown is 5. The first start is
                // picked from 100 to 104, say 102, and the second from 107 to 109, say 108, so
                // occurrences becomes "102,108". Each start is at least one cooldown after the
                // previous one, so the list ascends.
                lastDayInit = UnityEngine.Random.Range(sliceInit, sliceEnd);
                initDaysHappns.Add(lastDayInit);
            }
            daysFrame.occurrences = string.Join(",", initDaysHappns);
        }

        private void CreateDaysFrame(DaysFrameHappns daysFrame, int day)
        {
            initDaysHappns.Clear();
            // A single window starts today, so with a duration of 1 or more the condition is
            // active at once.
            initDaysHappns.Add(day);
            daysFrame.occurrences = string.Join(",", initDaysHappns);
        }

        private bool CheckActive(int day, int duration)
        {
            // Relies on the starts being in ascending order. It returns true when day lies in
            // [start, start + duration) and returns false at the first start that is still in the
            // future. With starts 102 and 108 and duration 2, day 103 is active and day 105 is
            // not.
            foreach(int pair in initDaysHappns)
            {
                if(day >= pair && day < pair + duration)
                {
                    return true;
                }
                else if (day < pair)
                {
                    return false;
                }
            }
            return false;
        }

        public void LoadInitDaysHappns(string occurrences)
        {
            initDaysHappns.Clear();
            if (string.IsNullOrEmpty(occurrences)) return;
            // Entries that are not whole numbers are skipped, so "4,x,9" loads 4 and 9; null or
            // empty input leaves the list empty.
            foreach (string initValue in occurrences.Split(','))
            {
                int initDay = 0;
                if (int.TryParse(initValue, out initDay))
                {
                    initDaysHappns.Add(initDay);
                }
            }
        }
    }

}
