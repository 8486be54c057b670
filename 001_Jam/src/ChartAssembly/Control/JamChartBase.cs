using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Jam.UI.Charting.Events;
using Jam.Interop;
using System.Drawing.Text;
using System.Windows.Forms.DataVisualization.Charting;

namespace Jam.UI.Charting
{
	/// <summary>
	/// Common base for some chart types.
	/// </summary>
	[Guid("7695729D-2BDA-421E-A451-2BA67E72AEF7")]
	public abstract class JamChartBase : COMUserControlBase, IJamChart, IJamSeries, ICOMEventReference<IChartControlEvent>
	{
		/// <summary>
		/// Zooming constants
		/// </summary>
		private const int cMinimalZoom = 35;
		private const int cZoomStep = 5;

		private const int WM_MOUSEWHEEL = 0x020A;

		private float m_percentageSize;
		private string _valueFormat;
		private bool m_SendingMessage;

		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.DataVisualization.Charting.Chart JamChart;

		#region Mouse event without server
		public delegate void JamClickEventHandler(JamMouseEvent pEvent);
		JamClickEventHandler m_click;
		[DllImport("user32.dll")]
		static extern IntPtr SendMessage(IntPtr hWnd, Int32 msg, IntPtr wp, IntPtr lp);

		public event JamClickEventHandler OnJamClick
		{
			add { m_click += value; }
			remove { m_click -= value; }
		}
		#endregion

		/// <summary>
		/// Construction order matters: InitializeComponent creates JamChart and its first chart
		/// area, which Reset, SetOption and Zoom all dereference.
		/// </summary>
		public JamChartBase()
		{
			Utils.MaskFpu(0x8001Fu);
			InitializeComponent();
			Reset();
			components = new System.ComponentModel.Container();
			InfoToolTip = new ToolTip(components);
			SetOption(JamChartOption.coShowLegend, true);
			// Setting Zoom also calls Events.PropertyChanged, but Events is still null here, so no
			// host is notified during construction.
			Zoom = 80;
			this.MouseDown += new MouseEventHandler(JamChartBase_MouseDown);
			JamChartArea.AxisY.LabelStyle.Format = "#,##0.##";
			JamChartArea.AxisY2.LabelStyle.Format = "#,##0.##";
		}

		public IOthersSegmentProperties OthersSegment 
		{ 
			get { return DefaultSeries.OthersSegment; } 
			set { SetOthersSegmentProperties(value); }
		}

		/// <summary>
		/// Single data points are grouped and contained <br/>
		/// in JamSeries objects.
		/// </summary>
		private List<JamSeries> _series;
		protected List<JamSeries> Series
		{
			get
			{
				return _series ?? (_series = new List<JamSeries>());
			}
		}

		public virtual void Reset()
		{
			// Reset empties both the wrapper list and the chart's own series, so the
			// designer-created series is gone and DefaultSeries rebuilds one on next access.
			Series.Clear();
			JamChart.Series.Clear();
			JamChart.Titles.Clear();
			JamChartArea.AxisX.CustomLabels.Clear();
			RefreshScroll();
		}

		public virtual JamSeries AddSeries()
		{
			Series newSeries = new Series();
			JamSeries retVal = new JamSeries(newSeries);
			newSeries.ChartType = ChartType;
			newSeries.LabelBackColor = Color.White;
			newSeries.LabelBorderColor = Color.LightGray;
			newSeries.ShadowOffset = 2;
			newSeries.ShadowColor = Color.Black;
			Series.Add(retVal);
			return retVal;
		}

		/// <summary>
		/// Sets chart background color.
		/// </summary>
		/// <param name="pBackColor">Main background color.</param>
		/// <param name="pSecondaryBackColor">Secondary color of the background gradient; can be equal to pBackColor.</param>
		public void SetBackground(uint pBackColor, uint pSecondaryBackColor)
		{
			JamChart.BackColor = Color.FromArgb((int)pBackColor);
			JamChart.BackSecondaryColor = Color.FromArgb((int)pSecondaryBackColor);
			JamChart.BackGradientStyle = GradientStyle.TopBottom;
		}

