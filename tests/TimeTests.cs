using System;
using System.Collections.Generic;
using MelroTia;
using MelroTia.SavedataSystem.Internal;
using MelroTia.UI;
using UnityEngine;
using Xunit;
using static Play;

// Days of a new game as the start plays them: the clock, the end of the day, the weather, energy, money, tickets and badges.
public class TimeTests : BootFixture
{
    const float Dt = 0.1f;

    public TimeTests()
    {
        GameManager.GenerateGameId();
        Assert.Equal(0, Run(1, Dt));
    }

    static TimeManager Clock => TimeManager.get;

    // Counts the broadcasts of the events it listens to.
    sealed class Counter : IGameEventListener
    {
        public readonly Dictionary<GameEvent, int> counts = new Dictionary<GameEvent, int>();
        public Counter(params GameEvent[] events) { foreach (var e in events) e.AddListener(this); }
        public int this[GameEvent e] => counts.TryGetValue(ScriptableObjectsPool.AddScriptableObjectToPool(e), out var n) ? n : 0;
        public void OnBroadcast(GameEventData data) => counts[data.GetEvent()] = this[data.GetEvent()] + 1;
        public string GetObjectName() => "Counter";
    }

    [Fact]
    public void ADayEndsInAFaintThenTheNightIsProcessedAndSavedAndTheNextMorningStarts()
    {
        Onboarded();
        var states = new List<string>();
        GameStateManager.get.OnGameStateChanged += s => states.Add(s.name);
        float money = Data.money.GetMoney();
        RunUntil(() => State == "GameStatePlayAnimFaint", 100, 10f); // the day's hours, in frames of 10 seconds

        RunUntil(() => SaveGamedataManagerBase.get.GetSavegameMeta(GameManager.GameId) != null, dt: Dt);
        Assert.Equal(new[] { "GameStatePlayAnimFaint", "GameStateDayEnds" }, states);
        Assert.Equal(1f, Clock.Time.Value);
        Assert.True(Data.saveGame.theft_Asleep); // asleep out of home with nothing in the bag: a thief takes up to half the money
        Assert.InRange(Data.money.GetMoney(), money / 2f, money - 20f);
        Assert.Equal(1f, SaveGamedataManagerBase.get.GetSavegameMeta(GameManager.GameId).GameTime);
        var summary = Assert.IsType<UIDailySummary>(UIManager.get.currentScreen);
        Assert.True(summary.transform.Find("NextDayPanel").gameObject.activeSelf);
        Assert.All(new[] { "_followers", "_ranking", "_setupWorth" }, g => Assert.False(Get<UICommonTrendingPanelTrend>(Get<UIDailySummaryGoal>(summary, g), "panelTrend").gameObject.activeInHierarchy)); // no trend reward
        var card = Get<UINewtubeVideoInfo>(summary, "_prefabVideo"); // a night's video scores in stars out of 5, its final score out of 10
        Assert.Equal((5f, 10f), (Get<UnityEngine.UI.Slider>(card, "m_sliderRecording").maxValue, Get<UnityEngine.UI.Slider>(card, "m_sliderFinalScore").maxValue));
        Boot.Frames(10, Dt);
        Assert.Equal(1f, Clock.Time.Value); // the summary waits for the player

        Click(summary.GetComponentInChildren<UICommonShortcutsButton>().GetComponent<UIButtonBase>(), 1); // its continue shortcut
        RunUntil(() => State == GameState.GameStateIdle, dt: Dt);
        Assert.Equal(SceneType.Home_Basic, MelroTia.Manager.SceneManager.get.currentScene);
        Boot.Frames(10, Dt);
        Assert.True(Clock.Time.Value > 1f);
        Assert.Equal(0, Boot.Exceptions);
    }

