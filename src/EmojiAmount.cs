/*
 * Pairs an emoji with a count. The copy constructor copies both fields and shares the same Emoji
 * asset.
 */
using UnityEngine;

[System.Serializable]
public class EmojiAmount
{
  public Emoji emoji;
  public int amount;

  public EmojiAmount(Emoji emoji, int amount)
  {
    this.emoji = emoji;
    this.amount = amount;
  }

  public EmojiAmount(EmojiAmount emojiAmount)
  {
    this.emoji = emojiAmount.emoji;
    this.amount = emojiAmount.amount;
  }
}