		/// <summary>
		/// Sets a flag pointed by pOption.<br/>
		/// The useful values are achieved when this method is called with pairs of (pOption, true) and (pOption, false).
		/// </summary>
		public virtual void SetOption(JamChartOption pOption, bool pOn)
		{
			switch (pOption)
			{
				case JamChartOption.coUse3D:
					// Enable3D stays on in both branches; "off" is shown as a flat view with
					// rotation and inclination at zero.
					JamChartArea.Area3DStyle.Enable3D = true;
					if (pOn)
					{
						JamChartArea.Area3DStyle.Rotation = _rotationIn3D;
						JamChartArea.Area3DStyle.Inclination = _inclinationIn3D;
					}
					else
					{ // off
						// The angles are saved only when 3D was on, so a second "off" call does
						// not overwrite the saved angles with the zeros set below.
						if (_Use3D)
						{				// was just turned off
							_rotationIn3D = JamChartArea.Area3DStyle.Rotation;
							_inclinationIn3D = JamChartArea.Area3DStyle.Inclination;
						}
						JamChartArea.Area3DStyle.Rotation = 0;
						JamChartArea.Area3DStyle.Inclination = 0;
					}
					_Use3D = pOn;
					break;
				case JamChartOption.coTransparentBackground:
					JamChartArea.BackColor = pOn ? Color.Transparent : Color.White;
					JamChartArea.BackSecondaryColor = pOn ? Color.Transparent : Color.White;
					break;
				case JamChartOption.coShowLegend:
					JamChart.Legends[0].Enabled = pOn;
					JamChart.Legends[0].Docking = Docking.Bottom;
					JamChart.Legends[0].Alignment = System.Drawing.StringAlignment.Center;
					break;
				case JamChartOption.coShowHorizontalLines:
					JamChartArea.AxisY.MajorGrid.LineWidth = (pOn ? 1 : 0);
					JamChartArea.AxisY.MajorGrid.LineColor = Color.Gray;
					JamChartArea.AxisY2.MajorGrid.LineWidth = (pOn ? 1 : 0);
					JamChartArea.AxisY2.MajorGrid.LineColor = Color.Gray;
					break;
				case JamChartOption.coShowVerticalLines:
					JamChartArea.AxisX.MajorGrid.LineWidth = (pOn ? 1 : 0);
					JamChartArea.AxisX.MajorGrid.LineColor = Color.Gray;
					break;
				case JamChartOption.coSpacedLabelBorder:
					foreach (JamSeries ser in Series)
					{
						// Spacing is drawn as a thick border in the label's own background colour;
						// only series that already exist are changed.
						ser.Series.LabelBorderColor = pOn ? ser.Series.LabelBackColor : Color.LightGray;
						ser.Series.LabelBorderWidth = pOn ? 10 : 1;
					}
					break;
				case JamChartOption.coShowLabels:
				case JamChartOption.coShowAllLabelsInStackedBar:
				case JamChartOption.coShowPercentInStackedBar:
				default:
					break;
			}
		}

		/// <summary>
		/// [0-100] % This is KEY! <br/>
		/// It defines the width and height of the main chart area. Also the plot area of the chart.<br/>
		/// The non chart graphics of the chart are constant. Like: title, axes, axe titles and legend.<br/>
		/// Base class and the JamStackedColumn class override its initial setting.
		/// </summary>
		public virtual int Zoom
		{
			get
			{
				return (int)m_percentageSize;
			}
			set
			{
				// Values below 35, or above 100 plus the compensation (a plot wider than the chart),
				// are ignored silently and the previous zoom stays: 125 with compensation 25 gives
				// a 100% plot at offset 0.
				if (value < cMinimalZoom || value - ZoomCompensation > 100)
					return;

				m_percentageSize = value;
				SetPlotPosition();
				DoOnPropertyChanged();
			}
		}

		protected virtual void SetPlotPosition()
		{
			// The plot is centred: with Zoom 80 and compensation 25 the side is 55% and each
			// offset is (100 - 55) / 2 = 22.5%.
			JamChartArea.InnerPlotPosition = new ElementPosition(
				(100 - (m_percentageSize - ZoomCompensation)) / 2, 
				(100 - (m_percentageSize - ZoomCompensation)) / 2, 
				m_percentageSize - ZoomCompensation, 
				m_percentageSize - ZoomCompensation
			);
		}

		/// <summary>
		/// Plot size in percent of the control, as Zoom last set it.
		/// </summary>
		protected float PercentageSize
		{
			get { return m_percentageSize; }
			set { m_percentageSize = value; }
		}

		protected void DoOnPropertyChanged()
		{
			if (Events != null)
				Events.PropertyChanged();
		}

		/// <summary>
		/// JamStackedColumns consist of a set of JamBars. @see JamXValueType@<br/>
		/// Depending on the values of this property, bars are either grouped into JamStackedColumns<br/>
		/// or display single bars only.
		/// </summary>
		public JamXValueType XValueType
		{
			get
			{
				return DefaultSeries.XValueType;
			}
			set
			{
				foreach (var ser in Series)
					ser.XValueType = value;
			}
		}

		private int m_hovered_point = -1;

