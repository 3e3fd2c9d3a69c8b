/*
 * Declares one method that returns a list of axis label renderer entries.
 */
using System.Collections.Generic;

namespace AwesomeCharts
{
	public interface AxisLabelEntryProvider
	{
		List<AxisLabelRendererExtry> getLabelRendererEntries();
	}
}
