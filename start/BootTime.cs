// Days as the project's assets hold them: the day-light calendar, the weather settings, the faint state, the bed and GameStateDayEnds
// with its summary screen.
using System.Linq;
using MelroTia.UI;
using TMPro;
using UnityEngine;

public static partial class BootAssets
{
    // The day-light calendar, one asset for the clock, the sound manager (night) and the drone (light): day from the day's start
    // (8am) to 12 hours later; the clock broadcasts it when night falls. A new one for each boot (Reset destroys the last).
    static CalendarEvent dayLightAsset;
    static CalendarEvent dayLight => dayLightAsset ? dayLightAsset : dayLightAsset = DayLight();

    static CalendarEvent DayLight()
    {
        var calendar = Asset<CalendarEvent>("DayNight");
        calendar._calendarData = new CalendarEventData { youtuber = YoutuberID.you, Frames = new[] { new TimeFrame { _specifiedHour = true, _startHour = 0, _finalHour = 12 } } };
        return calendar;
    }

    // The DataManager prefab's day settings: the hackers' final mission (looked at each night), the drone's day-light calendar.
    static void Days(DataManager m)
    {
        Set(m.hackerEffects, "finalMission", Resources.Load<MissionLogic>("Missions/MissionHackersLeagueFinal"));
        m.drone.DayNightCalendar = dayLight;
    }

    // The icons of the HUD's date: a blank sprite for each weather (and the night) and each season, named as IconsManager looks them up.
    static void CalendarIcons(IconsManager m)
    {
        Get<UnityEngine.U2D.SpriteAtlas>(m, "weatherIcons").packedSprites = System.Enum.GetNames<Weather>().Select(w => "weather_" + w.ToLower() + "_icon").Append("weather_night_icon").Select(n => new Sprite { name = n }).ToArray();
        Get<UnityEngine.U2D.SpriteAtlas>(m, "seasonIcons").packedSprites = System.Enum.GetNames<ESeasonOfYear>().Select(n => new Sprite { name = "season_" + n.ToLower() + "_icon" }).ToArray();
    }

    // The WeatherManager prefab: the first three days sunny, the seasons' weather (how many times a season each weather comes, and the
    // fewest days between two), the drone repair mission and the drone's waterproof feature, which end the rain that breaks the drone.
    static void Seasons(WeatherManager m)
    {
        Set(m, "forceSunnyTimeFrame", new TimeFrame { _timeFrameStyle = TimeFrame.ETimeFrameStyle.Simple, _startDay = 1, _endDay = 3, _startYear = 1, _endYear = 1, _startSeason = ESeasonOfYear.Spring, _endSeason = ESeasonOfYear.Spring });
        var year = Asset<WeatherYear>("WeatherYear");
        foreach (var (season, weather) in new[] { ("weatherSpring", (Weather.Rain, 4)), ("weatherSummer", (Weather.ElectricStorm, 2)), ("weatherAutumn", (Weather.Fog, 4)), ("weatherWinter", (Weather.Snow, 6)) })
            Set(year, season, new WeatherMonthData { timesWeatherMonths = new[] { new TimesWeatherMonthData { type = weather.Item1, times = weather.Item2, minDaysForNext = 2 } } });
        Set(m, "weatherYearGen", year);
        Set(m, "repairDroneMission", Asset<MissionLogic>("MissionRepairDrone"));
        Set(m, "waterResistanceFeature", new ItemID("drone_waterproof"));
    }

    // The player faints (a play-animation state), then GameStateDayEnds sleeps to the next day and shows the day's summary.
    static void EndOfDay()
    {
        State<GameStatePlayAnimation>("GameStatePlayAnimFaint", s =>
        {
            s.NextGameState = "GameStateDayEnds";
            Set(s, "disableInputs", true);
            Set(s, "Definition", Animation("Faint", 2f));
        });
        Set(Resources.Load<GameStateSleepProgress>("GameStates/GameStateSleepProgress"), "TimeTask", 3f); // going to bed: three seconds of sleep bar
        bed = Bed();
        var dayEnds = Resources.Load<GameStateDayEnds>("GameStates/GameStateDayEnds");
        dayEnds.IsFullScreenUI = true;
        dayEnds.LaunchScreen = DailySummary();
    }

