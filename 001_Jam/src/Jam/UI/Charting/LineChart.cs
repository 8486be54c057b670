/*
 * Draws spline line charts in Windows Forms on top of JamChartBase and exposes them to COM. Series
 * come from AddSeries with date/time X values; EndEdit sorts each series' buffers by X, re-adds
 * them to the chart and recomputes the Y axis range from the data and any horizontal strip lines.
 * When SegmentZoom is nonzero, zooming widens the inner plot beyond 100 percent of the control and
 * the horizontal scroll bar pans it, so the Zoom setter, RefreshScroll and ScrollBar_ValueChanged
 * share the inner plot position. PaintLine adds marker lines, and CreateTextualRepresentation
 * exports the points as tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Windows.Forms.DataVisualization.Charting;

using Jam.Interop;
using Jam.UI.Charting.Events;

namespace Jam.UI.Charting
{
    [ComVisible(true), Guid("68423D8F-DD5C-42CB-B135-8221846BC736"), ClassInterface(ClassInterfaceType.None), ComDefaultInterface(typeof (ILineChart))]
    [ComEventReference(typeof (IChartControlEvent))]
    public class LineChart : JamChartBase, ILineChart
    {
        /// <summary>
        /// Passed to MaskFpu before the axis range is computed in SetYEqualization and EndEdit.
        /// </summary>
        private const uint FpuExceptionMask = 0x8001F;

        private int fLineThickness = 1;
        private int fSegmentsPerInterval = 10;
        private int fSegmentZoom;
        private double fEqualization;
        private bool fShowMarkers;
        private bool fShowZeroPoint;
        public const int MarkerFactor = 4;
        /// <summary>
        /// Set while RefreshScroll runs from the Zoom setter, so ScrollBar_ValueChanged ignores
        /// scroll changes that the code itself causes.
        /// </summary>
        private bool fUpdatingScroll;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// (-1, -1) means no wheel position is known. The Zoom setter then centers the plot instead
        /// of anchoring it at the mouse.
        /// </summary>
        private Point fMouseLocation = new Point(-1, -1);

        public override int Zoom { set
            {
                bool lSegmentZooming = SegmentZooming;

                if (!lSegmentZooming)
                {
                    base.Zoom = value;
                }
                else
                {
                    // In segment zooming, values below 100 are ignored, so the plot never gets
                    // narrower than the control.
                    if (value < 100)
                    {
                        return;
                    }

                    float lPos;

                    // Centered case, e.g. value 100: lPos = (100 - 80) / 2 = 10.
                    if (fMouseLocation.X < 0 || fMouseLocation.Y < 0 || (value - ZoomCompensation < 100 && value < PercentageSize))
                    {
                        lPos = (100f - (value - ZoomCompensation))/2f;
                    }
                    else
                    {
                        // Mouse X as a percentage of the control width.
                        int lMouseX = 100*fMouseLocation.X/Size.Width;
                        // Ratio of the new plot width to the current one.
                        float lX = (value - ZoomCompensation)/JamChartArea.InnerPlotPosition.Width;

                        // Keeps the point under the mouse in place. Example: mouse at 50, old X
                        // 10, old width 80, new value 180 gives scale 160/80 = 2 and lPos = 50 -
                        // (40*2) = -30.
                        lPos = -1f*((lMouseX - JamChartArea.InnerPlotPosition.X)*lX - lMouseX);

                        // Clamps the left edge between 100 - value and ZoomCompensation, so the
                        // plot never leaves a gap on either side.
                        lPos = Math.Min(lPos, ZoomCompensation);
                        lPos = Math.Max(lPos, 100 - value);
                    }

                    PercentageSize = value;
                    // Y is half the compensation, e.g. 10, and the plot height is 100 - 20 = 80.
                    JamChartArea.InnerPlotPosition = new ElementPosition(lPos, ZoomCompensation/2f, PercentageSize - ZoomCompensation, 100 - ZoomCompensation);
                    DoOnPropertyChanged();
                    fUpdatingScroll = true;
                    RefreshScroll();
                    fUpdatingScroll = false;
                }
            }
        }
        protected override SeriesChartType ChartType => SeriesChartType.Spline;
        /// <summary>
        /// Percentage of the control kept free around the inner plot, used in the zoom and plot
        /// position arithmetic.
        /// </summary>
        protected override int ZoomCompensation => 20;

        public bool ShowMarkers
        {
            get => fShowMarkers;
            set
            {
                fShowMarkers = value;
                SetSeriesOption(JamSeriesOption.ShowMarkers, value);
            }
        }
        public double Equalization
        {
            get => fEqualization;
            set
            {
                fEqualization = value;
                foreach (var lSeries in JamChart.Series)
                {
                    // Invariant culture keeps the decimal separator a period whatever the user's
                    // locale is.
                    lSeries["LineTension"] = fEqualization.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        public int LineThickness
        {
            get => fLineThickness;
            set
            {
                fLineThickness = value;
                foreach (var lSeries in Series)
                {
                    lSeries.Series.BorderWidth = fLineThickness;
                    // Markers grow with the line, e.g. thickness 3 gives marker size 12.
                    lSeries.Series.MarkerSize = fLineThickness*MarkerFactor;
                }
            }
        }
        public int SegmentsPerInterval
        {
            get => fSegmentsPerInterval;
            set => fSegmentsPerInterval = value;
        }
        /// <summary>
        /// Any value but 0 switches segment zooming on and zooms to it; 0 switches it off.
        /// </summary>
        public int SegmentZoom
        {
            get => fSegmentZoom;
            set
            {
                fSegmentZoom = value;
                if (SegmentZooming)
                {
                    // Goes through the overridden setter, which takes the segment zooming branch
                    // because fSegmentZoom is now nonzero.
                    Zoom = value;
                }
            }
        }
        private bool SegmentZooming => fSegmentZoom != 0;
        public bool ShowZeroPoint
        {
            get => fShowZeroPoint;
            set
            {
                fShowZeroPoint = value;
                SetYEqualization();
            }
        }

        public LineChart()
        {
            InitializeComponent();
            // Replaces the field default of 1, so new charts draw 3-wide lines with 12-sized
            // markers.
            LineThickness = 3;
        }

        protected override void SetPlotPosition()
        {
            base.SetPlotPosition();

            JamChartArea.AxisX.LabelStyle.IsEndLabelVisible = false;
        }
        public override void Reset()
        {
            base.Reset();

            // Also removes the marker lines that PaintLine added.
            JamChartArea.AxisX.StripLines.Clear();
            JamChartArea.AxisY.StripLines.Clear();
        }
        private void SetYEqualization()
        {
            Jam.Interop.Utils.MaskFpu(FpuExceptionMask);
            if (JamChartArea == null)
            {
                return;
            }

            // Horizontal strip line offsets count as data, so PaintLine lines stay inside the Y
            // range.
            double lLowest = JamChartArea.AxisY.StripLines.Count > 0 ? Math.Min(LowestValueInChart, JamChartArea.AxisY.StripLines.Min(e => e.IntervalOffset)) : LowestValueInChart;
            // The padding sign moves the bound away from the data. Example: lowest 200 gives 190,
            // lowest -200 gives -210. The zero point takes 0 for a lowest value above it, or for a
            // highest value below it.
            JamChartArea.AxisY.Minimum = ExpectedZoom(ShowZeroPoint ? Math.Min(0, lLowest) : lLowest, lLowest < 0 ? 5 : -5);

            double lHighest = JamChartArea.AxisY.StripLines.Count > 0 ? Math.Max(HighestValueInChart, JamChartArea.AxisY.StripLines.Max(e => e.IntervalOffset)) : HighestValueInChart;
            // Maximum padding works the same way: highest 200 gives 210, and highest -200 gives
            // -190.
            JamChartArea.AxisY.Maximum = ExpectedZoom(ShowZeroPoint ? Math.Max(0, lHighest) : lHighest, lHighest < 0 ? -5 : 5);
            // Keeps the range non-empty, e.g. all values 0 make both bounds 0, and the maximum
            // becomes 1.
            if (JamChartArea.AxisY.Minimum >= JamChartArea.AxisY.Maximum)
            {
                JamChartArea.AxisY.Maximum += 1;
            }
        }

        /// <summary>
        /// Scroll range equals the plot width beyond 100 percent, e.g. width 160 gives maximum 60.
        /// A plot X of -30 sets the value to 30.
        /// </summary>
        protected override void RefreshScroll()
        {
            HScrollBar.Visible = JamChartArea.InnerPlotPosition.Width > 100;
            HScrollBar.Minimum = 0;
            HScrollBar.Maximum = JamChartArea.InnerPlotPosition.Width > 100 ? (int) JamChartArea.InnerPlotPosition.Width - 100 : 0;

            HScrollBar.Value = Math.Min(HScrollBar.Maximum, Math.Max(0, -(int) JamChartArea.InnerPlotPosition.X));
        }
        public override void SetOption(JamChartOption pOption, bool pOn)
        {
            base.SetOption(pOption, pOn);
            if (pOption == JamChartOption.AngledLabels)
            {
                JamChartArea.AxisY.LabelStyle.Angle = pOn ? 30 : 0;
            }
        }
        /// <summary>
        /// Markers shrink to the line thickness for printing. The finally block restores the screen
        /// size even if printing throws.
        /// </summary>
        public override void Print(string pTitle, IStringEnumerator pList, bool pShowPrintDialog)
        {
            Series.ForEach(e => { e.Series.MarkerSize = LineThickness; });

            try
            {
                base.Print(pTitle, pList, pShowPrintDialog);
            }
            finally
            {
                Series.ForEach(e => { e.Series.MarkerSize = LineThickness*MarkerFactor; });
            }
        }

        /// <summary>
        /// A plain wheel scrolls one unit and never reaches the base handler. With modifier keys
        /// held, the mouse position is stored as the anchor for a following zoom, and the base
        /// handler runs.
        /// </summary>
        protected override void JamChart_MouseWheel(object sender, MouseEventArgs e)
        {
            Keys keyCodes = ModifierKeys;
            switch (keyCodes)
            {
                case Keys.None:
                {
                    if (!HScrollBar.Visible || !HScrollBar.Enabled)
                    {
                        return;
                    }

                    // Wheel down scrolls right, and wheel up scrolls left, up to the scroll bar
                    // limits.
                    if (e.Delta < 0 && HScrollBar.Value < HScrollBar.Maximum)
                    {
                        HScrollBar.Value++;
                        return;
                    }
                    if (e.Delta > 0)
                    {
                        if (HScrollBar.Value > 0)
                        {
                            HScrollBar.Value--;
                        }
                        return;
                    }
                    return;
                }
                default:
                {
                    fMouseLocation = e.Location;
                } break;
            }
            base.JamChart_MouseWheel(sender, e);
        }
        /// <summary>
        /// In segment zooming mode, the scroll value becomes the negative plot X, the inverse of
        /// the mapping in RefreshScroll. Vertical bars, disabled bars and changes made by the code
        /// itself are ignored.
        /// </summary>
        protected override void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (!SegmentZooming)
            {
                base.ScrollBar_ValueChanged(sender, e);
                return;
            }
            var lSender = sender as ScrollBar;
            if (lSender == null)
            {
                return;
            }
            if (!lSender.Enabled || fUpdatingScroll || lSender is VScrollBar)
            {
                return;
            }
            float x = -lSender.Value;
            JamChartArea.InnerPlotPosition = new ElementPosition(x, JamChartArea.InnerPlotPosition.Y, JamChartArea.InnerPlotPosition.Width, JamChartArea.InnerPlotPosition.Height);
        }

        public override JamSeries AddSeries()
        {
            var lRes = base.AddSeries();
            // X values are dates, and the series is flagged for time values, which
            // CreateTextualRepresentation reads.
            lRes.Series.XValueType = ChartValueType.DateTime;
            lRes.SetSeriesOption(JamSeriesOption.TimeValues, true);
            lRes.Series.SmartLabelStyle.Enabled = false;
            lRes.Series.BorderWidth = LineThickness;
            lRes.Series.MarkerSize = LineThickness*MarkerFactor;
            return lRes;
        }

        /// <summary>
        /// Pads a value by a percentage of its own size, e.g. (200, 5) gives 210 and (200, -5)
        /// gives 190. A value of 0 stays 0, since the padding is proportional.
        /// </summary>
        private static double ExpectedZoom(double pActValue, double pZoomPercentage)
        {
            return pActValue + pZoomPercentage/100*pActValue;
        }

        /// <summary>
        /// A vertical line goes on the X axis and a horizontal one on the Y axis. The colour is the
        /// long truncated to an int ARGB value.
        /// </summary>
        public void PaintLine(bool pVertical, double pInterceptionValue, string pCaption, long pColor)
        {
            StripLine lLine = new StripLine();
            try
            {
                lLine.TextAlignment = StringAlignment.Center;
                lLine.BorderColor = Color.FromArgb((int)pColor);
                lLine.IntervalOffset = pInterceptionValue;
                lLine.ForeColor = Color.FromArgb((int)pColor);
                lLine.BorderWidth = 5;
                lLine.Text = pCaption;
            }
            catch (Exception)
            {
                // Disposes the line when setup fails, before it is added to any axis.
                lLine.Dispose();

                throw;
            }
            (pVertical ? JamChartArea.AxisX : JamChartArea.AxisY).StripLines.Add(lLine);
            // A horizontal line widens the current Y range at once, and only ever expands it. A
            // later SetYEqualization includes it again through the strip line offsets.
            if (!pVertical)
            {
                JamChartArea.AxisY.Minimum = Math.Min(JamChartArea.AxisY.Minimum, ExpectedZoom(pInterceptionValue, pInterceptionValue < 0 ? 5 : -5));
                JamChartArea.AxisY.Maximum = Math.Max(JamChartArea.AxisY.Maximum, ExpectedZoom(pInterceptionValue, pInterceptionValue < 0 ? -5 : 5));
            }
        }
        /// <summary>
        /// Rebuilds the chart from scratch: it clears the chart series, sorts every buffer by
        /// ascending X, re-adds each series with its segments, and only then fits the Y axis.
        /// </summary>
        public override void EndEdit()
        {
            Jam.Interop.Utils.MaskFpu(FpuExceptionMask);
            JamChart.Series.Clear();
            Series.ForEach(e => { JamSeries.SortBuffers(e.BufferList, JamSortType.XValues, JamSortDirection.Ascending); });
            Series.ForEach(AddSeriesToChart);
            SetYEqualization();

            base.EndEdit();
        }
        public string CreateTextualRepresentation()
        {
            Dictionary<double, PointLine> lXVals = new Dictionary<double, PointLine>();
            int lPointer;
            // Header row: each series name preceded by a tab, so the first column is left for X.
            string lTabs = Series.Aggregate(string.Empty, (e, i) => e + "\t" + i.Series.Name);
            // Strips the braces from the Y label format, e.g. "{0.00}" becomes "0.00".
            string lLabelFormat = JamChartArea.AxisY.LabelStyle.Format.Replace("{", string.Empty).Replace("}", string.Empty);

            lPointer = 0;
            // lPointer is the series index, and it picks that series' column in every row.
            foreach (var lInternSeries in Series.Select(e => new {e.Series.Points, e.TimeValues}))
            {
                foreach (var lPoint in lInternSeries.Points)
                {
                    PointLine lActLin;

                    if (!lXVals.TryGetValue(lPoint.XValue, out lActLin))
                    {
                        // The first series that reaches a given X decides whether that row prints
                        // as a date.
                        lActLin = new PointLine(lPoint.XValue, Series.Count, lInternSeries.TimeValues, JamChartArea.AxisX.LabelStyle.Format);
                        lXVals.Add(lPoint.XValue, lActLin);
                    }
                    // Without a label, the Y value is formatted with the axis format. A series
                    // with no point at some X leaves a null cell, which concatenation prints as
                    // empty.
                    if (string.IsNullOrEmpty(lPoint.Label))
                    {
                        lActLin.ValueArray[lPointer] = lPoint.YValues[0].ToString(lLabelFormat, CultureInfo.CurrentCulture);
                        continue;
                    }
                    // A label starting with "#" holds a format. The text after its first "{", with
                    // "}" removed, formats the Y value. Any other label is copied as it is.
                    lActLin.ValueArray[lPointer] = lPoint.Label.StartsWith("#") ? lPoint.YValues[0].ToString(lPoint.Label.Substring(lPoint.Label.IndexOf("{") + 1).Replace("}", string.Empty), CultureInfo.CurrentCulture) : lPoint.Label;
                }
                lPointer++;
            }
            var lSortedList = lXVals.ToList();
            // Rows come out in ascending X order, whatever order the series were read in.
            lSortedList.Sort((pLeft, pRight) =>
            {
                if (pLeft.Key > pRight.Key)
                {
                    return 1;
                }
                if (pLeft.Key < pRight.Key)
                {
                    return -1;
                }
                return 0;
            });
            // Puts each row on its own line below the header.
            string lZWRES = lSortedList.Aggregate(lTabs, (e, i) => e + Environment.NewLine + i.Value, e => e);

            return lZWRES;
        }

        #region Disposing
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        protected void InitializeComponent()
        {
            ((ISupportInitialize)(JamChart)).BeginInit();
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Name = "LineChart";
            ((ISupportInitialize)(JamChart)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Draws each series' buffered segments with long captions after the series joins the
        /// chart.
        /// </summary>
        private void AddSeriesToChart(JamSeries e)
        {
            JamChart.Series.Add(e.Series);
            e.DrawBufferedSegments(CaptionLevel.Long);
        }
        /// <summary>
        /// One output row of CreateTextualRepresentation: an X key plus one string cell per series.
        /// </summary>
        private class PointLine
        {
            private double X
            {
                get; set
;            }
            public string[] ValueArray
            {
                get; set
;            }
            public bool TimeValueFormat
            {
                get; set
;            }
            public string LabelFormat
            {
                get; set
;            }

            public PointLine(double pPointKey, int pArrayLength, bool pTimefilds, string pLabelFormat)
            {
                X = pPointKey;
                LabelFormat = pLabelFormat;
                ValueArray = new string[pArrayLength];
                TimeValueFormat = pTimefilds;
            }
            public override string ToString()
            {
                string lRes;
                DateTime lTime;

                // Time values are OLE Automation dates. An empty axis format falls back to the
                // short date format, and other values print as plain numbers in the current
                // culture.
                if (TimeValueFormat)
                {
                    lTime = DateTime.FromOADate(X);
                    lRes = string.IsNullOrEmpty(LabelFormat) ? lTime.ToShortDateString() : lTime.ToString(LabelFormat, CultureInfo.CurrentCulture);
                }
                else
                {
                    lRes = X.ToString(CultureInfo.CurrentCulture);
                }
                lRes = ValueArray.Aggregate(lRes, (e, i) => e + "\t" + i);

                return lRes;
            }
        }
    }
}
