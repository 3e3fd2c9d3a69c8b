/*
 * Holds the relationship level rows in a dictionary keyed by id and answers lookups over them.
 * Rows arrive one tab-separated line at a time through FillTranslator and then AddParseData. The
 * list returned by Fill is a cache of the dictionary's values: Save, Delete and Clean drop it, and
 * the next Fill rebuilds it. FillData, GetData, GetIdsList, UpdateData and DeleteData filter that
 * cached list, while the GetBy, GetLastBy and FillBy methods scan the dictionary directly. Init
 * marks the table read-only, so Save and Delete throw for it.
 */
namespace DB {

using System.Collections.Generic;
using System.Linq;


public class SocialRelationLevelsDAO : DAOTable<SocialRelationLevels> {

    private DAO db;
    /// <summary>
    /// Keyed by row id; a later row with the same id replaces the earlier one.
    /// </summary>
    private Dictionary<int, SocialRelationLevels> data;

    public SocialRelationLevelsDAO(DAO _db)  {
        db = _db;
        data = new Dictionary<int, SocialRelationLevels>();
        dataList = null;
        // Init runs after the dictionary exists and sets the table name and the read-only flag
        // that Save and Delete check.
        Init();
    }

    protected override void Init() {
        tableName = "SocialRelationLevels";
        isReadOnly = true;
    }

    public override int FillTranslator(string campos, int[] translator) {
        return new SocialRelationLevels().FillTranslator(campos, translator);
    }

    /// <summary>
    /// ParseData reads each column through translator, so this expects the array that
    /// FillTranslator filled from the header line.
    /// </summary>
    public override void AddParseData(string lineData, int[] translator, int numberOfFields) {
        SocialRelationLevels o = new SocialRelationLevels();
        if (!o.ParseData(lineData, translator, numberOfFields)) return;
        // A line with too few fields is skipped. A duplicate id overwrites the earlier row.
        data[o.id] = o;
        // au is raised to the largest id read, so later AutoIncrement calls start from it.
        if (o.id > au) au = o.id;
    }

    public override List<SocialRelationLevels> GetListData() {
        return data.Values.ToList();
    }

    public override string GetColumnNamesFormat() {
        return new SocialRelationLevels().GetColumnNames();
    }

    /// <summary>
    /// Empties the table and drops the cached list so the next Fill starts from nothing.
    /// </summary>
    public override void Clean() {
        data.Clear();
        dataList = null;
    }

    public override void FinishLoad() {
        
        
    }

    /// <summary>
    /// The row sets its own id from au and returns the new au, which this DAO keeps.
    /// </summary>
    private void AutoIncrement(SocialRelationLevels o) {
        au = o.AutoIncrement(au);
    }

    /// <summary>
    /// Init sets isReadOnly to true, so this throws ArgumentException before changing anything.
    /// </summary>
    public virtual void Save(SocialRelationLevels o, bool autoinc = true) {
        if (isReadOnly)
            throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        if (autoinc)
            AutoIncrement(o);

        // Storing by id means a row whose id matches an existing one replaces it; the cache is
        // dropped so the next Fill picks up the change.
        data[o.id] = o;
        dataList = null;
    }

    public virtual bool Delete(SocialRelationLevels o) {
        if (isReadOnly)
            throw new System.ArgumentException("no puedes cambiar el valor de una tabla estatica", "estatica");

        // Only the id is compared, so any object carrying an existing id removes that row.
        if (data.ContainsKey(o.id)) {
            data.Remove(o.id);
            dataList = null;
            return true;
        }
        return false;
    }

    public SocialRelationLevels GetByID(int _pk) {
        SocialRelationLevels obj = null;
        data.TryGetValue(_pk, out obj);
        return obj;
    }

    /// <summary>
    /// Returns the shared cached list, not a copy. It stays the same object until Save, Delete or
    /// Clean sets it to null, so a caller that modifies it changes what later FillData calls see
    /// until the cache is rebuilt.
    /// </summary>
    public List<SocialRelationLevels> Fill() {
        if (dataList == null)
            dataList = data.Values.ToList<SocialRelationLevels>();

        return dataList;
    }

