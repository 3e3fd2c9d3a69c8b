/*
 * Adds a Read entry that fills the read-item game state's data with this item's title and message,
 * records the item id in the ReadItems table the first time it is read, and switches to that
 * state. InventoryItemActions checks this record before offering Dump for a readable item.
 */
using UnityEngine;
using UnityEngine.Events;
using DB;

public class ItemActionRead : ItemActions
{
    public LocaleKey title;
    public LocaleKey message;
    public MissionLogic missionToActivate;

    protected override void LoadActionsImpl()
    {
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_read", new UnityEngine.Events.UnityAction(Read), 20, InputManager.inputs.UI.AlternateButton1));
    }

    void Read()
    {
        var readItem = (GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateReadItem");
        if (readItem != null)
        {
            var data = readItem.Data as UIMessageData;
            if (data != null)
            {
                data.title = title;
                data.message = message;
                // After the message closes, missionToActivate is added only if it is set and is
                // neither active nor completed, so reading the item again never adds the mission
                // twice.
                data.afterClosing = () =>
                {
                    if (missionToActivate != null && !ManagerSingleton<MissionManager>.get.IsActiveMission(missionToActivate.name) && !ManagerSingleton<MissionManager>.get.IsCompletedMission(missionToActivate))
                    {
                        ManagerSingleton<MissionManager>.get.AddMission(missionToActivate, true);
                    }
                };
            }
        }
        
        Item item = gameObject.GetComponent<Item>();
        // Checking Exists before Save keeps a single ReadItems row per item id.
        if (item != null && !ManagerSingleton<DataManager>.get.db.ReadItems.Fill().Exists(x => x.itemId == item.id.LocaleKey))
        {
            DB.ReadItems readEntry = new DB.ReadItems();
            readEntry.itemId = item.id.LocaleKey;
            ManagerSingleton<DataManager>.get.db.ReadItems.Save(readEntry);
        }

        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateReadItem");
    }
}
