/*
 * A callback type that receives a bar entry and the index of its data set.
 */
namespace AwesomeCharts
{
	public delegate void BarChartAction(BarEntry entry, int dataSetIndex);
}