		/// <summary>
		/// Format pattern for values along the axis X.
		/// </summary>
		public string AxisXFormat
		{
			get
			{
				return JamChartArea.AxisX.LabelStyle.Format;
			}
			set
			{
				JamChartArea.AxisX.LabelStyle.Format = value;
			}
		}

		/// <summary>
		/// Format pattern for values along the axis Y and the secondary axis Y.
		/// </summary>
		public string AxisYFormat
		{
			get
			{
				return JamChartArea.AxisY.LabelStyle.Format;
			}
			set
			{
				JamChartArea.AxisY.LabelStyle.Format = value;
				JamChartArea.AxisY2.LabelStyle.Format = value;
			}
		}

		/// <summary>
		/// Format pattern for values; applied to the axis X labels.
		/// </summary>
		public string ValueFormat
		{
			get
			{
				return _valueFormat;
			}
			set
			{
				_valueFormat = value;
				JamChartArea.AxisX.LabelStyle.Format = _valueFormat;
			}
		}

		/// <summary>
		/// Reading DefaultSeries adds a series when none exists, so getters such as XValueType,
		/// SeriesTitle and OthersSegment can change the series count.
		/// </summary>
		protected JamSeries DefaultSeries
		{
			get
			{
				if (Series.Count == 0)
					AddSeries();
				return Series.First();
			}
		}

		private int m_transparency = 255;
		protected bool _Use3D;
		protected int _inclinationIn3D = 40;
		protected int _rotationIn3D = 40;

		protected abstract SeriesChartType ChartType { get; }
		protected virtual int ZoomCompensation
		{
			get { return 25; }
		}

		protected virtual void JamChart_MouseWheel(object sender, MouseEventArgs e)
		{
			if (e.Delta > 0)
			{
				if(ModifierKeys == Keys.Control)
				{
					Zoom += cZoomStep;
					return;
				}
				if(!_Use3D)
					return;
				if(ModifierKeys == Keys.Shift && JamChartArea.Area3DStyle.Inclination < 85)
				{
					JamChartArea.Area3DStyle.Inclination += cZoomStep;
					return;
				}
				if (ModifierKeys == (Keys.Control | Keys.Alt) && JamChartArea.Area3DStyle.Rotation < 40)
				{
					JamChartArea.Area3DStyle.Rotation += cZoomStep;
					return;
				}
			}
			else
			{
				// The checks run in order and the first match returns. Control alone zooms; Shift
				// and Control+Alt change inclination (limit ±85) and rotation (limit ±40) only
				// when 3D is on.
				if(ModifierKeys == Keys.Control && m_percentageSize > cZoomStep)
				{
					Zoom -= cZoomStep;
					return;
				}
				if(!_Use3D)
					return;
				if (ModifierKeys == Keys.Shift && JamChartArea.Area3DStyle.Inclination > -85)
				{
					JamChartArea.Area3DStyle.Inclination -= cZoomStep;
					return;
				}
				if (ModifierKeys == (Keys.Control | Keys.Alt) && JamChartArea.Area3DStyle.Rotation > -40)
				{
					JamChartArea.Area3DStyle.Rotation -= cZoomStep;
					return;
				}
			}
		}

		public IChartControlEvent Events
		{
			get;
			set;
		}

		protected void DoOnJamClick(JamMouseEvent mouseEvent)
		{
			if (m_click != null)
				m_click(mouseEvent);
			if (Events != null)
				Events.Click(mouseEvent);
		}

		/// <summary>
		/// Callback. Informs the server of JamHintEvent events.
		/// @see IHintEvent@
		/// @see JamHintEvent@
		/// </summary>
		/// <param name="pEvent">Information about the event.</param>
		protected void DoOnJamHint(IJamHintEvent pEvent)
		{
			if (Events != null)
				Events.Hint(pEvent);
		}

		protected virtual void JamChart_MouseMove(object sender, MouseEventArgs e)
		{
			Point point = PointToClient(MousePosition);
			HitTestResult result = JamChart.HitTest(point.X, point.Y);
			// Tooltip and hint are sent only when the hovered point index changes, so moving
			// within one point does not raise repeated hints.
			if (result.ChartElementType == ChartElementType.DataPoint)  // A Data Point is hovered, show the tooltip
			{
				DataPoint dp = (DataPoint)result.Object;
				if (result.PointIndex == m_hovered_point)
					return;

				m_hovered_point = result.PointIndex;

				int dataIndex;
				// For non-spline charts the data index is stored in the second Y value, which is
				// why the designer series has four Y values per point.
				if (result.PointIndex == -1)
					dataIndex = result.PointIndex;
				else
					dataIndex = ChartType == SeriesChartType.Spline ? result.PointIndex : (int)dp.YValues[1];
				// The percentage is taken against the default series' buffer only; a zero total
				// gives infinity or NaN.
				double totalSum = DefaultSeries.BufferList.Sum(p => p.YValues[0]);
				IJamHintEvent e1 = new JamHintEvent(dp.LegendText, dataIndex, dp.XValue, dp.YValues[0], dp.YValues[0] / totalSum * 100.0);
				DoOnJamHint(e1);
				InfoToolTip.Show(e1.Text, this, point, 10000);
			}
			else
			{
				// -2 differs from both a real index and the -1 the hit test can return, so the
				// next hit on any point shows a tooltip again.
				m_hovered_point = -2;
				InfoToolTip.Hide(this);
			}
		}

