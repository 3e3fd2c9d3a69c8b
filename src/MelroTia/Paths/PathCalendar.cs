/*
 * A serializable schedule entry that ties a walk point, time frame, global-variable condition,
 * weather mask and relation requirement to a dialogue graph. Equals, GetHashCode, == and !=
 * compare only CalendarId, so two entries with the same id count as equal whatever their other
 * fields hold.
 */
using System;
using UnityEngine;
using MelroTia;
using MelroTia.Dialogues;

namespace MelroTia.Paths
{
	[Serializable]
	public class PathCalendar
	{
		public string CalendarId;

		public WalkPointName WalkPoint;

		public TimeFrame TimeFrame;

		public GlobalVarCondition conditionVar;

		public YoutuberID youtuberID;

		public SocialRelationLevel relationLevel;

		public Weather Weather;

		public DialogueGraph Dialogue;

		public override bool Equals(object obj)
		{
			return obj != null && obj is PathCalendar && (this.CalendarId != null ? this.CalendarId.CompareTo(((PathCalendar)obj).CalendarId) == 0 : ((PathCalendar)obj).CalendarId == null);
		}

		public override int GetHashCode()
		{
			return this.CalendarId != null ? StringComparer.CurrentCulture.GetHashCode(this.CalendarId) : 0;
		}

		public static bool operator ==(PathCalendar a, PathCalendar b)
		{
			// Two null references are equal and a null never equals a non-null one; a null id
			// matches only another null id, and ids are compared with current-culture CompareTo,
			// which fits the current-culture hash.
			return (object)a == null && (object)b == null || ((object)a != null && (object)b != null && (a.CalendarId != null ? a.CalendarId.CompareTo(b.CalendarId) == 0 : b.CalendarId == null));
		}

		public static bool operator !=(PathCalendar a, PathCalendar b)
		{
			return !(a == b);
		}
	}
}
