// Stand-in for the chart package's entry types that src/AwesomeCharts names (no member is used).
namespace AwesomeCharts
{
    public class BarEntry { }
    public class LineEntry { }
    public class AxisLabelRendererExtry { }
}
