/*
 * Keeps the player's money balance, which is stored in the save game of the DataManager singleton
 * rather than in this class. SetMoney, AddMoney and SpendMoney each change the balance, clamp it
 * to between 0 and m_maxMoney, then broadcast moneyChangedEvent if one is assigned. With no
 * DataManager or save game, GetMoney returns 0, CanSpendMoney and SpendMoney return false, and
 * SetMoney and AddMoney store nothing but still broadcast.
 */
using UnityEngine;
using System;

[Serializable]
public class MoneyDataManager
{
    [SerializeField]
    private float m_maxMoney = float.MaxValue;
    public GenericEvent moneyChangedEvent;

    public void Init()
    {

    }

    public float GetMoney()
    {
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
            return ManagerSingleton<DataManager>.get.saveGame.money;
        return 0;
    }

    /// <summary>
    /// Negative values end up as 0 after clamping; for example, SetMoney(-5) stores 0.
    /// </summary>
    public void SetMoney(float value)
    {
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
        {
            ManagerSingleton<DataManager>.get.saveGame.money = value;
        }
        // Ensure that money is between 0 and max money
        ClampMoney();
        if (moneyChangedEvent != null)
        {
            moneyChangedEvent.Broadcast();
        }
    }

    /// <summary>
    /// inc may be negative: adding -30 to a balance of 20 gives -10, which the clamp raises to 0.
    /// </summary>
    public void AddMoney(float inc)
    {
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
        {
            ManagerSingleton<DataManager>.get.saveGame.money += inc;
        }
        //Ensure that money is between 0 and max money
        ClampMoney();
        if (moneyChangedEvent != null)
        {
            moneyChangedEvent.Broadcast();
        }
    }
    
    /// <summary>
    /// Only checks the balance and never changes it; returns false with no save game, even for a
    /// cost of 0.
    /// </summary>
    public bool CanSpendMoney(float money)
    {
        return ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null && ManagerSingleton<DataManager>.get.saveGame.money >= money;
    }

    /// <summary>
    /// Deducts only when the balance covers inc; for example, a balance of 50 and a cost of 60
    /// returns false with no event and no sound.
    /// </summary>
    public bool SpendMoney(float inc)
    {
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null && ManagerSingleton<DataManager>.get.saveGame.money >= inc)
        {
            ManagerSingleton<DataManager>.get.saveGame.money -= inc;
            //Ensure that money is between 0 and max money
            ClampMoney();
            if (moneyChangedEvent != null)
            {
                moneyChangedEvent.Broadcast();
            }
            // The sound plays only on a successful spend, after listeners have been notified.
            ManagerSingleton<SoundManager>.get.PlaySound("money_spend", 0f, 1f);
            return true;
        }
        return false;
    }

    private void ClampMoney()
    {
        // Ensure that money is between 0 and max money
        if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
        {
            ManagerSingleton<DataManager>.get.saveGame.money = Mathf.Clamp(ManagerSingleton<DataManager>.get.saveGame.money, 0, m_maxMoney);
        }
    }
}
