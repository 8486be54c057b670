// Stand-in for System.Windows.Forms.DataVisualization.Charting: the enums that the chart library uses.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Has only some of the library's members, with other numbers.
    /// </summary>
    public enum SeriesChartType { Line, Spline, Bar, StackedBar100, Column, Pie, Doughnut, RangeBar }

    public enum ChartElementType { Nothing, DataPoint }

    public enum ChartImageFormat { Png, Bmp, Jpeg, Gif }

    public enum ChartValueType { Auto, DateTime }

    public enum MarkerStyle { None, Circle }

    public enum GradientStyle { None, TopBottom }

    public enum Docking { Top, Right, Bottom, Left }

    public enum AxisEnabled { Auto, True, False }

    [Flags]
    public enum LabelAutoFitStyles { None = 0 }
}
