/*
 * Lets a food item be eaten from its contextual menu. Eating changes energy by energyIncrement,
 * removes one unit from the bag, reports the item as used and switches to the eating animation
 * state. Unhealthy food also lowers the exercise count by one and posts a notification about it.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add an Item alongside this component, which the lazy Item property
/// relies on.
/// </summary>
[RequireComponent(typeof(Item))]
public class ItemActionFood : ItemActions
{
    public int energyIncrement;
    public int luckBuff;
    public bool healthy;

    
    private Item item;

    /// <summary>
    /// Caches the sibling Item on first access, so later reads skip GetComponent.
    /// </summary>
    public Item Item
    {
        get
        {
            if (item == null)
            {
                item = GetComponent<Item>();
            }
            return item;
        }
    }

    protected override void LoadActionsImpl()
    {
        // Eat is offered when the item's receiver allows deleting it or giving it to
        // YoutuberID.you.
        if (Item.itemReceiver.CanDeleteIt() || Item.itemReceiver.CanGiveIt(YoutuberID.you))
        {
            ContextualMenuActions.Add(new ContextualMenuAction("_ui_inventory_eat", new UnityEngine.Events.UnityAction(Eat), 20, InputManager.inputs.UI.AlternateButton1));
        }
    }

    private void Eat()
    {
        if (Item != null)
        {
            if (!healthy)
            {
                Debug.Log("You lose exercise amount");
                int previousExercises = ManagerSingleton<DataManager>.get.energy.GetCurrentExercises();
                // Exercises drop by exactly one per unhealthy item, e.g. 3 becomes 2, and both
                // numbers go into the notification as strings.
                int nextExercises = previousExercises - 1;
                ManagerSingleton<DataManager>.get.energy.SetNewExerciseNumber(nextExercises);
                // The notification is only sent when a NotificationManager instance exists.
                if (ManagerSingleton<NotificationManager>.get != null)
                {
                    ManagerSingleton<NotificationManager>.get.AddNotification(
                        new DB.Notification()
                        {
                            notification_queue = NotificationQueueType.EnergyModified,
                            owner = YoutuberID.you,
                            extra_data = false.ToString(),
                            param1 = previousExercises.ToString(),
                            param2 = nextExercises.ToString()
                        });
                }

            }
            ManagerSingleton<DataManager>.get.energy.ModifyEnergy(energyIncrement);
            // Uses the cached field directly; it is already filled because the Item property was
            // read in the null check above.
            ManagerSingleton<DataManager>.get.inventory.RemoveItem(item, InventorySpace.Bag, 1, true);
            ManagerSingleton<DataManager>.get.inventory.SendUsedItemEvent(item);
            ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStatePlayAnimEat");
        }
    }
}
