/*
 * Data asset for the video info UI. Loading only keeps a reference to the database's video table.
 */
using UnityEngine;


[CreateAssetMenu(fileName = "InfoVideo", menuName = "UI/Data/InfoVideo")]
public class UIInfoVideoData : UIGenericData
{
    internal int videoID;
    internal DB.VideoDAO videoDAO;

    public override void LoadGameData(DB.DAO db)
    {
        videoDAO = ManagerSingleton<DataManager>.get.db.Video;
    }
}
