using UnityEngine;
using System;

[System.Serializable]
public class AIDataAFK
{
    //De cuanto son los saltos de actualizacion?
    [Header("Delay to update AI")]
    [Range(0, 1)]
    public float updateTimeDuration = 0.1f;

    //Cuanto se incrremntan las probabilidades de atacar
    [Header("Chances increase to attack")]
    [Range(0, 1)]
    public float minIncreaseAttack = 0.1f;
    [Range(0, 1)]
    public float maxIncreaseAttack = 0.2f;

    //De base, cuanto prob tiene la IA de defenderse
    [Header("Chances success deffense")]
    [Range(0, 1)]
    public float minChancesDeffense = 0.1f;
    [Range(0, 1)]
    public float maxChancesDeffense = 0.5f;

    //Cuanto tengo de probabilidades de atacar despues de una defensa exitosa
    [Header("Chances attack after success deffense")]
    [Range(0, 1)]
    public float minChancesCounterattack = 0.3f;
    [Range(0, 1)]
    public float maxChancesCounterattack = 0.85f;
}

public class AIControllerFigtherAFK : BaseControllerFigtherAFK
{
    //Tiempo en el que la IA no tendra en cuenta nada
    float updateTimeDuration;
    float updateTime;

    //Incremento de rapidez de ataque
    float increaseAttack;
    float accumAttack;

    //Probabilidad de defenderse
    float chancesDeffense;

    //Probabilidad de contraatacar
    float chancesCounterattack;

    //Referencia del contrario
    FighterAFK rivalFighter;

    //Datos de defensa
    float bestDefenseTime;
    float validDefenseTime;
    float worstDefenseTime;

    float waittingDeffenseTime;
    bool waittingDeffense;

    string debugName;
    public AIControllerFigtherAFK(FighterAFK ownFighter, FighterAFK rivalFighter, AIDataAFK AIData, float AILevel, string debugName)
    {
        this.ownFighter = ownFighter;
        this.rivalFighter = rivalFighter;

        updateTimeDuration = AIData.updateTimeDuration;
        updateTime = updateTimeDuration;

        SetAIStats(AIData, AILevel);
        SetDefTime(ownFighter, rivalFighter);

        //Eventos cuando llamar a la defensa
        rivalFighter.ActionAttack.onStartPerformAction += CheckDeffense;
        ownFighter.onLifeChanged += CancelDefense;

        this.debugName = debugName;
    }

    void SetAIStats(AIDataAFK AIData, float AILevel)
    {
        chancesDeffense = Mathf.Lerp(AIData.minChancesDeffense, AIData.maxChancesDeffense, AILevel);
        chancesCounterattack = Mathf.Lerp(AIData.minChancesCounterattack, AIData.maxChancesCounterattack, AILevel);
        increaseAttack = Mathf.Lerp(AIData.minIncreaseAttack, AIData.maxIncreaseAttack, AILevel);
        accumAttack = 0;
    }

    void SetDefTime(FighterAFK ownFighter, FighterAFK rivalFighter)
    {
        //El tiempo valido es el tiempo de delay del ataque del rival menos el delay de la defensa
        validDefenseTime = rivalFighter.Data.attackData.delayDuration - ownFighter.Data.defenseData.delayDuration;

        if (validDefenseTime < 0)
            validDefenseTime = 0;

        //El mejor tiempo es el tiempo valido menos el efecto de la defensa
        bestDefenseTime = validDefenseTime - (ownFighter.Data.defenseData.effectData.duration * ownFighter.Data.defenseData.effectData.percentValid);

        if (bestDefenseTime < 0)
            bestDefenseTime = 0;

        //Peor tiempo de defensa es el delay de ataque del rival mas el delay de la defensa
        worstDefenseTime = rivalFighter.Data.attackData.delayDuration + ownFighter.Data.defenseData.delayDuration;

        if (worstDefenseTime < 0)
            worstDefenseTime = 0;
    }

    void CheckDeffense()
    {
        if (!waittingDeffense && ownFighter.ActionDefense.CanPerformAction())
        {
            if (UnityEngine.Random.Range(0.0f, 1.0f) < chancesDeffense)
            {
                waittingDeffenseTime = UnityEngine.Random.Range(bestDefenseTime, validDefenseTime);
            }
            else
            {
                waittingDeffenseTime = UnityEngine.Random.Range(validDefenseTime, worstDefenseTime);
            }

            waittingDeffense = true;
        }
    }

    void CancelDefense(float life)
    {
        if (waittingDeffense)
        {
            waittingDeffense = false;
            waittingDeffenseTime = 0;
        }
    }

    void DoDeffense()
    {
        ownFighter.Defense();

        //Me defiendo, pues ataco
        if (UnityEngine.Random.Range(0f, 1f) < chancesCounterattack)
        {
            accumAttack = 1;
        }
    }

    void CheckAttack()
    {
        if (ownFighter.ActionAttack.CanPerformAction())
        {
            accumAttack += increaseAttack;

            if (UnityEngine.Random.Range(0.0f, 1.0f) < accumAttack)
            {
                ownFighter.Attack();
                accumAttack = 0;
            }
        }
    }

    void UpdateWaittingDefense(float deltaTime)
    {
        waittingDeffenseTime -= deltaTime;

        if (waittingDeffenseTime <= 0)
        {
            DoDeffense();

            waittingDeffense = false;
            waittingDeffenseTime = 0;
        }
    }

    public override void UpdateFighter(float deltaTime)
    {
        ownFighter.UpdateFighter(deltaTime);
        UpdateAI(deltaTime);
    }

    void UpdateAI(float deltaTime)
    {
        if (waittingDeffense)
        {
            UpdateWaittingDefense(deltaTime);
            return;
        }

        updateTime -= deltaTime;

        if (updateTime <= 0)
        {
            updateTime = updateTimeDuration;

            if (!ownFighter.IsDoingAction)
                CheckAttack();
        }
    }

}