		private void JamChart_KeyDown(object sender, KeyEventArgs e)
		{
			IJamKeyEvent ev1 = new JamKeyEvent();
			ev1.Key = e.KeyCode;
			ev1.ModifierKeys = e.Modifiers;
			DoOnJamKeyEvent(ev1);
		}

		private void DoOnJamKeyEvent(IJamKeyEvent evt)
		{
			if (Events != null)
				Events.Key(evt);
		}

		/// <summary>
		/// Called when a new data point was added to the chart.
		/// </summary>
		protected void ser_OnAddValue(DataPoint dp)
		{
			RefreshScroll();
		}

		/// <summary>
		/// Called after a new data point is added and when a resize occurs. <br/>
		/// Place for adjusting the scrollbars; BarChart and LineChart implement it.
		/// </summary>
		protected virtual void RefreshScroll()
		{
		}

		/// <summary>
		/// Horizontal scroll bar at the bottom of the control, hidden until a chart needs it.
		/// </summary>
		protected HScrollBar HScrollBar;

		protected virtual void ScrollBar_ValueChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// This callback occurs when the mouse is down on the chart. <br/>
		/// Reports the clicked position and, if a data point was hit, its label, index and value.
		/// </summary>
		protected void JamChart_MouseDown(object sender, MouseEventArgs e)
		{
			//just used to hide infotool
			InfoToolTip.Hide(this);

			JamMouseEvent pEvent = new JamMouseEvent();

			// The mouse-down position is in JamChart coordinates; the hover handler converts
			// MousePosition into this control's coordinates instead.
			Point point = e.Location;
			HitTestResult result = JamChart.HitTest(point.X, point.Y);
			pEvent.DoubleClicked = e.Clicks == 2;
			pEvent.MouseButton = e.Button == MouseButtons.Right ? JamMouseButton.Right : JamMouseButton.Left;
			pEvent.MouseX = point.X;
			pEvent.MouseY = point.Y;
			if (result.Object is DataPoint)
			{
				DataPoint dp = (DataPoint)result.Object;

				pEvent.Outside = false;
				pEvent.Label = dp.LegendText;
				pEvent.SegmentXInChart = result.PointIndex;
				// Points with a second Y value report it as the data index; single-value points
				// report their position in the chart.
				if (dp.YValues.Length > 1)
					pEvent.SegmentX = result.PointIndex == -1 ? -1 : (int)dp.YValues[1];
				else
					pEvent.SegmentX = result.PointIndex;
				pEvent.SegmentY = dp.YValues[0];
			}
			else
				pEvent.Outside = true;
			DoOnJamClick(pEvent);
		}

		protected void JamChartBase_MouseDown(object sender, MouseEventArgs e) 
		{
			//just used to hide infotool
			InfoToolTip.Hide(this);
		}

		/// <summary>
		/// Modulo that stays in [0, m) for negative x: mod(-1, 5) = 4, while -1 % 5 is -1.
		/// </summary>
		protected int mod(int x, int m)
		{
			return (x % m + m) % m;
		}

		/// <summary>
		/// Sets/Gets chart main title. @see Title@
		/// </summary>
		public string Title
		{
			get
			{
				return JamChart.Titles != null && JamChart.Titles.Count > 0 ? JamChart.Titles[0].Text : "";
			}
			set
			{
				JamChart.Titles.Clear();
				if (String.IsNullOrEmpty(value))
					return;
				Title title = new Title(value) { Position = { Auto = true } };
				title.Font = new Font(title.Font.FontFamily, title.Font.Size, FontStyle.Bold);
				JamChart.Titles.Add(title);
			}
		}

		public string SeriesTitle
		{
			get
			{
				return DefaultSeries.SeriesTitle;
			}
			set
			{
				DefaultSeries.SeriesTitle = value;
			}
		}

