/*
 * Tuning for one screenplay level: costs, timings, multipliers, hand size, shuffles, score
 * threshold and emoji amounts.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ScreenplayLevel
{
  public int level;
  public int energyCost;
  public int timeCostHr;
  public int reactTime;
  public int nReactEvts;
  public float viewsSubsMult;
  public float viewsOrganicMult;
  public float subsEngageMult;
  public int cardsHand;
  public int shuffles;
  public int numRequiredScore;
  public SubsEngageIncrement subsEngagement;
  public EmojiAmount[] emojisAmount;
  public TrendPopularity trendPopularity;

  /// <summary>
  /// With TrendName.None this does nothing. Otherwise it applies to the trend a quality level drawn
  /// by DB.TrendData.GetRandomQuality(2, 5), starting now with a duration of 1.
  /// </summary>
  public void ApplyLevel(TrendName trend_name)
  {
    if (trend_name == TrendName.None)
    {
      return;
    }
    else
    {
      TrendQuality trend_quality = new TrendQuality()
      {
        trend = trend_name,
        qualityLevel = DB.TrendData.GetRandomQuality(2, 5),
        startTime = TrendQuality.StartQualityChange.Now,
        duration = 1,
        post = null,
      };
      trend_quality.ApplyQuality();
    }
  }

  /// <summary>
  /// Example: energyCost 10 with an Unstoppable badge value of 0.25 gives (int)(10 * 0.75) = 7. A
  /// badge value above 1 would give a negative cost.
  /// </summary>
  public int GetEnergyCost()
  {
    var cost = (float)energyCost;

    var mult = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.Unstoppable);

    return (int)(cost * (1f - mult));
  }
}
