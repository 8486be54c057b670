/*
 * A COM-visible description of one mouse click on a chart: label, pointer and segment coordinates,
 * double-click and outside flags, and the button, all writable.
 */
namespace Jam.UI.Charting.Events
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("FD64E4F5-B19A-4840-A9AC-B0B7B6ADC294")]
    public interface IJamMouseEvent
    {
        string Label { get; set; }
        int MouseX { get; set; }
        int MouseY { get; set; }
        int SegmentX { get; set; }
       
        double SegmentY { get; set; }
        bool DoubleClicked { get; set; }
        bool Outside { get; set; }
        JamMouseButton MouseButton { get; set; }
	}
}