    // A new game at its home, whose bed waits for the intro. A drone bought, a pizza bought at the city centre's food stand, a night out of
    // home: a thief takes a cheap enough item from the bag rather than money, and the drone tells of it in the morning. Then the bed at
    // home, once the intro enables it: after a day's work at the computer, going to bed before the day's end, the clock skips to it first,
    // so only the night's hours rest, and no thief comes. Each night ends in a summary and a save, past the first Saturday (the city
    // talents plan the next week) to day 8.
    [Fact]
    public void TheBedAtHomeEndsEachDayAndTheDaysRunPastTheFirstSaturday()
    {
        RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive);
        Creator.NewGameAtHome();
        float Tomorrow() => MathF.Floor(Clock.Time.Value) + 1f;
        Reach("single", Dt);
        Assert.Equal(GameState.GameStateIdle, State); // the bed waits for the intro
        Reach(Constants.Home_Basic_Exit, Dt);

        BuyDrone();
        Hold("food_pizza");
        Travel(SceneType.Street_CityCenter);
        float money = Data.money.GetMoney();
        RunUntil(() => State == "GameStatePlayAnimFaint", 100, 10f); // the day's hours, in frames of 10 seconds
        float day = Tomorrow();
        RunUntil(() => SaveGamedataManagerBase.get.GetSavegameMeta(GameManager.GameId)?.GameTime == day && InputManager.inputs.UI.enabled, dt: Dt);
        Press(InputManager.inputs.UI.Submit);
        RunUntil(() => State == GameState.GameStateIdle, dt: Dt);
        Assert.Equal(GameObject.Find(Constants.Home_Basic_Exit).transform.position, SpawnerManager.get.Player.transform.position);
        RunUntil(() => UIManager.get.currentScreen is UITalking, dt: Dt); // the drone turns to the player and tells of the theft
        Assert.Equal(LocaleManager.getLiteral("_youtuber_drone"), Get<TMPro.TextMeshProUGUI>(UIManager.get.currentScreen, "m_name").text); // named
        Assert.Contains(LocaleManager.getLiteral("_dialogue_dronetheft"), Talk());
        Assert.Empty(Data.db.Inventory.GetInventoryByType(InventorySpace.Bag));
        Assert.Equal(money, Data.money.GetMoney());

        Hold("food_pizza");
        Frames(10, () => Press(InputManager.inputs.Walking.Unequip));
        money = Data.money.GetMoney();
        for (int work = 0; work < 9; work++) // 10 energy each
        {
            Creator.Use(Creator.Computer(), 2);
            RunUntil(() => State == GameState.GameStateIdle, 70, 1f);
            Frames(30, () => Press(InputManager.inputs.Walking.Cancel)); // up from the computer
        }
        Assert.Equal(10f, Data.energy.CurrentEnergy);
        Reach("single", Dt);
        Assert.Equal("GameStateSleepProgress", State);
        NextMorning(Tomorrow(), Dt);
        Assert.Equal(34f, Data.energy.CurrentEnergy, 0.5f); // exhausted: 24 ten-minute rests of 1% of 100
        Assert.False(Data.saveGame.theft_Asleep);
        Assert.Single(Data.db.Inventory.GetInventoryByType(InventorySpace.Bag));
        Assert.Equal(money, Data.money.GetMoney());

