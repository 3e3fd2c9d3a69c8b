/*
 * Data asset for the project info UI. Loading looks up the video items linked to vid and takes the
 * first one's localised item name and its required console id.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "InfoProject", menuName = "UI/Data/InfoProject")]
public class UIInfoProjectData : UIGenericData
{
    internal DB.Video vid;
    internal List<DB.VideoItem> vidItem;

    public string itemName = string.Empty;
    public ItemID ConsoleId;

    public override void LoadGameData(DB.DAO db)
    {
        // vid must be assigned before loading, because its id is read here.
        vidItem = ManagerSingleton<DataManager>.get.db.VideoItem.FillById_Video(vid.id);
        // Only the first linked item is used.
        if (vidItem != null && vidItem.Count > 0 && vidItem[0] != null)
        {
            itemName = new ItemID(vidItem[0].id_item).Locale;
            ConsoleId = new ItemID(vidItem[0].requirement_id);
        }
        else
        {
            // On a miss, this logs which case failed; itemName and ConsoleId keep their previous
            // values.
            if (vidItem == null)
            {
                Debug.LogWarning("No VideoItem can be found for Video " + vid.title);
            }
            else if (vidItem.Count <= 0)
            {
                Debug.LogWarning("VideoItem empty for Video " + vid.title);
            }
            else if (vidItem[0] == null)
            {
                Debug.LogWarning("VideoItem null for Video " + vid.title);
            }
        }
    }
}
