/*
 * Declares a formatter that turns an indexed axis value, given the axis minimum and maximum, into
 * text.
 */
namespace AwesomeCharts
{
	public interface AxisValueFormatter
	{
		string FormatAxisValue(int index, float value, float minValue, float maxValue);
	}
}
