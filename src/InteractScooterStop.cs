/*
 * Handles interaction at a scooter stop. If the player holds the required item in the given
 * inventory space, it toggles the game state: it goes to the destination state, or back to
 * "GameStateIdle" when already there. Without the item, a drone in Fine state turns to face the
 * player, and the player turns toward the drone; the error dialogue is launched once the player's
 * turn completes. With any other drone state, a game-error notification is queued instead.
 */
using UnityEngine;
using MelroTia;

public class InteractScooterStop : MonoBehaviour
{
    public ItemID item;
    public InventorySpace space;
    public MelroTia.Dialogues.DialogueGraph dialogueError;
    public YoutuberID speaker;
    [GameStateName]
    public string destinationGameState;


    public void Interact()
    {
        if (ManagerSingleton<DataManager>.get.inventory.HasItem(item, space))
        {
            if (ManagerSingleton<GameStateManager>.get.currentState.name != destinationGameState)
                ManagerSingleton<GameStateManager>.get.ChangeGameState(destinationGameState);
            else
                ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateIdle");
        }
        else
        {
            if (ManagerSingleton<DataManager>.get.drone.DroneState == ItemState.Fine)
            {
                RotateActionTo.RotateTo(YoutuberID.Drone, YoutuberID.you, null, false);
                RotateActionTo.RotateTo(YoutuberID.you, YoutuberID.Drone, () =>
                {
                    GameStateDialogue.LaunchDialogue(dialogueError, speaker);
                });
            }
            else
            {
                ManagerSingleton<NotificationManager>.get.AddNotification(new DB.Notification
                {
                    expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                    extra_data = "",
                    notification_queue = NotificationQueueType.GameError,
                    text = LocaleManager.getLiteral("_drone_no_scooter_permit")
                });
            }
        }
    }
}
