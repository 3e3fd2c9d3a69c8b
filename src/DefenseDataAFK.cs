/// <summary>
/// Defense settings: the inherited cooldown and delay, plus the effect passed to the defense
/// callback.
/// </summary>
[System.Serializable]
public class DefenseDataAFK : ActionDataAFK
{
    public DefenseEffectDataAFK effectData;
}
