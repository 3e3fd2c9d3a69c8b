/*
 * Asset holding the profile screen's data, refreshed from the DataManager's current youtuber,
 * channel and video table.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "UI/Data/Profile")]
public class UIProfileData : UIGenericData
{
    public DB.Youtuber youtuber;
    public DB.Channel channel;
    public UIInventoryData inventoryData;
    public DB.VideoDAO videoDAO;

    /// <summary>
    /// The db argument is unused, and inventoryData is left unchanged here.
    /// </summary>
    public override void LoadGameData(DB.DAO db)
    {
        youtuber = ManagerSingleton<DataManager>.instance.youtuber;
        channel = ManagerSingleton<DataManager>.instance.utubeChannel;
        videoDAO = ManagerSingleton<DataManager>.instance.db.Video;
    }
}
