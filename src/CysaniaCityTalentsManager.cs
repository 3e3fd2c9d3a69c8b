/*
 * Schedules weekly city talent appearances and puts each day's appearance on a CysaniaHandle in the
 * scene. Init subscribes to the day-start event. On each day start, the stored entry for today's
 * weekday is read and its Cysania configuration is looked up. A level-five, one-unit trend quality
 * is applied for the talent's trend, and the configuration is added to the handle. OnDayEnds
 * clears the handle and, when the day that just ended was a Saturday, rebuilds the stored week of
 * appearances, spreading the work across frames.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class CysaniaCityTalentsManager : IGameEventListener
{
    [SerializeField] private CityTalentsData cityTalentsData = default;

    CysaniaHandle handle;

    /// <summary>
    /// The handle is found lazily by reference name. While it is not found, every access searches
    /// again.
    /// </summary>
    CysaniaHandle Handle
    {
        get
        {
            if (handle == null)
            {
                var instance = ReferencesManager.GetObject("HandleCityTalents");
                if (instance != null)
                    handle = instance.GetComponent<CysaniaHandle>();
            }
            return handle;
        }
    }

    public void Init()
    {
        if (ManagerSingleton<TimeManager>.get != null)
        {
            ManagerSingleton<TimeManager>.get.EventDayStarts.AddListener(this);
        }
    }

    public void CleanUp()
    {
        if (ManagerSingleton<TimeManager>.get != null)
        {
            ManagerSingleton<TimeManager>.get.EventDayStarts.RemoveListener(this);
        }
    }

    public void OnDayStarts()
    {
        // Does nothing when the scene has no object registered as HandleCityTalents.
        if (Handle != null)
        {
            var currentDay = ManagerSingleton<DataManager>.get.db.CityTalents.GetByDay((EDayOfWeek)ManagerSingleton<TimeManager>.get.Time.DayOfWeek);
            if (currentDay != null)
            {
                Debug.Log("City Talent -> Today: " + $"| Talent-> {currentDay.talent_id} | Location-> {currentDay.scene}");
                var cysaniaConfig = cityTalentsData.GetCysania(currentDay.scene, currentDay.cysania_index);
                if (cysaniaConfig != null)
                {
                    var trendName = ManagerSingleton<NPCManager>.get.talentNPC.GetTalentTrend(currentDay.talent_id);
                    // The trend boost applies only when the talent has a trend. The Cysania is added
                    // to the handle either way.
                    if (trendName != TrendName.None)
                    {
                        TrendQuality newQuality = new TrendQuality();
                        newQuality.post = cysaniaConfig.GetComponent<CityTalentCysania>().Post;
                        newQuality.post.Author = currentDay.talent_id;
                        newQuality.trend = trendName;
                        newQuality.duration = 1;
                        newQuality.startTime = TrendQuality.StartQualityChange.Now;
                        newQuality.qualityLevel = 5;
                        newQuality.ApplyQuality();
                    }
                    handle.AddCysania(cysaniaConfig);
                }
            }
        }
    }

    public IEnumerator OnDayEnds()
    {
        if (Handle != null)
        {
            float lastFame = Time.realtimeSinceStartup;
            WaitForEndOfFrame endFrame = new WaitForEndOfFrame();
            handle.ClearHappns();

            // Looks at the day just ended. The time is reduced by one and clamped at zero, so time
            // 8.2 becomes 8 and then 7, and time 0.5 becomes 0 rather than -1.
            var timeDates = new GameDateTime(Mathf.Clamp((int)ManagerSingleton<TimeManager>.get.Time.Value - 1, 0, float.MaxValue));
            if (timeDates.DayOfWeek == (int)EDayOfWeek.Saturday)
            {
                var weekTalents = cityTalentsData.GetNextWeekAppearances();
                Debug.Log("City Talent -> Generating New Week Talent: count " + weekTalents.Count);
                // The old week's rows are cleared before the new appearances are saved.
                ManagerSingleton<DataManager>.get.db.CityTalents.Clean();
                for (int i = 0; i < weekTalents.Count; i++)
                {
                    Debug.Log("City Talent -> Generating New Week Talent: " + $"| Talent -> {weekTalents[i].talentID} | Location -> {weekTalents[i].scene} | Day -> {weekTalents[i].dayOfWeek}");
                    ManagerSingleton<DataManager>.get.db.CityTalents.Save(new DB.CityTalents()
                    {
                        day = weekTalents[i].dayOfWeek,
                        scene = weekTalents[i].scene,
                        talent_id = weekTalents[i].talentID,
                        cysania_index = weekTalents[i].cysaniaIndex,
                    });
                    // 1/23f is about 0.043 seconds. Once the loop has run that long since the last
                    // yield, it waits for the end of the frame and restarts the timer.
                    if (Time.realtimeSinceStartup - lastFame > 1 / 23f)
                    {
                        yield return endFrame;
                        lastFame = Time.realtimeSinceStartup;
                    }
                }
            }
        }
    }


    public void OnBroadcast(GameEventData data)
    {
        // Only the day-start event is handled. Any other event is ignored.
        if (data.GetEvent() == ManagerSingleton<TimeManager>.get.EventDayStarts)
        {
            OnDayStarts();
        }
    }

    public string GetObjectName()
    {
        return "CysaniaCityTalentsManager";
    }
}
