/*
 * A COM contract for one data series: title, colour, transparency, adding and sorting values,
 * per-series options, per-segment colours and its others-segment settings.
 */
namespace Jam.UI.Charting
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("B2C5C9BB-9E86-4BD9-B76A-30104C53582A")]
    public interface IJamSeries : IDisposable
    {
        string SeriesTitle { get; set; }
        int SeriesColor { get; set; }
        int ValueCount { get; }
        int Transparency { get; set; }
        void Sort(JamSortType pType, JamSortDirection pDirection);
        void AddValue(double pY, double pX, string pLabel, long pColor);
        /// <summary>
        /// Works like AddValue but adds a separate value text. In both methods Y comes before X.
        /// </summary>
        void AddValueWithLabel(Double pY, Double pX, String pLabel, Int64 pColor, string pValueText);
        void SetSeriesOption(JamSeriesOption pOption, bool pValue);
        IOthersSegmentProperties OthersSegment { get; set; }
        void SetSegmentColor(int pSegment, long pSliceColor);
    }

    [ComVisible(true)]
    [Guid("713492F2-C430-4543-8A3F-582187139B33")]
    public enum JamSeriesOption
    {
        /// <summary>
        /// Visible is value 0, so a zero-initialised option means Visible.
        /// </summary>
        Visible,
        TimeValues,
        SpacedLabelBorder,
        ShowMarkers,
        Gradient,
        HideSmallLabels
    }
}
