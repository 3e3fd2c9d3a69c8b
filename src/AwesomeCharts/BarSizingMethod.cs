/*
 * Bar sizing choices: STANDARD is 0 and the default, and SIZE_TO_FIT is 1.
 */
using System.Runtime.CompilerServices;

namespace AwesomeCharts
{
	public enum BarSizingMethod
	{
		STANDARD,
		SIZE_TO_FIT
	}
}
