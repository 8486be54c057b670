/*
 * Settings for a series' others segment: thresholds, legend and caption text, colour, limits on
 * visible values and the error text shown when those limits are exceeded.
 */
namespace Jam.UI.Charting
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Derives from IUnknown only, so COM clients must bind early through the vtable and cannot
    /// make late-bound IDispatch calls.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("DFF0E25A-F0AB-4DC2-8ADA-447925562921")]
    public interface IOthersSegmentProperties
    {
        int Threshold { get; set; }
        string LegendText { get; set; }
        string Caption { get; set; }
        Int64 Color { get; set; }
        string ExceedMaxValuesErrorText { get; set; }
        string ExceedMaxValuesErrorCaption { get; set; }
        int MaxVisibleValues { get; set; }
        int ShowAtLeast { get; set; }
        int LabelThreshold { get; set; }
    }
}
