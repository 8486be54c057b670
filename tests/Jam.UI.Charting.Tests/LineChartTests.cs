/*
 * Tests that a LineChart sorts timed values, pads its Y axis, draws horizontal lines, writes a
 * tab-separated table, widens its plot on segment zoom and fits a least-squares average series.
 * Each test builds a chart through ChartHost.Show and reads the wrapped Chart control through
 * ChartHost.Inner, then checks that control's series, axes and plot position. X values go in as
 * Unix seconds and are compared as OLE dates, so OleDate has to produce the same local-time dates
 * the chart stores.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Xunit;

namespace Jam.UI.Charting.Tests
{
    public class LineChartTests
    {
        /// <summary>
        /// Base Unix time in seconds; the tests add 3600 and 7200 for points one and two hours
        /// later.
        /// </summary>
        private const int Start = 1600000000;

        private static double OleDate(int pUnixSeconds)
        {
            // Counts from the UTC epoch and then shifts to local time, so the expected X values
            // follow the machine's time zone.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(pUnixSeconds).ToLocalTime().ToOADate();
        }

        /// <summary>
        /// Sales at Start + 2h and Start; Costs at Start + 1h and Start + 2h.
        /// </summary>
        private static LineChart TwoSeries()
        {
            var lChart = ChartHost.Show(new LineChart());
            lChart.SeriesTitle = "Sales";
            // Sales gets its later point first, so the sorted order checked in the first test is
            // the chart's own work.
            lChart.AddValue(30, Start + 7200, "", 0);
            lChart.AddValue(10, Start, "", 0);
            // The second series gets its own title and values; EndEdit runs only once every value
            // of both series is in.
            var lCosts = lChart.AddSeries();
            lCosts.SeriesTitle = "Costs";
            lCosts.AddValue(20, Start + 3600, "", 0);
            lCosts.AddValue(40, Start + 7200, "", 0);
            lChart.EndEdit();
            return lChart;
        }

        [Fact]
        public void TimeValuesAreSortedAndTheRangeIsPadded()
        {
            var lChart = TwoSeries();

            var lInner = ChartHost.Inner(lChart);
            Assert.Equal(new[] { OleDate(Start), OleDate(Start + 7200) }, lInner.Series[0].Points.Select(e => e.XValue));
            Assert.Equal(new[] { 10.0, 30 }, lInner.Series[0].Points.Select(e => e.YValues[0]));
            var lAxisY = lInner.ChartAreas[0].AxisY;
            // The limits move 5 percent of their own size away from the data: the lowest value 10
            // gives 9.5 and the highest value 40 gives 42.
            Assert.Equal(9.5, lAxisY.Minimum, 6);
            Assert.Equal(42, lAxisY.Maximum, 6);

            // A line at 100 lies above all data, so the maximum follows it to 100 * 1.05 = 105,
            // and the line becomes the axis's only strip line, carrying its text.
            lChart.PaintLine(false, 100, "limit", 0xFF0000);
            Assert.Equal(105, lAxisY.Maximum, 6);
            Assert.Equal("limit", lAxisY.StripLines.Single().Text);
            // With the zero point shown the minimum drops to 0 and the line's maximum stays; a
            // later line at -100 then pushes the minimum down to -105.
            lChart.ShowZeroPoint = true;
            Assert.Equal(0, lAxisY.Minimum);
            Assert.Equal(105, lAxisY.Maximum, 6);
            lChart.PaintLine(false, -100, "floor", 0xFF0000);
            Assert.Equal(-105, lAxisY.Minimum, 6);

            // These settings come after the values exist, and all series already in the inner
            // chart must pick them up; Equalization appears as the LineTension custom property.
            lChart.ShowMarkers = true;
            lChart.LineThickness = 2;
            lChart.Equalization = 0.5;
            Assert.All(lInner.Series, e =>
            {
                Assert.Equal(MarkerStyle.Circle, e.MarkerStyle);
                Assert.Equal(2, e.BorderWidth);
                Assert.Equal(8, e.MarkerSize);
                Assert.Equal("0.5", e["LineTension"]);
            });

            // Negative values only: the padding stays above the highest, and the zero point is the top.
            var lNegative = ChartHost.Show(new LineChart());
            lNegative.AddValue(-30, Start, "", 0);
            lNegative.AddValue(-10, Start + 3600, "", 0);
            lNegative.EndEdit();
            lAxisY = ChartHost.Inner(lNegative).ChartAreas[0].AxisY;
            // The highest value -10 is raised by 5 percent of its size to -9.5.
            Assert.Equal(-9.5, lAxisY.Maximum, 6);
            lNegative.ShowZeroPoint = true;
            // The zero point now becomes the maximum, while the lowest value -30 is padded to
            // -31.5.
            Assert.Equal(-31.5, lAxisY.Minimum, 6);
            Assert.Equal(0, lAxisY.Maximum, 6);
        }

        [Fact]
        public void TextualRepresentationHasOneRowPerX()
        {
            var lChart = TwoSeries();

            // Row keys use the current culture's short date, so the three X values two hours apart
            // may show the same text yet still get a row each.
            string Day(int pSeconds) => DateTime.FromOADate(OleDate(pSeconds)).ToShortDateString();
            // The header starts with an empty cell, and a series with no value at an X leaves its
            // cell empty: Sales at Start + 3600, Costs at Start.
            Assert.Equal(new[]
            {
                "\tSales\tCosts",
                Day(Start) + "\t10\t",
                Day(Start + 3600) + "\t\t20",
                Day(Start + 7200) + "\t30\t40"
            }, lChart.CreateTextualRepresentation().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        }

        [Fact]
        public void SegmentZoomWidensThePlotAndTheScrollBarMovesIt()
        {
            var lSink = new EventSink();
            var lChart = TwoSeries();
            lChart.Events = lSink;
            // The scroll bar is looked up by its control name and stays hidden until a zoom widens
            // the plot.
            var lScrollBar = (HScrollBar)lChart.Controls["HScrollBar"];
            Assert.False(lScrollBar.Visible);

            // Zoom 150 is expected to give a plot 130 wide that starts 15 to the left; the scroll
            // bar value mirrors that offset, and the sink counts one property change.
            lChart.SegmentZoom = 150;

            var lPlot = ChartHost.Inner(lChart).ChartAreas[0].InnerPlotPosition;
            Assert.Equal(130, lPlot.Width);
            Assert.Equal(-15, lPlot.X);
            Assert.True(lScrollBar.Visible);
            Assert.Equal(15, lScrollBar.Value);
            Assert.Equal(1, lSink.PropertyChanges);

            // Moving the scroll bar shifts the plot by the same amount, here to X = -30.
            lScrollBar.Value = 30;
            Assert.Equal(-30, ChartHost.Inner(lChart).ChartAreas[0].InnerPlotPosition.X);
            // A later plain Zoom leaves the width that the segment zoom set.
            lChart.Zoom = 90;
            Assert.Equal(130, ChartHost.Inner(lChart).ChartAreas[0].InnerPlotPosition.Width);
        }

        [Fact]
        public void AverageSeriesIsTheLeastSquaresLine()
        {
            var lChart = ChartHost.Show(new LineChart());
            var lSeries = lChart.AddSeries();
            lSeries.AddValue(2, Start, "", 0);
            lSeries.AddValue(6, Start + 3600, "", 0);
            lSeries.AddValue(4, Start + 7200, "", 0);

            // The points 2, 6 and 4 at hours 0, 1 and 2 have mean hour 1 and mean value 4, and the
            // slope is (2 + 0 + 0) / 2 = 1, so the fitted line gives 3, 4 and 5.
            var lAverage = (JamSeries)lChart.AddAverageSeries(lSeries, "Average", "#{0.0}");

            Assert.Equal("Average", lAverage.SeriesTitle);
            Assert.True(lAverage.TimeValues);
            Assert.Equal(new[] { 3.0, 4, 5 }, lAverage.BufferList.Select(e => Math.Round(e.YValues[0], 6)));
            Assert.All(lAverage.BufferList, e => Assert.Equal("#{0.0}", e.Label));
            // The last X may differ from the source point's X by up to two seconds, since one OLE
            // date unit is 86400 seconds.
            Assert.InRange(lAverage.BufferList[2].XValue - OleDate(Start + 7200), -2 / 86400.0, 2 / 86400.0);
        }
    }
}
