/*
 * Shows spline series whose X values are dates. EndEdit rebuilds the chart's series from the
 * buffered ones, picks a time label format from the X span and then fits the Y axis. refreshScroll
 * sizes the Y axis to the data and to any horizontal reference lines, with 5% padding and an
 * optional zero point. PaintLine adds reference lines; horizontal ones widen the Y range at the
 * next refreshScroll. Marker, tension and thickness settings reach only series present when they
 * are set, but AddSeries reapplies the thickness.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using ChartAssembly.Class;
using ChartAssembly.Interface;
using ChartAssembly.Struct;
using Jam.Interop;

namespace ChartAssembly.Control
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(ILineChart))]
  [Guid("68423D8F-DD5C-42CB-B135-8221846BC736")]
  [ComEventReference(typeof(IChartControlEvent))]
  public class LineChart : JamChartBase, ILineChart
  {
    /// <summary>
    /// Marker diameter is the line thickness times this factor; Print shrinks markers back to the
    /// line thickness while printing.
    /// </summary>
    public const int MARKER_FACTOR = 4;

    private IContainer components = null;
    private HScrollBar hScrollBar1;

    protected override SeriesChartType ChartType
    {
      get { return SeriesChartType.Spline; }
    }

    protected override int ZoomCompensation
    {
      get { return 20; }
    }

    private int _linethickness = 1;
    private int _segmentsPerInterval = 10;
    private bool _showMarker;
    private double _linetension;
    private bool _showZeroPoint;

    public LineChart()
    {
      InitializeComponent();

      LineThickness = 3;
    }

    public bool ShowMarkers
    {
      get { return _showMarker; }
      set
      {
        _showMarker = value;

        foreach (Series ser in JamChart.Series)
          ser.MarkerStyle = (_showMarker ? MarkerStyle.Circle : MarkerStyle.None);
      }
    }

    /// <summary>
    /// The tension is written with the en-GB culture, so the custom property always gets a dot as
    /// its decimal separator.
    /// </summary>
    public double Equalization
    {
      get { return _linetension; }
      set
      {
        _linetension = value;

        foreach (Series ser in JamChart.Series)
          ser["LineTension"] = _linetension.ToString(CultureInfo.GetCultureInfo("en-GB"));
      }
    }

    public int LineThickness
    {
      get { return _linethickness; }
      set
      {
        _linethickness = value;

        foreach (JamSeries ser in Series)
        {
          ser.Series.BorderWidth = _linethickness;
          ser.Series.MarkerSize = _linethickness * MARKER_FACTOR;
        }
      }
    }

    public int SegmentsPerInterval
    {
      get { return _segmentsPerInterval; }
      set
      {
        _segmentsPerInterval = value;
        refreshScroll();
      }
    }

    public bool ShowZeroPoint
    {
      get { return _showZeroPoint; }
      set
      {
        _showZeroPoint = value;
        refreshScroll();
      }
    }

    /// <summary>
    /// Moves value by a percentage of itself; for example, 200 with 5 gives 210, and 200 with -5
    /// gives 190.
    /// </summary>
    private static double RaiseValueByPercent(double value, double percent)
    {
      return value + ((percent/100)*value);
    }

    protected override void refreshScroll()
    {
      // Nothing is sized before the chart area exists.
      if (JamChartArea == null)
        return;

      double minValue = JamChartArea.AxisY.StripLines.Count == 0 ? LowestValueInChart : Math.Min(LowestValueInChart, JamChartArea.AxisY.StripLines.Min(sl => sl.IntervalOffset));
      // Five percent of padding away from zero below the lowest value: 100 becomes 95, and -100
      // becomes -105. The zero point takes 0 for a lowest value above it, or for a highest value
      // below it.
      JamChartArea.AxisY.Minimum = RaiseValueByPercent(ShowZeroPoint ? Math.Min(0, minValue) : minValue, minValue < 0 ? 5 : -5);
      // Mirrors the minimum: 100 becomes 105, and -100 becomes -95.
      double maxValue = JamChartArea.AxisY.StripLines.Count == 0 ? HighestValueInChart : Math.Max(HighestValueInChart, JamChartArea.AxisY.StripLines.Max(sl => sl.IntervalOffset));
      JamChartArea.AxisY.Maximum = RaiseValueByPercent(ShowZeroPoint ? Math.Max(0, maxValue) : maxValue, maxValue < 0 ? -5 : 5);
      // Flat data, such as every value at 0, gives equal bounds, so 1 is added to the maximum to
      // keep the range open.
      if (JamChartArea.AxisY.Minimum >= JamChartArea.AxisY.Maximum)
        JamChartArea.AxisY.Maximum += 1;
    }

    public override void setOption(JamChartOption pOption, bool pOn)
    {
      base.setOption(pOption, pOn);

      switch (pOption)
      {
        case JamChartOption.coUse3D:
          JamChartArea.AxisY.LabelStyle.Angle = pOn ? 30 : 0;
          break;
      }
    }

    /// <summary>
    /// Markers shrink to the line thickness for printing, and the finally block restores the larger
    /// size even if printing throws.
    /// </summary>
    public override void Print(string pTitle, IStringEnumerator pList)
    {
      Series.ForEach(ser => ser.Series.MarkerSize = LineThickness);
      try
      {
        base.Print(pTitle, pList);
      }
      finally
      {
        Series.ForEach(ser => ser.Series.MarkerSize = LineThickness * MARKER_FACTOR);
      }
    }

    public override JamSeries AddSeries()
    {
      JamSeries ser = base.AddSeries();
      ser.Series.XValueType = ChartValueType.DateTime;
      ser.Series.SmartLabelStyle.Enabled = false;

      LineThickness = LineThickness; // Refresh marker size

      return ser;
    }

    /// <summary>
    /// A vertical line goes on the X axis at the Unix timestamp converted to an OLE date, matching
    /// the DateTime X values; a horizontal line goes on the Y axis at the raw value. The Y range
    /// takes the line into account only at the next refreshScroll.
    /// </summary>
    public void PaintLine(bool pVertical, double pInterceptionValue, string pCaption, long pColor)
    {
      StripLine stripLine = new StripLine
      {
        TextAlignment = StringAlignment.Center,
        BorderColor = Color.FromArgb((int) pColor),
        BorderWidth = 5,
        Text = pCaption
      };
      Axis axis = (pVertical ? JamChartArea.AxisX : JamChartArea.AxisY);
      axis.StripLines.Add(stripLine);

      if (pVertical)
        stripLine.IntervalOffset = JamSeries.UnixTimeStampToDateTime(pInterceptionValue).ToOADate();
      else
        stripLine.IntervalOffset = pInterceptionValue;
    }

    /// <summary>
    /// minX comes from each series' first point and maxX from its last. Because minX starts at 0,
    /// any value of 0 or less is replaced by the next series' first X, not kept as a minimum.
    /// </summary>
    public override void EndEdit()
    {
      Utils.MaskFpu();

      double minX = 0; double maxX = 0;

      JamChart.Series.Clear();
      foreach (JamSeries ser in Series)
      {
        JamChart.Series.Add(ser.Series);
        ser.DrawBufferedSegments(CaptionLevel.Long);
        if (ser.Series.Points.Count > 0)
        {
          minX = minX <= 0 ? ser.Series.Points[0].XValue : Math.Min(minX, ser.Series.Points[0].XValue);
          maxX = Math.Max(maxX, ser.Series.Points[ser.Series.Points.Count -1].XValue);
        }
      }

      // A time label format is chosen only for time X values when no ValueFormat has been given.
      if (DefaultSeries.XValueType == JamXValueType.vtTime && ValueFormat == null)
        JamChartArea.AxisX.LabelStyle.Format = JamSeries.GetAdequateTimeFormat(minX, maxX);

      refreshScroll();

      base.EndEdit();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ((ISupportInitialize) JamChart).BeginInit();
      hScrollBar1 = new HScrollBar();
      SuspendLayout();

      hScrollBar1.Dock = DockStyle.Bottom;
      hScrollBar1.Name = "hScrollBar1";
      hScrollBar1.TabIndex = 1;
      hScrollBar1.LargeChange = 1;
      hScrollBar1.Visible = false;

      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Name = "LineChart";
      Controls.Add(hScrollBar1);
      ((ISupportInitialize) JamChart).EndInit();
      ResumeLayout(false);
    }
  }
}
