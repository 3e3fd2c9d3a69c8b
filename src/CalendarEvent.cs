/*
 * Decides whether a calendar-driven event applies at a game time by passing three gates in turn: a
 * youtuber relation check, a weather flag check and a scan of the configured time frames.
 * IsActiveIn tests against the saved current weather. IsActiveInDay asks the weather season table
 * for that day's weather and evaluates each frame with its hour restriction switched off.
 * CalendarEvent only wraps this data as its payload.
 */
using UnityEngine;
using System;

[System.Serializable]
public class CalendarEventData : GameEventData 
{
	public TimeFrame[] Frames;
	public Weather weather;
	public YoutuberID youtuber;
	public SocialRelationLevel youtuberRelationLevel;
	public bool forceBlockedMission;

	public bool IsActiveIn(GameDateTime time)
	{
		if(!IsYoutuberRelationAvailable())
			return false;

		if(!IsWeatherFlagsAvailable(DataManager.get.saveGame.weather))
			return false;
		
		// One matching frame is enough, and an empty Frames array yields false.
		for(int i=0; i<Frames.Length; i++)
			if (Frames[i].IsActiveIn(time)) 
				return true;

		return false;
	}

	public bool IsActiveInDay(GameDateTime time)
	{
		if (!IsYoutuberRelationAvailable())
			return false;

		if(!IsWeatherFlagsAvailable(DataManager.get.db.WeatherSeason.GetDayWeather(time)))
			return false;
		
		for(int i=0; i<Frames.Length; i++)
		{
			// With the "do in entire day" thing active, hour time frames don't matter
			bool specifiedHour = Frames[i]._specifiedHour;
			Frames[i]._specifiedHour = false;

			bool res = Frames[i].IsActiveIn(time);

			// Restore
			Frames[i]._specifiedHour = specifiedHour;

			if (res) 
				return true;
		}

		return false;
	}

	private bool IsWeatherFlagsAvailable(Weather weatherToCheck)
	{
		// A weather mask of None or lower means no restriction. Otherwise the weather being
		// checked must be contained in the configured flag mask.
		if(weather > Weather.None && !weather.HasFlag(weatherToCheck))
			return false;
		
		return true;
	}

	private bool IsYoutuberRelationAvailable()
	{
		// The player's own id skips the check. A missing database entry fails. A relation level
		// outside the mask fails, unless forceBlockedMission is set; then the next level must be
		// known and inside the mask.
		if(youtuber != YoutuberID.you)
		{
			DB.Youtuber dbYoutuber = DataManager.get.db.Youtuber.GetByID(youtuber);
			if(dbYoutuber != null)
			{
				if(!youtuberRelationLevel.HasFlag(dbYoutuber.relation_level))
				{
					if(forceBlockedMission)
					{
						if (dbYoutuber.next_relation_level == SocialRelationLevel.Unknown)
							return false;

						if(!youtuberRelationLevel.HasFlag(dbYoutuber.next_relation_level))
							return false;
					}
					else
						return false;
				}
			}
			else
				return false;
		}

		return true;
	}
}

[CreateAssetMenu(menuName = "Game Events/Calendar")]
public class CalendarEvent : GameEvent 
{
	[Space]
	[SerializeField] public CalendarEventData _calendarData;

	public override GameEventData data
	{
		get
		{
			return _calendarData ;
		}
		set
		{
			if (value is CalendarEventData)
				_calendarData = value as CalendarEventData;
		}
	}

	public override Type GetDataType()
	{
		return data?.GetType();
	}
}
