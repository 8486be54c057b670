// Stand-in for System.Windows.Forms.DataVisualization.Charting: the Chart control. One plain
// drawing routine serves painting, image export, printing and hit testing; 3D, gradients,
// shadows, markers and point labels are stored but not drawn.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; internal set; }
        public object Object { get; internal set; }
        public Series Series { get; internal set; }
        public int PointIndex { get; internal set; }
    }

    public class PrintingManager
    {
        private readonly Chart fChart;

        internal PrintingManager(Chart pChart)
        {
            fChart = pChart;
        }

        /// <summary>
        /// Draws the chart into the rectangle of a printer's (or any) graphics.
        /// </summary>
        public void PrintPaint(Graphics pGraphics, Rectangle pPosition)
        {
            fChart.Draw(pGraphics, pPosition, null);
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        /// <summary>
        /// Fixed colours; the real control takes them from its Palette property, which is
        /// BrightPastel by default.
        /// </summary>
        private static readonly Color[] Palette =
        {
            Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.IndianRed, Color.MediumPurple,
            Color.Goldenrod, Color.Teal, Color.HotPink, Color.SlateGray, Color.OliveDrab
        };

        /// <summary>
        /// What a drawing put where: a data point's shape, its series and its index.
        /// </summary>
        internal class Hit
        {
            public GraphicsPath Path;
            public Series Series;
            public int Index;
        }

        private readonly Timer fRefresh = new Timer { Interval = 250 };

        public Chart()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            ChartAreas = new ChartNamedElementCollection<ChartArea>("ChartArea");
            Series = new ChartNamedElementCollection<Series>("Series");
            Legends = new ChartNamedElementCollection<Legend>("Legend");
            Titles = new ChartNamedElementCollection<Title>("Title");
            Images = new ChartNamedElementCollection<NamedImage>("Image");
            Printing = new PrintingManager(this);
            // The elements tell nobody of their changes, so the control repaints now and then.
            fRefresh.Tick += (pSender, pArgs) => Invalidate();
            fRefresh.Start();
        }

        public ChartNamedElementCollection<ChartArea> ChartAreas { get; private set; }
        public ChartNamedElementCollection<Series> Series { get; private set; }
        public ChartNamedElementCollection<Legend> Legends { get; private set; }
        public ChartNamedElementCollection<Title> Titles { get; private set; }
        public ChartNamedElementCollection<NamedImage> Images { get; private set; }
        public PrintingManager Printing { get; private set; }
        public Color BorderlineColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }

        protected override Size DefaultSize
        {
            get { return new Size(300, 300); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        /// <summary>
        /// Gives each series without a colour, and each pie or doughnut point without one, a
        /// palette colour.
        /// </summary>
        public void ApplyPaletteColors()
        {
            for (int lIndex = 0; lIndex < Series.Count; lIndex++)
            {
                var lSeries = Series[lIndex];
                if (lSeries.Color.IsEmpty)
                    lSeries.Color = Palette[lIndex % Palette.Length];
                if (!IsPie(lSeries))
                    continue;
                for (int lPoint = 0; lPoint < lSeries.Points.Count; lPoint++)
                {
                    if (lSeries.Points[lPoint].Color.IsEmpty)
                        lSeries.Points[lPoint].Color = Palette[lPoint % Palette.Length];
                }
            }
        }

        /// <summary>
        /// Reports the data point that a drawing at the control's size puts at the pixel.
        /// </summary>
        public HitTestResult HitTest(int pX, int pY)
        {
            var lHits = new List<Hit>();
            Render(lHits).Dispose();
            // The path drawn last wins where shapes overlap. Only data points are found; the real
            // HitTest also reports legend items, titles, axes and the plot area, where this stub
            // gives Nothing.
            var lHit = lHits.LastOrDefault(e => e.Path.IsVisible(pX, pY));
            lHits.ForEach(e => e.Path.Dispose());
            if (lHit == null)
                return new HitTestResult { ChartElementType = ChartElementType.Nothing, PointIndex = -1 };
            return new HitTestResult
            {
                ChartElementType = ChartElementType.DataPoint,
                Series = lHit.Series,
                PointIndex = lHit.Index,
                Object = lHit.Series.Points[lHit.Index]
            };
        }

        public void SaveImage(string pPath, ChartImageFormat pFormat)
        {
            using (var lBitmap = Render())
                lBitmap.Save(pPath, ToImageFormat(pFormat));
        }

        public void SaveImage(Stream pStream, ChartImageFormat pFormat)
        {
            using (var lBitmap = Render())
                lBitmap.Save(pStream, ToImageFormat(pFormat));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Draw(e.Graphics, ClientRectangle, null);
            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                fRefresh.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws the chart at the control's size into a new bitmap.
        /// </summary>
        private Bitmap Render(List<Hit> pHits = null)
        {
            var lBitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (var lGraphics = Graphics.FromImage(lBitmap))
                Draw(lGraphics, new Rectangle(0, 0, lBitmap.Width, lBitmap.Height), pHits);
            return lBitmap;
        }

        private static ImageFormat ToImageFormat(ChartImageFormat pFormat)
        {
            switch (pFormat)
            {
                case ChartImageFormat.Bmp:
                    return ImageFormat.Bmp;
                case ChartImageFormat.Jpeg:
                    return ImageFormat.Jpeg;
                case ChartImageFormat.Gif:
                    return ImageFormat.Gif;
            }
            // Tiff, Emf and the other formats not listed above come out as PNG here, while the
            // real chart writes the format asked for.
            return ImageFormat.Png;
        }

        private static bool IsPie(Series pSeries)
        {
            return pSeries.ChartType == SeriesChartType.Pie || pSeries.ChartType == SeriesChartType.Doughnut;
        }

        private static bool IsLine(Series pSeries)
        {
            return pSeries.ChartType == SeriesChartType.Line || pSeries.ChartType == SeriesChartType.Spline;
        }

        private static bool IsBar(Series pSeries)
        {
            return pSeries.ChartType == SeriesChartType.Bar || pSeries.ChartType == SeriesChartType.StackedBar100;
        }

        private Color ColorOf(Series pSeries)
        {
            return pSeries.Color.IsEmpty ? Palette[Math.Max(0, Series.IndexOf(pSeries)) % Palette.Length] : pSeries.Color;
        }

        /// <summary>
        /// A point's own colour, else its series' colour, else a palette colour.
        /// </summary>
        private Color ColorOf(Series pSeries, int pPoint)
        {
            var lColor = pSeries.Points[pPoint].Color;
            if (!lColor.IsEmpty)
                return lColor;
            return IsPie(pSeries) && pSeries.Color.IsEmpty ? Palette[pPoint % Palette.Length] : ColorOf(pSeries);
        }

        /// <summary>
        /// Maps a value from [pMin, pMax] onto pLength pixels from pFrom.
        /// </summary>
        private static float Scale(double pValue, double pMin, double pMax, float pFrom, float pLength, bool pReversed)
        {
            double lShare = (pValue - pMin) / (pMax - pMin);
            return (float)(pFrom + (pReversed ? 1 - lShare : lShare) * pLength);
        }

        /// <summary>
        /// The axis' Minimum and Maximum, each taken from the values where it is not set.
        /// </summary>
        private static void Range(Axis pAxis, List<double> pValues, double pPadding, out double pMin, out double pMax)
        {
            // The bounds are the plain extremes plus the padding; the real chart rounds automatic
            // bounds out to whole interval steps.
            pMin = !double.IsNaN(pAxis.Minimum) ? pAxis.Minimum : pValues.Count > 0 ? pValues.Min() - pPadding : 0;
            pMax = !double.IsNaN(pAxis.Maximum) ? pAxis.Maximum : pValues.Count > 0 ? pValues.Max() + pPadding : 1;
            if (pMax <= pMin)
                pMax = pMin + 1;
        }

        /// <summary>
        /// A point's place on the X axis: its X value, or its number when no point of the series
        /// has one.
        /// </summary>
        private static double XOf(Series pSeries, int pPoint)
        {
            return pSeries.Points.All(e => e.XValue == 0) ? pPoint + 1 : pSeries.Points[pPoint].XValue;
        }

        internal void Draw(Graphics pGraphics, Rectangle pBounds, List<Hit> pHits)
        {
            if (!BackColor.IsEmpty)
                using (var lBack = new SolidBrush(BackColor))
                    pGraphics.FillRectangle(lBack, pBounds);
            RectangleF lFree = pBounds;
            foreach (var lTitle in Titles.Where(e => !string.IsNullOrEmpty(e.Text)))
            {
                float lHeight = lTitle.Font.GetHeight(pGraphics) + 4;
                using (var lFormat = new StringFormat { Alignment = StringAlignment.Center })
                    pGraphics.DrawString(lTitle.Text, lTitle.Font, Brushes.Black, new RectangleF(lFree.X, lFree.Y + 2, lFree.Width, lHeight), lFormat);
                lFree = new RectangleF(lFree.X, lFree.Y + lHeight, lFree.Width, Math.Max(0, lFree.Height - lHeight));
            }
            lFree = DrawLegend(pGraphics, lFree);
            for (int lIndex = 0; lIndex < ChartAreas.Count; lIndex++)
            {
                var lArea = ChartAreas[lIndex];
                var lAreaBounds = lArea.Position.Within(lArea.Position.Auto ? lFree : (RectangleF)pBounds);
                if (!lArea.BackColor.IsEmpty)
                    using (var lBack = new SolidBrush(lArea.BackColor))
                        pGraphics.FillRectangle(lBack, lAreaBounds);
                // A series that names an area that does not exist is drawn in the first area here,
                // while the real chart raises an error when it draws it.
                var lSeries = Series.Where(e => e.Enabled && (e.ChartArea == lArea.Name ||
                    (lIndex == 0 && ChartAreas[e.ChartArea] == null))).ToList();
                DrawArea(pGraphics, lArea, lArea.InnerPlotPosition.Within(lAreaBounds), lSeries, pHits);
            }
        }

        /// <summary>
        /// Draws the enabled legend at the bottom of pFree: a colour box and a text for each series,
        /// or for each point of a pie or doughnut; returns what is left above it.
        /// </summary>
        private RectangleF DrawLegend(Graphics pGraphics, RectangleF pFree)
        {
            // Only the first enabled legend is drawn; the real chart draws every enabled legend.
            var lLegend = Legends.FirstOrDefault(e => e.Enabled);
            if (lLegend == null)
                return pFree;
            var lEntries = new List<KeyValuePair<string, Color>>();
            foreach (var lSeries in Series.Where(e => e.Enabled))
            {
                if (!IsPie(lSeries))
                    lEntries.Add(new KeyValuePair<string, Color>(lSeries.Name, ColorOf(lSeries)));
                else
                    for (int lPoint = 0; lPoint < lSeries.Points.Count; lPoint++)
                        if (!string.IsNullOrEmpty(lSeries.Points[lPoint].LegendText))
                            lEntries.Add(new KeyValuePair<string, Color>(lSeries.Points[lPoint].LegendText, ColorOf(lSeries, lPoint)));
            }
            if (lEntries.Count == 0)
                return pFree;
            float lLine = lLegend.Font.GetHeight(pGraphics) + 4;
            var lPlaces = new List<PointF>();
            float lX = pFree.X + 4, lY = 0;
            foreach (var lEntry in lEntries)
            {
                float lWidth = lLine + pGraphics.MeasureString(lEntry.Key, lLegend.Font).Width + 8;
                if (lX + lWidth > pFree.Right && lX > pFree.X + 4)
                {
                    lX = pFree.X + 4;
                    lY += lLine;
                }
                lPlaces.Add(new PointF(lX, lY));
                lX += lWidth;
            }
            float lHeight = Math.Min(lY + lLine, pFree.Height / 3);
            // The legend sits at the bottom of the free space and takes at most a third of its
            // height, and entries that do not fit are left out; the real legend docks on the right
            // by default.
            float lTop = pFree.Bottom - lHeight;
            for (int lIndex = 0; lIndex < lEntries.Count && lPlaces[lIndex].Y + lLine <= lHeight; lIndex++)
            {
                var lPlace = new PointF(lPlaces[lIndex].X, lTop + lPlaces[lIndex].Y);
                using (var lBrush = new SolidBrush(lEntries[lIndex].Value))
                    pGraphics.FillRectangle(lBrush, lPlace.X, lPlace.Y + 2, lLine - 4, lLine - 4);
                pGraphics.DrawString(lEntries[lIndex].Key, lLegend.Font, Brushes.Black, lPlace.X + lLine, lPlace.Y + 1);
            }
            return new RectangleF(pFree.X, pFree.Y, pFree.Width, pFree.Height - lHeight);
        }

        /// <summary>
        /// No axis lines, tick labels or grid lines are drawn here, unlike in the real chart.
        /// </summary>
        private void DrawArea(Graphics pGraphics, ChartArea pArea, RectangleF pPlot, List<Series> pSeries, List<Hit> pHits)
        {
            if (pPlot.Width <= 0 || pPlot.Height <= 0)
                return;
            foreach (var lSeries in pSeries.Where(IsPie))
                DrawPie(pGraphics, pPlot, lSeries, pHits);
            var lOnAxes = pSeries.Where(e => !IsPie(e)).ToList();
            var lXValues = new List<double>();
            var lYValues = new List<double>();
            foreach (var lSeries in lOnAxes)
            {
                for (int lPoint = 0; lPoint < lSeries.Points.Count; lPoint++)
                {
                    lXValues.Add(XOf(lSeries, lPoint));
                    lYValues.Add(lSeries.Points[lPoint].YValues[0]);
                }
                if (!IsLine(lSeries))
                    lYValues.Add(0);
            }
            bool lBars = lOnAxes.Any(e => !IsLine(e));
            Range(pArea.AxisX, lXValues, lBars ? 1 : 0, out double lXMin, out double lXMax);
            Range(pArea.AxisY, lYValues, 0, out double lYMin, out double lYMax);
            var lStacked = lOnAxes.Where(e => e.ChartType == SeriesChartType.StackedBar100).ToList();
            if (lStacked.Count > 0)
            {
                lYMin = 0;
                lYMax = 100;
            }
            bool lXReversed = pArea.AxisX.IsReversed, lYReversed = pArea.AxisY.IsReversed;
            Func<double, float> lPixelX = e => Scale(e, lXMin, lXMax, pPlot.Left, pPlot.Width, lXReversed);
            Func<double, float> lPixelY = e => Scale(e, lYMin, lYMax, pPlot.Bottom, -pPlot.Height, lYReversed);
            // Each strip line is drawn once, at its IntervalOffset; the real chart repeats a strip
            // line every Interval when that is above zero.
            foreach (var lLine in pArea.AxisX.StripLines)
                DrawStripLine(pGraphics, lLine, new PointF(lPixelX(lLine.IntervalOffset), pPlot.Top), new PointF(lPixelX(lLine.IntervalOffset), pPlot.Bottom));
            foreach (var lLine in pArea.AxisY.StripLines)
                DrawStripLine(pGraphics, lLine, new PointF(pPlot.Left, lPixelY(lLine.IntervalOffset)), new PointF(pPlot.Right, lPixelY(lLine.IntervalOffset)));

            // Column and Bar: a rectangle from 0 to the value; StackedBar100: each point's share
            // of all the stacked points at its place.
            foreach (var lSeries in lOnAxes)
            {
                bool lHorizontal = IsBar(lSeries);
                float lCategoryLength = lHorizontal ? pPlot.Height : pPlot.Width;
                float lThickness = (float)(0.8 * lCategoryLength / (lXMax - lXMin));
                var lLinePoints = new List<PointF>();
                for (int lPoint = 0; lPoint < lSeries.Points.Count; lPoint++)
                {
                    double lX = XOf(lSeries, lPoint);
                    double lY = lSeries.Points[lPoint].YValues[0];
                    double lFrom = Math.Max(lYMin, Math.Min(lYMax, 0));
                    if (lSeries.ChartType == SeriesChartType.StackedBar100)
                    {
                        var lAtPlace = lStacked.Where(e => e.Points.Count > lPoint).ToList();
                        double lBefore = lAtPlace.TakeWhile(e => e != lSeries).Sum(e => e.Points[lPoint].YValues[0]);
                        double lTotal = lAtPlace.Sum(e => e.Points[lPoint].YValues[0]);
                        lFrom = lTotal == 0 ? 0 : 100 * lBefore / lTotal;
                        lY = lTotal == 0 ? 0 : 100 * (lBefore + lY) / lTotal;
                    }
                    GraphicsPath lPath = new GraphicsPath();
                    if (IsLine(lSeries))
                    {
                        var lPlace = new PointF(lPixelX(lX), lPixelY(lY));
                        lLinePoints.Add(lPlace);
                        float lRadius = Math.Max(4, lSeries.BorderWidth + 2);
                        lPath.AddEllipse(lPlace.X - lRadius, lPlace.Y - lRadius, 2 * lRadius, 2 * lRadius);
                    }
                    else
                    {
                        float lCenter, lValue1, lValue2;
                        if (lHorizontal)
                        {
                            lCenter = Scale(lX, lXMin, lXMax, pPlot.Bottom, -pPlot.Height, lXReversed);
                            lValue1 = Scale(lFrom, lYMin, lYMax, pPlot.Left, pPlot.Width, lYReversed);
                            lValue2 = Scale(lY, lYMin, lYMax, pPlot.Left, pPlot.Width, lYReversed);
                        }
                        else
                        {
                            lCenter = lPixelX(lX);
                            lValue1 = lPixelY(lFrom);
                            lValue2 = lPixelY(lY);
                        }
                        var lRect = new RectangleF(Math.Min(lValue1, lValue2), lCenter - lThickness / 2, Math.Abs(lValue2 - lValue1), lThickness);
                        if (!lHorizontal)
                            lRect = new RectangleF(lRect.Y, lRect.X, lRect.Height, lRect.Width);
                        lPath.AddRectangle(lRect);
                        using (var lBrush = new SolidBrush(ColorOf(lSeries, lPoint)))
                            pGraphics.FillPath(lBrush, lPath);
                    }
                    pHits?.Add(new Hit { Path = lPath, Series = lSeries, Index = lPoint });
                    if (pHits == null)
                        lPath.Dispose();
                }
                if (lLinePoints.Count > 1)
                    using (var lPen = new Pen(ColorOf(lSeries), lSeries.BorderWidth))
                        pGraphics.DrawLines(lPen, lLinePoints.ToArray());
            }
        }

        private void DrawStripLine(Graphics pGraphics, StripLine pLine, PointF pFrom, PointF pTo)
        {
            using (var lPen = new Pen(pLine.BorderColor, Math.Max(1, pLine.BorderWidth)))
                pGraphics.DrawLine(lPen, pFrom, pTo);
            if (!string.IsNullOrEmpty(pLine.Text))
                using (var lBrush = new SolidBrush(pLine.ForeColor))
                    pGraphics.DrawString(pLine.Text, Font, lBrush, pFrom.X + 2, pFrom.Y + 2);
        }

        /// <summary>
        /// Pie and doughnut: a sector per point in the square at the middle of the plot; a
        /// doughnut's ring is DoughnutRadius percent of the radius wide (60 when not set).
        /// </summary>
        private void DrawPie(Graphics pGraphics, RectangleF pPlot, Series pSeries, List<Hit> pHits)
        {
            double lTotal = pSeries.Points.Sum(e => Math.Abs(e.YValues[0]));
            if (lTotal == 0)
                return;
            float lSide = Math.Min(pPlot.Width, pPlot.Height);
            var lOuter = new RectangleF(pPlot.X + (pPlot.Width - lSide) / 2, pPlot.Y + (pPlot.Height - lSide) / 2, lSide, lSide);
            float lRing = 60;
            if (pSeries.ChartType == SeriesChartType.Pie)
                lRing = 100;
            else if (pSeries["DoughnutRadius"] != null)
                lRing = float.Parse(pSeries["DoughnutRadius"], CultureInfo.InvariantCulture);
            var lInner = RectangleF.Inflate(lOuter, -lSide * lRing / 200, -lSide * lRing / 200);
            float lStart = -90;
            for (int lPoint = 0; lPoint < pSeries.Points.Count; lPoint++)
            {
                var lDataPoint = pSeries.Points[lPoint];
                float lSweep = (float)(360 * Math.Abs(lDataPoint.YValues[0]) / lTotal);
                if (lSweep <= 0)
                    continue;
                var lPath = new GraphicsPath();
                if (lInner.Width > 0)
                {
                    lPath.AddArc(lOuter, lStart, lSweep);
                    lPath.AddArc(lInner, lStart + lSweep, -lSweep);
                    lPath.CloseFigure();
                }
                else
                    lPath.AddPie(lOuter.X, lOuter.Y, lOuter.Width, lOuter.Height, lStart, lSweep);
                using (var lBrush = new SolidBrush(ColorOf(pSeries, lPoint)))
                    pGraphics.FillPath(lBrush, lPath);
                if (!lDataPoint.BorderColor.IsEmpty && lDataPoint.BorderWidth > 0)
                    using (var lPen = new Pen(lDataPoint.BorderColor, lDataPoint.BorderWidth))
                        pGraphics.DrawPath(lPen, lPath);
                pHits?.Add(new Hit { Path = lPath, Series = pSeries, Index = lPoint });
                if (pHits == null)
                    lPath.Dispose();
                lStart += lSweep;
            }
        }
    }
}
