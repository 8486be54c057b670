/*
 * Checks a bar chart's window of values through its inner chart. With more values than fit, ten
 * are shown at a time, and a scroll bar across the category axis moves that window. Few values
 * give no scroll bar. The stacked form keeps the fifty largest values as series and sums the rest
 * into an Others series, which hovering and the Others settings also reach.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace Jam.UI.Charting.Tests
{
    public class BarChartTests
    {
        [Theory]
        [InlineData(JamBarChartOrientation.Vertical, "hScrollBar1")]
        [InlineData(JamBarChartOrientation.Horizontal, "vScrollBar1")]
        public void BarsShowTheWindowOfValuesAndScroll(JamBarChartOrientation pOrientation, string pScrollBar)
        {
            // The scroll bar lies across the category axis: a vertical (column) chart gets the
            // horizontal one and a horizontal (bar) chart the vertical one.
            var lChart = ChartHost.Show(new BarChart { Orientation = pOrientation });
            for (int lIndex = 0; lIndex < 15; lIndex++)
                lChart.AddValue(lIndex + 1, lIndex, "v" + lIndex, 0);

            lChart.EndEdit();

            var lInner = ChartHost.Inner(lChart);
            var lPoints = lInner.Series.Single().Points;
            // Of fifteen values only v0 to v9 are expected as points, yet the value axis still
            // reaches the largest value, 15.
            Assert.Equal(Enumerable.Range(0, 10).Select(e => "v" + e), lPoints.Select(e => e.LegendText));
            Assert.Equal(0, lInner.ChartAreas[0].AxisY.Minimum);
            Assert.True(lInner.ChartAreas[0].AxisY.Maximum >= 15);
            Assert.Equal(pOrientation == JamBarChartOrientation.Vertical ? SeriesChartType.Column : SeriesChartType.Bar, lInner.Series[0].ChartType);
            var lScrollBar = (ScrollBar)lChart.Controls[pScrollBar];
            Assert.True(lScrollBar.Visible);
            Assert.Equal(6, lScrollBar.Maximum);

            // Scroll value 3 starts the window at v3; one wheel step down (delta -120) moves it to
            // v4, still ten points long.
            lScrollBar.Value = 3;
            Assert.Equal("v3", lInner.Series[0].Points[0].LegendText);
            ChartHost.Raise(lInner, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
            Assert.Equal("v4", lInner.Series[0].Points[0].LegendText);
            Assert.Equal(10, lInner.Series[0].Points.Count);
        }

        [Fact]
        public void FewValuesShowNoScrollBarAndAPlainRange()
        {
            var lChart = ChartHost.Show(new BarChart { Orientation = JamBarChartOrientation.Horizontal });
            // Two values, both zero: the test expects no scroll bar, a value axis up to 1 and a
            // category axis up to 3.
            lChart.AddValue(0, 0, "zero", 0);
            lChart.AddValue(0, 1, "none", 0);

            lChart.EndEdit();

            var lArea = ChartHost.Inner(lChart).ChartAreas[0];
            Assert.False(lChart.Controls["vScrollBar1"].Visible);
            Assert.Equal(1, lArea.AxisY.Maximum);
            Assert.Equal(3, lArea.AxisX.Maximum);
        }

        [Fact]
        public void StackedBarKeepsTheFiftyLargestAndSumsTheOthers()
        {
            var lSink = new EventSink();
            var lChart = ChartHost.Show(new BarChart { Orientation = JamBarChartOrientation.Stacked }, lSink);
            // Values 1 to 55 sum to 55·56/2 = 1540; the 50 largest, 55 down to 6, get a series
            // each, and 1 to 5 are summed into a 51st series of 15.
            for (int lIndex = 1; lIndex <= 55; lIndex++)
                lChart.AddValue(lIndex, lIndex, "s" + lIndex, 0);

            lChart.EndEdit();

            var lSeries = ChartHost.Inner(lChart).Series;
            Assert.Equal(51, lSeries.Count);
            Assert.Equal(55, lSeries[0].Points[0].YValues[0]);
            Assert.Equal(6, lSeries[49].Points[0].YValues[0]);
            Assert.Equal(1 + 2 + 3 + 4 + 5, lSeries[50].Points[0].YValues[0]);
            Assert.Equal("Others", lSeries[50].Points[0].LegendText);
            Assert.All(lSeries, e => Assert.Equal(SeriesChartType.StackedBar100, e.ChartType));

            lChart.SetOption(JamChartOption.coShowPercentInStackedBar, true);
            // With percents on, a label is the legend text plus the share to one decimal: 55 /
            // 1540 = 3.57 %, shown as 3.6%.
            Assert.Equal("#LEGENDTEXT \n" + Math.Round(55 / 1540.0 * 100, 1) + "%", lSeries[0].Points[0].Label);

            var lOthers = lChart.OthersSegment;
            lOthers.Caption = "The rest";
            lChart.SetOthersSegmentProperties(lOthers);
            Assert.Equal("The rest", lSeries[50].Points[0].LegendText);

            var lInner = ChartHost.Inner(lChart);
            // Scans the middle row from the left for the first pixel of the largest value's
            // segment.
            var lOnLargest = ChartHost.Find(lChart, lInner.Height / 2, e => e.Series == lSeries[0]);
            ChartHost.Hover(lChart, lOnLargest);
            // The hint gives the share to two decimals, 3.57 %, with position 55.
            Assert.Contains(lSink.Hints, e => e.Text == Math.Round(55 / 1540.0 * 100, 2) + " %" && e.Position == 55);
            var lOnOthers = ChartHost.Find(lChart, lInner.Height / 2, e => e.Series == lSeries[50]);
            ChartHost.Hover(lChart, lOnOthers);
            // Hovering over Others is expected to send a click event with SegmentX -1 and the
            // summed 15 as SegmentY.
            Assert.Equal(-1, lSink.Clicks.Last().SegmentX);
            Assert.Equal(15, lSink.Clicks.Last().SegmentY);
        }
    }
}
