/// <summary>
/// Player-driven controller that ticks its fighter; Attack and Deffense calls in FightGameAFK reach
/// the fighter directly.
/// </summary>
public class PlayerControllerFigtherAFK : BaseControllerFigtherAFK
{
	public PlayerControllerFigtherAFK(FighterAFK ownFighter)
	{
		this.ownFighter = ownFighter;
	}

	public override void UpdateFighter(float deltaTime)
	{
		ownFighter.UpdateFighter(deltaTime);
	}
}
