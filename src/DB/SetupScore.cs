/*
 * Holds one row of a tab-separated setup table: an id, a home-points goal, a star count, a
 * HouseLevel and a rank limit, none of which can be changed through the public properties.
 * FillTranslator turns the header line's column names into positions, and ParseData then reads
 * each data line through that map, so the columns may come in any order and missing ones keep
 * their defaults. FormatData and GetColumnNames write the fields out in a fixed order, each
 * followed by a tab.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace DB {

  [Serializable]
  public class SetupScore : DAOData {
    [SerializeField] int _id;
    [SerializeField] int _goal_home_points;
    [SerializeField] int _stars;
    [SerializeField] HouseLevel _house_level;
    [SerializeField] int _rank_limit;
    public int id { get { return _id; } }
    public int goal_home_points { get { return _goal_home_points; } }
    public int stars { get { return _stars; } }
    public HouseLevel house_level { get { return _house_level; } }
    public int rank_limit { get { return _rank_limit; } }

    public SetupScore() {

    }

    /// <summary>
    /// Copies all five fields from another instance.
    /// </summary>
    public SetupScore(SetupScore o) {
      _id = o.id;
      _goal_home_points = o.goal_home_points;
      _stars = o.stars;
      _house_level = o.house_level;
      _rank_limit = o.rank_limit;
    }

    /// <summary>
    /// A line with fewer fields than numberOfFields is logged and rejected with false. A translator
    /// slot of -1 leaves that field unchanged.
    /// </summary>
    public override bool ParseData(string tsv, int[] traductor, int numberOfFields) {
      string[] p = tsv.Split('\t');
      if (p.Length < numberOfFields) {
        Debug.Log("<color=yellow>Wrong parse data " + "SetupScore" + " " + p.Length + " " + numberOfFields + "</color>");
        return false;
      }
      int index = 0;
      if (traductor[index] >= 0) { _id = parseint(p[traductor[index]]); }
      index++;
      if (traductor[index] >= 0) { _goal_home_points = parseint(p[traductor[index]]); }
      index++;
      if (traductor[index] >= 0) { _stars = parseint(p[traductor[index]]); }
      index++;
      if (traductor[index] >= 0) { _house_level = parseenum<HouseLevel>(p[traductor[index]]); }
      index++;
      if (traductor[index] >= 0) { _rank_limit = parseint(p[traductor[index]]); }
      index++;
      return true;
    }

    /// <summary>
    /// Example with au 5: id 0 becomes 6 and 6 is returned; id 9 returns 10; id 3 returns 5
    /// unchanged.
    /// </summary>
    public int AutoIncrement(int au) {
      if (_id == 0) { _id = au = au + 1; }
      else if (_id >= au) { au = _id + 1; }
      return au;
    }

    /// <summary>
    /// Every slot is reset to -1 first, so absent columns and any slots past the fifth stay -1.
    /// Trim strips the trailing tab that GetColumnNames writes, so no empty column name is counted.
    /// Returns the number of header columns.
    /// </summary>
    public override int FillTranslator(string campos, int[] translator) {
      List<String> cols = new List<String>(campos.Trim().Split('\t'));
      for (int i = 0; i < translator.Length; ++i) {
        translator[i] = -1;
      }
      int index = 0;
      translator[index] = cols.IndexOf("id");
      index++;
      translator[index] = cols.IndexOf("goal_home_points");
      index++;
      translator[index] = cols.IndexOf("stars");
      index++;
      translator[index] = cols.IndexOf("house_level");
      index++;
      translator[index] = cols.IndexOf("rank_limit");
      index++;
      return cols.Count;
    }

    /// <summary>
    /// Same order as GetColumnNames; the enum is written by its name.
    /// </summary>
    public override string FormatData() {
      StringBuilder sb = new StringBuilder();
      sb.Append(_id); sb.Append('\t');
      sb.Append(_goal_home_points); sb.Append('\t');
      sb.Append(_stars); sb.Append('\t');
      sb.Append(_house_level); sb.Append('\t');
      sb.Append(_rank_limit); sb.Append('\t');

      return sb.ToString();
    }

    public override string GetColumnNames() {
      StringBuilder sb = new StringBuilder();
      sb.Append("id"); sb.Append('\t');
      sb.Append("goal_home_points"); sb.Append('\t');
      sb.Append("stars"); sb.Append('\t');
      sb.Append("house_level"); sb.Append('\t');
      sb.Append("rank_limit"); sb.Append('\t');
      return sb.ToString();
    }
  }
}
