/*
 * Two label placements: START is 0 and the default, and END is 1.
 */
using System.Runtime.CompilerServices;

namespace AwesomeCharts
{
	public enum AxisLabelGravity
	{
		START,
		END
	}
}
