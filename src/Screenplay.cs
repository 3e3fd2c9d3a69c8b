/*
 * Screenplay asset holding its ordered levels, trend, channel settings and item requirements. A
 * negative item-use limit means that side has no bound, and GetRequiredItemUses and ValidItemUses
 * read the limits the same way. The current level can be picked in three ways: by the level number
 * in the saved discovery data, by accumulated score, or by the count of unlocked reactions. The
 * last two compare against numRequiredScore and rely on levels being ordered by rising threshold.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AudienceCalendar
{
  public TimeFrame timeFrame;
}

[CreateAssetMenu(menuName = "Screenplay")]
public class Screenplay : ScriptableObject
{
  [SerializeField] public ScreenplayDiscoveryType discoveryType;
  [SerializeField] public List<ScreenplayLevel> levels;
  [SerializeField] public Sprite icon;
  [SerializeField] public LocaleKey screenplayName;
  [SerializeField] public TrendName trend;
  [SerializeField] public ChannelMode channelMode;
  [SerializeField] public ChannelType channelType;
  [SerializeField] public InventoryItemType itemRequired;
  [SerializeField] public bool multipleItems;
  [SerializeField] public List<AudienceCalendar> audienceCalendarsBonus;
  [SerializeField] public int numItemUsesRequiredMin;
  [SerializeField] public int numItemUsesRequiredMax;

  /// <summary>
  /// Example: min -1 and max 5 give "5"; min 2 and max 5 give "2-5"; both negative give an empty
  /// string.
  /// </summary>
  public string GetRequiredItemUses()
  {
    if (numItemUsesRequiredMin < 0 && numItemUsesRequiredMax < 0)
    {
      return "";
    }

    if (numItemUsesRequiredMin < 0)
    {
      return numItemUsesRequiredMax.ToString();
    }
    else if (numItemUsesRequiredMax < 0)
    {
      return numItemUsesRequiredMin.ToString();
    }
    else
    {
      return numItemUsesRequiredMin.ToString() + "-" + numItemUsesRequiredMax.ToString();
    }
  }

  /// <summary>
  /// Example with min 2 and max 5: counts 2 through 5 pass, while 1 and 6 fail. With max -1, any
  /// count of 2 or more passes.
  /// </summary>
  public bool ValidItemUses(int numItemUses)
  {
    if (numItemUsesRequiredMin < 0 && numItemUsesRequiredMax < 0)
    {
      return true;
    }
    else if (numItemUsesRequiredMin < 0 && numItemUses <= numItemUsesRequiredMax)
    {
      return true;
    }
    else if (numItemUsesRequiredMax < 0 && numItemUses >= numItemUsesRequiredMin)
    {
      return true;
    }
    else if (numItemUses >= numItemUsesRequiredMin && numItemUses <= numItemUsesRequiredMax)
    {
      return true;
    }
    return false;
  }

  /// <summary>
  /// Starts at -1 so the first level always sets it. Each multiplier is truncated to int before it
  /// is stored, so later levels are compared against the truncated value. Example: 1.5 then 1.8
  /// returns 1. An empty list returns -1.
  /// </summary>
  public int GetMaxViewsSubsMult()
  {
    int maxViewsSubsMult = -1;
    for (int i = 0; i < levels.Count; i++)
    {
      if (maxViewsSubsMult < 0 || levels[i].viewsSubsMult > maxViewsSubsMult)
      {
        maxViewsSubsMult = (int)(levels[i].viewsSubsMult);
      }
    }
    return maxViewsSubsMult;
  }

  /// <summary>
  /// Same search as GetMaxViewsSubsMult, over viewsOrganicMult.
  /// </summary>
  public int GetMaxViewsOrganicMult()
  {
    int maxViewsOrganicMult = -1;
    for (int i = 0; i < levels.Count; i++)
    {
      if (maxViewsOrganicMult < 0 || levels[i].viewsOrganicMult > maxViewsOrganicMult)
      {
        maxViewsOrganicMult = (int)(levels[i].viewsOrganicMult);
      }
    }
    return maxViewsOrganicMult;
  }

  /// <summary>
  /// Without discovery data this falls back to the first level, or to null when there are no
  /// levels. Otherwise it finds the level by number and gives null if none matches.
  /// </summary>
  public ScreenplayLevel GetScreenplayLevel()
  {
    var db = ManagerSingleton<DataManager>.get.db;
    var sp_data = db.ScreenplayDiscovery.GetByID(this.name);
    var levelTotal = this.levels.Count;

    if (null == sp_data)
    {
      if (levelTotal > 0)
        return this.levels[0];

      return null;
    }

    var level = sp_data.level;
    return this.levels.Find(sl => sl.level == level);
  }
  /// <summary>
  /// Counts the leading levels whose threshold the accumulated score reaches, then takes the last
  /// of them. Example: thresholds 0, 100 and 300 with a score of 150 stop at i=2 and return index
  /// 1. No data, or a score below the first threshold, gives index 0. An empty list throws.
  /// </summary>
  public ScreenplayLevel GetScreenPlayLevelByEmojisAmount()
  {
    var dbManager = ManagerSingleton<DataManager>.get;
    var sp_data = dbManager.db.ScreenplayDiscovery.GetByID(this.name);
    int i = 0;

    if (null != sp_data)
    {
      for (; i <= this.levels.Count - 1 && this.levels[i].numRequiredScore <= sp_data.accum_score; ++i);
    }

    return this.levels[Mathf.Clamp(i - 1, 0, this.levels.Count - 1)];
  }

  /// <summary>
  /// Same search as GetScreenPlayLevelByEmojisAmount, using the number of unlocked reactions from
  /// GetAllUnlockedReactions(true) as the score.
  /// </summary>
  public ScreenplayLevel GetScreenplayLevelByCards()
  {
    var dbManager = ManagerSingleton<DataManager>.get;

    var unlockedReactions = dbManager.db.ReactionUnlocked.GetAllUnlockedReactions(true).Count;
    int i = 0;

    for (; i <= this.levels.Count - 1 && this.levels[i].numRequiredScore <= unlockedReactions; ++i);

    return this.levels[Mathf.Clamp(i - 1, 0, this.levels.Count - 1)];
  }
  /// <summary>
  /// Returns null when current is the last level or the level numbers skip a value.
  /// </summary>
  public ScreenplayLevel GetNextScreenplayLevel(ScreenplayLevel current)
  {
    var level = current.level + 1;
    return this.levels.Find(sl => sl.level == level);
  }
  public void Discover()
  {
    this.levels.Find(sl => sl.level == 1);
  }
}
