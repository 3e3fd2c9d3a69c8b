/// <summary>
/// Applying it sets the game's ignoreNextNegativeEvents flag; it reports StaySameRound false and
/// uses the NoNegativeEvent live time.
/// </summary>
public class ReactionEffectNoNegativeEvent : ReactionEffect {
    public ReactionEffectNoNegativeEvent(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.NoNegativeEvent) { }
 
    public override bool StaySameRound() { return false; }
 
    public override void ApplyEffect() { VODGame.get.ignoreNextNegativeEvents = true; }
 
}