		/// <summary>
		/// Sets the color of all series in the chart.
		/// </summary>
		public int SeriesColor
		{
			get
			{
				return DefaultSeries.SeriesColor;
			}
			set
			{
				foreach (var ser in JamChart.Series)
					ser.Color = Color.FromArgb(value);
			}
		}

		/// <summary>
		/// Value counting is implemented for consistency with series count.
		/// </summary>
		public int ValueCount
		{
			get
			{
				return Series.Sum(ser => ser.ValueCount);
			}
		}

		/// <summary>
		/// Number of values in the longest series.
		/// </summary>
		protected int PointsInLongestSeries
		{
			get
			{
				int max = 0;
				foreach (var ser in Series)
					max = Math.Max(ser.ValueCount, max);
				return max;
			}
		}

		/// <summary>
		/// Returns lowest value in the chart series.
		///</summary>
		protected double LowestValueInChart
		{
			get
			{
				// -1 stands for "nothing found yet", so a real value of -1 is treated as not seen
				// and can be replaced. An empty chart returns -1.
				double value = -1;
				foreach (Series ser in JamChart.Series)
					foreach (DataPoint point in ser.Points)
						value = value == -1 || point.YValues[0] < value ? point.YValues[0] : value;
				return value;
			}
		}

		/// <summary>
		/// Returns highest value in the chart DataSeries.
		/// </summary>
		protected double HighestValueInChart
		{
			get
			{
				double value = -1;
				foreach (Series ser in JamChart.Series)
					foreach (DataPoint point in ser.Points)
						value = value == -1 || point.YValues[0] > value ? point.YValues[0] : value;
				return value;
			}
		}
		/// <summary>
		/// True if points in some Chart.Series are available.
		/// </summary>
		protected bool PointsAvailable
		{
			get
			{
				bool retval = false;
				foreach (Series ser in JamChart.Series)
					if ((retval = ser.Points.Count != 0))
						break;
				return retval;
			}
		}

		/// <summary>
		/// First chart area in JamChart.ChartAreas.
		/// </summary>
		protected ChartArea JamChartArea
		{
			get { return JamChart.ChartAreas[0]; }
		}

		public IJamSeries AddAverageSeries(IJamSeries pSeries, String pTitle, string pLabelFormat)
		{
			var average = AddSeries();
			average.XValueType = ((JamSeries)pSeries).XValueType;
			average.SeriesTitle = pTitle;
			var series = pSeries as JamSeries;
			// n is forced to at least 1 so an empty buffer divides by 1; the loops then add no
			// points.
			int n = series.BufferList.Count;
			double ysum = 0;
			double xsum = 0;
			if (n == 0)
				n = 1;
			foreach (var el in series.BufferList)
			{
				ysum += el.YValues[0];
				xsum += el.XValue;
			}
			var ymean = ysum / n;
			var xmean = xsum / n;

			double num = 0;
			double den = 0;

			foreach (var el in series.BufferList)
			{
				var xi = el.XValue - xmean;
				var yi = el.YValues[0] - ymean;
				num += yi * xi;
				den += xi * xi;
			}
			// A least-squares line fitted to the X and Y values. When all X values are equal, den
			// is 0 and the slope falls back to 1.
			double slope = den > 0 ? num / den : 1;
			// Example: points (1,2) and (3,6) give means 2 and 4, slope 8/4 = 2 and intercept 0.
			double y0 = ymean - slope * xmean;

			foreach (var el in series.BufferList)
			{
				var xi = el.XValue;
				var yi = slope * xi + y0;
				// X values are OLE Automation dates; they are turned back into seconds since 1970
				// in UTC, which AddValue expects for pX.
				average.AddValueWithLabel(yi, (int)DateTime.FromOADate(xi).ToUniversalTime().Subtract(new DateTime(1970, 1, 1)).TotalSeconds, "", 0, pLabelFormat);
			}

			return average;
		}

