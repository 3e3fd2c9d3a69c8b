/*
 * Card effects built on an abstract ReactionEffect that holds a localized description, an integer
 * modifier and a lifetime. Intermediate classes fix the lifetime and return false from
 * StaySameRound, except ReactionEffectHand, which leaves StaySameRound to each subclass. Each
 * concrete ApplyEffect forwards to VODGame.get. Where needed it first converts the modifier, from
 * a percentage to a fraction or from an integer to a ReactionTier.
 */
using UnityEngine;

public abstract class ReactionEffect
{
  public ReactionEffectLiveTime liveTime { get; private set; }
  protected int modifier { get; private set; }
  private string description;

  public ReactionEffect(string description, int modifier, ReactionEffectLiveTime liveTime)
  {
    this.description = description;
    this.modifier = modifier;
    this.liveTime = liveTime;
  }
  public abstract void ApplyEffect();
  public abstract bool StaySameRound();

  /// <summary>
  /// Passes the modifier as text to the localization lookup; for example, a modifier of 20 supplies
  /// "20".
  /// </summary>
  public string GetDescription()
  {
    return LocaleManager.getLiteral(description, modifier.ToString());
  }
}

public abstract class ReactionEffectImmediate : ReactionEffect
{
  public ReactionEffectImmediate(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.Immediate)
  {
  }

  public override bool StaySameRound()
  {
    return false;
  }
}

public abstract class ReactionEffectNextRoundBuff : ReactionEffect
{
  public ReactionEffectNextRoundBuff(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.NextRoundBuff)
  {
  }
  public override bool StaySameRound()
  {
    return false;
  }
}
public abstract class ReactionEffectActiveBuff : ReactionEffect
{
  public ReactionEffectActiveBuff(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.ActiveBuff)
  {
  }
  public override bool StaySameRound()
  {
    return false;
  }
}
/// <summary>
/// This is the only lifetime with no default for StaySameRound, so every hand effect must supply
/// it.
/// </summary>
public abstract class ReactionEffectHand : ReactionEffect
{
  public ReactionEffectHand(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.Hand)
  {
  }
}

#region implementations
public class ReactionEffectBuffRandomCard : ReactionEffectNextRoundBuff
{
  public ReactionEffectBuffRandomCard(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    VODGame.get.BuffRandomCard(modifier);
  }
}

public class ReactionEffectBuffAllCards : ReactionEffectNextRoundBuff
{
  public ReactionEffectBuffAllCards(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    VODGame.get.BuffAllCardsOneRound(modifier);
  }
}

public class ReactionEffectFillIf : ReactionEffectImmediate
{
  public ReactionEffectFillIf(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    // The modifier is a percentage, so 25 becomes 0.25.
    VODGame.get.EffectFillIf(modifier * 0.01f);
  }
}

public class ReactionEffectEquality : ReactionEffectImmediate
{
  public ReactionEffectEquality(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    VODGame.get.EffectEquality();
  }
}



public class ReactionEffectFillNoEmpty : ReactionEffectImmediate
{
  public ReactionEffectFillNoEmpty(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    VODGame.get.EffectFillNoEmpty(modifier);
  }
}

public class ReactionEffectFillEmpty : ReactionEffectImmediate
{
  public ReactionEffectFillEmpty(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    VODGame.get.EffectFillEmpty(modifier);
  }
}
public class ReactionEffectLowEquality : ReactionEffectImmediate
{
  public ReactionEffectLowEquality(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    VODGame.get.EffectLowEquality();
  }
}

public class ReactionEffectNextDeckCard : ReactionEffect
{
  public ReactionEffectNextDeckCard(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.NextDeckCard) { }
  public override bool StaySameRound()
  {
    return false;
  }
  public override void ApplyEffect()
  {
    // Treats the modifier as a ReactionTier value. Values not defined in the enum do nothing.
    if (System.Enum.IsDefined(typeof(ReactionTier), modifier))
    {
      VODGame.get.InsertReactionMidDeckBegin((ReactionTier)modifier);
    }
  }
}

public class ReactionEffectChangeUsedCard : ReactionEffectHand
{
  public ReactionEffectChangeUsedCard(string description, int modifier) : base(description, modifier) { }
  /// <summary>
  /// Returns true, the only effect here that stays in the same round.
  /// </summary>
  public override bool StaySameRound()
  {
    return true;
  }
  public override void ApplyEffect()
  {
    // Same tier check as ReactionEffectNextDeckCard: undefined values are ignored.
    if (System.Enum.IsDefined(typeof(ReactionTier), modifier))
    {
      VODGame.get.ChangeUsedCard((ReactionTier)modifier);
    }
  }
}

public class ReactionEffectNegativeCardModifier : ReactionEffectActiveBuff
{
  public ReactionEffectNegativeCardModifier(string description, int modifier) : base(description, modifier) { }
  public override void ApplyEffect()
  {
    // The modifier is a percentage, so 50 becomes 0.5.
    VODGame.get.ApplyNegativeModifierOnLastStateAdded(modifier * 0.01f);
  }
}
#endregion
