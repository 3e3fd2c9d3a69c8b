/*
 * Applies a stored emoji amount to another amount of the same emoji by multiplying, penalizing or
 * adding, and parses that operation from text.
 */
using UnityEngine;

[System.Serializable]
public class EmojiAmountOp : EmojiAmount
{
  public bool isMultiplication;
  public EmojiAmountOp(Emoji emoji, int amount, bool isMultiplication) : base(emoji, amount)
  {
    this.isMultiplication = isMultiplication;
  }
  /// <summary>
  /// Returns 0 for null input or for a different emoji, matched by asset name. Example with an
  /// input of 5: a stored 3 gives 8, *3 gives 15, and -2 gives -10, or 0 while VODGame ignores
  /// negative events.
  /// </summary>
  public int GetScore(EmojiAmount emojiAmount)
  {
    if (emojiAmount == null)
      return 0;

    if (emojiAmount.emoji.name != emoji.name)
      return 0;

    if (isMultiplication)
      return emojiAmount.amount * amount;

    if (amount < 0)
    {
      if (!VODGame.get.ignoreNextNegativeEvents)
        return emojiAmount.amount * amount;
      return 0;
    }

    return emojiAmount.amount + amount;
  }
  /// <summary>
  /// A leading '*' marks multiplication, so "*2" multiplies by 2 and "-3" is an additive -3. "*-2"
  /// multiplies even while negative events are ignored. int.Parse throws on any other non-integer
  /// text.
  /// </summary>
  public static EmojiAmountOp Parse(Emoji emoji, string value)
  {
    bool mult = false;

    if (value.StartsWith("*"))
    {
      mult = true;
      value = value.Substring(1);
    }
    var amount = int.Parse(value);

    return new EmojiAmountOp(emoji, amount, mult);

  }
}