		/// <summary>
		/// Prints the chart on the default printer, or on the one the user chooses in the print dialog.<br/>
		/// The strings of pList are printed at the top of the page, the chart below them.
		/// </summary>
		/// <param name="pTitle">Print title.</param>
		/// <param name="pList">Strings that will be printed at the top of the page.</param>
		/// <param name="pShowPrintDialog">Whether the print dialog is shown first.</param>
		public virtual void Print(String pTitle, IStringEnumerator pList, bool pShowPrintDialog)
		{
			PrintDocument pd = new PrintDocument();
			PrintDialog printDialog1 = new PrintDialog();

			if (!pShowPrintDialog || printDialog1.ShowDialog() == DialogResult.OK)
			{
				pd.PrintPage += delegate(object sender, PrintPageEventArgs ev)
				{
					int sizeTitle = 16;
					int sizeText = 8;
					int sizeStand = 14;
					int sizeSource = 10;
					int gap = 25;
					int marg = 25;
					int kwidth = (int)ev.PageSettings.PrintableArea.Width - 2 * marg;
					int kheight = 600;
					Font paymeTitle = new Font("Arial", sizeTitle);
					Font paymeText = new Font("Arial", sizeText);
					Font paymeStand = new Font("Arial", sizeStand);
					Font paymeSource = new Font("Arial", sizeSource);
					int y = marg;
					StringFormat drawFormatCenter = new StringFormat();
					StringFormat drawFormatNear = new StringFormat();
					drawFormatCenter.Alignment = StringAlignment.Center;
					drawFormatCenter.LineAlignment = StringAlignment.Center;
					drawFormatNear.LineAlignment = StringAlignment.Near;
					drawFormatNear.LineAlignment = StringAlignment.Near;

					// The first three strings are drawn as title, text and heading in set sizes;
					// the rest go in source-size rows, and the chart takes a 600-unit-high box
					// below them.
					pList.MoveNext();
					Rectangle rU = new Rectangle(marg, y, kwidth, sizeTitle + gap);
					ev.Graphics.DrawString(pList.Current, paymeTitle, Brushes.Black, rU, drawFormatCenter);
					// This sets y instead of adding to it: 2 * 16 + 25 = 57, leaving more room
					// than the title row uses.
					y = 2 * sizeTitle + gap;
					pList.MoveNext();
					rU = new Rectangle(marg, y, kwidth, sizeText + gap);
					ev.Graphics.DrawString(pList.Current, paymeText, Brushes.Black, rU, drawFormatCenter);
					y += sizeText + gap;
					pList.MoveNext();
					rU = new Rectangle(marg, y, kwidth, sizeStand + gap);
					ev.Graphics.DrawString(pList.Current, paymeStand, Brushes.Black, rU, drawFormatCenter);
					y += sizeStand + 2 * gap;
					while (pList.MoveNext())
					{
						rU = new Rectangle(marg, y, kwidth, sizeSource + gap);
						ev.Graphics.DrawString(pList.Current, paymeSource, Brushes.Black, rU, drawFormatNear);
						y += sizeSource + gap;
					}
					Rectangle rekt = new Rectangle(marg, y, kwidth, kheight);
					JamChart.Printing.PrintPaint(ev.Graphics, rekt);
					paymeTitle.Dispose();
					paymeText.Dispose();
					paymeStand.Dispose();
					paymeSource.Dispose();
					drawFormatCenter.Dispose();
					drawFormatNear.Dispose();
				};
				pd.PrinterSettings = printDialog1.PrinterSettings;
				pd.Print();
			}
		}

		/// <summary>
		/// Sorts all existing JamSeries strucutures.
		/// </summary>
		/// <param name="pType">Type of sort.</param>
		/// <param name="pDirection">Sorting direction [ASC or DESC].</param>
		public virtual void Sort(JamSortType pType, JamSortDirection pDirection)
		{
			foreach (var ser in Series)
				ser.Sort(pType, pDirection);
		}

		/// <summary>
		/// Begins initialization of the chart.
		/// </summary>
		public virtual void BeginEdit()
		{
			JamChart.BeginInit();
		}

		/// <summary>
		/// Ends initialization of the chart.
		/// </summary>
		public virtual void EndEdit()
		{
			// The FPU mask is set again before EndInit, as in the constructor, since rendering may
			// run with a changed floating-point control word.
			Utils.MaskFpu(0x8001Fu);
			JamChart.EndInit();
		}

		/// <summary>
		/// Forwards WM_MOUSEWHEEL to the chart control.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_MOUSEWHEEL)
			{
				// The flag blocks reentry if forwarding the wheel message sends it back to this
				// control.
				if (m_SendingMessage)
					//infinite loop
					return;
				try
				{
					m_SendingMessage = true;
					IntPtr pMainChart = JamChart.Handle;
					// The wheel message is forwarded only to a live, different window that
					// WinForms knows as a control; otherwise it is dropped.
					if (pMainChart != IntPtr.Zero && pMainChart != m.HWnd && FromHandle(pMainChart) != null)
						SendMessage(pMainChart, m.Msg, m.WParam, m.LParam);
				}
				finally
				{
					m_SendingMessage = false;
				}
			}
			else
				base.WndProc(ref m);
		}

