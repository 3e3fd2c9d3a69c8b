/*
 * Rides the monocycle vehicle and runs its breakdown schedule from the save game. Entering picks a
 * random break day if none is stored, and starts a timer if the monocycle is due to break. Once
 * timeForMonocycleToBreak seconds of game delta pass, the working item is swapped for the broken
 * one and the game moves to the broken-monocycle animation state. The static helpers read the
 * wallet and save data, so other code can ask whether the monocycle is owned, usable, due or
 * broken, and can reset the schedule after a repair.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Game States/Monocycle")]
public class GameStateMonocycle : GameStateVehicleBase
{
    /// <summary>
    /// Seconds of game time spent riding before a due monocycle breaks.
    /// </summary>
    public float timeForMonocycleToBreak = 3f;
    private bool monocycleBreaking;
    private float breakingTimer;

    public enum MonocycleState
    {
        Locked,
        Available,
        GonnaBreak,
        Broken
    }

    public override void OnEnterImpl()
    {
        base.OnEnterImpl();

        // si no hay día marcado en el que se ha de romper calcularlo de forma random
        if (DataManager.get.saveGame.day_monocycle_breaks <= 0)
        {
            CalculateNextBreakDay();
        }

        // The timer only starts when the break day has arrived and the broken flag is not set.
        if (GetMonocycleState() == MonocycleState.GonnaBreak)
        {
            breakingTimer = 0;
            monocycleBreaking = true;
        }
    }

    public override void OnSetupVehicle()
    {
        ManagerSingleton<PlayerManager>.get.HooksManager.SpawnHook(ManagerSingleton<PlayerManager>.get.HooksManager.hook1, ManagerSingleton<SpawnerManager>.get.monocyclePrefab);
    }

    public override void OnUpdateImpl()
    {
        base.OnUpdateImpl();

        if (monocycleBreaking)
        {
            // Without a TimeManager the timer does not advance, so the monocycle does not break.
            if (TimeManager.get != null)
            breakingTimer += TimeManager.get.GetDeltaTime();

            if (breakingTimer >= timeForMonocycleToBreak)
            {
                BreakMonocycle();
                monocycleBreaking = false;
                // GameStatePlayAnimation despawns hooks and resets the vehicle only while
                // lastVehicle is set; clearing it here skips that step.
                lastVehicle = null;
                GameStateManager.get.ChangeGameState("GameStatePlayAnimBrokenMonocycle");
            }
        }
    }

    public override void OnExitImpl()
    {
        base.OnExitImpl();
    }

    protected override void OnReallyExitImp()
    {
       

    }
    /// <summary>
    /// Checks run in order. A broken item in the wallet gives Broken. Otherwise a working item
    /// whose stored break day has been reached gives GonnaBreak, or Broken if
    /// saveGame.monocycle_broken is set. Otherwise the result is Available. Holding neither item,
    /// or a missing DataManager or inventory, gives Locked. For example, day 12 with break day 10
    /// and the flag false gives GonnaBreak.
    /// </summary>
    public static MonocycleState GetMonocycleState()
    {
        if (DataManager.get != null && DataManager.get.inventory != null)
        {
            DB.Inventory item = DataManager.get.inventory.GetItemInventory(DataManager.get.inventory.monocyleItem, InventorySpace.Wallet);
            DB.Inventory item_broken = DataManager.get.inventory.GetItemInventory(DataManager.get.inventory.monocyleItemBroken, InventorySpace.Wallet);
            bool has_monocycle = item != null || item_broken != null;
            if (has_monocycle)
            {
                if (item_broken != null)
                {
                    return MonocycleState.Broken;
                }
                else if (DataManager.get.saveGame.day_monocycle_breaks > 0 && TimeManager.get.Time.Value >= DataManager.get.saveGame.day_monocycle_breaks)
                {
                    if (!DataManager.get.saveGame.monocycle_broken)
                    {
                        return MonocycleState.GonnaBreak;
                    }
                    else
                    {
                        return MonocycleState.Broken;
                    }
                }
                else
                {
                    return MonocycleState.Available;
                }

            }
        }

        return MonocycleState.Locked;
    }

    public static bool IsMonocycleUnlocked()
    {
        MonocycleState state = GetMonocycleState();
        switch (state)
        {
            case MonocycleState.Available:
            case MonocycleState.Broken:
            case MonocycleState.GonnaBreak:
                return true;
            default:
                return false;
        }
    }

    public static void CalculateNextBreakDay()
    {
        DB.GameBalanceDAO gameBalance = DataManager.get.db.GameBalance;
        // The break day is today plus clamp(int(max × luck), min, max). With today 5, max 10, min
        // 3 and luck 0.2: int(2.0) = 2, clamped up to 3, so the break day is 8.
        DataManager.get.saveGame.day_monocycle_breaks = (int)TimeManager.get.Time.Value + Mathf.Clamp((int)(gameBalance.MaxMonocycleBreakDay.value * DataManager.get.saveGame.luck), gameBalance.MinMonocycleBreakDay.value, gameBalance.MaxMonocycleBreakDay.value);

        // Clearing the flag lets GetMonocycleState report Available or GonnaBreak again.
        DataManager.get.saveGame.monocycle_broken = false;

        Debug.Log("Today is day = " + ((int)TimeManager.get.Time.Value).ToString() + " Monocycle will be broken if you use it since day = " + DataManager.get.saveGame.day_monocycle_breaks.ToString());

        // se considera la llegada comprada en caso de no tenerla
        DB.Inventory monocylceBought = DataManager.get.inventory.GetItemInventory(DataManager.get.inventory.monocyleItem, InventorySpace.Wallet);

        // The broken item is removed, and a working one is added only if the wallet has none, so
        // this also acts as the repair after BreakMonocycle.
        DataManager.get.inventory.RemoveAnyItem(DataManager.get.inventory.monocyleItemBroken, InventorySpace.Wallet, 1);

        if (monocylceBought == null)
        {
            // The item is added in the load callback, so the wallet may not hold it yet when this
            // method returns.
            DB.Inventory.LoadItemPrefab(DataManager.get.inventory.monocyleItem, delegate (Item item) {
                if (item != null)
                {
                    DataManager.get.inventory.AddItem(item, 1, InventorySpace.Wallet);
                }
            });
        }
    }

    public static void BreakMonocycle()
    {
        // Set to 1 the first time the monocycle breaks; later breaks leave it unchanged.
        if (DataManager.get.db.Variable.GetVariable("monocycle_break_hs", 0) == 0)
        {
            DataManager.get.db.Variable.SetVariable("monocycle_break_hs", 1);
        }

        DataManager.get.saveGame.monocycle_broken = true;

        GameStateManager.get.ChangeGameState("GameStatePlayAnimBrokenMonocycle");

        // Swaps the working item for the broken one, so GetMonocycleState reports Broken from the
        // wallet alone.
        DataManager.get.inventory.RemoveAnyItem(DataManager.get.inventory.monocyleItem, InventorySpace.Wallet, 1);

        DB.Inventory.LoadItemPrefab(DataManager.get.inventory.monocyleItemBroken, delegate (Item item) {
            if (item != null)
            {
                DataManager.get.inventory.AddItem(item, 1, InventorySpace.Wallet);
            }
        });
    }
}
