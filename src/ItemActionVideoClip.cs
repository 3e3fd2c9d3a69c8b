/*
 * Builds menu entries for the video held in vid. Show Info writes it into the project info game
 * state's data and opens that state, and Delete hands it to the assigned UIDronMemory.
 */
using UnityEngine;
using DB;
using MelroTia.UI;

public class ItemActionVideoClip : ItemActions
{
    internal Video vid;
    public UIDronMemory _uiDronMemory;

    protected override void LoadActionsImpl()
    {
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_show_video", new UnityEngine.Events.UnityAction(ShowVideo), 20));
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_delete", new UnityEngine.Events.UnityAction(delete), 22));
        ContextualMenuActions.Add(new ContextualMenuAction("_ui_shortcuts_upgrade", new UnityEngine.Events.UnityAction(improve), 23));
    }

    private void ShowVideo()
    {
        // As with the info video entry, the state's data is filled before the switch, and the
        // switch happens even if the state or its data is missing.
        var info = (GameStateUIGeneric)ManagerSingleton<GameStateManager>.get.GetGameState("GameStateUIInfoProject");
        if (info != null)
        {
            var data = info.Data as UIInfoProjectData;
            if (data != null)
            {
                data.vid = vid;
            }
        }
        
        ManagerSingleton<GameStateManager>.get.ChangeGameState("GameStateUIInfoProject");
    }

    private void delete()
    {
        // Delete does nothing unless both the video and the memory panel are assigned.
        if (vid != null && _uiDronMemory != null)
        {
            _uiDronMemory.DeleteVideo(vid);
        }
    }

    private void improve()
    {
        Debug.Log("Improve");
    }
}
