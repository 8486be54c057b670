/*
 * A COM contract for a chart control covering title, zoom, axis formats, series creation, options,
 * export, printing and an event sink. The ComEventReference attribute and ICOMEventReference link
 * it to IChartControlEvent.
 */
namespace Jam.UI.Charting
{
    #region Assembly Directives

    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using Jam.Interop;
    using Jam.UI.Charting.Events;

    #endregion

    public enum CaptionLevel
    {
        Long, Short
    }

    [ComVisible(true)]
    [Guid("F9C40072-BD81-4CEB-9E0F-A11E730A9C84")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComEventReference(typeof(IChartControlEvent))]
    [Browsable(true)]
    public interface IJamChart : IJamSeries, IDisposable, ICOMEventReference<IChartControlEvent>
    {
        string Title { get; set; }
        int Zoom { get; set; }
        IChartControlEvent Events { get; set; }
        string AxisXFormat { get; set; }
        string AxisYFormat { get; set; }
        void Reset();
        /// <summary>
        /// Returns the concrete JamSeries, whereas AddAverageSeries returns only the interface.
        /// </summary>
        JamSeries AddSeries();
        IJamSeries AddAverageSeries(IJamSeries pSeries, string pTitle, string pLabelFormat);
        /// <summary>
        /// Colours arrive here as unsigned 32-bit values, unlike the int and long colour parameters
        /// on IJamSeries.
        /// </summary>
        void SetBackground(uint pBackColor, uint pSecondaryBackColor);

        void SetOption(JamChartOption pOption, bool pOn);
        void Export(string pPath);
        void ExportWithResolution(string pPath, int pWidth, int pHeight);
        void ExportToClipBoard();
        void Print(string pTitle,  IStringEnumerator pList, bool pShowPrintDialog);
        void SetFontSize(float pEMSize);
        void BeginEdit();
        void EndEdit();
        void DisposeControl();
    }
}
