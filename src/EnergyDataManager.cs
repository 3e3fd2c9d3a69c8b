/*
 * Manages the player's energy, stored in a single SaveGameEnergy row with id 1. CreateDBData
 * writes that row for a new game, and Init loads it into the cached field that every other method
 * reads, so Init must run before any other call. Spending, resting and maximum changes modify the
 * cached row and broadcast EnergyEvents that carry the new current energy. Exercise counts sit in
 * the save game and raise the permanent maximum once they reach a threshold.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

[Serializable]
public class EnergyDataManager 
{
    
    private DB.SaveGameEnergy saveGameEnergy;
    [Tooltip("Valor de energia a partir del cual entra en estado exhaust")]
    [SerializeField] public int energyExhaustValue;

    [Tooltip("Incremento máximo de energía que puede disponer el jugador")]
    [SerializeField] int energyMax;

    [Tooltip("Cantidad de energía con la que empiezas una partida nueva")]
    [SerializeField] int energyBase;

    [Tooltip("Aumento de energia al subir de nivel después de hacer ejercicio X veces")]
    [SerializeField] public float energyAugment = 10;

    [Tooltip("Número de veces que hay que hacer ejercicio para subir de nivel la energía")]
    [SerializeField] public int exercisesToLevelUp = 10;

    [Tooltip("Energia necesaria para hacer el minijuego de ejercicio")]
    [SerializeField] float minigameEnergy = 50;

    [Range(0, 100)]
    [Tooltip("Porcentaje de energía recuperado por cada diez minutos del tiempo de juego que duerme tu avatar")]
    [SerializeField] float energyRecover;

    [Range(0, 100)]
    [Tooltip("Porcentaje de energía recuperado por cada diez minutos del tiempo de juego de descanso exhausto")]
    [SerializeField] float energyRecoverExhaust;




    [SerializeField] public EnergyEvent increaseMaxEvent;

    [SerializeField] public EnergyEvent updatedEvent;

    [SerializeField] public EnergyEvent exhaustEvent;

    [SerializeField] public EnergyEvent depletedEvent;

    [SerializeField] public EnergyEvent notEnoughEvent;

    public void Init(DB.DAO db)
    {
        // Caches the row; every later read and write goes through this reference.
        saveGameEnergy = db.SaveGameEnergy.GetByID(1);
    }

    public void CreateDBData(DB.DAO db)
    {
        // Uses a local variable, so the field stays unset until Init is called.
        var saveGameEnergy = new DB.SaveGameEnergy();
        saveGameEnergy.id = 1;
        saveGameEnergy.energy_max = energyBase;
        saveGameEnergy.energy_current = energyBase;
        saveGameEnergy.energy_expense_mult = 1;
        saveGameEnergy.energy_expense_mult_temp = 1;
        // -1 end times mean no temporary maximum or multiplier is active yet.
        saveGameEnergy.energy_expense_mult_endtime = -1;
        saveGameEnergy.energy_max_temp = energyBase;
        saveGameEnergy.energy_max_endtime = -1;

        db.SaveGameEnergy.Save(saveGameEnergy);
    }

    public float CurrentEnergy { get { return saveGameEnergy.energy_current; } }
    public float BaseEnergy { get { return energyBase; } }
    public float MaxEnergy { get { return energyMax; } }


    public bool ModifyEnergy(float energyAmount, bool forceExpense = false)
    {
        // While the "intro_energy_consume_enabled" variable is 0, energy is left untouched and the
        // call reports success.
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_energy_consume_enabled", 0) == 0)
            return true;

        float prevEnergy = saveGameEnergy.energy_current;

        // EnergyExpense decides whether the change applies; when it refuses, only notEnoughEvent
        // is broadcast and false is returned.
        if (saveGameEnergy.EnergyExpense(energyAmount, ManagerSingleton<TimeManager>.get.Time.Value, forceExpense))
        {
            BroadCastEnergyEvent(updatedEvent);

            // Exhaust fires only when the threshold is crossed downward: with a threshold of 20,
            // going from 25 to 15 fires it, but going from 15 to 10 does not.
            if (prevEnergy >= energyExhaustValue && saveGameEnergy.energy_current < energyExhaustValue)
            {
                BroadCastEnergyEvent(exhaustEvent);
            }
            if (saveGameEnergy.energy_current <= 0)
            {
                BroadCastEnergyEvent(depletedEvent);
            }
            return true;
        }

        BroadCastEnergyEvent(notEnoughEvent);

        return false;
    }

    public bool HasEnergy(float energyAmount)
    {
        return saveGameEnergy.energy_current >= energyAmount;
    }

    void BroadCastEnergyEvent(EnergyEvent energyEvent)
    {
        if (energyEvent != null)
        {
            // The event's data is overwritten with the current energy just before each broadcast.
            energyEvent.data = new EnergyEventData
            {
                Energy = this.saveGameEnergy.energy_current,
            };
            energyEvent.Broadcast();
        }
    }

    public float GetEnergyPercent()
    {
        // Divides by the time-dependent maximum, which may differ from the permanent energy_max.
        return CurrentEnergy / GetMaximEnergy();
    }

    public bool IsExhaust()
    {
        return CurrentEnergy < energyExhaustValue;
    }
    public float GetMaximEnergy()
    {
        return saveGameEnergy.GetMaxEnergy(ManagerSingleton<TimeManager>.get.Time.Value);
    }
    public float GetCurrentMaxEnergy()
    {
        return saveGameEnergy.energy_max;
    }
    public void SetPermanentMax(int newMaxValue)
    {
        var prevMaxValue = saveGameEnergy.energy_max;
        // Clamped between the inspector base and max values: with base 100 and max 200, asking for
        // 250 stores 200.
        saveGameEnergy.energy_max = Mathf.Clamp(newMaxValue, ManagerSingleton<DataManager>.get.energy.energyBase, ManagerSingleton<DataManager>.get.energy.energyMax);
        BroadCastEnergyEvent(updatedEvent);
        BroadCastEnergyEvent(increaseMaxEvent);
        if (ManagerSingleton<NotificationManager>.get != null)
        {
            // The notification records the old and new permanent maximums as params 1 and 2.
            ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
            {
                notification_queue = NotificationQueueType.EnergyModified,
                owner = YoutuberID.you,
                param1 = prevMaxValue.ToString(),
                param2 = saveGameEnergy.energy_max.ToString(),
                extra_data = true.ToString(),
            });
        }
    }
    public void SetTemporaryMax(int newMaxValue, float duration)
    {
        saveGameEnergy.energy_max_temp = newMaxValue;
        // The temporary value lasts until the current game time plus the duration.
        saveGameEnergy.energy_max_endtime = ManagerSingleton<TimeManager>.get.Time.Value + duration;
        BroadCastEnergyEvent(updatedEvent);
    }
    public void SetPermanentExpenseMult(float newMultValue)
    {
        saveGameEnergy.energy_expense_mult = newMultValue;
        BroadCastEnergyEvent(updatedEvent);
    }

    public void SetTemporaryExpenseMult(float newMultValue, float duration)
    {
        saveGameEnergy.energy_expense_mult_temp = newMultValue;
        saveGameEnergy.energy_expense_mult_endtime = ManagerSingleton<TimeManager>.get.Time.Value + duration;
        BroadCastEnergyEvent(updatedEvent);
    }

    public void Rest(float time)
    {
        // Counts ten-minute blocks: 60 minutes gives 6, and with energy_max 100 and a 5% rate that
        // is 6 * 100 * 5 / 100 = 30 energy.
        var minutes = GameDateTime.TimeToMinutes(time) / 10f;
        if (IsExhaust())
        {
            // An exhausted avatar uses the exhausted rate; both rates scale the permanent
            // energy_max, not the temporary one.
            ModifyEnergy(minutes * saveGameEnergy.energy_max * energyRecoverExhaust / 100);
        }
        else
        {

            ModifyEnergy(minutes * saveGameEnergy.energy_max * energyRecover / 100);
        }
    }

    public void SetNewExerciseNumber(int exercises)
    {
        // Kept in the range 0 to exercisesToLevelUp.
        ManagerSingleton<DataManager>.get.saveGame.AmountOfExercises = Mathf.Clamp(exercises, 0, exercisesToLevelUp);
    }

    public int GetCurrentExercises()
    {
        return ManagerSingleton<DataManager>.get.saveGame.AmountOfExercises;
    }
    public void ResetExercises()
    {
        ManagerSingleton<DataManager>.get.saveGame.AmountOfExercises = 0;
    }

    public bool CheckIfEnergyHasToLevelUp()
    {
        if (GetCurrentExercises() >= exercisesToLevelUp)
        {
            // Raises the permanent max by energyAugment (100 becomes 110 with the default 10),
            // still clamped by SetPermanentMax, and then resets the exercise count.
            SetPermanentMax((int)ManagerSingleton<DataManager>.get.energy.GetCurrentMaxEnergy() + (int)energyAugment);
            ResetExercises();
            return true;
        }
        return false;
    }

    public float GetEnergyToExercise()
    {
        // The badge value reduces the cost: 50 energy with a 0.2 badge value costs 40.
        return minigameEnergy * (1 - ManagerSingleton<DataManager>.get.db.Badges.GetBadgeValueAsDecimal(BadgeType.TwentyFourSeven));
    }
}