		public virtual void SetOthersSegmentProperties(IOthersSegmentProperties pOthersSegmentProperties)
		{
			foreach (var ser in Series)
			{
				ser.OthersSegment.Threshold = pOthersSegmentProperties.Threshold;
				ser.OthersSegment.Caption = pOthersSegmentProperties.Caption;
				ser.OthersSegment.Color = pOthersSegmentProperties.Color;
				ser.OthersSegment.MaxVisibleValues = pOthersSegmentProperties.MaxVisibleValues;
				ser.OthersSegment.ExceedMaxValuesErrorText = pOthersSegmentProperties.ExceedMaxValuesErrorText;
				ser.OthersSegment.ExceedMaxValuesErrorCaption = pOthersSegmentProperties.ExceedMaxValuesErrorCaption;
			}
		}

		private void JamChart_MouseEnter(object sender, EventArgs e)
		{
			// Focus is moved on enter so the chart gets wheel and key input without a click.
			JamChart.Focus();
		}

		private void JamChart_MouseLeave(object sender, EventArgs e)
		{
			JamChart.Parent.Focus();
		}

		/// <summary>
		/// Adds a single value to existing <br/>
		/// (if string label is different in every call) <br/>
		/// or newly created buffer series (JamSeries).
		/// Actually it calls AddValueWithLabel with last parameter set to empty.
		/// </summary>
		/// <param name="pY">Corresponds to Y axis. </param>
		/// <param name="pX">
		/// Corresponds to X axis -The X coordinate. <br/>
		/// Depending on the X value type, this parameter is of a different type.
		/// </param>
		/// <param name="pLabel">
		/// This parameter is used to create new JamStackedColumn object if necessary. <br/>
		/// Different Labels (not empty) give different placement of the single value
		/// </param>
		/// <param name="pColor">The color single segment</param>
		public void AddValue(double pY, double pX, string pLabel = "", long pColor = 0)
		{
			AddValueWithLabel(pY, pX, pLabel, pColor, "");
		}

		public virtual void AddValueWithLabel(double pY, double pX, string pLabel, long pColor, String pValueText)
		{
			DefaultSeries.AddValueWithLabel(pY, pX, pLabel, pColor, pValueText);
		}

		/// <summary>
		/// Tool tip showing hints for hovered data points.
		/// </summary>
		protected ToolTip InfoToolTip { get; set; }

		public void ExportWithResolution(String pPath, JamChartImageFormat pFormat, int pMinWidth, int pMinHeight)
		{
			JamChart.Dock = DockStyle.None;
			// -1 means keep the current size; any other value only makes the image larger, never
			// smaller than the control.
			JamChart.Width = pMinWidth == -1 ? Width : Math.Max(pMinWidth, Width);
			JamChart.Height = pMinHeight == -1 ? Height : Math.Max(pMinHeight, Height);
			Export(pPath, pFormat);
			// Docking is set back to Fill after saving, so the control's own size is restored.
			JamChart.Dock = DockStyle.Fill;
		}

		public void ExportWithResolution(string pPath, int pWidth, int pHeight)
		{
			ExportWithResolution(pPath, ImageFormatOfPath(pPath), pWidth, pHeight);
		}

		public void Export(string pPath)
		{
			Export(pPath, ImageFormatOfPath(pPath));
		}

		/// <summary>
		/// The image format that the path's extension names; PNG for any other.
		/// </summary>
		private static JamChartImageFormat ImageFormatOfPath(string pPath)
		{
			switch (Path.GetExtension(pPath).ToLowerInvariant())
			{
				case ".bmp":
					return JamChartImageFormat.Bmp;
				case ".gif":
					return JamChartImageFormat.Gif;
				case ".jpg":
				case ".jpeg":
					return JamChartImageFormat.Jpeg;
			}
			return JamChartImageFormat.Png;
		}

