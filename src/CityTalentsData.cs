/*
 * Asset that schedules talent appearances for the coming week and maps a stored scene and index
 * back to a cysania config. Each pass draws a random unused day, keeps the spawn points whose
 * calendar is active on that day, and if any remain assigns a random unlocked talent and cysania
 * index. It then consumes that spawn point and talent and rules out the neighbouring days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "CityTalentsData", menuName = "CityTalentsData")]
public class CityTalentsData : ScriptableObject
{
    /// <summary>
    /// sbyte limited to 1–7 in the inspector, matching the seven weekdays the loop can draw from.
    /// </summary>
    [SerializeField] [Range(1, 7)] private sbyte maxAppearancesPerWeek = 1;

    [SerializeField] private CityTalentsDataSpawnPoint[] spawnPoints;

    public List<CityTalentsDayInfo> GetNextWeekAppearances()
    {
        List<CityTalentsDayInfo> timeInfo = new List<CityTalentsDayInfo>();

        var days = Enum.GetValues(typeof(EDayOfWeek)).Cast<EDayOfWeek>().ToList();

        var talents = ManagerSingleton<NPCManager>.get.talentNPC.GetUnlockedTalentsID();

        var remainingSpawnPoints = new List<CityTalentsDataSpawnPoint>(spawnPoints);
        
        for (int i = 0; i < maxAppearancesPerWeek; i++)
        {
            // Ends early once days or talents run out, so the result can hold fewer entries than
            // maxAppearancesPerWeek.
            if (days.Count <= 0 || talents.Count <= 0) break;
            
            var day = days[Random.Range(0, days.Count)];

            // The day is consumed before the availability check, so a day with no free spawn point
            // is never drawn again.
            days.Remove(day);

            var availableSpawnPoints = new List<CityTalentsDataSpawnPoint>();

            // Offsets the current time by the day's enum value, truncating and clamping to zero or
            // more; for example a time of 10.7 and a day worth 3 give 13.
            GameDateTime time = new GameDateTime(Mathf.Clamp((int)ManagerSingleton<TimeManager>.get.Time.Value + (int)day, 0, float.MaxValue));

            for (int j = 0; j < remainingSpawnPoints.Count; j++)
            {
                if(remainingSpawnPoints[j].IsAvailableAtTime(time)) availableSpawnPoints.Add(remainingSpawnPoints[j]);
            }

            if (availableSpawnPoints.Count > 0)
            {
                var spawnPoint = availableSpawnPoints[Random.Range(0, availableSpawnPoints.Count)];
                // Each spawn point is used at most once per week.
                remainingSpawnPoints.Remove(spawnPoint);

                var talent = talents[Random.Range(0, talents.Count)];
                talents.Remove(talent);

                //remove consecutive days
                if (day != EDayOfWeek.Monday) days.Remove(day - 1);
                // List.Remove ignores a day that was already drawn, so no check is needed before
                // removing a neighbour.
                if (day != EDayOfWeek.Sunday) days.Remove(day + 1);

                timeInfo.Add(new CityTalentsDayInfo { scene = spawnPoint.Scene, dayOfWeek = day, talentID = talent, cysaniaIndex = spawnPoint.GetRandomCysaniaIndex()});
            }
            else
            {
                // Undoes the loop increment so a failed day does not count as an appearance; the
                // loop still ends because every pass removes a day.
                i--;
            }
        }

        return timeInfo;
    }

    /// <summary>
    /// Returns the config from the first spawn point whose scene matches, or null when no point
    /// matches or the index is out of range.
    /// </summary>
    public CysaniaConfig GetCysania(SceneType scene, int index)
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (spawnPoints[i].IsThisScene(scene))
            {
                return spawnPoints[i].GetCysania(index);
            }
        }

        return null;
    }
    
    [Serializable]
    private class CityTalentsDataSpawnPoint
    {
        [SerializeField] private SceneType scene;

        [SerializeField] private CalendarEvent calendar;

        [SerializeField] private List<CysaniaConfig> cysaniaConfigs;

        public SceneType Scene => scene;

        public CysaniaConfig GetCysania(int index)
        {
            // Out-of-range indices return null instead of throwing.
            if (index < 0 || index >= cysaniaConfigs.Count ) return null;

            return cysaniaConfigs[index];
        }
        public bool IsThisScene(SceneType scene) => this.scene == scene;

        /// <summary>
        /// The upper bound is exclusive; an empty config list yields 0, which GetCysania then
        /// rejects as out of range.
        /// </summary>
        public int GetRandomCysaniaIndex() => Random.Range(0, cysaniaConfigs.Count);

        /// <summary>
        /// A spawn point with no calendar counts as available on every day.
        /// </summary>
        public bool IsAvailableAtTime(GameDateTime time) => calendar == null || calendar._calendarData.IsActiveInDay(time);
    }

    public struct CityTalentsDayInfo
    {
        public EDayOfWeek dayOfWeek;
        public YoutuberID talentID;
        public SceneType scene;
        /// <summary>
        /// Index into the config list of the spawn point for scene, resolved later through
        /// GetCysania.
        /// </summary>
        public int cysaniaIndex;
    }
}
