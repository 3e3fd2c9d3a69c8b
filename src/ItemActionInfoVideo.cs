/*
 * Adds a Show Info entry that writes videoID into the info video game state's data and then
 * switches to that state.
 */
using UnityEngine;

public class ItemActionInfoVideo : ItemActions
{
    public int videoID{ get; set; }
    
    protected override void LoadActionsImpl()
    {
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_common_show_info", new UnityEngine.Events.UnityAction(ShowInfo), 20));
    }

    private void ShowInfo()
    {
        // The id is written before the state change so the state finds it when it opens; if the
        // state or its data is missing, the switch still happens without it.
        var info = (GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateUIInfoVideo");
        if (info != null)
        {
            var data = info.Data as UIInfoVideoData;
            if (data != null)
            {
                data.videoID = videoID;
            }
        }
        
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInfoVideo");
    }
}