		public void ExportToClipBoard()
		{
			using (var st = new MemoryStream())
			{
				JamChart.SaveImage(st, ChartImageFormat.Bmp);
				// The bitmap is built from the stream and put on the clipboard before the stream
				// is released at the end of the using block.
				var tempBitmap = new Bitmap(st);
				Clipboard.SetImage(tempBitmap);
			}
		}
		/// <summary>
		/// Outputs the chart to the media designated.
		/// </summary>
		/// <param name="pPath">Path to the destination media.</param>
		/// <param name="pFormat">Image format</param>
		public void Export(String pPath, JamChartImageFormat pFormat)
		{
			string dir = Path.GetDirectoryName(pPath);
			// A bare file name has an empty directory, so the current directory is used; a missing
			// directory is created before saving.
			if (dir == "") 
				dir = Directory.GetCurrentDirectory();
			if (!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
			JamChart.SaveImage(pPath, JamChartImageFormatToCharImageFormat(pFormat));
		}

		private ChartImageFormat JamChartImageFormatToCharImageFormat(JamChartImageFormat pFormat)
		{
			switch (pFormat)
			{
				case JamChartImageFormat.Bmp:
					return ChartImageFormat.Bmp;
				case JamChartImageFormat.Gif:
					return ChartImageFormat.Gif;
				case JamChartImageFormat.Jpeg:
					return ChartImageFormat.Jpeg;
			}
			// Every format not listed, Png included, is saved as PNG.
			return ChartImageFormat.Png;
		}

		/// <summary>
		/// Sets the size of the chart's texts: titles, legends and axis labels.
		/// </summary>
		public void SetFontSize(float pEMSize)
		{
			foreach (Title title in JamChart.Titles)
				title.Font = new Font(title.Font.FontFamily, pEMSize, title.Font.Style);
			foreach (Legend legend in JamChart.Legends)
				legend.Font = new Font(legend.Font.FontFamily, pEMSize, legend.Font.Style);
			foreach (Axis axis in JamChartArea.Axes)
				axis.LabelStyle.Font = new Font(axis.LabelStyle.Font.FontFamily, pEMSize, axis.LabelStyle.Font.Style);
		}

		public void DisposeControl()
		{
			Dispose();
		}

		public void SetSeriesOption(JamSeriesOption pOption, bool pValue)
		{
			foreach (var ser in Series)
				ser.SetSeriesOption(pOption, pValue);
		}

		/// <summary>
		/// Number of JamSeries in the chart.
		/// </summary>
		protected int Count
		{
			get { return Series.Count; }
		}

		protected JamSeries this[int pIndex]
		{
			get { return Series[pIndex]; }
		}

		public void SetSegmentColor(int pSegment, long pSliceColor)
		{
			DefaultSeries.SetSegmentColor(pSegment, pSliceColor);
		}

		public int Transparency
		{
			get { return m_transparency; }
			set
			{
				m_transparency = value;
				// Palette colours are applied first so every series has a real colour before the
				// alpha value changes it.
				JamChart.ApplyPaletteColors();
				foreach (Series series in JamChart.Series)
				{
					// The wrapper is made only to reach its Transparency setter on the chart
					// series, which the new object shares.
					JamSeries jamSeries = new JamSeries(series);
					jamSeries.Transparency = m_transparency;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
			System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
			System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
			this.JamChart = new JamCustomChart();
			this.HScrollBar = new System.Windows.Forms.HScrollBar();
			((System.ComponentModel.ISupportInitialize)(this.JamChart)).BeginInit();
			this.SuspendLayout();
			// 
			// JamChart
			// 
			this.JamChart.BorderlineColor = System.Drawing.Color.Empty;
			chartArea1.Name = "ChartArea1";
			this.JamChart.ChartAreas.Add(chartArea1);
			this.JamChart.Dock = System.Windows.Forms.DockStyle.Fill;
			legend1.Name = "Legend11234";
			this.JamChart.Legends.Add(legend1);
			this.JamChart.Location = new System.Drawing.Point(0, 0);
			this.JamChart.Name = "JamChart";
			series1.ChartArea = "ChartArea1";
			series1.Legend = "Legend11234";
			series1.Name = "Series1";
			series1.YValuesPerPoint = 4;
			this.JamChart.Series.Add(series1);
			this.JamChart.Size = new System.Drawing.Size(1461, 707);
			this.JamChart.TabIndex = 1;
			this.JamChart.KeyDown += new System.Windows.Forms.KeyEventHandler(this.JamChart_KeyDown);
			this.JamChart.MouseDown += new System.Windows.Forms.MouseEventHandler(this.JamChart_MouseDown);
			this.JamChart.MouseMove += new System.Windows.Forms.MouseEventHandler(this.JamChart_MouseMove);
			this.JamChart.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.JamChart_MouseWheel);
			this.JamChart.MouseEnter += new System.EventHandler(this.JamChart_MouseEnter);
			this.JamChart.MouseLeave += new System.EventHandler(this.JamChart_MouseLeave);
			this.JamChart.Images.Add(new System.Windows.Forms.DataVisualization.Charting.NamedImage("transparent", Resource.transparent));
			// 
			// HScrollBar
			// 
			this.HScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.HScrollBar.Name = "HScrollBar";
			this.HScrollBar.Visible = false;
			this.HScrollBar.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
			// 
			// JamChartBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.JamChart);
			this.Controls.Add(this.HScrollBar);
			this.Name = "JamChartBase";
			this.Size = new System.Drawing.Size(1461, 707);
			((System.ComponentModel.ISupportInitialize)(this.JamChart)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