    // The summary screen: three goal bars (each with its reward panel), the night's videos (a video card prefab and their anchor),
    // the next-day panel with its date and the continue shortcut (a shortcut button prefab, clicked or pressed). Art is blank.
    static UIDailySummary DailySummary()
    {
        var summary = Prefab<UIDailySummary>("UIDailySummary");
        summary.gameObject.AddComponent<Canvas>();
        foreach (var field in new[] { "_followers", "_ranking", "_setupWorth" })
        {
            var goal = Set(summary, field, Child<UIDailySummaryGoal>(summary, field));
            Set(goal, "minMaxAnimDuration", new Vector2(0.5f, 2f));
            Set(goal, "UnlockGoalPanel", Child<Animator>(goal, "UnlockGoalPanel").gameObject);
            var trend = Child<RectTransform>(goal, "TrendReward"); // the trend panel's box, shown by a trend's reward alone
            trend.gameObject.SetActive(false);
            Parts(Set(goal, "panelTrend", Child<UICommonTrendingPanelTrend>(trend, "panelTrend")), 0);
            Parts(goal, 1);
        }
        var shortcuts = Set(summary, "_shortcuts", Child<UICommonShortcuts>(summary, "Shortcuts"));
        ShortcutButtons(shortcuts);
        Parts(shortcuts, 0);
        var video = Set(summary, "_prefabVideo", Prefab<UINewtubeVideoInfo>("VideoInfo"));
        Set(video, "m_boxItemScore", Child<RectTransform>(video, "ItemScore").gameObject);
        Parts(video, 2);
        ScoreSliders(video);
        Set(summary, "_nextDayPanel", Child<RectTransform>(summary, "NextDayPanel").gameObject);
        Parts(summary, 0);
        return summary;
    }

    // The bed, an item prefab that the home scene holds: a bed workbench whose single bed (its cosmetic) is where the player goes to sleep:
    // stepping onto it changes to the sleep state, once the intro has enabled the bed.
    static Item bed;

    static Item Bed()
    {
        var item = Prefab<Item>("workbench_bed");
        JsonUtility.FromJsonOverwrite("""{"id": {"val": "workbench_bed"}, "itemType": "Workbench", "furnitureType": "WorkbenchBed"}""", item);
        var single = EngineHost.CreatePrefab("single", EngineHost.CreatePrefab("Cosmetic", item.transform).transform);
        single.AddComponent<BoxCollider>().isTrigger = true;
        single.GetComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
        JsonUtility.FromJsonOverwrite("""{"_nextState": "GameStateSleepProgress", "globalVarCondition": {"activeConditionFlag": {"val": "intro_interactives_bed_enabled"}, "activeConditionFlagValidValue": 1}}""",
            single.AddComponent<InteractiveGameState>());
        return item;
    }

    // The home's lights, an object of the home scene: day or night as the player switches them (the lights' key in free roam, the edit
    // mode's shortcut), kept in a variable the edit mode reads too, back to it as a night ends. Its lights and volume are blank.
    static void HouseLights()
    {
        var lights = new GameObject("HomeIllumination");
        lights.SetActive(false);
        var home = Events(lights.AddComponent<HomeIllumination>());
        home.HouseLightsVariable.Set("home_lights_night");
        Get<GlobalVars>(Resources.Load<GameStateHouseEdit>("GameStates/GameStateHouseEdit"), "HouseLightsVariable").Set(home.HouseLightsVariable.ToString());
        foreach (var light in new[] { "DirectionalChar", "DirectionalScene", "DirectionalSceneFill" }) Set(home, light, Child<Light>(home, light));
        Set(Get<object>(home, "lights"), "Volume", lights.AddComponent<UnityEngine.Rendering.Volume>());
        lights.SetActive(true);
    }

    static T Child<T>(Component parent, string name) where T : Component
    {
        var part = EngineHost.CreatePrefab(name, parent.transform);
        return part.GetComponent<T>() ?? part.AddComponent<T>();
    }
}
