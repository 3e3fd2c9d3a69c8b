/*
 * Defines the SubscribersTier record, an id and a subs count read from tab-separated lines, and a
 * read-only in-memory table of them keyed by SubsTier. FillTranslator turns a header line into
 * slot-to-column indices that ParseData uses to pick values out of each line. FormatData and
 * GetColumnNames write the same two fields in the same order. The table parses lines into a
 * dictionary, serves predicate queries from a cached list, and throws on writes while isReadOnly
 * is set. GetTier maps a subscriber count to the tier with the highest subs threshold not above
 * it.
 */
using System;
using DB;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Linq;

namespace DB{
    /// <summary>
    /// Serializable and SerializeField let Unity serialize the private backing fields while the
    /// public properties stay read-only.
    /// </summary>
    [Serializable]
    public class SubscribersTier : DAOData
    {
        [SerializeField]
        private SubsTier _id;
        
        [SerializeField]
        private int _subs;
        

        public SubsTier id { get { return _id; } }
        public int subs { get { return _subs; } }

        public SubscribersTier()
        {
        
        }
        /// <summary>
        /// The record carries only id and subs, so copying both yields a full copy.
        /// </summary>
        public SubscribersTier(SubscribersTier o)
        {
            _id = o.id;
            _subs = o.subs;
        }

        public override bool ParseData(string tsv, int[] traductor, int numberOfFields)
        {

            // Values are found by column position, so a line with fewer tab-separated values than
            // numberOfFields is logged and rejected before any index is read.
            string[] values = tsv.Split('\t');
            if (values.Length<numberOfFields)
            {
                Debug.Log("<color=yellow>Wrong parse data" + " SubscribersTier " + values.Length.ToString() + " " + numberOfFields.ToString()+"</color>");
                return false;
            }

            // Slot 0 holds the column index for id and slot 1 the index for subs, the same order
            // FillTranslator writes them; a negative index skips the field and leaves its default.
            int traductorPos = 0; 
            
            if (traductor[traductorPos] >= 0) 
            { 
                _id = parseenum<SubsTier>(values[traductor[traductorPos]]); 
            }
            
            traductorPos++; 
            
            if (traductor[traductorPos] >= 0) 
            { 
                _subs = parseint(values[traductor[traductorPos]]); 
            }
            
            traductorPos++; 
            
            
            return true;
        }

        /// <summary>
        /// Returns its argument unchanged; no id is generated here.
        /// </summary>
        public int AutoIncrement(int au)            
        {
            return au;
        }
        
        public override int FillTranslator(string campos, int[] translator)
        {
            // Trim drops the trailing tab that GetColumnNames emits, so the header "id\tsubs\t"
            // splits into two columns, not three with an empty last one.
            List<string> valores = new List<string>(campos.Trim().Split('\t'));
            // Every slot starts at -1, so a slot whose header is missing is skipped by ParseData.
            for (int i = 0; i < translator.Length; i++)
            {
                translator[i] = -1;
            }
			
            int filltraductorpos = 0;
			
            // IndexOf gives -1 when the header lacks the name; e.g. header "subs\tid" yields
            // translator slots [1, 0].
            translator[filltraductorpos] = valores.IndexOf("id"); 
            filltraductorpos++;
            
			
            translator[filltraductorpos] = valores.IndexOf("subs"); 
            filltraductorpos++;
            
            
            // Returns how many columns the header has.
            return valores.Count;
        }

        public override string FormatData()
        {
            StringBuilder o = new StringBuilder();
            // Append takes the enum as an object, so its name text is written; each field is
            // followed by a tab, matching GetColumnNames.
            o.Append(_id);
		    o.Append('\t');
		    o.Append(_subs);
		    o.Append('\t');
			
            return o.ToString();
        }

        public override string GetColumnNames()
        {
            StringBuilder o = new StringBuilder();
            o.Append("id");
		    o.Append('\t');
		    o.Append("subs");
		    o.Append('\t');
			
            return o.ToString();
        }
    }

