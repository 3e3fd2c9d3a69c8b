/*
 * Per-game record of one reaction card: whether it is used, valid and unlocked, and its score.
 * unlocked is read from the database only in the constructor, and ChangeReaction swaps the card
 * without refreshing it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReactionInfo
{
  public Reaction reaction;
  public bool used;
  public bool valid;
  public int score;
  public bool unlocked;
  public ReactionInfo(Reaction reaction)
  {
    this.reaction = reaction;
    unlocked = ManagerSingleton<DataManager>.get.db.ReactionUnlocked.IsUnlocked(reaction.name);
    used = false;
    valid = false;
    score = 0;
  }
  public void ChangeReaction(Reaction reaction)
  {
    this.reaction = reaction;
    used = false;
    valid = false;
    score = 0;
  }

  #region heper funcs
  /// <summary>
  /// True when the card is valid and its unlocked flag equals the argument, so passing false
  /// selects valid locked cards.
  /// </summary>
  public bool IsValidUnlocked(bool unlocked)
  {
    return valid && this.unlocked == unlocked;
  }
  public bool IsValidUnlockedUsed(bool used)
  {
    return valid && unlocked && this.used == used;
  }
  #endregion

  /// <summary>
  /// Passes when the card shares at least one emoji with the event and its Reaction is not already
  /// among the options. Both checks compare by reference.
  /// </summary>
  public bool CheckEmojisAndOptions(List<EmojiAmountOp> reactionEventEmojies, List<ReactionState> reactionsOptions)
  {
    return CheckOneEmoji(reactionEventEmojies) && CheckNoInOptions(reactionsOptions);
  }
  public bool CheckNoInOptions(List<ReactionState> reactionsOptions)
  {
    for (int i = 0; i < reactionsOptions.Count; i += 1)
    {
      if (reactionsOptions[i].Reaction == reaction)
      {
        return false;
      }
    }
    return true;
  }
  /// <summary>
  /// Returns on the first shared Emoji asset. An empty emojis array or an empty event list gives
  /// false.
  /// </summary>
  bool CheckOneEmoji(List<EmojiAmountOp> reactionEventEmojies)
  {
    for (int i = 0; i < reaction.emojis.Length; i += 1)
    {
      var emoji = reaction.emojis[i].emoji;
      for (int j = 0; j < reactionEventEmojies.Count; j += 1)
      {
        if (emoji == reactionEventEmojies[j].emoji)
        {
          return true;
        }
      }
    }
    return false;
  }
}
