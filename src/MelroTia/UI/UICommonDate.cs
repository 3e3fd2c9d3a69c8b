/*
 * Keeps a HUD clock, date, season icon and weather icon in step with game time. InitImpl draws
 * everything once and registers with the day-night calendar. OnEnable repeats this only after
 * initialization, and OnDisable unregisters, so a hidden widget receives no events. MinuteEvent
 * refreshes the time text, and OnBroadcast refreshes the weather when the calendar's event
 * arrives.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MelroTia.UI
{
	public class UICommonDate : NorsatixInitializer, IGameEventListener
	{
		public TextMeshProUGUI hourText;

		public TextMeshProUGUI dateText;

		public TextMeshProUGUI longDateText;

		public Image iconWeather;

		public Image iconSeason;

		public MissionLogic crainerTalent1;

		public MissionLogic crainerTalent2;

		public Color tooLateColor = Color.red;

		public Color normalColor = Color.white;

		public int minuteUpdateInterval = 15;

		/// <summary>
		/// Keeps OnEnable and OnDisable from reaching the managers before InitImpl has run.
		/// </summary>
		private bool isInitialized;

		protected override void InitImpl()
		{
			isInitialized = true;
			if (ManagerSingleton<TimeManager>.get != null)
			{
				UpdateTime(ManagerSingleton<TimeManager>.get.Time);
				iconSeason.sprite = ManagerSingleton<IconsManager>.get.GetSeasonIcon(ManagerSingleton<TimeManager>.get.Time.Season);
				UpdateWeather();
				ManagerSingleton<TimeManager>.get.DayNightCalendar.AddListener(this);
			}
		}

		private void OnEnable()
		{
			if (isInitialized && ManagerSingleton<TimeManager>.get != null)
			{
				UpdateTime(ManagerSingleton<TimeManager>.get.Time);
				iconSeason.sprite = ManagerSingleton<IconsManager>.get.GetSeasonIcon(ManagerSingleton<TimeManager>.get.Time.Season);
				UpdateWeather();
				ManagerSingleton<TimeManager>.get.DayNightCalendar.AddListener(this);
			}
		}

		private void OnDisable()
		{
			if (isInitialized && ManagerSingleton<TimeManager>.get != null)
			{
				ManagerSingleton<TimeManager>.get.DayNightCalendar.RemoveListener(this);
			}
		}

		public void UpdateWeather()
		{
			bool showWeather = true;
			// Sunny weather shows its icon only in daylight, and the night icon replaces it after
			// dark; any other weather always shows its own icon.
			if (ManagerSingleton<DataManager>.get.saveGame.weather == Weather.SunnyInPhiladelphia)
			{
				showWeather = ManagerSingleton<TimeManager>.get.IsDayLight();
			}
			if (showWeather)
			{
				iconWeather.sprite = ManagerSingleton<IconsManager>.get.GetWeatherIcon(ManagerSingleton<DataManager>.get.saveGame.weather);
			}
			else
			{
				iconWeather.sprite = ManagerSingleton<IconsManager>.get.GetNightIcon();
			}
			// In the port street scene, while either linked mission is active, the storm icon
			// overrides whatever icon was chosen above.
			if (ManagerSingleton<MelroTia.Manager.SceneManager>.get != null && ManagerSingleton<MelroTia.Manager.SceneManager>.get.currentScene == SceneType.Street_CityPort && ManagerSingleton<MissionManager>.get != null && crainerTalent1 != null && crainerTalent2 != null)
			{
				if (ManagerSingleton<MissionManager>.get.IsActiveMission(crainerTalent1.name) || ManagerSingleton<MissionManager>.get.IsActiveMission(crainerTalent2.name))
				{
					iconWeather.sprite = ManagerSingleton<IconsManager>.get.GetWeatherIcon(Weather.ElectricStorm);
				}
			}
		}

		private void UpdateTime(GameDateTime time)
		{
			hourText.text = time.GetHourString(minuteUpdateInterval);
			dateText.text = time.GetDateString();
			// The hour switches to tooLateColor four hours before the day ends; for example, with
			// HourDayEnds 22 the color changes from hour 18 on.
			if (time.Hour >= ManagerSingleton<TimeManager>.get.HourDayEnds - 4)
			{
				hourText.color = tooLateColor;
			}
			else
			{
				hourText.color = normalColor;
			}
			if (longDateText != null)
			{
				longDateText.text = time.GetShortDateHourString();
			}
		}


		public void MinuteEvent(GameEventData data)
		{
			// Events that do not carry TimeEventData are ignored.
			TimeEventData timeData = data as TimeEventData;
			if (timeData != null)
			{
				UpdateTime(timeData.Time);
			}
		}

		public void OnBroadcast(GameEventData data)
		{
			// Only the day-night calendar's own event triggers a weather refresh.
			if (data != null && data.GetEvent() == ManagerSingleton<TimeManager>.get.DayNightCalendar)
			{
				UpdateWeather();
			}
		}

		public string GetObjectName()
		{
			return base.name;
		}
	}
}
