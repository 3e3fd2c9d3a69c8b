/*
 * Live state of a card in play. It wraps a ReactionInfo with its score and its own copy of the
 * emoji list, and stacks amount buffs that are summed and scaled by the emoji badge.
 * ClearTemporalBuffs drops the buffs flagged as one-round and keeps the rest.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ReactionState
{
  public ReactionInfo ReactInf { get; private set; }

  public Reaction Reaction { get; private set; }

  public int Score { get; private set; }

  public List<EmojiAmount> Emojies { get; private set; }

  private struct AmountBuff
  {
    public int amount;
    public bool temporal;
  }
  private List<AmountBuff> buffs = new List<AmountBuff>();

  /// <summary>
  /// Example: buffs of 2 and 3 with an emoji badge value of 0.5 give (int)(5 * 1.5) = 7, because
  /// the cast truncates toward zero.
  /// </summary>
  public int extraAmount
  {
    get
    {
      if (buffs.Count > 0)
      {
        var ammount = 0;
        for (int i = 0; i < buffs.Count; i++)
        {
          ammount += buffs[i].amount;
        }
        ammount = (int)(ammount * GetBadgeReactionMultiplier());
        return ammount;
      }
      return 0;
    }
  }

  public bool hasAnyBuff
  {
    get
    {
      return buffs.Count > 0;
    }
  }

  public float negativeModifier = 1;

  public ReactionState(ReactionInfo reactInf)
  {
    this.ReactInf = reactInf;
    this.Score = reactInf.score;
    this.Reaction = reactInf.reaction;
    // ToList copies the array, so the later Clear and Add calls don't touch the asset's emojis.
    this.Emojies = reactInf.reaction.emojis.ToList();
  }

  public void BuffAmount(int amount, bool onlyOneRound)
  {
    buffs.Add(new AmountBuff() { amount = amount, temporal = onlyOneRound });
  }

  public void ClearTemporalBuffs()
  {
    buffs.RemoveAll(x => x.temporal);
  }

  /// <summary>
  /// Frees the old info and marks the new one used. Buffs and negativeModifier carry over to the
  /// new card. Emojies is refilled in place, so existing references to the list stay valid.
  /// </summary>
  public void ChangeReaction(ReactionInfo reactInf)
  {
    this.ReactInf.used = false;

    reactInf.used = true;

    this.ReactInf = reactInf;
    this.Score = reactInf.score;
    this.Reaction = reactInf.reaction;
    this.Emojies.Clear();
    foreach (var e in reactInf.reaction.emojis)
    {
      Emojies.Add(e);
    }
  }

  private float GetBadgeReactionMultiplier()
  {
    float baseMultiplier = 1.0f;
    float badgeValue = ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.Emoji);
    return baseMultiplier + badgeValue;
  }
}