    public List<int> GetIdsList(System.Predicate<SocialRelationLevels> pred) {
        List<int> l = new List<int>();

        // Fill ensures dataList is built before it is read below.
        Fill();
        List<SocialRelationLevels> baseList = null;
        if (pred == null) {
            // With no predicate every row's id is returned, in the cached list's order.
            baseList = dataList;
        } else {
            baseList = dataList.FindAll(pred);
        }
        foreach (SocialRelationLevels o in baseList)
            l.Add(o.id);
        return l;
    }

    public SocialRelationLevels GetData(System.Predicate<SocialRelationLevels> pred, System.Comparison<SocialRelationLevels> comp = null, bool isShuffle = false) {
        // Passing limit 1 lets FillData use Find and stop at the first match when neither sorting
        // nor shuffling is requested.
        var l = FillData(pred, comp, 1, isShuffle);
        if (l.Count > 0)
            return l[0];
        return null;
    }

    public delegate void UpdateFunction(SocialRelationLevels obj);

    /// <summary>
    /// Always returns a new list, so callers may change it freely, though the rows in it are the
    /// stored objects.
    /// </summary>
    public List<SocialRelationLevels> FillData(System.Predicate<SocialRelationLevels> pred, System.Comparison<SocialRelationLevels> comp = null, int limit = -1, bool isShuffle = false) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        if (pred != null) {
            Fill();
            // Fast path: when only one row is wanted and no ordering is requested, Find stops at
            // the first match instead of collecting them all.
            if (limit == 1 && !isShuffle && comp == null) {
                var obj = dataList.Find(pred);
                if (obj != null) l.Add(obj);
            } else {
                l.AddRange(dataList.FindAll(pred));
            }
        } else {
            // Without a predicate all rows are copied, so the limit and the ordering still apply
            // to the whole table.
            l.AddRange(Fill());
        }

        // Shuffling takes precedence: when isShuffle is true, comp is not used.
        if (isShuffle) {
            l.Shuffle();
        } else if (comp != null) {
            l.Sort(comp);
        }

        // Any positive limit trims the list. With limit 1, the fast path may already have
        // produced at most one row; otherwise the sorted or shuffled list is cut to its first
        // entry. For example, 5 matches with limit 3 remove 2 entries starting
        // at index 3.
        if (limit > 0 && limit < l.Count) {
            l.RemoveRange(limit, l.Count - limit);
        }

        return l;
    }

    /// <summary>
    /// Runs the callback on each matching row in place; the rows are the stored objects, so changes
    /// are visible through every lookup without calling Save.
    /// </summary>
    public void UpdateData(UpdateFunction _updateFunc, System.Predicate<SocialRelationLevels> pred) {
        Fill();
        List<SocialRelationLevels> baseList = null;
        if (pred == null) {
            baseList = dataList;
        } else {
            baseList = dataList.FindAll(pred);
        }

        if (_updateFunc != null)
            foreach (SocialRelationLevels obj in baseList)
                _updateFunc(obj);
    }

    /// <summary>
    /// On this read-only table Delete throws at the first matching row, while a predicate that
    /// matches nothing throws nothing. The loop runs over a list that Delete never modifies,
    /// because Delete only removes from the dictionary and clears the field.
    /// </summary>
    public void DeleteData(System.Predicate<SocialRelationLevels> pred) {
        Fill();
        List<SocialRelationLevels> baseList = null;
        if (pred == null) {
            baseList = dataList;
        } else {
            baseList = dataList.FindAll(pred);
        }

        foreach (SocialRelationLevels obj in baseList)
            Delete(obj);
    }

