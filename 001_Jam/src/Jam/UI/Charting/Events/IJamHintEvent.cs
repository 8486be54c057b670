/*
 * A COM-exposed view of one chart hint: its position, X and Y values, percentage, series, outside
 * flag and sunburst item. Only Text can be written back.
 */
namespace Jam.UI.Charting.Events
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("430E2DD1-601C-4223-B356-22ACC5BAD6F5")]
    public interface IJamHintEvent
    {
        string Text { get; set; }
        int Position { get; }
        double XValue { get; }
        double YValue { get; }
        double Percentual { get; }
        IJamSeries Series { get; }
        bool Outside { get; }
        ISunburstItem Item { get; }
    }
}