    public class SubscribersTierDAO : DAOTable<SubscribersTier>
	{
        private DAO db;
        
        public delegate void UpdateFunction(SubscribersTier obj);
        
        /// <summary>
        /// One record per SubsTier; the inherited dataList caches its values as a list for
        /// predicate queries.
        /// </summary>
        private Dictionary<SubsTier, SubscribersTier> data;

        public SubscribersTierDAO(DAO _db)
        {
            db = _db;
            data = new Dictionary<SubsTier, SubscribersTier>();
            dataList = null;
            Init();
        }

        protected override void Init()
        {
            tableName = "SubscribersTier";
            // Save and Delete throw ArgumentException while this flag is true.
            isReadOnly = true;
        }

        public override int FillTranslator(string campos,int[] translator)
        {
            SubscribersTier obj = new SubscribersTier();
            return obj.FillTranslator(campos,translator);
        }

        public override void AddParseData(string lineData, int[] translator, int numberOfFields)
        {
            SubscribersTier obj = new SubscribersTier();
            if (!obj.ParseData(lineData,translator, numberOfFields)) return;
            // A line that fails to parse is skipped; a later line with the same id replaces the
            // stored record.
            data[obj.id] = obj;
        }

        public override List<SubscribersTier> GetListData()
        {
            return data.Values.ToList();
        }

        public override string GetColumnNamesFormat()
        {
            SubscribersTier obj = new SubscribersTier();
            return obj.GetColumnNames();
        }


        public override void Clean() {
            data.Clear();
            dataList = null;
        }

        public override void FinishLoad()
        {
        }

        //GETTERS AND SETTERS AND GETBY, FILLBY AND GETLASTBY
        
        private void AutoIncrement(SubscribersTier o)
        {
        }


        public virtual void Save(SubscribersTier o, bool autoinc=true)
        {
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");}

            if(autoinc) AutoIncrement(o);

            // Overwrites by id and nulls the cache so the next Fill includes the change.
            data[o.id] = o;
            dataList=null;
        }

