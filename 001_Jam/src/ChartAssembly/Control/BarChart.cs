/*
 * Draws buffered series as columns, horizontal bars or a single 100% stacked bar, switching chart
 * type, axes and scrollbars to match Orientation. In the column and horizontal modes, values go to
 * the default series. EndEdit then rebuilds the chart's series list, fixes the value-axis range
 * and draws one window of SegmentsPerInterval points, chosen by the scrollbar that RefreshScroll
 * shows. In stacked mode, values are buffered as data points; EndEdit sorts them by size, gives
 * the first fifty their own series and sums the rest into an "Others" slice. In stacked mode,
 * moving the mouse over a slice shows its percentage in a tooltip and raises hint and click
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Jam.UI.Charting.Events;
using Jam.Interop;

namespace Jam.UI.Charting
{
  [ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(IBarChart))]
  [ComSourceInterfaces(typeof(IChartControlEvent))]
  [Guid("81953A86-0A08-4AAF-A4AF-6B6301CD9CD2")]
  [ComEventReference(typeof(IChartControlEvent))]
  public class BarChart : JamChartBase, IBarChart
  {
    /// <summary>
    /// Data points collected in stacked mode and turned into series only by EndEdit.
    /// </summary>
    private List<DataPoint> _stackedBufferList;
    /// <summary>
    /// Slice holding the sum of every buffered point past the first fifty; it is created only by
    /// EndEdit and renamed by SetOthersSegmentProperties.
    /// </summary>
    private DataPoint m_othersSlice;

    private IContainer components = null;
    private VScrollBar vScrollBar1;
    private HScrollBar hScrollBar1;

    /// <summary>
    /// Created on first use, so Reset, AddValueWithLabel and EndEdit never see a null list.
    /// </summary>
    protected List<DataPoint> StackedBufferList
    {
      get { return _stackedBufferList ?? (_stackedBufferList = new List<DataPoint>()); }
    }

    protected override SeriesChartType ChartType
    {
      get { return SeriesChartType.Bar; }
    }

    protected override int ZoomCompensation
    {
      get { return (Orientation == JamBarChartOrientation.Stacked ? 0 : 20); }
    }

    /// <summary>
    /// Percent below which a stacked slice counts as small when coShowAllLabelsInStackedBar is
    /// applied.
    /// </summary>
    private const int cLabelHideThreshold = 5;

    /// <summary>
    /// Number of bars shown at once; it also bounds the category axis and the scroll range in
    /// RefreshScroll.
    /// </summary>
    private int m_SegmentsPerInterval = 10;
    private JamBarChartOrientation m_orientation;
    private JamBarChartStyle m_style;
    /// <summary>
    /// Stored X value of the stacked slice under the mouse; int.MinValue means none.
    /// </summary>
    private int m_SelectedSeries = int.MinValue;

    /// <summary>
    /// Orientation is set after InitializeComponent because its setter reaches RefreshScroll, which
    /// uses the scrollbars created there.
    /// </summary>
    public BarChart()
    {
      InitializeComponent();
      Orientation = JamBarChartOrientation.Horizontal;
      JamChart.MouseMove += JamChart_MouseMove;
    }

    public int SegmentsPerInterval
    {
      get { return m_SegmentsPerInterval; }
      set
      {
        // The setter runs EndEdit, so the whole chart is rebuilt with the new window size.
        m_SegmentsPerInterval = value;
        EndEdit();
      }
    }

    public JamBarChartOrientation Orientation
    {
      get { return m_orientation; }
      set
      {
        // Existing series change at once; series added later get the matching type through
        // AddSeries.
        m_orientation = value;
        AdjustOrientation();
      }
    }

    /// <summary>
    /// Each stacked series holds one slice, so the sum of every first point is the bar's total; for
    /// example, slices 30, 20 and 50 give 100, making the 20 slice 20%. It returns 1, not 0, on an
    /// empty chart, so the percentage divisions that use it cannot divide by zero.
    /// </summary>
    protected double StackedBarChartTotalSum
    {
      get
      {
        if (JamChart.Series.Count == 0 || JamChart.Series[0].Points.Count == 0)
          return 1;
        double result = 0;
        foreach (Series series in JamChart.Series)
          result += series.Points[0].YValues[0];
        return result;
      }
    }

    public override void Reset()
    {
      base.Reset();

      JamChartArea.AxisY.Enabled = AxisEnabled.False;
      JamChartArea.AxisY2.Enabled = AxisEnabled.False;

      // Buffered stacked points would otherwise survive into the next EndEdit.
      StackedBufferList.Clear();
    }

    /// <summary>
    /// New series take the chart type for the current orientation (stacked also forces Zoom to 100)
    /// and show one category label per bar. Each added value then reapplies the orientation through
    /// ser_OnAddValue.
    /// </summary>
    public override JamSeries AddSeries()
    {
      JamSeries result = base.AddSeries();
      result.Series.ChartType = OrientationToChartType(m_orientation);
      JamChartArea.AxisX.LabelAutoFitStyle = LabelAutoFitStyles.None;
      JamChartArea.AxisX.Interval = 1;
      result.Series.MarkerImage = "transparent";
      result.OnAddValue += ser_OnAddValue;
      return result;
    }

    /// <summary>
    /// The chosen drawing style is written only to series that exist now, and only while _Use3D is
    /// set; otherwise each gets "Default".
    /// </summary>
    public JamBarChartStyle Style
    {
      get { return m_style; }
      set
      {
        m_style = value;

        string drawingStyle;
        switch (value)
        {
          case JamBarChartStyle.Default:
            drawingStyle = "Default";
            break;
          case JamBarChartStyle.Cylinder:
            drawingStyle = "Cylinder";
            break;
          case JamBarChartStyle.Emboss:
            drawingStyle = "Emboss";
            break;
          case JamBarChartStyle.LightToDark:
            drawingStyle = "LightToDark";
            break;
          case JamBarChartStyle.Wedge:
            drawingStyle = "Wedge";
            break;
          default:
            drawingStyle = "Default";
            break;
        }

        foreach (var series in Series)
          series.Series["DrawingStyle"] = _Use3D ? drawingStyle : "Default";
      }
    }

    /// <summary>
    /// The base applies the option first; the early return is needed because every branch below
    /// indexes Points[0] of the first series.
    /// </summary>
    public override void SetOption(JamChartOption pOption, bool pOn)
    {
      base.SetOption(pOption, pOn);
      if (JamChart.Series.Count == 0 || JamChart.Series[0].Points.Count == 0)
        return;

      switch (pOption)
      {
        case JamChartOption.coUse3D:
          switch (Orientation)
          {
            case JamBarChartOrientation.Vertical:
              JamChartArea.Area3DStyle.PointDepth = 25;
              JamChartArea.AxisY.LabelStyle.Angle = pOn ? 30 : 0;
              break;
            case JamBarChartOrientation.Horizontal:
              JamChartArea.Area3DStyle.PointDepth = 25;
              JamChartArea.AxisX.LabelStyle.Angle = pOn ? 30 : 0;
              break;
            case JamBarChartOrientation.Stacked:
              JamChartArea.Area3DStyle.PointDepth = 5;
              break;
          }
          break;
        // Only small slices are counted, because the && skips the post-increment for the rest. The
        // first three small slices keep their labels, and from the fourth on the label becomes the
        // legend text when on and empty when off; for example, slices of 4%, 3%, 2% and 1% change
        // only the 1% label.
        case JamChartOption.coShowAllLabelsInStackedBar:
          if (Orientation == JamBarChartOrientation.Stacked)
          {
            int count = 0;
            foreach (Series series in JamChart.Series)
            {
              double total = StackedBarChartTotalSum;
              double percentOfTotal = series.Points[0].YValues[0]/total*100;
              series.SmartLabelStyle.Enabled = pOn;
              if (percentOfTotal < cLabelHideThreshold && count++ >= 3)
              {
                series.Points[0].Label = (pOn ? "#LEGENDTEXT" : "");
              }
            }
          }
          break;
        // Only slices whose label is not empty are relabelled, adding the share rounded to one
        // decimal; for example, 1 of a total of 3 shows as 33.3%.
        case JamChartOption.coShowPercentInStackedBar:
          foreach (Series series in JamChart.Series)
            if (series.Points[0].Label != "")
              series.Points[0].Label = (pOn
                ? "#LEGENDTEXT \n" + Math.Round(series.Points[0].YValues[0]/StackedBarChartTotalSum*100, 1) + "%"
                : "#LEGENDTEXT");
          break;
      }
    }

    protected void ser_OnAddValue(DataPoint dp)
    {
      // The base stores the value first, so PointsAvailable is current when the axes are
      // reconfigured.
      base.ser_OnAddValue(dp);
      AdjustOrientation();
    }

    /// <summary>
    /// Axis settings repeat for every series, and with no series nothing changes. Horizontal mode
    /// reverses the category axis so the first bar is on top and puts values on AxisY2; stacked
    /// mode hides every axis.
    /// </summary>
    private void AdjustOrientation()
    {
      for (int i = 0; i < JamChart.Series.Count; i++)
      {
        switch (Orientation)
        {
          case JamBarChartOrientation.Vertical:
            JamChart.Series[i].ChartType = SeriesChartType.Column;
            JamChartArea.AxisX.IsReversed = false;
            JamChartArea.AxisX.Enabled = AxisEnabled.Auto;
            JamChartArea.AxisY.Enabled = PointsAvailable ? AxisEnabled.True : AxisEnabled.False;
            JamChartArea.AxisY2.Enabled = AxisEnabled.False;
            break;
          case JamBarChartOrientation.Horizontal:
            JamChart.Series[i].ChartType = SeriesChartType.Bar;
            JamChartArea.AxisX.IsReversed = true;
            JamChartArea.AxisX.Enabled = AxisEnabled.Auto;
            JamChartArea.AxisY.Enabled = AxisEnabled.False;
            JamChartArea.AxisY2.Enabled = PointsAvailable ? AxisEnabled.True : AxisEnabled.False;
            RefreshScroll();
            break;
          case JamBarChartOrientation.Stacked:
            JamChart.Series[i].ChartType = SeriesChartType.StackedBar100;
            JamChartArea.AxisX.IsReversed = true;
            JamChartArea.AxisY.Enabled = AxisEnabled.False;
            JamChartArea.AxisX.Enabled = AxisEnabled.False;
            JamChartArea.AxisY2.Enabled = AxisEnabled.False;
            break;
          default:
            throw new ArgumentException("invalid arg");
        }

        // Runs again in every branch. In horizontal mode RefreshScroll has already run, so it runs
        // twice.
        RefreshScroll();
      }
    }

    /// <summary>
    /// Besides mapping the type, stacked mode resets Zoom to 100 whenever a series is added.
    /// </summary>
    private SeriesChartType OrientationToChartType(JamBarChartOrientation or)
    {
      switch (or)
      {
        case JamBarChartOrientation.Vertical:
          return SeriesChartType.Column;
        case JamBarChartOrientation.Horizontal:
          return SeriesChartType.Bar;
        case JamBarChartOrientation.Stacked:
          Zoom = 100;
          return SeriesChartType.StackedBar100;
        default:
          throw new ArgumentException("invalid arg");
      }
    }

    /// <summary>
    /// Vertical mode scrolls with the horizontal bar; the other modes use the vertical bar. A bar
    /// shows only when the longest series has more points than fit in one interval. Bars sit at
    /// positions 1 to n, so the axis runs from 0 to n+1; stacked mode uses 0 to 2 for its single
    /// bar. Example: 25 points with 10 per interval give an axis of 0 to 11 and a scroll range of 0
    /// to 16.
    /// </summary>
    protected override void RefreshScroll()
    {
      ScrollBar sb = ((Orientation != JamBarChartOrientation.Vertical) ? (ScrollBar) vScrollBar1 : hScrollBar1);
      if (sb == null)
        return;

      vScrollBar1.Visible = (PointsInLongestSeries > m_SegmentsPerInterval &&
                             Orientation != JamBarChartOrientation.Vertical);
      hScrollBar1.Visible = (PointsInLongestSeries > m_SegmentsPerInterval &&
                             Orientation == JamBarChartOrientation.Vertical);

      JamChartArea.AxisX.ScrollBar.Enabled = false;

      JamChartArea.AxisX.Minimum = 0;
      JamChartArea.AxisX2.Minimum = 0;
      JamChartArea.AxisX.Maximum = (Orientation == JamBarChartOrientation.Stacked
                                     ? 2
                                     : Math.Min(SegmentsPerInterval, PointsInLongestSeries) + 1);
      JamChartArea.AxisX2.Maximum = (Orientation == JamBarChartOrientation.Stacked
                                      ? 2
                                      : Math.Min(SegmentsPerInterval, PointsInLongestSeries) + 1);

      sb.Minimum = 0;
      sb.Maximum = Math.Max(0, PointsInLongestSeries - SegmentsPerInterval + 1);
    }

    /// <summary>
    /// Without modifier keys, wheel up moves the window back one bar and wheel down moves it
    /// forward one, kept within 0 and Maximum; the base handler runs in either case.
    /// </summary>
    protected override void JamChart_MouseWheel(object sender, MouseEventArgs e)
    {
      ScrollBar sb = ((Orientation != JamBarChartOrientation.Vertical) ? (ScrollBar) vScrollBar1 : hScrollBar1);

      if (e.Delta > 0)
      {
        if (ModifierKeys == Keys.None)
        {
          if (sb.Value > 0)
            sb.Value--;
        }
      }
      else
      {
        if (ModifierKeys == Keys.None)
        {
          if (sb.Value < sb.Maximum)
            sb.Value++;
        }
      }

      base.JamChart_MouseWheel(sender, e);
    }

    /// <summary>
    /// Stacked mode only, where the hit-tested slice fills a JamMouseEvent. The tooltip and hint
    /// event fire only when the slice under the mouse changes, with its share rounded to two
    /// decimals. The click event is raised on every move, with Outside set when no slice is hit.
    /// </summary>
    private void JamChart_MouseMove(object sender, MouseEventArgs e)
    {
      if (Orientation == JamBarChartOrientation.Stacked)
      {
        JamMouseEvent mv = new JamMouseEvent();
        var loc = e.Location;
        HitTestResult ht = JamChart.HitTest(loc.X, loc.Y);

        mv.DoubleClicked = e.Clicks == 2;
        mv.MouseX = loc.X;
        mv.MouseY = loc.Y;

        if (ht.ChartElementType == ChartElementType.DataPoint)
        {
          Series series = ht.Series;

          mv.SegmentY = series.Points[0].YValues[0];
          mv.Outside = false;
          mv.Label = series.Name;
          mv.SegmentXInChart = ht.PointIndex;
          // The slice's second Y value holds the X passed when it was buffered, which is -1 for
          // the Others slice.
          mv.SegmentX = (ht.PointIndex == -1 ? -1 : (int) series.Points[0].YValues[1]);

          if (m_SelectedSeries != mv.SegmentX)
          {
            InfoToolTip.Hide(this);

            m_SelectedSeries = mv.SegmentX;
            IJamHintEvent hint = new JamHintEvent((Math.Round(mv.SegmentY/StackedBarChartTotalSum*100, 2) + " %"),
                                                  mv.SegmentX);
            DoOnJamHint(hint);

            InfoToolTip.Show(hint.Text, this, loc, 10000);
          }
        }
        else
        {
          // Not -1, which is the Others slice's X value.
          m_SelectedSeries = int.MinValue;
          InfoToolTip.Hide(this);
          mv.Outside = true;
        }

        DoOnJamClick(mv);
      }
      else
        base.JamChart_MouseMove(sender, e);
    }

    private void ScrollBar_ValueChanged(object sender, EventArgs e)
    {
      DoScrollbarValueChanged();
    }

    /// <summary>
    /// Each series draws the points from the scrollbar value to SegmentsPerInterval past it;
    /// negative values are clamped to 0.
    /// </summary>
    private void DoScrollbarValueChanged()
    {
      ScrollBar sb = ((Orientation != JamBarChartOrientation.Vertical) ? (ScrollBar) vScrollBar1 : hScrollBar1);

      Series.ForEach(ser => ser.DrawBufferedSegments(Math.Max(0, sb.Value), Math.Max(0, sb.Value) + SegmentsPerInterval, CaptionLevel.Long)); 
    }

    public override void AddValueWithLabel(double pY, double pX, string pLabel, long pColor, string pValueText)
    {
      // Stacked values wait in the buffer until EndEdit, and pLabel is passed as both the label
      // and the legend text.
      if (Orientation == JamBarChartOrientation.Stacked)
        StackedBufferList.Add(JamSeries.CreateDataPoint(pY, pX, pLabel,  pColor, pLabel));
      else
        DefaultSeries.AddValueWithLabel(pY, pX, pLabel, pColor, pValueText);
    }

    /// <summary>
    /// The chart's series list is emptied first, so each call rebuilds it from the buffers. For
    /// example, 60 stacked points give 50 series plus an Others series holding the sum of the 10
    /// smallest.
    /// </summary>
    public override void EndEdit()
    {
      Utils.MaskFpu();

      JamChart.Series.Clear();
      if (Orientation == JamBarChartOrientation.Stacked)
      {
        JamSeries.SortBuffers(StackedBufferList, JamSortType.Size, JamSortDirection.Descending);

        int onlyFirst = Math.Min(50, StackedBufferList.Count);
        for (int i = 0; i < onlyFirst; i++)
        {
          JamSeries ser = AddSeries();
          JamChart.Series.Add(ser.Series);
          ser.AddDataPoint(StackedBufferList[i]);
        }

        int cnt = Math.Max(StackedBufferList.Count - onlyFirst, 0);
        double tmp = 0;
        for (int i = 0; i < cnt; i++)
          tmp += StackedBufferList[onlyFirst + i].YValues[0];

        if (cnt > 0)
        {
          // The Others slice uses X value -1 and a colour parsed from the ARGB hex string.
          m_othersSlice = JamSeries.CreateDataPoint(tmp, -1, "Others", Convert.ToInt64("FFDDDDDD", 16), "Others");
          JamSeries others = AddSeries();
          JamChart.Series.Add(others.Series);
          others.AddDataPoint(m_othersSlice);
        }
      }
      else
      {
        double maxY = 0;
        double minY = 0;
        for (int i = 0; i < Count; i++)
        {
          JamChart.Series.Add(this[i].Series);
          this[i].DrawBufferedSegments(0, SegmentsPerInterval, CaptionLevel.Long);
          maxY = Math.Max(maxY, this[i].MaxY);
          minY = Math.Min(minY, this[i].MinY);
        }

        // The value range always spans 0 and reaches at least 1; for example, values from -3 to 8
        // give -3 to 8, and all values at 0.4 give 0 to 1.
        JamChartArea.AxisY.Minimum = Math.Min(minY, 0.0);
        JamChartArea.AxisY2.Minimum = Math.Min(minY, 0.0);
        JamChartArea.AxisY.Maximum = Math.Max(maxY, 1.0);
        JamChartArea.AxisY2.Maximum = Math.Max(maxY, 1.0);
        if (Orientation == JamBarChartOrientation.Vertical)
          JamChartArea.AxisX.Crossing = 0;
        JamChartArea.AxisY.Crossing = 0;

        RefreshScroll();
        // The vertical bar's visibility is set here again, as RefreshScroll has already set it.
        vScrollBar1.Visible = (PointsInLongestSeries > SegmentsPerInterval && Orientation != JamBarChartOrientation.Vertical);
        DoScrollbarValueChanged();
      }

      base.EndEdit();
    }

    /// <summary>
    /// Nothing changes unless EndEdit has created an Others slice.
    /// </summary>
    public override void SetOthersSegmentProperties(IOthersSegmentProperties pOthersSegmentProperties)
    {
      if (m_othersSlice != null)
      {
        m_othersSlice.LegendText = pOthersSegmentProperties.Caption;
        m_othersSlice.Label = pOthersSegmentProperties.Caption;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Both scrollbars start hidden, move one bar per step (LargeChange 1) and share one
    /// ValueChanged handler.
    /// </summary>
    private void InitializeComponent()
    {
      ((ISupportInitialize) JamChart).BeginInit();
      vScrollBar1 = new VScrollBar();
      hScrollBar1 = new HScrollBar();
      SuspendLayout();

      vScrollBar1.Dock = DockStyle.Right;
      vScrollBar1.Name = "vScrollBar1";
      vScrollBar1.TabIndex = 1;
      vScrollBar1.Visible = false;
      vScrollBar1.LargeChange = 1;
      vScrollBar1.ValueChanged += ScrollBar_ValueChanged;

      hScrollBar1.Dock = DockStyle.Bottom;
      hScrollBar1.Name = "hScrollBar1";
      hScrollBar1.TabIndex = 1;
      hScrollBar1.LargeChange = 1;
      hScrollBar1.Visible = false;
      hScrollBar1.ValueChanged += ScrollBar_ValueChanged;

      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Name = "BarChart";
      Controls.Add(vScrollBar1);
      Controls.Add(hScrollBar1);
      ((ISupportInitialize) JamChart).EndInit();
      ResumeLayout(false);
    }
  }
}
