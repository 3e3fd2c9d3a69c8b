/*
 * Tracks which trends the player can capture, use and publish each day, and which trends are
 * active around the player. Serialized settings drive a daily roll for a random NPC trend and the
 * item combo rules. The chosen NPC trend and scene live on the save game through two properties.
 * ResetDailyTrends clears the per-day lists and rolls the NPC trend. GetSceneTrends collects
 * candidate trends from the scene, the equipment, interest objects, anchors, NPCs and vehicles.
 * The daily variation methods update every trend's curve first, so that GetActiveTrends then sees
 * the new popularity before map spots are added.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MelroTia;
using DataBase = DB;
using SceneManager = MelroTia.Manager.SceneManager;
using UnityEngine;

[Serializable]
public class TrendManager
{
    /// <summary>
    /// Pool from which ResetDailyTrends picks today's NPC trend; it must be non-empty whenever the
    /// daily roll succeeds, because the index is drawn from its count.
    /// </summary>
    [SerializeField] List<TrendName> randomNPCTrends;
    /// <summary>
    /// The daily NPC roll only happens while the current game time is inside this frame.
    /// </summary>
    [SerializeField] TimeFrame randomNPCTimeFrame;
    /// <summary>
    /// Gives a 1-in-N chance per eligible day, because the int overload of Random.Range excludes
    /// its max: 1 passes every day and 4 passes about a quarter of days. Unity returns the min when
    /// max is not above min, so 0 also passes every day.
    /// </summary>
    [SerializeField] int randomNPCFrequency;
    /// <summary>
    /// Locale keys for the NPC selfie post; one is picked at random, so the list must be non-empty
    /// when a post is made.
    /// </summary>
    [SerializeField] List<LocaleKey> randomNPCInstalifeMessage;
    /// <summary>
    /// Broadcast by AddDailyTrend for newly captured trends whose popularity is above zero.
    /// </summary>
    [SerializeField] TrendEvent dailyTrendCaptureEvent;
    /// <summary>
    /// Broadcast by AddDailyTrend instead of the event above when the captured trend's popularity
    /// is zero or below.
    /// </summary>
    [SerializeField] TrendEvent dailyGrayTrendCaptureEvent;
    /// <summary>
    /// Broadcast by SendInteresObjectTrendsDiscovered; it stays silent while unassigned.
    /// </summary>
    [SerializeField] TrendListEvent interestObjectDiscoveredEvent;

    /// <summary>
    /// Checked in list order by GetComboTrend, and the first combo that yields a trend wins.
    /// </summary>
    public List<TrendComboData> comboTrends;
    /// <summary>
    /// Added to every GetSceneTrends result whose trend data exists with popularity zero or above.
    /// </summary>
    public List<TrendName> wolrdTrends;
    /// <summary>
    /// Default radius in world units for interest objects, items and NPCs; an interest object can
    /// replace it with its own distanceCheck.
    /// </summary>
    public float DistanceActiveTrends;

    /// <summary>
    /// Filled by UsedDailyTrends and cleared by ResetDailyTrends; AddRange does not deduplicate, so
    /// a trend can appear more than once.
    /// </summary>
    [HideInInspector] public List<TrendName> DailytrendsUsedInVideos = new();
    /// <summary>
    /// Filled by PublishTrends and read by HasTrendBeenPublishedToday; cleared each day.
    /// </summary>
    List<TrendName> DailyPublishedTrends = new();
    /// <summary>
    /// Created lazily by ShowTrendActivePoint; a trend in here is not shown again until
    /// ResetDailyTrends clears it.
    /// </summary>
    List<TrendName> discoveredTrendsToday;
    /// <summary>
    /// Created lazily; AddDailyTrend refuses any trend already in here, so a trend used in a photo
    /// cannot be captured again that day.
    /// </summary>
    List<TrendName> photoUsedTrendsToday;

    /// <summary>
    /// Queue of trends to show once the next scene loads; ShowActiveTrends drains it.
    /// </summary>
    List<TrendName> TrendsPendingToShowOnNextScene;
    /// <summary>
    /// Holds the spawned point only when several trends arrived together, so the rest can be
    /// appended to it instead of spawning more points.
    /// </summary>
    TrendActivePoint trendActivePoint;

    /// <summary>
    /// An item filter plus ordered frames; the item must pass the filter before any frame is tried.
    /// </summary>
    [Serializable]
    public class TrendComboData
    {
        public string ComboSetupID;
        public ValidItemsFilter items;
        public List<TrendComboFrameData> frames;

        /// <summary>
        /// Frames are tried in order, and IsValid consumes a random roll, so an earlier frame can
        /// fail by chance and let a later one match.
        /// </summary>
        public TrendName GetCombo(DataBase.ItemData itemData)
        {
            if (!items.IsValid(new ItemID(itemData.id))) return TrendName.None;

            for (int i = 0; i < frames.Count; i++)
            {
                TrendComboFrameData frame = frames[i];
                if (frame.IsValid(itemData))
                {
                    // A random entry from the matching frame; the frame's comboTrends must be
                    // non-empty or indexing fails.
                    return frame.comboTrends[UnityEngine.Random.Range(0, frame.comboTrends.Count)];
                }
            }
            return TrendName.None;
        }
    }

    [Serializable]
    public class TrendComboFrameData
    {
        public string ComboFrameID;
        /// <summary>
        /// A value of 0 or 1 skips the roll; for example, 7 lets IsValid pass about one call in
        /// seven, and the roll is made on every call, not once per day.
        /// </summary>
        public int probabilityOneEachDays;
        public TimeFrame timeFrame;
        public List<TrendName> comboTrends;

        /// <summary>
        /// Measures time from the item's availability rather than the calendar, so the frame
        /// describes the item's age.
        /// </summary>
        public bool IsValid(DataBase.ItemData itemData)
        {
            if (probabilityOneEachDays > 1 &&
                UnityEngine.Random.Range(0, probabilityOneEachDays) != 0)
                return false;

            // Example for a Calendar item: game time 40 and release 30 give 10, and the timeFrame
            // is then checked against day 10.
            float time = ManagerSingleton<TimeManager>.get.Time.Value;
            // Items with no unlock are offset by one season (DaysPerWeek × WeeksPerSeason days);
            // any other unlock type never yields a combo.
            if (itemData.unlock == UnlockType.Calendar) time -= itemData.ReleaseDate.Value;
            else if (itemData.unlock == UnlockType.None) time -= ManagerSingleton<TimeManager>.get.DaysPerWeek * ManagerSingleton<TimeManager>.get.WeeksPerSeason;
            else return false;
            // Negative means the item is not yet out, or the first season has not passed yet.
            if (time < 0) return false;

            if (!timeFrame.IsActiveIn(new GameDateTime(time))) return false;

            return true;
        }
    }

    public void SendInteresObjectTrendsDiscovered(List<TrendName> trends)
    {
        if (interestObjectDiscoveredEvent != null)
        {
            // The data is set before Broadcast so listeners read this call's list.
            interestObjectDiscoveredEvent.data = new TrendListEventData(trends);
            interestObjectDiscoveredEvent.Broadcast();
        }
    }

    /// <summary>
    /// Stored on the save game so it survives save and load; it reads None and drops writes while
    /// no DataManager or save is loaded.
    /// </summary>
    TrendName todayRandomNPCTrend
    {
        get
        {
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
                return ManagerSingleton<DataManager>.get.saveGame.todayRandomNPCTrend;
            return TrendName.None;
        }
        set
        {
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
                ManagerSingleton<DataManager>.get.saveGame.todayRandomNPCTrend = value;
        }
    }

    /// <summary>
    /// Paired with todayRandomNPCTrend; both are always cleared together.
    /// </summary>
    SceneType todayRandomNPCScene
    {
        get
        {
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
                return ManagerSingleton<DataManager>.get.saveGame.todayRandomNPCScene;
            return SceneType.None;
        }
        set
        {
            if (ManagerSingleton<DataManager>.get != null && ManagerSingleton<DataManager>.get.saveGame != null)
                ManagerSingleton<DataManager>.get.saveGame.todayRandomNPCScene = value;
        }
    }

    /// <summary>
    /// Gives each GameGenre trend a TrendInvestigation row at level Unkown with value 0; trends
    /// that already have a row are left untouched, so running it again adds nothing.
    /// </summary>
    public void InitInvestigations(DataBase.DAO db)
    {
        foreach (var td in db.TrendData.FillData(td => td.sub_type == TrendSubType.GameGenre))
        {
            var tidb = db.TrendInvestigation.GetData(tidb => tidb.trend == td.trend);
            if (tidb == null)
            {
                var newtid = new DataBase.TrendInvestigation
                {
                    id = 0,
                    trend = td.trend,
                    current_value = 0,
                    level = TrendInvestigationLevel.Unkown
                };
                db.TrendInvestigation.Save(newtid);
            }
        }
    }

    /// <summary>
    /// Turns recorded item uses into investigation scores. For each used item, each of its three
    /// trend slots that is a GameGenre trend gets num_videos × 3. Example: an item with two genre
    /// trends used in 5 videos adds 15 to each of them.
    /// </summary>
    public void MigrateTrendUses(DataBase.DAO db)
    {
        var itemUses = db.ItemUseData.Fill();
        foreach (var itemUse in itemUses)
        {
            var itemData = db.ItemData.GetByID(itemUse.id);
            if (itemData != null)
            {
                // All three slots are gathered, and slots holding None are skipped below.
                List<TrendName> trends = new List<TrendName>();
                trends.Add(itemData.trend_0);
                trends.Add(itemData.trend_1);
                trends.Add(itemData.trend_2);
                for (int i = 0; i < trends.Count; i++)
                {
                    TrendName trendName = trends[i];
                    if (trendName != TrendName.None)
                    {
                        var td = db.TrendData.GetByTrend(trendName);
                        if (td != null && td.sub_type == TrendSubType.GameGenre)
                        {
                            var tid = ManagerSingleton<DataManager>.get.db.TrendInvestigation.GetByTrend(trendName);
                            // A missing investigation row is created and saved first, so AddScore
                            // always has a row.
                            if (tid == null)
                            {
                                tid = new DataBase.TrendInvestigation
                                {
                                    id = 0,
                                    trend = td.trend,
                                    current_value = 0,
                                    level = TrendInvestigationLevel.Unkown
                                };
                                db.TrendInvestigation.Save(tid);
                            }
                            tid.AddScore(itemUse.num_videos * 3);//3 es el multiplicador que decidimos
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Records the trend once. Using today's NPC trend in a photo also clears both the NPC trend
    /// and its scene, so GetTodayRandomNPCTrend returns None for the rest of the day.
    /// </summary>
    public void AddPhotoUsedTrendToday(TrendName trend)
    {
        if (photoUsedTrendsToday == null) photoUsedTrendsToday = new List<TrendName>();
        if (!photoUsedTrendsToday.Contains(trend))
        {
            photoUsedTrendsToday.Add(trend);
        }

        if (trend == todayRandomNPCTrend)
        {
            todayRandomNPCTrend = TrendName.None;
            todayRandomNPCScene = SceneType.None;
        }
    }

    /// <summary>
    /// Returns false before any photo trend has been recorded that day.
    /// </summary>
    public bool IsUsedTrendToday(TrendName trend)
    {
        if(photoUsedTrendsToday == null) return false;
        return photoUsedTrendsToday.Contains(trend);
    }

    /// <summary>
    /// Removes the trend from the photo list and the video list. List.Remove drops only the first
    /// match, so a trend added twice to the video list stays counted once.
    /// </summary>
    public void EraseUsedTrendToday(TrendName trend)
    {
        if (photoUsedTrendsToday != null && photoUsedTrendsToday.Contains(trend))
        {
            photoUsedTrendsToday.Remove(trend);
        }
        if (DailytrendsUsedInVideos != null && DailytrendsUsedInVideos.Contains(trend))
        {
            DailytrendsUsedInVideos.Remove(trend);
        }
    }

    /// <summary>
    /// Only the photo list is cleared here; ResetDailyTrends clears the other daily lists itself.
    /// </summary>
    void ClearTrendsUsedToday()
    {
        if (photoUsedTrendsToday != null) photoUsedTrendsToday.Clear();
    }

    /// <summary>
    /// Returns the first non-None trend over the combos in list order, or None if no combo matches.
    /// </summary>
    public TrendName GetComboTrend(DataBase.ItemData itemData)
    {
        for (int i = 0; i < comboTrends.Count; i++)
        {
            TrendComboData combo = comboTrends[i];
            var trendCombo = combo.GetCombo(itemData);
            if (trendCombo != TrendName.None) return trendCombo;
        }
        return TrendName.None;
    }

    /// <summary>
    /// Example: when today's scene is Street_CityPort, every other scene gets None.
    /// </summary>
    public TrendName GetTodayRandomNPCTrend()
    {
        if (ManagerSingleton<SceneManager>.get.currentScene == todayRandomNPCScene)
            return todayRandomNPCTrend;
        return TrendName.None;
    }

    /// <summary>
    /// Exposes the live list, so callers see later adds and removals.
    /// </summary>
    public List<TrendName> DailyTrends => _dailyTrends;

    readonly List<TrendName> _dailyTrends = new();

    public void Init()
    {

    }

    /// <summary>
    /// Drains the pending queue. With no held point, each trend is spawned; the first spawn with
    /// more than one pending trend stores its point, so the next pass takes the else branch. That
    /// branch appends entries from index 1 onward to the stored point and breaks, which stops them
    /// being appended again. Example: with pending A, B, C, A is spawned and kept, then B and C are
    /// appended to it.
    /// </summary>
    public void ShowActiveTrends()
    {
        if (TrendsPendingToShowOnNextScene != null)
        {
            foreach (var trend in TrendsPendingToShowOnNextScene)
            {
                if (trendActivePoint==null)
                {
                    // The false argument makes ShowTrendActivePoint spawn a point now instead of
                    // queuing, so the list is not changed during the foreach.
                    ShowTrendActivePoint(trend, false, (TrendsPendingToShowOnNextScene.Count > 1)) ;
                }
                else
                {
                    AddExtraTrendActivePoint(TrendsPendingToShowOnNextScene);
                    break;
                }
            }
        }

        if (TrendsPendingToShowOnNextScene != null)
        {
            // Cleared afterwards so each pending trend is shown at most once.
            TrendsPendingToShowOnNextScene.Clear();
        }
    }

    /// <summary>
    /// Every trend is already in the queue, so the Contains check inside ShowTrendActivePoint
    /// leaves the list unchanged while it is enumerated.
    /// </summary>
    public void ReloadPendingTrends()
    {
        if (TrendsPendingToShowOnNextScene != null)
        {
            foreach (var trend in TrendsPendingToShowOnNextScene)
            {
                ShowTrendActivePoint(trend, true);
            }
        }
    }

    /// <summary>
    /// Returns enabled trends whose popularity is above zero or that have a combo; Home is left out
    /// unless streaming. The order is combo first, then popularity descending, then literal.
    /// Example: A(combo, 2), "Cats"(9) and "Birds"(9) sort as A, Birds, Cats.
    /// </summary>
    public List<DataBase.TrendData> GetActiveTrends(bool isStreaming = false)
    {
        List<DataBase.TrendData> currentTrends = new List<DataBase.TrendData>();
        var allTrends = ManagerSingleton<DataManager>.get.db.TrendData.FillData(td => td.enabled);
        for (int i = 0; i < allTrends.Count; i++)
        {
            if (!isStreaming && allTrends[i].trend == TrendName.Home) continue;

            if (allTrends[i].GetPopularity() > 0 || allTrends[i].HasCombo())
            {
                currentTrends.Add(allTrends[i]);
            }
        }
        currentTrends.Sort((a, b) =>
        {
            //Primero los trends con combo, para que si la querés usar te la pongan solo al lado del boton de añadir si corresponde
            if (a.HasCombo() != b.HasCombo())
                return b.HasCombo().CompareTo(a.HasCombo());

            int popA = a.GetPopularity();
            int popB = b.GetPopularity();
            // Ties fall back to string.CompareTo, which compares by the current culture.
            if (popA == popB) return a.GetTrendLiteral().CompareTo(b.GetTrendLiteral());
            else return popB.CompareTo(popA);
        });
        return currentTrends;
    }

    /// <summary>
    /// Updates every trend in one frame; cUpdateVariations spreads the same work over frames.
    /// </summary>
    public void UpdateVariations()
    {
        var trendsData = ManagerSingleton<DataManager>.get.db.TrendData.Fill();
        for (int i = 0; i < trendsData.Count; i++)
        {
            var trendData = trendsData[i];
            if (trendData != null)
            {
                trendData.UpdateVariation();
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine that yields to end of frame once more than 1/23 s (about 43 ms) of real
    /// time has passed since the last yield, then restarts the timer. realtimeSinceStartup is used,
    /// so time scale does not affect the budget.
    /// </summary>
    public IEnumerator cUpdateVariations()
    {
        var currentTime = Time.realtimeSinceStartup;
        var trends = ManagerSingleton<DataManager>.get.db.TrendData.Fill();
        for (int i = 0; i < trends.Count; i++)
        {
            trends[i].UpdateVariation();
            if (Time.realtimeSinceStartup - currentTime > 1f / 23)
            {
                yield return Yielder.EndOfFrame;
                currentTime = Time.realtimeSinceStartup;
            }
        }
    }

    /// <summary>
    /// Curves are updated before GetActiveTrends so the active list reflects today's popularity.
    /// Then one discovered screenplay may raise its level, and map spots are added for the active
    /// trends.
    /// </summary>
    public void CheckDailyVariations(int day, bool isFirstTime = false)
    {
        var trendsData = ManagerSingleton<DataManager>.get.db.TrendData.Fill();
        //Trend Interactions between themselves
        for (int i = 0; i < trendsData.Count; i++)
        {
            var trendData = trendsData[i];
            if (trendData != null)
            {
                trendData.UpdateDailyCurve(day, isFirstTime);
            }
        }

        var activeTrends = GetActiveTrends();
        ScreenplayLevel screenplayLevel = null;
        var sceened_discovered = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetNotSoRandomDiscoveredScreenplay(activeTrends);
        // The level normally comes from the screenplay's cards; the next line replaces it for
        // ulive channels.
        if (sceened_discovered != null) screenplayLevel = sceened_discovered.GetScreenplayLevelByCards();
        if (sceened_discovered != null && sceened_discovered.channelType == ChannelType.ulive) screenplayLevel = sceened_discovered.GetScreenplayLevel();
        // Applied only when a level was found; sceened_discovered is non-null whenever
        // screenplayLevel is.
        if (screenplayLevel != null) screenplayLevel.ApplyLevel(sceened_discovered.trend);

        //Trend map spot
        for (int i = 0; i < activeTrends.Count; i++)
        {
            var trend = activeTrends[i];
            if (trend.map_spot != EMapSpot.None)
                ManagerSingleton<DataManager>.get.worldMap.AddMapSpot(trend.map_spot);
        }
    }

    /// <summary>
    /// The time-sliced form of CheckDailyVariations with the same order of steps. Here the
    /// screenplay level always comes from GetScreenplayLevel, whatever the channel.
    /// </summary>
    public IEnumerator cCheckDailyVariations(int day, bool isFirstTime = false)
    {
        var currentTime = Time.realtimeSinceStartup;
        var trends = ManagerSingleton<DataManager>.get.db.TrendData.Fill();
        //Looks for formulas and variables
        for (int i = 0; i < trends.Count; i++)
        {
            trends[i].UpdateDailyCurve(day, isFirstTime);
            if (Time.realtimeSinceStartup - currentTime > 1f / 23)
            {
                yield return Yielder.EndOfFrame;
                currentTime = Time.realtimeSinceStartup;
            }
        }

        var activeTrends = GetActiveTrends();
        var sceened_discovered = ManagerSingleton<DataManager>.get.db.ScreenplayDiscovery.GetNotSoRandomDiscoveredScreenplay(activeTrends);
        if (sceened_discovered != null)
        {
            ScreenplayLevel screenplayLevel = null;
            screenplayLevel = sceened_discovered.GetScreenplayLevel();
            if (screenplayLevel != null) screenplayLevel.ApplyLevel(sceened_discovered.trend);
        }

        // The map spot loop shares the same timer, so a long list is also spread over frames.
        for (int i = 0; i < activeTrends.Count; i++)
        {
            var trend = activeTrends[i];
            if (trend.map_spot != EMapSpot.None)
                ManagerSingleton<DataManager>.get.worldMap.AddMapSpot(trend.map_spot);
            if (Time.realtimeSinceStartup - currentTime > 1f / 23)
            {
                yield return Yielder.EndOfFrame;
                currentTime = Time.realtimeSinceStartup;
            }
        }
    }
         
    /// <summary>
    /// Clears the daily lists and the NPC trend first, then rolls a new NPC trend. The roll needs a
    /// TimeManager, the time inside randomNPCTimeFrame, a day other than Sunday, and a
    /// 1-in-randomNPCFrequency draw. The photo and discovered lists are cleared at the end, but the
    /// pending queue is kept.
    /// </summary>
    public void ResetDailyTrends()
    {
        _dailyTrends.Clear();
        DailytrendsUsedInVideos.Clear();
        DailyPublishedTrends.Clear();
        todayRandomNPCTrend = TrendName.None;
        todayRandomNPCScene = SceneType.None;
        if (ManagerSingleton<TimeManager>.get != null &&
            randomNPCTimeFrame.IsActiveIn(ManagerSingleton<TimeManager>.get.Time) &&
            ManagerSingleton<TimeManager>.get.Time.DayOfWeek != (int)EDayOfWeek.Sunday &&
            UnityEngine.Random.Range(0, randomNPCFrequency) == 0)
        {
            // Setting the property writes through to the save game.
            todayRandomNPCTrend = randomNPCTrends[UnityEngine.Random.Range(0, randomNPCTrends.Count)];

            // The NPC appears on one of three street scenes, picked uniformly.
            var sceneCandidates = new List<SceneType>
            {
                SceneType.Street_CityCenter,
                SceneType.Street_CityHall,
                SceneType.Street_CityPort
            };

            // The scene row is loaded so its town can choose the station literal below.
            var scene = ManagerSingleton<DataManager>.get.db.Scene.GetByID(sceneCandidates[UnityEngine.Random.Range(0, sceneCandidates.Count)]);
            todayRandomNPCScene = scene.id;

            var trend = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(todayRandomNPCTrend);
            if (trend != null)
            {
                // Gives the trend a random quality from 1 to 5 over today's window. Example: game
                // time 12.6 gives a start of 12 and an end of floor(13.6) = 13.
                trend.SetPopularityProgress(DataBase.TrendData.GetRandomQuality(1, 5), Mathf.Floor(ManagerSingleton<TimeManager>.get.Time.Value), Mathf.Floor(ManagerSingleton<TimeManager>.get.Time.Value + 1));
                // Stays empty when the scene's town matches none of the three branches.
                string street = "";
                if (scene.town == Town.None) street = LocaleManager.getLiteral("_ui_common_center_station");
                else if (scene.town == Town.Port) street = LocaleManager.getLiteral("_ui_common_port_station");
                else if (scene.town == Town.CityHall) street = LocaleManager.getLiteral("_ui_common_hall_station");

                // Posts an NPC selfie with the chosen message key. The arguments are a {trend:...}
                // token built from the enum name and the station literal, and the post is tagged
                // with the trend.
                ManagerSingleton<DataManager>.get.db.USocialPostDB.PostSelfie(randomNPCInstalifeMessage[UnityEngine.Random.Range(0, randomNPCInstalifeMessage.Count)].key,
                    new List<string> { "{trend:"+todayRandomNPCTrend.ToString() +"}" , street },
                        YoutuberID.Random, new List<TrendName> { todayRandomNPCTrend });
            }
        }
        ClearTrendsUsedToday();
        if (discoveredTrendsToday != null) discoveredTrendsToday.Clear();
    }

    /// <summary>
    /// Does nothing until the instalife variable is non-zero, and shows each trend at most once per
    /// day. With showOnNextScene the trend is only queued once for ShowActiveTrends; otherwise a
    /// point is spawned now.
    /// </summary>
    public void ShowTrendActivePoint(TrendName trend, bool showOnNextScene = false, bool moreThanOneTrend = false)
    {
        if (ManagerSingleton<DataManager>.get.db.Variable.GetVariable("intro_phone_app_instalife_installed", 0) == 0) return;

        if (discoveredTrendsToday == null) discoveredTrendsToday = new List<TrendName>();
        if (discoveredTrendsToday.Contains(trend)) return;

        if (showOnNextScene)
        {
            if (TrendsPendingToShowOnNextScene == null) TrendsPendingToShowOnNextScene = new List<TrendName>();
            if (!TrendsPendingToShowOnNextScene.Contains(trend))
            {
                TrendsPendingToShowOnNextScene.Add(trend);
            }
            return;
        }

        // A random direction flattened to the XZ plane and scaled to 0.5 units, so the point
        // appears half a unit from the player at the player's height.
        var offset = UnityEngine.Random.insideUnitSphere;
        var offset2D = new Vector2(offset.x, offset.z);
        // If the x and z parts are both zero, normalized returns zero and the point spawns at the
        // player's position.
        offset2D = offset2D.normalized * 0.5f;

        // The local variable shadows the field; it is stored in the field only when more trends
        // will follow.
        TrendActivePoint trendActivePoint = GameObject.Instantiate(ManagerSingleton<SpawnerManager>.get.trendActivePointPrefab, ManagerSingleton<PlayerManager>.get.Player.transform.position + new Vector3(offset2D.x, 0, offset2D.y), Quaternion.identity);
        trendActivePoint.ActivateTrend(trend);
        if (moreThanOneTrend)
        {
            this.trendActivePoint = trendActivePoint;
        }
        // Marked only after spawning, so queued trends are not counted as discovered yet.
        discoveredTrendsToday.Add(trend);
    }

    /// <summary>
    /// Starts at 1 because the trend at index 0 is the one the point was spawned with.
    /// </summary>
    private void AddExtraTrendActivePoint(List<TrendName> trends)
    {
        for (int i = 1; i < trends.Count; i++)
        {
            trendActivePoint.AddExtraActiveTrend(trends[i]);
        }
    }

    /// <summary>
    /// The photo list is created first so its Contains check works on the first call of the day.
    /// Each trend is added once and refused if already used in a photo that day. A repeat within
    /// the same call is skipped by the _dailyTrends check.
    /// </summary>
    public void AddDailyTrend(params TrendName[] trends)
    {
        if (photoUsedTrendsToday == null) photoUsedTrendsToday = new List<TrendName>();
        if (trends == null || trends.Length <= 0) return;
        for (int i = 0; i < trends.Length; i++)
        {
            TrendName trend = trends[i];
            if (!_dailyTrends.Contains(trend) && !photoUsedTrendsToday.Contains(trend))
            {
                _dailyTrends.Add(trend);
                // Popularity above zero fires the normal capture event; zero or below fires the
                // gray one.
                if (DataBase.TrendData.GetPopularity(trend) > 0)
                {
                    if (dailyTrendCaptureEvent != null)
                    {
                        dailyTrendCaptureEvent.data = new TrendEventData { trend = trend };
                        dailyTrendCaptureEvent.Broadcast();
                    }
                }
                else
                {
                    if (dailyGrayTrendCaptureEvent != null)
                    {
                        dailyGrayTrendCaptureEvent.data = new TrendEventData { trend = trend };
                        dailyGrayTrendCaptureEvent.Broadcast();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves trends from the captured list to the used list, so they stop appearing in
    /// GetSceneTrendsDaily.
    /// </summary>
    public void UsedDailyTrends(List<TrendName> usedTrends)
    {
        DailytrendsUsedInVideos.AddRange(usedTrends);
        _dailyTrends.RemoveAll(tn => usedTrends.Contains(tn));
    }

    public bool HasTrendBeenPublishedToday(TrendName trend)
    {
        return DailyPublishedTrends.Contains(trend);
    }

    public bool HasTrendBeenUsedToday(TrendName trend)
    {
        return DailytrendsUsedInVideos.Contains(trend);
    }

    public void PublishTrends(List<TrendName> usedTrends)
    {
        DailyPublishedTrends.AddRange(usedTrends);
    }

    /// <summary>
    /// Collects trends from the scene config, the equipped item, visible interest objects and
    /// items, the anchor, world trends, NPCs, daily trends and the vehicle, in that order. No step
    /// checks for repeats, so a trend can appear more than once.
    /// </summary>
    public List<TrendName> GetSceneTrends(Vector3 player_position, Screenplay screenplay = null)
    {
        List<TrendName> sceneTrends = new List<TrendName>();

        #region  SCENE trends
        if (ManagerSingleton<SceneManager>.get.sceneConfig.locationTrend != TrendName.None)
            sceneTrends.Add(ManagerSingleton<SceneManager>.get.sceneConfig.locationTrend);
        #endregion

        #region equipment trends
        // The Exists check only skips items whose slots are all None; the loop below filters None
        // again.
        if (ManagerSingleton<PlayerManager>.get.EquippedItem != null)
        {
            if (ManagerSingleton<PlayerManager>.get.EquippedItem.Trends.Exists(x => x != TrendName.None))
            {
                foreach (var trend in ManagerSingleton<PlayerManager>.get.EquippedItem.Trends)
                {
                    if (trend != TrendName.None)
                        sceneTrends.Add(trend);
                }
            }
        }
        #endregion

        #region interestObject trends
        List<GameObject> interestObjects = ManagerSingleton<SceneManager>.get.GetVisibleInterestObjects();
        if (interestObjects != null)
        {
            foreach(var interestObject in interestObjects)
            {
                InterestObject interestObjectComponent = interestObject.GetComponent<InterestObject>();
                bool isScreenplay = false;
                // When a screenplay is given, an object counts as matching if any of its
                // screenplays has the same name, not only the same reference.
                if (screenplay != null && interestObjectComponent != null && interestObjectComponent.screenplays != null &&
                    interestObjectComponent.screenplays.Count > 0)
                {
                    for (int i = 0; i < interestObjectComponent.screenplays.Count; i++)
                    {
                        var interestObj = interestObjectComponent.screenplays[i];
                        if (interestObj.name == screenplay.name)
                        {
                            isScreenplay = true;
                        }
                    }
                }
                if (interestObjectComponent != null && interestObjectComponent.trends != null)
                {
                    // Objects without screenplays always qualify; others need this screenplay, by
                    // reference or by name.
                    if (interestObjectComponent.screenplays == null || interestObjectComponent.screenplays.Count == 0 || interestObjectComponent.screenplays.Contains(screenplay) || isScreenplay)
                    {
                        // ignoreDistance skips the range check. overrideDistance measures to
                        // center against distanceCheck; otherwise DistanceActiveTrends is used.
                        if (interestObjectComponent.ignoreDistance || (!interestObjectComponent.overrideDistance && Vector3.Distance(player_position, interestObjectComponent.center) <= DistanceActiveTrends) ||
                            (interestObjectComponent.overrideDistance && Vector3.Distance(player_position, interestObjectComponent.center) <= interestObjectComponent.distanceCheck))
                        {
                            foreach (var trend in interestObjectComponent.trends)
                            {
                                if (trend != TrendName.None)
                                    sceneTrends.Add(trend);
                            }
                        }
                    }
                }
                // Items trends.
                Item itemComponent = interestObject.GetComponent<Item>();
                // Video games and consoles add no trends here; other items count within the
                // default radius, measured to their transform rather than a center.
                if (itemComponent != null &&
                    itemComponent.itemType != InventoryItemType.VideoGame &&
                    itemComponent.itemType != InventoryItemType.Console &&
                    Vector3.Distance(player_position, interestObject.transform.position) <= DistanceActiveTrends)
                {
                    foreach (var trend in itemComponent.Trends)
                    {
                        if (trend != TrendName.None)
                            sceneTrends.Add(trend);
                    }
                }
            }
        }
        #endregion

        #region anchor trends
        if (ManagerSingleton<PlayerManager>.get.CharacterBase != null && ManagerSingleton<PlayerManager>.get.CharacterBase.isAnchored)
        {
            if (ManagerSingleton<PlayerManager>.get.CharacterBase.currentPositionAnchor.trend != TrendName.None)
            {
                sceneTrends.Add(ManagerSingleton<PlayerManager>.get.CharacterBase.currentPositionAnchor.trend);
            }
            // At the WorkbenchPC anchor, each USB in the workbench computer inventory adds its
            // three non-None trend slots.
            if (ManagerSingleton<PlayerManager>.get.CharacterBase.IsOnAnchor("WorkbenchPC"))
            {
                List<DataBase.Inventory> pcItems = ManagerSingleton<DataManager>.get.inventory.GetInventoryByType(InventorySpace.WorkbenchComputer, InventoryItemType.USB);
                if (pcItems.Count > 0)
                {
                    for (int i = 0; i < pcItems.Count; i++)
                    {
                        var pcItem = pcItems[i];
                        DataBase.ItemData pcItemData = DataBase.Inventory.LoadItemData(new ItemID(pcItem.id_item));
                        if (pcItemData != null)
                        {
                            if (pcItemData.trend_0 != TrendName.None)
                            {
                                sceneTrends.Add(pcItemData.trend_0);
                            }

                            if (pcItemData.trend_1 != TrendName.None)
                            {
                                sceneTrends.Add(pcItemData.trend_1);
                            }

                            if (pcItemData.trend_2 != TrendName.None)
                            {
                                sceneTrends.Add(pcItemData.trend_2);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        //Desactive Trends
        for (int i = 0; i < wolrdTrends.Count; i++)
        {
            DataBase.TrendData trendData = ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(wolrdTrends[i]);
            // Zero popularity still qualifies here, unlike GetActiveTrends, which needs popularity
            // above zero.
            if (trendData != null && trendData.GetPopularity() >= 0)
            {
                sceneTrends.Add(wolrdTrends[i]);
            }
        }

        var allYoutuberIds = GetAllYoutuberIds();
        for (int i = 0; i < allYoutuberIds.Count; i++)
        {
            var youtuberId = allYoutuberIds[i];
            // A story NPC must be in the current scene and within range. The talent NPC is looked
            // up only when no story NPC exists for that id.
            var storyNPC = ManagerSingleton<NPCManager>.get.GetStoryNPCByID(youtuberId);
            if (storyNPC)
            {
                if (storyNPC.trend != TrendName.None && storyNPC.IsInscene(ManagerSingleton<SceneManager>.get.currentScene) &&
                    Vector3.Distance(player_position, storyNPC.transform.position) <= DistanceActiveTrends)
                {
                    sceneTrends.Add(storyNPC.trend);
                }
            }
            else
            {
                var talentNPC = ManagerSingleton<NPCManager>.get.GetTalentNPCByID(youtuberId);
                if (talentNPC != null && talentNPC.trend != TrendName.None &&
                    Vector3.Distance(player_position, talentNPC.transform.position) <= DistanceActiveTrends)
                    sceneTrends.Add(talentNPC.trend);
            }
        }

        // Objects that list this screenplay were already handled above, so their trends can be
        // added a second time here.
        sceneTrends.AddRange(GetSceneTrendsDaily(screenplay, player_position));

        //vehicle trend on skate
        if (ManagerSingleton<GameStateManager>.get.currentState is GameStateTakePhoto takePhotoState)
        {
            // The trend of the vehicle the player was riding before taking the photo is added.
            if (takePhotoState.IsVehicling && ManagerSingleton<GameStateManager>.get.previousState is GameStateVehicleBase vehicleState)
            {
                sceneTrends.Add((ManagerSingleton<GameStateManager>.get.previousState as GameStateVehicleBase).Trend);
            }
        }

        return sceneTrends;
    }

    /// <summary>
    /// Returns an empty list when screenplay is null. Otherwise it returns the capturable daily
    /// trends plus the trends of in-range interest objects that list this exact screenplay by
    /// reference.
    /// </summary>
    public List<TrendName> GetSceneTrendsDaily(Screenplay screenplay, Vector3 player_position)
    {
        var sceneTrends = new List<TrendName>();
        if (screenplay != null)
        {
            if (_dailyTrends.Count > 0)
            {
                for (int i = 0; i < _dailyTrends.Count; i++)
                {
                    var trend = _dailyTrends[i];
                    //removed by game review
                    if (!ManagerSingleton<DataManager>.get.db.TrendData.GetByTrend(trend).capturable)
                        continue;
                    sceneTrends.Add(trend);
                }
            }
            List<GameObject> interestObjects = ManagerSingleton<SceneManager>.get.GetVisibleInterestObjects();
            if (interestObjects != null)
            {
                foreach (var interestObject in interestObjects)
                {
                    InterestObject interestObjectComponent = interestObject.GetComponent<InterestObject>();
                    if (interestObjectComponent != null && interestObjectComponent.trends != null && interestObjectComponent.screenplays != null &&
                        interestObjectComponent.screenplays.Count > 0 && interestObjectComponent.screenplays.Contains(screenplay))
                    {
                        if (interestObjectComponent.ignoreDistance || (!interestObjectComponent.overrideDistance && Vector3.Distance(player_position, interestObjectComponent.center) <= DistanceActiveTrends) ||
                        (interestObjectComponent.overrideDistance && Vector3.Distance(player_position, interestObjectComponent.center) <= interestObjectComponent.distanceCheck))
                        {
                            foreach (var trend in interestObjectComponent.trends)
                            {
                                if (trend != TrendName.None)
                                    sceneTrends.Add(trend);
                            }
                        }
                    }
                }
            }
        }
        return sceneTrends;
    }

    private static List<YoutuberID> GetAllYoutuberIds()
    {
        var values = new List<YoutuberID>();
        // Rebuilt on each call from the enum's names, each parsed back into its value.
        string[] names = Enum.GetNames(typeof(YoutuberID));
        for (int i = 0; i < names.Length; i++)
        {
            var name = names[i];
            if (Enum.TryParse<YoutuberID>(name, out var youtuberId))
            {
                // remove none and you
                if (youtuberId == (YoutuberID.None)) continue;
                if (youtuberId == (YoutuberID.you)) continue;

                values.Add(youtuberId);
            }
        }
        return values;
    }
}