        public virtual bool Delete(SubscribersTier o)
        {
            if(isReadOnly) { throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica","estatica");}
            // Removal is by id alone; an absent id returns false without touching the cache.
            if(data.ContainsKey(o.id))
            {
                data.Remove(o.id);
                dataList=null;
                return true;
            }
            return false;
        }

        public SubscribersTier GetByID(SubsTier _pk)
		{
			SubscribersTier obj = null;
			// A missing tier gives null rather than an exception.
			data.TryGetValue(_pk,out obj);
			return obj;
		}

        public List<SubscribersTier> Fill()
        {
            // Rebuilt only after Clean, Save or Delete nulls it; callers share this list, so
            // editing it changes later queries.
            if (dataList == null)
            {
                dataList= data.Values.ToList();
            }
            return dataList;
        }

        public List<SubsTier> GetIdsList(Predicate<SubscribersTier> pred)
        {
            List<SubsTier> ids = new List<SubsTier>();
            
            Fill();
            List<SubscribersTier> eleccion;
            if (pred == null)
            {
                eleccion = dataList;
            }
            else
            {
                eleccion = dataList.FindAll(pred);
            }

            foreach (SubscribersTier occ in eleccion)
            {
                ids.Add(occ.id);
            }

            return ids;
        }

    
        public SubscribersTier GetData(Predicate<SubscribersTier> pred, Comparison<SubscribersTier>
            comp = null, bool isShuffle =false)
        {
            // With limit 1 and a comparer, FillData sorts all matches, so the first is the
            // smallest under comp.
            List<SubscribersTier> eleccion = FillData(pred,comp,1,isShuffle);

            if(eleccion.Count>0)
            {
                return eleccion[0];
            }
            else
            {
                return null;
            }		
            
        }

        public List<SubscribersTier> FillData(Predicate<SubscribersTier> pred, Comparison<SubscribersTier> comp =null
            ,int limit=-1,bool isShuffle =false)
        {
            // A new list keeps sorting, shuffling and trimming away from the shared cache.
            List<SubscribersTier> eleccion= new List<SubscribersTier>();
            if (pred != null)
            {
                Fill();

                // With one result wanted and no ordering, Find stops at the first match.
                if (limit == 1 && isShuffle == false && comp == null){ // buscar la primera ocurrencia es más rapido
                    SubscribersTier oc = dataList.Find(pred);
                    if(oc!=null){
                        eleccion.Add(oc);
                    }
                }else{
                    eleccion.AddRange(dataList.FindAll(pred));
                }
            }
            else
            {
                eleccion.AddRange(Fill());
            }
				
            // isShuffle overrides comp, so the comparer is not applied when shuffling.
            if (isShuffle)
            {
                eleccion.Shuffle();
            }
            else if (comp != null)
            {
                eleccion.Sort(comp);
            }

            // e.g. 4 matches with limit 1 keep only index 0; a limit of 0 or below keeps every
            // match.
            if(limit>0 && limit<eleccion.Count)
            {
                eleccion.RemoveRange(limit,eleccion.Count-limit);
            }
			
            return eleccion;
        }

        public void UpdateData(UpdateFunction _updateFunc, Predicate<SubscribersTier> pred)
        {
            Fill();
            List<SubscribersTier> eleccion;
            if (pred == null)
            {
                eleccion = dataList;
            }
            else
            {
                eleccion = dataList.FindAll(pred);
            }
			
            // A null callback only selects and changes nothing.
            if (_updateFunc != null)
            {
                foreach (SubscribersTier occ in eleccion)
                {
                    _updateFunc(occ);
                }
            }
        }

        public void DeleteData(Predicate<SubscribersTier> pred)
        {
            Fill();
            List<SubscribersTier> eleccion;
            if (pred == null)
            {
                eleccion = dataList;
            }
            else
            {
                eleccion = dataList.FindAll(pred);
            }
			
            // The loop holds the old list reference, so Delete nulling dataList does not break it;
            // while isReadOnly is set, Delete throws on the first record.
            foreach (SubscribersTier occ in eleccion)
            {
                Delete(occ);
            }
        }

        public SubscribersTier GetBySubs(Int32 _subs)
        {
            // Returns the first match in the dictionary's enumeration order, or null.
            foreach (var pair in data)
            {
                if (pair.Value.subs == _subs)
                {
                    return pair.Value;
                }
            }
            return null;
        }
        

        public SubscribersTier GetLastBySubs(Int32 _subs)
        {
            SubscribersTier foundObject = null;
            // Each match overwrites foundObject, so the last match in enumeration order is
            // returned.
            foreach (var pair in data)
            {
                if (pair.Value.subs == _subs)
                {
                    foundObject = pair.Value;
                }
            }
            return foundObject;

        }
        
        public List<SubscribersTier> FillBySubs(Int32 _subs)
        {
            // Returns an empty list, not null, when nothing matches.
            List<SubscribersTier> foundObjects = new List<SubscribersTier>();
            foreach (var pair in data)
            {
                if (pair.Value.subs == _subs)
                {
                    foundObjects.Add(pair.Value);
                }
            }
            return foundObjects;
        }

        public SubsTier GetTier(int subs)
        {
            // Keeps tiers whose threshold is at most subs, sorts them by threshold descending, and
            // takes one; e.g. thresholds 0, 100 and 1000 with subs 250 leave 0 and 100, and the
            // tier at 100 comes first.
            List<SubscribersTier> lista = FillData(t => t.subs <= subs, (a,b) => b.subs.CompareTo(a.subs), 1);

            if (lista.Count > 0)
                return lista[0].id;
            else
                return SubsTier.None;
        }
    }
}
