/*
 * Axis directions: VERTICAL is 0 and the default, and HORIZONTAL is 1.
 */
using System.Runtime.CompilerServices;

namespace AwesomeCharts
{
	public enum AxisOrientation
	{
		VERTICAL,
		HORIZONTAL
	}
}
