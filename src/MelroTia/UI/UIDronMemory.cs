using UnityEngine;
using DB;

namespace MelroTia.UI
{
    // The drone's memory of video projects.
    public class UIDronMemory : MonoBehaviour
    {
        // Deleting a project frees its memory and gives its trends back for today.
        public void DeleteVideo(Video video)
        {
            DAO db = ManagerSingleton<DataManager>.get.db;
            foreach (VideoTrend trend in video.LoadTrends(db))
            {
                ManagerSingleton<DataManager>.get.trends.EraseUsedTrendToday(trend.trend);
            }
            video.DeleteVideo(db, false);
        }
    }
}
