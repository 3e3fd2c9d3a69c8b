/*
 * Builds a season's 28-day weather table from per-season configuration. Every day starts as
 * SunnyInPhiladelphia. Each configured entry then places its weather on days picked by
 * TimesWeatherMonth, skipping any day that is already non-sunny or next to a non-sunny day, so no
 * two non-sunny days ever touch.
 */
using UnityEngine;

[CreateAssetMenu (menuName = "Weather/WeatherYear", fileName = "WeatherYear")]
public class WeatherYear : ScriptableObject {
	[SerializeField] private WeatherMonthData weatherSpring = null;
	[SerializeField] private WeatherMonthData weatherSummer = null;
	[SerializeField] private WeatherMonthData weatherAutumn = null;
	[SerializeField] private WeatherMonthData weatherWinter = null;
	[SerializeField] private Weather[] EditorTestWeathers = null;
	/// <summary>
	/// TimesWeatherMonth and the validation classes use this table length to compute spacing.
	/// </summary>
	public static readonly int NUM_DAYS = 28;

	public Weather[] GetSeasonWeather (ESeasonOfYear season)
	{
		WeatherMonthData weatherMonthData = GetWeatherSeason (season);
		TimesWeatherMonth[] timesWeathers = InitTimesWeather (weatherMonthData.timesWeatherMonths);
		Weather[] arrWeather = InitWeathers ();
		for (int i = 0; i < timesWeathers.Length; i++) {
			TimesWeatherMonth timeWeather = timesWeathers[i];
			int nextDay;
			// The loop advances to the returned day and stops once a pick reaches NUM_DAYS or
			// beyond; picks that are skipped still advance it.
			for (int j = 0; j < NUM_DAYS; j = nextDay) {
				int day = timeWeather.GetNextDay ();
				if (day > -1 && day < NUM_DAYS && !CheckCollisions (arrWeather, day))
					arrWeather[day] = timeWeather.weather;
				nextDay = day;
			}
		}
		return arrWeather;
	}

	/// <summary>
	/// Days outside the table count as sunny, so day 0 and day 27 are checked only against their
	/// single in-range neighbour.
	/// </summary>
	private bool CheckCollisions (Weather[] weathers, int index)
	{
		int previousIndex = index - 1;
		int nextIndex = index + 1;
		Weather weather = (index > -1 && index < NUM_DAYS) ? weathers[index] : Weather.SunnyInPhiladelphia;
		Weather previousWeather = (previousIndex > -1 && previousIndex < NUM_DAYS) ? weathers[previousIndex] : Weather.SunnyInPhiladelphia;
		Weather nextWeather = (nextIndex > -1 && nextIndex < NUM_DAYS) ? weathers[nextIndex] : Weather.SunnyInPhiladelphia;
		return weather != Weather.SunnyInPhiladelphia || previousWeather != Weather.SunnyInPhiladelphia ||
		       nextWeather != Weather.SunnyInPhiladelphia;
	}

	private Weather[] InitWeathers ()
	{
		Weather[] weathers = new Weather[NUM_DAYS];
		for (int i = 0; i < NUM_DAYS; i++) {
			weathers[i] = Weather.SunnyInPhiladelphia;
		}
		return weathers;
	}

	private WeatherMonthData GetWeatherSeason (ESeasonOfYear season)
	{
		switch (season) {
			case ESeasonOfYear.Spring:
				return weatherSpring;
			case ESeasonOfYear.Summer:
				return weatherSummer;
			case ESeasonOfYear.Autumn:
				return weatherAutumn;
			case ESeasonOfYear.Winter:
				return weatherWinter;
			default:
				// Unrecognised seasons fall back to the spring data.
				return weatherSpring;
		}
	}


	private TimesWeatherMonth[] InitTimesWeather (TimesWeatherMonthData[] timesWeatherMonthsData)
	{
		var timeWeatherCountMonths = new TimesWeatherMonth[timesWeatherMonthsData.Length];
		for (int i = 0; i < timeWeatherCountMonths.Length; i++) {
			timeWeatherCountMonths[i] = new TimesWeatherMonth(timesWeatherMonthsData[i]);
		}

		return timeWeatherCountMonths;
	}

	/// <summary>
	/// Applies each season's validation, which rewrites invalid entries in place.
	/// </summary>
	private void Validate ()
	{
		weatherSpring.Validate ();
		weatherSummer.Validate ();
		weatherAutumn.Validate ();
		weatherWinter.Validate ();
	}
}
