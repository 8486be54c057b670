/*
 * A COM contract for a line chart that adds segment grouping and zoom, equalization, markers, line
 * thickness, a zero-point toggle, drawn reference lines and a string form of the chart.
 */
namespace Jam.UI.Charting
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("F696A21E-F60F-478E-B2A8-9E4CF0BAD198")]
    public interface ILineChart : IJamChart, IJamSeries, IDisposable
    {
        int SegmentsPerInterval { get; set; }
        int SegmentZoom { get; set; }
        double Equalization { get; set; }
        void PaintLine(bool pVertical, double pInterceptionValue, string pCaption, long pColor);
        bool ShowMarkers { get; set; }
        int LineThickness { get; set; }
        bool ShowZeroPoint { get; set; }
        string CreateTextualRepresentation();
    }
}