    /// <summary>
    /// Returns the first match in dictionary enumeration order, which need not be id order; the
    /// GetLastBy variants return the last match of the same scan instead.
    /// </summary>
    public SocialRelationLevels GetByRelation_Type(SocialRelationLevel _relation_type) {
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.relation_type == _relation_type) return pair.Value;
        }
        return null;
    }

    public SocialRelationLevels GetByName(string _name) {
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.name == _name) return pair.Value;
        }
        return null;
    }

    public SocialRelationLevels GetByRelation_Points_Min(int _relation_points_min) {
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.relation_points_min == _relation_points_min) return pair.Value;
        }
        return null;
    }

    public SocialRelationLevels GetByRelation_Points_Max(int _relation_points_max) {
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.relation_points_max == _relation_points_max) return pair.Value;
        }
        return null;
    }

    public SocialRelationLevels GetByRequire_Special_Action(bool _require_special_action) {
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.require_special_action == _require_special_action) return pair.Value;
        }
        return null;
    }

    public SocialRelationLevels GetByForced_Popularity_Curve(string _forced_popularity_curve) {
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.forced_popularity_curve == _forced_popularity_curve) return pair.Value;
        }
        return null;
    }

    public SocialRelationLevels GetLastByRelation_Type(SocialRelationLevel _relation_type) {
        SocialRelationLevels obj = null;
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data)
            if (pair.Value.relation_type == _relation_type)
                obj = pair.Value;
        return obj;
    }

    public SocialRelationLevels GetLastByName(string _name) {
        SocialRelationLevels obj = null;
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data)
            if (pair.Value.name == _name)
                obj = pair.Value;
        return obj;
    }

    public SocialRelationLevels GetLastByRelation_Points_Min(int _relation_points_min) {
        SocialRelationLevels obj = null;
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data)
            if (pair.Value.relation_points_min == _relation_points_min)
                obj = pair.Value;
        return obj;
    }

    public SocialRelationLevels GetLastByRelation_Points_Max(int _relation_points_max) {
        SocialRelationLevels obj = null;
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data)
            if (pair.Value.relation_points_max == _relation_points_max)
                obj = pair.Value;
        return obj;
    }

    public SocialRelationLevels GetLastByRequire_Special_Action(bool _require_special_action) {
        SocialRelationLevels obj = null;
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data)
            if (pair.Value.require_special_action == _require_special_action)
                obj = pair.Value;
        return obj;
    }

    public SocialRelationLevels GetLastByForced_Popularity_Curve(string _forced_popularity_curve) {
        SocialRelationLevels obj = null;
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data)
            if (pair.Value.forced_popularity_curve == _forced_popularity_curve)
                obj = pair.Value;
        return obj;
    }

    /// <summary>
    /// The FillBy methods scan the dictionary rather than the cached list and return every match in
    /// a new list.
    /// </summary>
    public List<SocialRelationLevels> FillByRelation_Type(SocialRelationLevel _relation_type) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.relation_type == _relation_type)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<SocialRelationLevels> FillByName(string _name) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.name == _name)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<SocialRelationLevels> FillByRelation_Points_Min(int _relation_points_min) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.relation_points_min == _relation_points_min)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<SocialRelationLevels> FillByRelation_Points_Max(int _relation_points_max) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.relation_points_max == _relation_points_max)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<SocialRelationLevels> FillByRequire_Special_Action(bool _require_special_action) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.require_special_action == _require_special_action)
                l.Add(pair.Value);
        }
        return l;
    }

    public List<SocialRelationLevels> FillByForced_Popularity_Curve(string _forced_popularity_curve) {
        List<SocialRelationLevels> l = new List<SocialRelationLevels>();
        foreach (KeyValuePair<int, SocialRelationLevels> pair in data) { 
            if (pair.Value.forced_popularity_curve == _forced_popularity_curve)
                l.Add(pair.Value);
        }
        return l;
    }

    /// <summary>
    /// Finds the level whose inclusive range from relation_points_min to relation_points_max holds
    /// points. With ranges 0 to 49 and 50 to 99, a value of 50 returns the second row and 49
    /// returns the first. If ranges overlap, the first match in cached list order wins; if no range
    /// holds points, the result is null. The limit stays at -1, so all matches are collected before
    /// the first is taken.
    /// </summary>
    public SocialRelationLevels GetRelationByPoints(int points)
    {
        var rta = FillData(o =>
        {
            return points >= o.relation_points_min && points <= o.relation_points_max;
        });

        if (rta.Count > 0)
            return rta[0];

        return null;
    }
}

}
