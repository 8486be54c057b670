/*
 * COM source interface through which a chart raises click, hint and key notifications, each
 * carrying an event object, plus a parameterless property-change signal.
 */
namespace Jam.UI.Charting.Events
{
    using System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("BE566ADB-D791-4361-84A2-866E752E3CCB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Jam.Interop.ComEvent]
    public interface IChartControlEvent
    {
        void Click(IJamMouseEvent evt);
        void Hint(IJamHintEvent evt);
        void Key(IJamKeyEvent evt);
        void PropertyChanged();
    }
}
