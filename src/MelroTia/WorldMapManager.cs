/*
 * Builds the list of world-map spots to display and records newly revealed spots in the save
 * database. GetAllMapData copies the stored entries, can drop viewed ones, adds an entry for each
 * opened mission's spot not yet listed, and removes the six scooter spots. AddMapSpot stores a
 * spot once, marking it viewed when the current scene's config uses that spot, and may queue a
 * notification for the map app. RemoveMapSpot deletes every stored entry for a spot.
 */
using System;
using System.Collections.Generic;
using DB;
using MelroTia.Manager;

namespace MelroTia
{
    /// <summary>
    /// Visible spots on map
    /// </summary>
	[Serializable]
    public class WorldMapManager
    {
        /// <summary>
        /// Get all World map data
        /// </summary>
        public List<WorldMapData> GetAllMapData(bool onlyNews = true, bool includeMissions = true)
        {
            // Copying into a new list lets the removals below work on this list rather than on the
            // collection Fill returned.
            var fill = new List<WorldMapData>(ManagerSingleton<DataManager>.get.db.WorldMapData.Fill());
            if (onlyNews)
                fill.RemoveAll(x => x.viewed);

            if (includeMissions)
            {
                var missions = ManagerSingleton<MissionManager>.get.Opened;
                if (missions != null)
                {
                    for (int i = 0; i < missions.Count; i++)
                    {
                        //не спавним иксу для миссий, к которым нет геотагов
                        if (missions[i].worldMapSpot != EMapSpot.None)
                        {
                            // Mission spots are added after the viewed filter, so a spot dropped
                            // above as viewed comes back as a fresh unviewed entry when an opened
                            // mission points to it.
                            if (fill.Find(x => x.map_spot == missions[i].worldMapSpot) == null)
                                fill.Add(new WorldMapData() { map_spot = missions[i].worldMapSpot});
                        }
                    }
                }
            }
            // Scooter spots are removed from every result, whether they came from the database or
            // from missions.
            fill.RemoveAll(x =>
                x.map_spot == EMapSpot.center_scooter_n || 
                x.map_spot == EMapSpot.center_scooter_s ||
                x.map_spot == EMapSpot.hall_scooter_n || 
                x.map_spot == EMapSpot.hall_scooter_s ||
                x.map_spot == EMapSpot.port_scooter_n ||
                x.map_spot == EMapSpot.port_scooter_s);
            
            return fill;
        }

        public void AddMapSpot(EMapSpot spot, bool sendNotification = true)
        {
            if (spot == EMapSpot.None)
                return;
            // Only a spot with no stored entry is saved and notified, so calling again for the
            // same spot does nothing.
            if (ManagerSingleton<DataManager>.get.db.WorldMapData.GetByMap_Spot(spot) == null)
            {
                // The null checks let this run without a scene manager or scene config; in that
                // case the spot counts as unviewed.
                bool lockedByCurrentScene = 
                    ManagerSingleton<SceneManager>.get != null 
                    && ManagerSingleton<SceneManager>.get.sceneConfig != null 
                    && ManagerSingleton<SceneManager>.get.sceneConfig.mapSpot == spot;
                
                ManagerSingleton<DataManager>.get.db.WorldMapData.Save(new WorldMapData()
                {
                    map_spot = spot,
                    viewed = lockedByCurrentScene
                }, true);
                // A notification needs the map-app variable to equal 1 (default 0) and the spot
                // not to belong to the current scene.
                if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable(
                    "intro_phone_app_map_installed", 0) == 1 && !lockedByCurrentScene)
                {
                    if (sendNotification)
                    {
                        // The notification expires one time unit after the current game time.
                        ManagerSingleton<NotificationManager>.get.AddNotification(new Notification()
                        {
                            expiry_date = ManagerSingleton<TimeManager>.get.Time.Value + 1f,
                            extra_data = String.Empty,
                            notification_queue = NotificationQueueType.NotificationApp,
                            param1 = "GameStateUIWorldmap",
                            text = ""
                        }, true);
                    }
                }
            }
        }

        public void RemoveMapSpot(EMapSpot spot)
        {
            ManagerSingleton<DataManager>.get.db.WorldMapData.DeleteData(x => x.map_spot == spot);
        }
    }
}
