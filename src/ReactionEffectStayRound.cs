/// <summary>
/// Reports StaySameRound true, uses live time None and does nothing when applied.
/// </summary>
public class ReactionEffectStayRound : ReactionEffect{
    public ReactionEffectStayRound(string description, int modifier) : base(description, modifier, ReactionEffectLiveTime.None){}
    public override bool StaySameRound() {return true;}
    public override void ApplyEffect() {  }
}
