/*
 * Chooses each day's weather and writes it into the save game. TimesWeatherMonth turns one
 * configured weather entry into successive day picks. The data classes clamp inspector values:
 * duplicate weather types in a season become None, multi-flag or sunny types become None, and
 * minDaysForNext is capped at the entry's spacing. WeatherManager asks the season data to generate
 * weather for the current date and overrides it with sunny inside a forced time frame. From a day
 * set in game balance, it forces rain while the drone repair mission is neither active nor
 * completed and no water resistance item is owned.
 */
using DB;
using UnityEngine;
using UnityEngine.Assertions;
using System.Linq;
using System;

public class TimesWeatherMonth {
	public Weather weather;
	public int minDaysForNext = 0;
	public int daysRange = 0;
	public int nextRange = 0;

	
	public TimesWeatherMonth (TimesWeatherMonthData data)
	{
		weather = data.times > 0 ? data.type : Weather.None;
		minDaysForNext = data.minDaysForNext;
		// This is the spacing between occurrences: with 28 days and times 4, each occurrence falls
		// in its own 7-day window.
		daysRange = data.times > 0 ? WeatherYear.NUM_DAYS / data.times : WeatherYear.NUM_DAYS;
		nextRange = 0;
	}

	/// <summary>
	/// Each call picks a day inside the next window, starting from 0 in the first window and
	/// minDaysForNext into each later one. For daysRange 7 and minDaysForNext 2, successive calls
	/// return 0–6, then 9–13, then 16–20. Entries whose weather compares at or below
	/// SunnyInPhiladelphia return NUM_DAYS, which ends the caller's loop.
	/// </summary>
	public int GetNextDay ()
	{
		int day = nextRange;
		int minDay = nextRange == 0 ? 0 : minDaysForNext;
		day += UnityEngine.Random.Range (minDay, daysRange);
		if (weather <= Weather.SunnyInPhiladelphia)
			day = WeatherYear.NUM_DAYS;
		nextRange += daysRange;
		return day;
	}
}

[Serializable]
public class WeatherMonthData {
	public TimesWeatherMonthData[] timesWeatherMonths;

	public void Validate ()
	{
		foreach (TimesWeatherMonthData timeWeatherMonth in timesWeatherMonths) {
			timeWeatherMonth.Validate ();
		}
		ValidateReapeatWeathers ();
	}

	private void ValidateReapeatWeathers ()
	{
		if (timesWeatherMonths.Length > 1) {
			for (int i = 0; i < timesWeatherMonths.Length - 1; i++) {
				Weather weather = timesWeatherMonths[i].type;
				for (int j = i + 1; j < timesWeatherMonths.Length; j++){
					if (timesWeatherMonths[j].type == weather){
						timesWeatherMonths[j].type = Weather.None;
					}
				}
			}
		}
	}
}

[Serializable]
public class TimesWeatherMonthData {
	public Weather type;
	[Range(0, 27)] public int times;
	public int minDaysForNext;

	public void Validate ()
	{
		ValidateFlags ();
		int daysRange = times > 0 ? WeatherYear.NUM_DAYS / times : WeatherYear.NUM_DAYS;
		if (minDaysForNext > daysRange)
			minDaysForNext = daysRange;
		
	}

	private void ValidateFlags ()
	{
		int setFlagCount = 0;
		foreach (Weather weather in ((Weather[])Enum.GetValues(typeof(Weather))).ToList ()) {
			if (type.HasFlag (weather))
				setFlagCount++;
		}
		if (setFlagCount > 1 || type == Weather.SunnyInPhiladelphia)
			type = Weather.None;
	}
}



public class WeatherManager : ManagerSingleton<WeatherManager>
{
	[SerializeField] TimeFrame forceSunnyTimeFrame = null;
	[SerializeField] WeatherYear weatherYearGen = null;
	WeatherSeasonDAO weatherSeason;

	[SerializeField] MissionLogic repairDroneMission = null;
	[SerializeField] private ItemID waterResistanceFeature = null;

	protected override void InitializeImpl(Action _onFinished) {

		if(_onFinished != null)
			_onFinished();
		_onFinished = null;
		ProcessNewDay ();
	}

	public override void Reinit(Action _onFinished)
	{
		if(_onFinished != null)
			_onFinished();
	}



	public void ProcessNewDay ()
	{
		DataManager.get.saveGame.weather = NewWeather ();
	}

	private Weather NewWeather ()
	{
		GameDateTime gameDateTime = TimeManager.get.Time;
		weatherSeason = DataManager.get.db.WeatherSeason;
		weatherSeason.CheckGenWeather (weatherYearGen, gameDateTime);
		if (forceSunnyTimeFrame.IsActiveIn (gameDateTime))
		{
			return Weather.SunnyInPhiladelphia;
		}

		Weather weather = weatherSeason.GetDayWeather (gameDateTime);
		if (Mathf.FloorToInt(gameDateTime.Value) + 1 >= DataManager.get.db.GameBalance.FirstRainDayUntilDroneBreaks.value &&
		    MissionManager.get != null &&
		    !MissionManager.get.IsActiveMission(repairDroneMission) &&
		    !MissionManager.get.IsCompletedMission(repairDroneMission) && 
		    !DataManager.get.inventory.HasItemInAnySpace(waterResistanceFeature))
		{
			weather = Weather.Rain;
		}
		return weather;
	}

}