        while (Clock.Time.Value < 7f)
        {
            Reach("single", Dt);
            NextMorning(Tomorrow(), Dt);
        }
        Assert.Equal("Monday 8, Spring, Year 1", Clock.Time.GetfullDateSeasonString());
        Assert.Equal(0, Boot.Exceptions);
    }

    [Fact]
    public void TheClockRunsWithTheFramesBroadcastsItsEventsFiresTimersAndWritesTheDate()
    {
        var events = new[] { TimeManager.ETimeEvent.Minute, TimeManager.ETimeEvent.Hour, TimeManager.ETimeEvent.Day, TimeManager.ETimeEvent.Week, TimeManager.ETimeEvent.Season, TimeManager.ETimeEvent.Year };
        var count = new Counter(Array.ConvertAll(events, e => (GameEvent)Clock.GetTimeEvent(e)));
        int Count(TimeManager.ETimeEvent e) => count[Clock.GetTimeEvent(e)];
        var night = new Counter(Clock.DayNightCalendar);
        Assert.Equal("Mon 1 Spring, 8:00am", Clock.Time.GetfullDateString());
        var hour = UIManager.get.uiHUD.GetComponentInChildren<UICommonDate>().hourText;
        var light = UnityEngine.Object.FindObjectOfType<DayToNight>();
        Assert.Equal("8:00am", hour.text);
        Assert.Equal(0f, light.dayToNigthFade);
        float t = Clock.Time.Value;
        Boot.Frames(42, Dt); // 4.2 s of 42 s a game hour: 6 minutes
        Assert.Equal(t + 4.2f / (42 * 24), Clock.Time.Value, 1e-5f);
        Assert.InRange(Count(TimeManager.ETimeEvent.Minute), 5, 6);
        Clock.TimeScale = ETimeScale.X0;
        t = Clock.Time.Value;
        Boot.Frames(10, Dt);
        Assert.Equal(t, Clock.Time.Value);
        Clock.TimeScale = ETimeScale.X1;

        int fired = 0, cancelled = 0;
        Clock.CreateNewTimeAlert(10f / (24 * 60), () => fired++);
        Clock.CancelTimer(Clock.CreateNewTimeAlert(10f / (24 * 60), () => cancelled++));
        Boot.Frames(100, Dt);
        Assert.Equal((1, 0), (fired, cancelled));

        Clock.TimeLeap(2.5f / 24f - Clock.Time.Value); // 10:30am
        Assert.Equal(1, Count(TimeManager.ETimeEvent.Hour));
        Assert.True(Clock.IsDayLight());
        Assert.Equal("10:30am", hour.text); // the HUD's clock follows
        Clock.TimeLeap(10f / 24f); // 8pm: night falls, and the scene's light turns to night
        Assert.Equal(2, Count(TimeManager.ETimeEvent.Hour));
        Assert.Equal(1, night[Clock.DayNightCalendar]);
        Assert.False(Clock.IsDayLight());
        Clock.TimeScale = ETimeScale.X0;
        Boot.Frames(40, Dt);
        Clock.TimeScale = ETimeScale.X1;
        Assert.Equal(1f, light.dayToNigthFade);
        Assert.Equal(light.colorAmbientNight, RenderSettings.ambientLight);
        Assert.True(light.NightOnly.activeSelf);
        Assert.Equal(0, Count(TimeManager.ETimeEvent.Day));

        Clock.TimeLeap(7f); // a week later, at the same hour and the same day of the week
        Assert.Equal((0, 1, 0), (Count(TimeManager.ETimeEvent.Day), Count(TimeManager.ETimeEvent.Week), Count(TimeManager.ETimeEvent.Season)));
        Assert.Equal("Mon 8 Spring, 8:30pm", Clock.Time.GetfullDateString());
        Clock.TimeLeap(23f);
        Assert.Equal((1, 2, 1, 0), (Count(TimeManager.ETimeEvent.Day), Count(TimeManager.ETimeEvent.Week), Count(TimeManager.ETimeEvent.Season), Count(TimeManager.ETimeEvent.Year)));
        Assert.Equal("Wed 3 Summer, 8:30pm", Clock.Time.GetfullDateString());
        Assert.Equal("Wednesday 3, Summer, Year 1", Clock.Time.GetfullDateSeasonString());
        Clock.TimeLeap(112f);
        Assert.Equal(1, Count(TimeManager.ETimeEvent.Year));
        Assert.Equal(1, Clock.Time.Year);
        Clock.TimeLeap(0.5f); // the next morning: back to day
        Boot.Frames(40, Dt);
        Assert.Equal(0f, light.dayToNigthFade);
        Assert.True(light.DayOnly.activeSelf);
        Clock.TimeLeap(16f / 24f); // half past midnight
        Assert.Equal("12:30am", hour.text);
    }

    [Fact]
    public void TimeFramesMatchTheirHoursDaysSeasonsAndYearsOrTheReverse()
    {
        static GameDateTime At(int year, ESeasonOfYear season, int day, int hour = 0) => new GameDateTime(year, season, day, hour);
        var weekendEvenings = new TimeFrame { _specifiedHour = true, _startHour = 10, _finalHour = 14, _specifiedDay = true, _days = new[] { EDayOfWeek.Saturday, EDayOfWeek.Sunday } };
        Assert.True(weekendEvenings.IsActiveIn(At(0, ESeasonOfYear.Spring, 5, 12))); // Saturday, 8pm
        Assert.False(weekendEvenings.IsActiveIn(At(0, ESeasonOfYear.Spring, 5, 14)));
        Assert.False(weekendEvenings.IsActiveIn(At(0, ESeasonOfYear.Spring, 4, 12)));
        weekendEvenings._reverseTime = true;
        Assert.True(weekendEvenings.IsActiveIn(At(0, ESeasonOfYear.Spring, 4, 12)));
        var secondSummer = new TimeFrame { _specifiedSeason = true, _seasons = ESeasonOfYear.Summer, _specifiedYear = true, _years = new[] { 2 } };
        Assert.True(secondSummer.IsActiveIn(At(1, ESeasonOfYear.Summer, 3)));
        Assert.False(secondSummer.IsActiveIn(At(0, ESeasonOfYear.Summer, 3)));
        Assert.False(secondSummer.IsActiveIn(At(1, ESeasonOfYear.Autumn, 3)));

        var lateWinters = new TimeFrame { _timeFrameStyle = TimeFrame.ETimeFrameStyle.Simple, _startDay = 22, _endDay = 28, _startSeason = ESeasonOfYear.Winter, _endSeason = ESeasonOfYear.Winter };
        Assert.True(lateWinters.IsActiveIn(At(3, ESeasonOfYear.Winter, 24)));
        Assert.False(lateWinters.IsActiveIn(At(3, ESeasonOfYear.Winter, 20)));
        Assert.False(lateWinters.IsActiveIn(At(3, ESeasonOfYear.Autumn, 24)));
        var span = new TimeFrame { _timeFrameStyle = TimeFrame.ETimeFrameStyle.Simple, _startDay = 10, _startSeason = ESeasonOfYear.Spring, _startYear = 1, _endDay = 5, _endSeason = ESeasonOfYear.Summer, _endYear = 2 };
        Assert.True(span.IsActiveIn(At(0, ESeasonOfYear.Summer, 20)));
        Assert.True(span.IsActiveIn(At(1, ESeasonOfYear.Summer, 4)));
        Assert.False(span.IsActiveIn(At(1, ESeasonOfYear.Summer, 5)));
        Assert.False(span.IsActiveIn(At(0, ESeasonOfYear.Spring, 8)));
        Assert.False(span.IsActiveIn(At(2, ESeasonOfYear.Spring, 0)));
    }

    // The first three days are sunny, then it rains every day until the drone breaks in the rain, which opens its repair mission;
    // mended at its bench at home, the mission is done, and the weather is the season's.
    [Fact]
    public void TheFirstDaysAreSunnyThenItRainsUntilTheDroneBreaksThenTheSeasonsWeatherComes()
    {
        var weather = WeatherManager.get;
        Assert.Equal(Weather.SunnyInPhiladelphia, Data.saveGame.weather);
        EndDay(); // the first night, then the bed: day 2
        Assert.Equal(Weather.SunnyInPhiladelphia, Data.saveGame.weather);
        EndDay();
        Assert.Equal(Weather.Rain, Data.saveGame.weather);
        var date = Get<UICommonDate>(UIManager.get.uiHUD, "m_datePanel"); // the HUD's date shows the rain, in spring
        Assert.Equal(("weather_rain_icon(Clone)", "season_spring_icon(Clone)"), (date.iconWeather.sprite?.name, date.iconSeason.sprite?.name)); // the atlas's copies
        EndDay();
        Assert.Equal(Weather.Rain, Data.saveGame.weather); // forced while the drone is whole

        BuyDrone();
        Travel(SceneType.Street_CityCenter);
        RunUntil(() => Data.drone.DroneState == ItemState.Broken, 300);
        Assert.True(MissionManager.get.IsActiveMission("MissionRepairDrone"));
        Frames(30); // the HUD's box of the mission (the last one) shows its title
        Assert.NotEmpty(Get<TMPro.TextMeshProUGUI>(UIManager.get.uiHUD.m_questsPanel.GetComponentsInChildren<MelroTia.UI.UIHUDQuestsBox>()[^1], "m_title").text);
        Travel(SceneType.Home_Basic);
        Reach(UnityEngine.Object.FindObjectOfType<InteractiveContextualLogic>());
        Frames(2, () => Press(InputManager.inputs.Walking.Interact));
        Assert.Equal(ItemState.Fine, Data.drone.DroneState);
        Assert.True(MissionManager.get.IsCompletedMission("MissionRepairDrone"));

        int rainy = 0;
        for (int day = 4; day < 28; day++, Clock.TimeLeap(1f))
        {
            weather.ProcessNewDay();
            Assert.Equal(Data.db.WeatherSeason.GetDayWeather(Clock.Time), Data.saveGame.weather);
            if (Data.saveGame.weather == Weather.Rain) rainy++;
        }
        Assert.InRange(rainy, 2, 4); // four rainy days a spring, the first of them maybe among the sunny three or the forced ones
        weather.ProcessNewDay(); // summer: its table is made on its first day
        Assert.Equal(2, Data.db.WeatherSeason.Fill().FindAll(w => w.weather == Weather.ElectricStorm).Count);
        Assert.DoesNotContain(Data.db.WeatherSeason.Fill(), w => w.weather == Weather.Rain);
    }

    // Work at the home computer (its north shortcut) runs for its time and costs its energy; with less energy left than it costs, the
    // computer refuses it and the HUD says why; exhausted, the player walks tired.
    [Fact]
    public void WorkAtTheHomeComputerCostsEnergyAndIsRefusedWhenEnergyIsShort()
    {
        RunUntil(() => State == GameState.GameStateIdle && !UILoading.Get.IsActive);
        Creator.NewGameAtHome();
        Onboarded();
        Creator.Use(Creator.Computer(), 2);
        Assert.Equal("GameStateWork", State);
        RunUntil(() => State == GameState.GameStateIdle, 70, 1f);
        Assert.Equal(90f, Data.energy.CurrentEnergy);
        for (float left = 80f; left >= 0f; left -= 10f) // a day's work, down to no energy
        {
            Frames(30, () => Press(InputManager.inputs.Walking.Cancel)); // up from the computer
            Creator.Use(Creator.Computer(), 2);
            RunUntil(() => State == GameState.GameStateIdle, 70, 1f);
            Assert.Equal(left, Data.energy.CurrentEnergy);
        }
        Frames(30, () => Press(InputManager.inputs.Walking.Cancel));
        Creator.Use(Creator.Computer(), 2);
        Assert.Equal((GameState.GameStateIdle, 0f), (State, Data.energy.CurrentEnergy));
        Assert.Equal("_error_message_not_enough_energy", Get<UICommonErrorMessage>(UIManager.get.uiHUD, "m_errorsPanel").ErrorMessage);

        Walk(Creator.Computer().transform.position + new Vector3(0f, 0f, -3f)); // exhausted, he walks tired, his steps heard
        InputManager.inputs.Walking.Move.Trigger(new Vector2(0f, -1f));
        RunUntil(() => Array.Exists(PlayerManager.get.CharacterBase.soundManager.GetComponentsInChildren<AudioSource>(), s => s.isPlaying), 60);
        Assert.True(PlayerManager.get.animator.GetCurrentAnimatorStateInfo(0).IsName("Tired"));
        InputManager.inputs.Walking.Move.Trigger(Vector2.zero);
    }

    [Fact]
    public void EnergyIsSpentOnceTheIntroEnablesItExhaustsRestsAndGrowsWithExercise()
    {
        var energy = Data.energy;
        var count = new Counter(energy.exhaustEvent, energy.depletedEvent, energy.notEnoughEvent);
        Assert.Equal(100f, energy.CurrentEnergy);
        Assert.True(energy.ModifyEnergy(-30f)); // the intro has not enabled energy yet
        Assert.Equal(100f, energy.CurrentEnergy);

        Onboarded();
        Assert.True(energy.ModifyEnergy(-85f));
        Assert.Equal(15f, energy.CurrentEnergy);
        Boot.Frames(30, Dt);
        Assert.Equal(15f, UIManager.get.uiHUD.GetComponentInChildren<UICommonEnergy>().slider.value); // the HUD's bar follows
        Assert.True(energy.IsExhaust());
        Assert.False(energy.ModifyEnergy(-20f));
        Assert.Equal(15f, energy.CurrentEnergy);
        Assert.True(energy.ModifyEnergy(-20f, true));
        Assert.Equal(0f, energy.CurrentEnergy);
        Assert.Equal((1, 1, 1), (count[energy.exhaustEvent], count[energy.depletedEvent], count[energy.notEnoughEvent]));

        energy.Rest(4f / 24f); // exhausted: 1% of 100 each ten minutes
        Assert.Equal(24f, energy.CurrentEnergy, 0.01f);
        energy.Rest(1f / 24f); // rested: 2%
        Assert.Equal(36f, energy.CurrentEnergy, 0.01f);

        energy.SetTemporaryExpenseMult(0.5f, 0.1f);
        energy.ModifyEnergy(-10f);
        Assert.Equal(31f, energy.CurrentEnergy, 0.01f);
        energy.SetPermanentExpenseMult(2f);
        energy.ModifyEnergy(-10f);
        Assert.Equal(26f, energy.CurrentEnergy, 0.01f);
        Clock.TimeLeap(0.2f);
        energy.ModifyEnergy(-10f);
        Assert.Equal(6f, energy.CurrentEnergy, 0.01f);
        energy.SetPermanentExpenseMult(1f);

        energy.SetTemporaryMax(150, 0.1f);
        energy.ModifyEnergy(140f);
        Assert.Equal(146f, energy.CurrentEnergy, 0.01f);
        Clock.TimeLeap(0.2f);
        Assert.Equal(100f, energy.GetMaximEnergy());
        energy.ModifyEnergy(0f);
        Assert.Equal(100f, energy.CurrentEnergy);

        energy.SetNewExerciseNumber(25);
        Assert.Equal(energy.exercisesToLevelUp, energy.GetCurrentExercises());
        Assert.True(energy.CheckIfEnergyHasToLevelUp());
        Assert.Equal(110f, energy.GetMaximEnergy());
        Assert.Equal(0, energy.GetCurrentExercises());
        Assert.False(energy.CheckIfEnergyHasToLevelUp());
    }

    [Fact]
    public void MoneyAndTicketsAreSpentOnlyWhenThereAreEnoughAndBadgesGoUpTierByTier()
    {
        var money = Data.money;
        var changed = new Counter(money.moneyChangedEvent);
        money.SetMoney(50f);
        Assert.False(money.SpendMoney(60f));
        Assert.Equal(50f, money.GetMoney());
        Assert.True(money.SpendMoney(20f));
        money.AddMoney(-100f);
        Assert.Equal(0f, money.GetMoney());
        Assert.Equal(3, changed[money.moneyChangedEvent]);
        Boot.Frames(30, Dt);
        Assert.Equal("0", UIManager.get.uiHUD.GetComponentInChildren<UICommonMoney>().moneyUpdater.numberText.text); // the HUD's money follows

        var tickets = Data.tubiTicketsManager;
        tickets.AddTubiTickets(300);
        Assert.False(tickets.SpendTubiTickets(301));
        Assert.True(tickets.SpendTubiTickets(100));
        Assert.Equal(200f, tickets.GetTubiTickets());
        tickets.AddTubiTickets(-500);
        Assert.Equal(0f, tickets.GetTubiTickets());

        Assert.Equal(1f, Data.db.Badges.GetRelationIncreaseMultiplier());
        tickets.BuyBadge(BadgeType.Friendly);
        Assert.Equal(1, tickets.GetOwnedBadgeTier(BadgeType.Friendly));
        Assert.Equal(1.2f, Data.db.Badges.GetRelationIncreaseMultiplier(), 0.001f);
        tickets.BuyBadge(BadgeType.Friendly);
        tickets.BuyBadge(BadgeType.Friendly);
        Assert.Equal(2, tickets.GetOwnedBadgeTier(BadgeType.Friendly));
        Assert.Equal(1.4f, Data.db.Badges.GetRelationIncreaseMultiplier(), 0.001f);
        Assert.Single(tickets.GetOwnedBadges());
        Assert.Equal(0, tickets.GetCheapestBadge());

        tickets.BuyBadge(BadgeType.TwentyFourSeven);
        Assert.Equal(40f, Data.energy.GetEnergyToExercise(), 0.001f);
    }
}
