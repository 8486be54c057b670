using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms.DataVisualization.Charting;

namespace Jam.UI.Charting
{
    public delegate void JamAddValueEventHandler(DataPoint pDataPoint);

    /// <summary>
    /// One series of a chart. It wraps a chart Series and buffers its points; the chart puts the
    /// buffered points on the series when it draws them in EndEdit.
    /// </summary>
    [ComVisible(true)]
    [Guid("5E2C8A17-9D4B-4F60-B3A1-7C0E6D9F2B48")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IJamSeries))]
    public class JamSeries : IJamSeries
    {
        private readonly List<DataPoint> fBufferList = new List<DataPoint>();
        private readonly OthersSegmentProperties fOthersSegment;
        private int fTransparency = 255;

        public event JamAddValueEventHandler OnAddValue;

        public JamSeries(Series pSeries)
        {
            Series = pSeries;
            fOthersSegment = new OthersSegmentProperties(pSeries);
        }

        public Series Series { get; private set; }

        /// <summary>
        /// The points added so far, in the order the chart draws them.
        /// </summary>
        public List<DataPoint> BufferList => fBufferList;

        public JamXValueType XValueType { get; set; }

        /// <summary>
        /// X values are times: AddValue takes them as Unix seconds.
        /// </summary>
        public bool TimeValues
        {
            get => XValueType == JamXValueType.vtTime;
            set => XValueType = value ? JamXValueType.vtTime : JamXValueType.vtNumber;
        }

        public string SeriesTitle
        {
            get => Series.Name;
            set => Series.Name = value;
        }

        public int SeriesColor
        {
            get => Series.Color.ToArgb();
            set => Series.Color = Color.FromArgb(value);
        }

        public int ValueCount => fBufferList.Count;

        public double MaxY => fBufferList.Count == 0 ? 0 : fBufferList.Max(e => e.YValues[0]);

        public double MinY => fBufferList.Count == 0 ? 0 : fBufferList.Min(e => e.YValues[0]);

        /// <summary>
        /// Alpha (0 transparent to 255 opaque) of the series' colour and of its points' colours.
        /// </summary>
        public int Transparency
        {
            get => fTransparency;
            set
            {
                fTransparency = value;
                if (!Series.Color.IsEmpty)
                {
                    Series.Color = Color.FromArgb(value, Series.Color);
                }
                foreach (var lPoint in Series.Points.Concat(fBufferList).Where(e => !e.Color.IsEmpty))
                {
                    lPoint.Color = Color.FromArgb(value, lPoint.Color);
                }
            }
        }

        public IOthersSegmentProperties OthersSegment
        {
            get => fOthersSegment;
            set
            {
                fOthersSegment.Threshold = value.Threshold;
                fOthersSegment.Caption = value.Caption;
                fOthersSegment.Color = value.Color;
                fOthersSegment.MaxVisibleValues = value.MaxVisibleValues;
                fOthersSegment.ExceedMaxValuesErrorText = value.ExceedMaxValuesErrorText;
                fOthersSegment.ExceedMaxValuesErrorCaption = value.ExceedMaxValuesErrorCaption;
            }
        }

        public static DataPoint CreateDataPoint(double pY, double pX, string pLabel, long pColor, string pLegendText)
        {
            // The second Y value carries the data index of the point.
            var lPoint = new DataPoint { Label = pLabel, LegendText = pLegendText, YValues = new[] { pY, pX } };
            if (pColor != 0)
            {
                lPoint.Color = Color.FromArgb((int)pColor);
            }
            return lPoint;
        }

        public void AddValue(double pY, double pX, string pLabel, long pColor)
        {
            AddValueWithLabel(pY, pX, pLabel, pColor, "");
        }

        public void AddValueWithLabel(double pY, double pX, string pLabel, long pColor, string pValueText)
        {
            var lPoint = CreateDataPoint(pY, pX, pValueText, pColor, pLabel);
            if (TimeValues)
            {
                // Unix seconds become the OLE date of the local time, as the chart's time axis
                // shows them.
                lPoint.XValue = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(pX).ToLocalTime().ToOADate();
            }
            fBufferList.Add(lPoint);
            OnAddValue?.Invoke(lPoint);
        }

        /// <summary>
        /// Buffers the point and puts it on the series at once.
        /// </summary>
        public void AddDataPoint(DataPoint pPoint)
        {
            fBufferList.Add(pPoint);
            Series.Points.Add(pPoint);
        }

        /// <summary>
        /// Puts the buffered points [pFrom, pTo) on the series in place of what it held.
        /// </summary>
        public void DrawBufferedSegments(int pFrom, int pTo, CaptionLevel pCaptionLevel)
        {
            Series.Points.Clear();
            for (int lIndex = Math.Max(0, pFrom); lIndex < Math.Min(pTo, fBufferList.Count); lIndex++)
            {
                Series.Points.Add(fBufferList[lIndex]);
            }
            fOthersSegment.SetCaptionLevel(pCaptionLevel);
        }

        public void DrawBufferedSegments(CaptionLevel pCaptionLevel)
        {
            DrawBufferedSegments(0, fBufferList.Count, pCaptionLevel);
        }

        public void SetSegmentColor(int pSegment, long pSliceColor)
        {
            fBufferList[pSegment].Color = Color.FromArgb((int)pSliceColor);
        }

        public void Sort(JamSortType pType, JamSortDirection pDirection)
        {
            SortBuffers(fBufferList, pType, pDirection);
        }

        /// <summary>
        /// Sorts the points by legend text, first Y value or X value; None keeps the order they
        /// were added in. Descending reverses the order.
        /// </summary>
        public static void SortBuffers(List<DataPoint> pList, JamSortType pType, JamSortDirection pDirection)
        {
            IEnumerable<DataPoint> lSorted;
            switch (pType)
            {
                case JamSortType.Name:
                    lSorted = pList.OrderBy(e => e.LegendText, StringComparer.CurrentCulture);
                    break;
                case JamSortType.Size:
                    lSorted = pList.OrderBy(e => e.YValues[0]);
                    break;
                case JamSortType.XValues:
                    lSorted = pList.OrderBy(e => e.XValue);
                    break;
                default:
                    lSorted = pList;
                    break;
            }
            var lResult = lSorted.ToList();
            if (pDirection == JamSortDirection.Descending)
            {
                lResult.Reverse();
            }
            pList.Clear();
            pList.AddRange(lResult);
        }

        public void SetSeriesOption(JamSeriesOption pOption, bool pValue)
        {
            switch (pOption)
            {
                case JamSeriesOption.Visible:
                    Series.Enabled = pValue;
                    break;
                case JamSeriesOption.TimeValues:
                    TimeValues = pValue;
                    break;
                case JamSeriesOption.SpacedLabelBorder:
                    Series.LabelBorderColor = pValue ? Series.LabelBackColor : Color.LightGray;
                    Series.LabelBorderWidth = pValue ? 10 : 1;
                    break;
                case JamSeriesOption.ShowMarkers:
                    Series.MarkerStyle = pValue ? MarkerStyle.Circle : MarkerStyle.None;
                    break;
                case JamSeriesOption.Gradient:
                    Series.BackGradientStyle = pValue ? GradientStyle.TopBottom : GradientStyle.None;
                    break;
                case JamSeriesOption.HideSmallLabels:
                    // A hidden label is kept in the point's Tag, so switching the option off
                    // shows it again.
                    double lTotal = fBufferList.Sum(e => e.YValues[0]);
                    foreach (var lPoint in fBufferList)
                    {
                        if (lPoint.Tag is string lLabel)
                        {
                            lPoint.Label = lLabel;
                            lPoint.Tag = null;
                        }
                        if (pValue && lPoint.YValues[0] * 100 < lTotal * fOthersSegment.LabelThreshold)
                        {
                            lPoint.Tag = lPoint.Label;
                            lPoint.Label = "";
                        }
                    }
                    break;
            }
        }

        public void Dispose()
        {
            Series.Dispose();
        }
    }
}
