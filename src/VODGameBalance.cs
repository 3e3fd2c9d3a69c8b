/*
 * Tuning values for the shuffle step: a chance and a card-count range for each shuffle effect,
 * plus chances for used cards, emoji matches and overused emojis.
 */
using UnityEngine;

[System.Serializable]
public class VODGameBalance
{
  [Space]
  public SuffleEffectBalance hightScore;
  public SuffleEffectBalance LowScore;
  public SuffleEffectBalance NoCollected;
  public SuffleEffectBalance HideCard;
  public SuffleEffectBalance MultScore;
  public SuffleEffectBalance RemoveEmoji;

  public float chanUsedCard = 0.3f;

  [Space]
  public float chanEmojiMatch = 0.7f;
  [Space]
  public float chanEmojiOverUsed = 0.7f;
}

/// <summary>
/// Range attributes limit values only in the Inspector, and nothing keeps minCardsAffected at or
/// below maxCardsAffected.
/// </summary>
[System.Serializable]
public class SuffleEffectBalance
{
  [Header("Chances of happening when we shuffle: ")]
  [Range(0f, 1)]
  public float chances = 0.5f;
  [Header("If happens, How many cards are affected")]
  [Range(0, 6)]
  public int minCardsAffected = 1;
  [Range(0, 6)]
  public int maxCardsAffected = 3;
}
