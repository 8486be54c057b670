/*
 * Defines a COM-visible enumeration of four style values with a fixed GUID, flagged obsolete.
 */
using System;
using System.Runtime.InteropServices;
 using System.Windows.Forms.DataVisualization.Charting;

namespace Jam.UI.Charting
{
    [ComVisible(true)]
    [Guid("98229B2B-7FB5-401C-A4CA-BBAC157BAB5F")]
    [Obsolete("This enum is not well tested.")]
    public enum JamStackedPieStyle
    {
        /// <summary>
        /// As value zero, None is the default.
        /// </summary>
        None,
        Stairs,
        PieOnPie,
        Grouped,
    }
}
