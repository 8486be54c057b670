/*
 * A COM contract for a bar chart that adds segment grouping, orientation and drawing style to the
 * chart and series members, together with its two option enums.
 */
using System;
using System.Runtime.InteropServices;

namespace Jam.UI.Charting
{
    [Guid("F9D303AB-170B-493D-87B7-154F2142C481")]
    [ComVisible(true)]
    public interface IBarChart : IJamChart, IJamSeries, IDisposable
    {
        int SegmentsPerInterval { get; set; }
        JamBarChartOrientation Orientation { get; set; }
        JamBarChartStyle Style { get; set; }
    }

    [ComVisible(true)]
    [Guid("8A1107B7-AAAF-4D88-9BCA-4C77B61441CA")]
    public enum JamBarChartOrientation
    {
        Vertical,
        Horizontal,
        Stacked
    }

    [Guid("3F59373F-019E-4E15-9295-5FDC7A955271")]
    [ComVisible(true)]
    public enum JamBarChartStyle
    {
        Cylinder,
        Emboss,
        LightToDark,
        Wedge,
        /// <summary>
        /// Default is listed last, so its value is 4, and a zero-initialised style is Cylinder, not
        /// Default.
        /// </summary>
        Default
    }
}
