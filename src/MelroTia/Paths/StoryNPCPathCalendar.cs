/*
 * A Unity asset holding one story NPC's path calendars and the conditions under which the whole
 * set applies. IsActiveCalendar tests the asset-level season, weather, relation and two
 * yes/no/indifferent player states. GetCurrentCalendar then returns the first entry in list order
 * whose own filters pass. DefaultCalendar and Priority are not read by these methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MelroTia;

namespace MelroTia.Paths
{
	[CreateAssetMenu(menuName = "NPC/StoryNPC Path Calendar")]
	public class StoryNPCPathCalendar : ScriptableObject
	{
		public ESeasonOfYear Season = ESeasonOfYear.Spring;
		public Weather Weather;
		public SocialRelationLevel Relation = SocialRelationLevel.Unknown;
		public TripleBool IsCollaborator;
		public TripleBool IsLivingWithPlayer;

		[Range(0, 99)]
		public int Priority;

		public List<PathCalendar> Calendars = new List<PathCalendar>();

		public PathCalendar DefaultCalendar;

		/// <summary>
		/// List order sets precedence, because the scan returns the first match; null means no
		/// entry fits and is the caller's case to handle.
		/// </summary>
		public PathCalendar GetCurrentCalendar(GameDateTime time, SocialRelationLevel relation)
		{
			for (int i = 0; i < this.Calendars.Count; i++)
			{
				// Weather.None on an entry means any weather; otherwise the saved game's current
				// weather must be one of the entry's flags.
				if (this.Calendars[i].Weather == Weather.None || this.Calendars[i].Weather.HasFlag(ManagerSingleton<DataManager>.get.saveGame.weather))
				{
					if (this.Calendars[i].TimeFrame.IsActiveIn(time) && this.Calendars[i].conditionVar.CheckConditionFlag())
					{
						if (this.Calendars[i].relationLevel != SocialRelationLevel.Unknown)
						{
							// With no youtuber set, the relation passed in is tested; otherwise
							// the relation that the database stores for that youtuber is tested
							// instead. A failed relation check moves on to the next entry instead
							// of ending the search.
							bool isValidRelation = (this.Calendars[i].youtuberID == YoutuberID.None) ? this.Calendars[i].relationLevel.HasFlag(relation) : this.Calendars[i].relationLevel.HasFlag(ManagerSingleton<DataManager>.get.db.Youtuber.GetRelationLevel(this.Calendars[i].youtuberID));
							if (!isValidRelation)
							{
								continue;
							}
						}
						return this.Calendars[i];
					}
				}
			}
			return null;
		}

		public bool IsActiveCalendar(GameDateTime time, SocialRelationLevel relation, bool isCollaborator, bool isLivingWithPlayer)
		{
			// Each filter passes when it is set to its "any" value (None, Unknown or Indiferent)
			// or when the current value is among its flags, and all five must pass.
			bool validSeason = this.Season.Equals(ESeasonOfYear.None) || this.Season.HasFlag(time.Season);
			bool validWeather = this.Weather.Equals(Weather.None) || this.Weather.HasFlag(ManagerSingleton<DataManager>.get.saveGame.weather);
			bool validRelation = this.Relation.Equals(SocialRelationLevel.Unknown) || this.Relation.HasFlag(relation);
			// True requires the state to be present, False requires it to be absent, and
			// Indiferent accepts either.
			bool validIsLivingWithPlayer = this.IsLivingWithPlayer.Equals(TripleBool.Indiferent) || (this.IsLivingWithPlayer.Equals(TripleBool.True) && isLivingWithPlayer) || (this.IsLivingWithPlayer.Equals(TripleBool.False) && !isLivingWithPlayer);
			bool validIsCollaborator = this.IsCollaborator.Equals(TripleBool.Indiferent) || (this.IsCollaborator.Equals(TripleBool.True) && isCollaborator) || (this.IsCollaborator.Equals(TripleBool.False) && !isCollaborator);
			return validSeason && validWeather && validRelation && validIsCollaborator && validIsLivingWithPlayer;
		}
	}
}
