/// <summary>
/// Base for fighter controllers, which advance their own fighter each frame through UpdateFighter.
/// </summary>
public abstract class BaseControllerFigtherAFK
{
    public FighterAFK ownFighter { get; protected set; }

    public abstract void UpdateFighter(float deltaTime);
}
