/// <summary>
/// Attack settings: the inherited cooldown and delay, plus the effect passed to the attack
/// callback.
/// </summary>
[System.Serializable]
public class AttackDataAFK : ActionDataAFK
{
    public AttackEffectDataAFK effectData;
}
