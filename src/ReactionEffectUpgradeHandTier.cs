/*
 * Applying it asks the game to upgrade the hand from tier modifier to tier modifier + 1, such as 1
 * to 2, and only when both numbers are defined ReactionTier values.
 */
using System;

public class ReactionEffectUpgradeHandTier : ReactionEffectHand{
    public ReactionEffectUpgradeHandTier(string description, int modifier) : base(description, modifier){}
    public override bool StaySameRound() {return false;}
    public override void ApplyEffect() {
        if (Enum.IsDefined(typeof(ReactionTier), modifier) && Enum.IsDefined(typeof(ReactionTier), modifier + 1)) {
            VODGame.get.UpgradeHandTier((ReactionTier) modifier, (ReactionTier) (modifier + 1));
        }
    }
}
