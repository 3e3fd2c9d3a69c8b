/*
 * Splits a GameDateTime into year, season, day, hour, display hour, minute and raw value ports,
 * taking the time from the Time input or field.
 */
using UnityEngine;
using XNode;

[CreateNodeMenu("Operators/Expose/Time params")]
public class ExposeParamsTime : OperatorNode {
	public GameDateTime Time;

	public int year;
	public ESeasonOfYear season;
	public int dayOfSeason;
	public int hour;
	public int hourUI;
	public int minute;
	public float value;

	public override object GetValue(NodePort port)
	{
		if (port != null && port.IsOutput)
		{
			GameDateTime time = GetInputValue<GameDateTime>("Time", Time);
			if (time == null)
				return null;

			// A CompareTo result of 0 means the port name matches exactly.
			if (port.fieldName.CompareTo("dayOfSeason") == 0)
			{
				// DayOfSeason is shifted by one for output, so 0 is reported as day 1.
				return time.DayOfSeason + 1;
			}else if (port.fieldName.CompareTo("season") == 0)
			{
				return time.Season;
			}else if (port.fieldName.CompareTo("hour") == 0)
			{
				return time.Hour;
			}else if (port.fieldName.CompareTo("hourUI") == 0)
			{
				return time.GetHourUI();
			}else if (port.fieldName.CompareTo("minute") == 0)
			{
				return time.Minute;
			}else if (port.fieldName.CompareTo("year") == 0)
			{
				return time.Year;
			}else if (port.fieldName.CompareTo("value") == 0)
			{
				return time.Value;
			}
		}
		return null;
	}


}
