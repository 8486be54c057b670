/*
 * Checks behaviour shared by the charts, mostly on three red columns. It covers file and clipboard
 * export, mouse, hint and key events sent to a sink, and the zoom limits. It also covers options,
 * background, title and fonts, colours, sorting, series options, the Others settings and printing
 * without a dialog. Results are read from the inner chart's elements or from pixels of its
 * drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Jam.Interop;
using Xunit;

namespace Jam.UI.Charting.Tests
{
    public class JamChartBaseTests
    {
        /// <summary>
        /// The lines that a host hands to Print.
        /// </summary>
        private class Lines : IStringEnumerator
        {
            private readonly string[] fLines;
            /// <summary>
            /// Starts before the first line, so the first MoveNext moves to index 0; with no lines
            /// it returns false at once.
            /// </summary>
            private int fIndex = -1;

            public Lines(params string[] pLines) { fLines = pLines; }

            public bool MoveNext() => ++fIndex < fLines.Length;
            /// <summary>
            /// Past the end, Current gives an empty string instead of throwing.
            /// </summary>
            public string Current => fIndex < fLines.Length ? fLines[fIndex] : "";
        }

        /// <summary>
        /// Three red columns a, b and c of 10, 20 and 30, labelled with their values.
        /// </summary>
        private static BarChart Columns(EventSink pSink = null)
        {
            var lChart = ChartHost.Show(new BarChart { Orientation = JamBarChartOrientation.Vertical }, pSink);
            lChart.AddValueWithLabel(10, 0, "a", 0xFFFF0000, "10");
            lChart.AddValueWithLabel(20, 1, "b", 0xFFFF0000, "20");
            lChart.AddValueWithLabel(30, 2, "c", 0xFFFF0000, "30");
            lChart.EndEdit();
            return lChart;
        }

        private static bool HasPixel(Bitmap pImage, Func<Color, bool> pWanted)
        {
            // Samples every third pixel each way, so a mark under three pixels wide can be missed;
            // stops at the first match.
            for (int lX = 0; lX < pImage.Width; lX += 3)
                for (int lY = 0; lY < pImage.Height; lY += 3)
                    if (pWanted(pImage.GetPixel(lX, lY)))
                        return true;
            return false;
        }

        [Theory]
        [InlineData(".png")]
        [InlineData(".bmp")]
        [InlineData(".jpg")]
        public void ExportWritesTheFormatOfTheExtension(string pExtension)
        {
            var lFormat = new Dictionary<string, ImageFormat> { { ".png", ImageFormat.Png }, { ".bmp", ImageFormat.Bmp }, { ".jpg", ImageFormat.Jpeg } }[pExtension];
            var lChart = Columns();
            // The new Guid folder does not exist yet, so the export has to create it for the file
            // to load.
            string lPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "chart" + pExtension);

            lChart.ExportWithResolution(lPath, 1500, 1000);
            // GDI+ keeps the file locked while the Bitmap is open; disposing it lets the second
            // export overwrite the same path.
            using (var lImage = new Bitmap(lPath))
            {
                Assert.Equal(lFormat.Guid, lImage.RawFormat.Guid);
                Assert.True(lImage.Width >= 1500 && lImage.Height >= 1000);
                // Loose bounds let JPEG's lossy colours still count as the red columns.
                Assert.True(HasPixel(lImage, e => e.R > 200 && e.G < 60 && e.B < 60));
            }
            lChart.Export(lPath);
            using (var lImage = new Bitmap(lPath))
            {
                Assert.Equal(lFormat.Guid, lImage.RawFormat.Guid);
                Assert.Equal(ChartHost.Inner(lChart).Size, lImage.Size);
            }
        }

        [Fact]
        public void ExportToClipBoardLeavesAnImage()
        {
            // Clearing first keeps an image left from earlier from passing the check.
            Clipboard.Clear();

            Columns().ExportToClipBoard();

            Assert.True(Clipboard.ContainsImage());
        }

        [Fact]
        public void MouseAndKeysSendTheirEvents()
        {
            var lSink = new EventSink();
            var lChart = Columns(lSink);
            var lInner = ChartHost.Inner(lChart);
            var lOnC = ChartHost.Find(lChart, lInner.Height * 7 / 10, e => e.PointIndex == 2);

            // A right press on c gives its index 2 as SegmentX and its value 30 as SegmentY; the
            // corner (2, 2) hits no point and counts as Outside.
            ChartHost.Press(lChart, lOnC, MouseButtons.Right);
            var lClick = lSink.Clicks.Single();
            Assert.Equal("c", lClick.Label);
            Assert.Equal(2, lClick.SegmentX);
            Assert.Equal(30, lClick.SegmentY);
            Assert.Equal(JamMouseButton.Right, lClick.MouseButton);
            Assert.False(lClick.Outside);
            ChartHost.Press(lChart, new Point(2, 2));
            Assert.True(lSink.Clicks[1].Outside);

            ChartHost.Hover(lChart, lOnC);
            // Percentual is c's share of the total: 30 / (10 + 20 + 30) = 50.
            var lHint = lSink.Hints.Single();
            Assert.Equal("c", lHint.Text);
            Assert.Equal(2, lHint.Position);
            Assert.Equal(50, lHint.Percentual);

            // Shift+A arrives split into the key A and the modifier Shift.
            ChartHost.Raise(lInner, "OnKeyDown", new KeyEventArgs(Keys.A | Keys.Shift));
            Assert.Equal(Keys.A, lSink.Keys.Single().Key);
            Assert.Equal(Keys.Shift, lSink.Keys[0].ModifierKeys);

            // Only 90 is kept: 20 and 125 leave Zoom at 90 and raise no PropertyChanged, and at 90
            // the inner plot is 70 percent wide.
            lChart.Zoom = 90;
            lChart.Zoom = 20;
            lChart.Zoom = 125;
            Assert.Equal(1, lSink.PropertyChanges);
            Assert.Equal(90, lChart.Zoom);
            Assert.Equal(70, ChartHost.Inner(lChart).ChartAreas[0].InnerPlotPosition.Width);
        }

        [Fact]
        public void OptionsChangeTheLooks()
        {
            var lChart = Columns();
            var lInner = ChartHost.Inner(lChart);
            var lArea = lInner.ChartAreas[0];

            // Horizontal grid lines belong to the Y axis and vertical ones to the X axis, so each
            // shows as that axis's grid line width.
            lChart.SetOption(JamChartOption.coShowLegend, false);
            lChart.SetOption(JamChartOption.coShowHorizontalLines, false);
            lChart.SetOption(JamChartOption.coShowVerticalLines, true);
            lChart.SetOption(JamChartOption.coTransparentBackground, true);
            Assert.False(lInner.Legends[0].Enabled);
            Assert.Equal(0, lArea.AxisY.MajorGrid.LineWidth);
            Assert.Equal(1, lArea.AxisX.MajorGrid.LineWidth);
            Assert.Equal(Color.Transparent, lArea.BackColor);

            // 3D on gives rotation 40 and depth 25. The user's rotation of 15 must survive a
            // repeated switch-off, which shows 0, and come back when 3D is on again.
            lChart.SetOption(JamChartOption.coUse3D, true);
            Assert.Equal(40, lArea.Area3DStyle.Rotation);
            Assert.Equal(25, lArea.Area3DStyle.PointDepth);
            lArea.Area3DStyle.Rotation = 15;
            lChart.SetOption(JamChartOption.coUse3D, false);
            lChart.SetOption(JamChartOption.coUse3D, false);
            Assert.Equal(0, lArea.Area3DStyle.Rotation);
            lChart.SetOption(JamChartOption.coUse3D, true);
            Assert.Equal(15, lArea.Area3DStyle.Rotation);

            var lLine = ChartHost.Show(new LineChart());
            lLine.SetOption(JamChartOption.AngledLabels, true);
            Assert.Equal(30, ChartHost.Inner(lLine).ChartAreas[0].AxisY.LabelStyle.Angle);
        }

        [Fact]
        public void BackgroundTitleAndFontsAreDrawn()
        {
            var lChart = Columns();
            var lInner = ChartHost.Inner(lChart);

            // Both background colours are equal, so the left edge at mid height must be exactly
            // that colour.
            lChart.SetBackground(0xFF204060, 0xFF204060);
            lChart.Title = "Sizes";
            lChart.SetFontSize(14);

            Assert.Equal("Sizes", lInner.Titles.Single().Text);
            Assert.True(lInner.Titles[0].Font.Bold);
            Assert.Equal(14, lInner.Titles[0].Font.Size);
            Assert.Equal(14, lInner.Legends[0].Font.Size);
            Assert.Equal(14, lInner.ChartAreas[0].AxisX.LabelStyle.Font.Size);
            using (var lImage = new Bitmap(lInner.Width, lInner.Height))
            {
                lInner.DrawToBitmap(lImage, new Rectangle(Point.Empty, lImage.Size));
                Assert.Equal(Color.FromArgb(unchecked((int)0xFF204060)), lImage.GetPixel(1, lImage.Height / 2));
                // The background's red is 0x20 = 32, above 30, so a pixel under 30 in every
                // channel must come from something drawn on it.
                Assert.True(HasPixel(lImage, e => e.R < 30 && e.G < 30 && e.B < 30));
            }
            lChart.Title = "";
            Assert.Empty(lInner.Titles);
        }

        [Fact]
        public void SeriesColoursOrderAndOptions()
        {
            var lChart = Columns();
            var lSeries = ChartHost.Inner(lChart).Series[0];

            // Transparency 128 becomes the alpha of both point colours and of the series colour; a
            // series colour set afterwards is expected fully opaque.
            lChart.SetSegmentColor(1, 0xFF00FF00);
            lChart.Transparency = 128;
            Assert.Equal(Color.FromArgb(128, 0, 255, 0), lSeries.Points[1].Color);
            Assert.Equal(Color.FromArgb(128, 255, 0, 0), lSeries.Points[0].Color);
            Assert.Equal(128, lSeries.Color.A);
            lChart.SeriesColor = unchecked((int)0xFF0000FF);
            Assert.Equal(Color.Blue.ToArgb(), lSeries.Color.ToArgb());

            // Each sort is followed by EndEdit before the order is read: size descending gives c,
            // b, a and name ascending gives a, b, c.
            lChart.Sort(JamSortType.Size, JamSortDirection.Descending);
            lChart.EndEdit();
            Assert.Equal(new[] { "c", "b", "a" }, lSeries.Points.Select(e => e.LegendText));
            lChart.Sort(JamSortType.Name, JamSortDirection.Ascending);
            lChart.EndEdit();
            Assert.Equal(new[] { "a", "b", "c" }, lSeries.Points.Select(e => e.LegendText));

            lChart.SetSeriesOption(JamSeriesOption.Visible, false);
            lChart.SetSeriesOption(JamSeriesOption.ShowMarkers, true);
            lChart.SetSeriesOption(JamSeriesOption.Gradient, true);
            lChart.SetSeriesOption(JamSeriesOption.SpacedLabelBorder, true);
            Assert.False(lSeries.Enabled);
            Assert.Equal(MarkerStyle.Circle, lSeries.MarkerStyle);
            Assert.Equal(GradientStyle.TopBottom, lSeries.BackGradientStyle);
            Assert.Equal(10, lSeries.LabelBorderWidth);

            lChart.OthersSegment.LabelThreshold = 20;
            // With threshold 20 only the label of 10 is blanked, so 20 itself is kept; switching
            // the option off brings the text back.
            lChart.SetSeriesOption(JamSeriesOption.HideSmallLabels, true);
            Assert.Equal(new[] { "", "20", "30" }, lSeries.Points.Select(e => e.Label));
            lChart.SetSeriesOption(JamSeriesOption.HideSmallLabels, false);
            Assert.Equal(new[] { "10", "20", "30" }, lSeries.Points.Select(e => e.Label));

            lChart.Reset();
            Assert.Equal(0, lChart.ValueCount);
            Assert.Empty(ChartHost.Inner(lChart).Series);
        }

        [Fact]
        public void OthersSegmentReachesTheSeries()
        {
            var lChart = ChartHost.Show(new LineChart());
            foreach (var lValue in new[] { 1, 2, 3, 90 })
                lChart.AddValue(lValue, 1600000000 + lValue * 60, "", 0);
            lChart.EndEdit();
            var lSeries = ChartHost.Inner(lChart).Series[0];
            // The given settings reach the series as custom properties: threshold "5", colour as
            // lower-case "#ff8000" and the caption with its line break.
            var lGiven = new OthersSegmentProperties(new Series()) { Caption = "Rest\nof it", Color = 0xFF8000, MaxVisibleValues = 3 };
            lGiven.Threshold = 5;

            lChart.OthersSegment = lGiven;
            lChart.EndEdit();

            Assert.Equal("5", lSeries["CollectedThreshold"]);
            Assert.Equal("#ff8000", lSeries["CollectedColor"]);
            Assert.Equal("Rest\nof it", lSeries["CollectedLabel"]);
            Assert.Equal(3, lChart.OthersSegment.MaxVisibleValues);

            // Changes made on the returned OthersSegment reach the series with no further EndEdit.
            lChart.OthersSegment.ExceedMaxValuesErrorText = "";
            lChart.OthersSegment.Threshold = 0;
            Assert.Equal("0", lSeries["CollectedThreshold"]);
            // With ShowAtLeast 4, as many as there are values, a threshold of 5 is expected to
            // leave "0" in the series.
            lChart.OthersSegment.ShowAtLeast = 4;
            lChart.OthersSegment.Threshold = 5;
            Assert.Equal("0", lSeries["CollectedThreshold"]);
        }

        [Fact]
        public void PrintWithoutTheDialogPrintsOnTheDefaultPrinter()
        {
            // The test expects the default printer to write PDF files into a PDF folder in the
            // user's profile; files already there are left out.
            string lFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            Directory.CreateDirectory(lFolder);
            var lBefore = Directory.GetFiles(lFolder);
            var lChart = ChartHost.Show(new BarChart());
            lChart.AddValue(10, 0, "a", 0);
            lChart.EndEdit();

            lChart.Print("Report", new Lines("Title", "Text", "Heading", "Source"), false);

            // Waits up to 60 × 0.5 s = 30 s for a new file that is no longer empty, since printing
            // may finish after Print returns.
            for (int lWait = 0; lWait < 60 && Directory.GetFiles(lFolder).Except(lBefore).All(e => new FileInfo(e).Length == 0); lWait++)
                Thread.Sleep(500);
            Assert.Contains(Directory.GetFiles(lFolder).Except(lBefore), e => e.EndsWith(".pdf") && new FileInfo(e).Length > 0);
        }
    }
}
