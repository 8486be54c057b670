/*
 * Draws a tree of ISunburstItem nodes, supplied through COM, as a sunburst chart. Each tree depth
 * gets its own doughnut series, and each series sits in its own concentric chart area. UpdateChart
 * rebuilds the ten rings through AddInternalSeries. Recurse then walks the tree depth-first,
 * adding every item as a SunburstPoint to the series for its depth. Leaves are padded with
 * transparent points so that the outer rings stay aligned. DetailLevel caps how many depths are
 * drawn, and hovering over a visible point outlines it, raises a hint event and shows the hint
 * text in a centered label.
 */
using System;
using System.Collections;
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
    /// <summary>
    /// The COM-facing contract of the chart: UpdateChart redraws from a root item, and DetailLevel
    /// limits how many rings are filled.
    /// </summary>
    [ComVisible(true)]
    [Guid("93B90A4E-3423-4C76-A6EC-07DE7A62428C")]
    public interface ISunburstChart : IJamChart
    {
        void UpdateChart(ISunburstItem pRootItem);
        int DetailLevel { get; set; }
    }

    /// <summary>
    /// One node of the hierarchy. Value sizes its slice, and HasChildren decides whether Recurse
    /// asks it for GetEnumerator.
    /// </summary>
    [ComVisible(true)]
    [Guid("F4C36475-61B4-4057-9368-185A17AF338B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISunburstItem
    {
        bool HasChildren { get; }
        double Value { get; }
        string Caption { get; }
        IntPtr Item { get; }
        Int64 Color { get; }
        ISunburstEnumerator GetEnumerator();
    }

    /// <summary>
    /// The enumerator members are declared again with new so that they belong to this IUnknown
    /// interface itself rather than only to the inherited .NET interfaces.
    /// </summary>
    [ComVisible(true)]
    [Guid("C59411ED-821E-4046-8BEE-EDCF2AD98A1A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ISunburstEnumerator : IEnumerator<ISunburstItem>, IEnumerator, IDisposable
    {
        new bool MoveNext();
        new ISunburstItem Current { get; }
        new void Reset();
        ISunburstEnumerator GetEnumerator();
    }

    [ComVisible(true)]
    [Guid("7DF2662F-F3D0-4883-8F1F-D97144557991")]
    [ComDefaultInterface(typeof(ISunburstChart))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IChartControlEvent))]
    [ComEventReference(typeof(IChartControlEvent))]
    public class SunburstChart : JamChartBase, ISunburstChart
    {
        /// <summary>
        /// This is the point currently outlined in red. MouseMove restores its border when the
        /// pointer moves to another point or off all points.
        /// </summary>
        private DataPoint _hoveredPoint;
        private IContainer components;
        private Label InformationLabel;

        public SunburstChart()
        {
            InitializeComponent();

            // Ten matches the number of rings UpdateChart creates, so by default every ring can be
            // filled.
            DetailLevel = 10;
        }

        public void UpdateChart(ISunburstItem pRootItem)
        {
            Reset();

            // Reset keeps the chart areas; drop the rings' areas of an earlier update so each ring
            // is sized from the same count.
            while (JamChart.ChartAreas.Count > 1)
            {
                JamChart.ChartAreas.RemoveAt(JamChart.ChartAreas.Count - 1);
            }

            // One doughnut series per depth. Recurse indexes Series by level and draws no level
            // beyond these ten.
            for (int index = 0; index < 10; index++)
            {
                AddInternalSeries();
            }

            Recurse(pRootItem);
        }

        // Recursion of ISunburstItem to place points in chart
        protected void Recurse(ISunburstItem pItem, int pLevel = 0)
        {
            // Items at or beyond DetailLevel, or beyond the rings that UpdateChart created, are not
            // drawn, and neither are their children.
            int lastLevel = Math.Min(DetailLevel, JamChart.Series.Count);
            if (pLevel >= lastLevel)
            {
                return;
            }

            String txt = "";
            int level = 0;

            while (level < pLevel)
            {
                txt += "  "; level++;
            }

            String str = txt + pItem.Caption + ": " + pItem.Value;

            // A point's share of its ring equals Value, so a parent whose Value is the sum of its
            // children's values spans exactly the same angle as they do.
            SunburstPoint point = new SunburstPoint() { YValues = new double[] { pItem.Value } };
            point.Item = pItem;

            JamChart.Series[pLevel].Points.Add(point);

            // Example with DetailLevel 3: a leaf at level 0 gets a visible point in Series[0] and
            // the transparent copy in Series[1] and Series[2]. This keeps its siblings' children
            // from sliding into its angle.
            if (pItem.HasChildren == false)
            {
                // leaves are padded with transparent points up to the detail level
                if (pLevel + 1 < lastLevel)
                {
                    SunburstPoint foo = new SunburstPoint() { YValues = new double[] { pItem.Value } };
                    foo.Item = pItem;

                    foo.Color = Color.Transparent;
                    foo.Item = pItem;

                    // placeholder point for alignment
                    int nextSerie = (pLevel + 1);
                    JamChart.Series[nextSerie].Points.Add(foo);
                    nextSerie++;

                    // as long as we havent reached the maximum detail level
                    while (nextSerie < lastLevel)
                    {
                        // The same point instance is added to each deeper series up to the last
                        // level.
                        JamChart.Series[nextSerie].Points.Add(foo);
                        nextSerie++;
                    }

                    // Returning here skips the child walk. A leaf on the last drawn level falls
                    // through instead, and the null enumerator ends it.
                    return;
                }
            }

            ISunburstEnumerator enumerator = pItem.HasChildren ? pItem.GetEnumerator() : null;

            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    Recurse(enumerator.Current, (pLevel + 1));
                }
                enumerator.Dispose();
            }
        }

        protected override SeriesChartType ChartType => SeriesChartType.Doughnut;

        #region propertydef
        public int DetailLevel { get; set; }
        #endregion


        /// <summary>
        /// Keeps the label centered on the control. For example, a width of 783 and a label width
        /// of 86 give x = 348 by integer division.
        /// </summary>
        private void JamChart_Resize(object sender, EventArgs e)
        {
            InformationLabel.Location = new Point((Width - InformationLabel.Width) / 2, (Height - InformationLabel.Height) / 2);
        }

        public void ToggleDoughnut()
        {
            JamChart.Series[0].ChartType = SeriesChartType.RangeBar;
        }

        protected override void JamChart_MouseMove(object sender, MouseEventArgs e)
        {
            // The chart fills the control from (0,0), so control coordinates can be passed to
            // HitTest unchanged.
            Point position = PointToClient(Control.MousePosition);
            HitTestResult result = JamChart.HitTest(position.X, position.Y);

            // Leaving all data points clears the label and the previous point's red border.
            if (result.ChartElementType != ChartElementType.DataPoint)
            {
                InformationLabel.Text = "";
                if (_hoveredPoint != null)
                {
                    _hoveredPoint.BorderColor = Color.Empty;
                    _hoveredPoint.BorderWidth = 1;
                    _hoveredPoint = null;
                }
                return;
            }

            if (!(result.Object is SunburstPoint))
            {
                return;
            }

            SunburstPoint dataPoint = (SunburstPoint)result.Object;

            // only change the selected point, if the current is different
            if (dataPoint != _hoveredPoint)
            {
                // Transparent padding points stand for no separate item and get no outline or
                // hint.
                if (dataPoint.Color == Color.Transparent)
                {
                    return;
                }

                // reset the previous point, then set new color for current point
                if (_hoveredPoint != null)
                {
                    _hoveredPoint.BorderColor = Color.Empty;
                    _hoveredPoint.BorderWidth = 1;
                }
                dataPoint.BorderColor = Color.Red;
                dataPoint.BorderWidth = 3;

                _hoveredPoint = dataPoint;

                // The hint carries the point's label, item and value. The label then shows the
                // event's Text after DoOnJamHint has been given the event.
                JamHintEvent pp = new JamHintEvent(dataPoint.Label, dataPoint.Item, dataPoint.YValues[0]);

                DoOnJamHint(pp);

                InformationLabel.Text = pp.Text;
            }
        }

        private void AddInternalSeries()
        {
            // The count before adding is the new area's index. After UpdateChart trims to one
            // area, the ten calls see counts 1 to 10 and produce squares of side 10 to 100 percent
            // centered on 50; for example, count 3 gives position (35, 35, 30, 30).
            int currentSerieCount = JamChart.ChartAreas.Count;

            JamChart.ChartAreas.Add(new ChartArea()
            {
                BackColor = Color.Transparent,
                InnerPlotPosition = new ElementPosition(0.0f, 0.0f, 100.0f, 100.0f),
                Position = new ElementPosition((float)(50 - currentSerieCount * 5), (float)(50 - currentSerieCount * 5), (float)(currentSerieCount * 10), (float)(currentSerieCount * 10))
            });


            // Each series is bound to the area just added. DoughnutRadius=10 keeps each band thin
            // relative to its area, so the nested areas read as separate rings.
            JamChart.Series.Add(new Series()
            {
                ChartType = SeriesChartType.Doughnut,
                ChartArea = JamChart.ChartAreas[currentSerieCount].Name,
                CustomProperties = "DoughnutRadius=10",
            });
        }

        private void SunburstChart_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Frees the designer container only when disposing, then hands on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the label and wires the chart's MouseMove and Resize handlers. The label's text
        /// and position are design-time values that hover and resize replace.
        /// </summary>
        private void InitializeComponent()
        {
            this.InformationLabel = new Label();
            ((ISupportInitialize)(this.JamChart)).BeginInit();
            this.SuspendLayout();
            // 
            // JamChart
            // 
            this.JamChart.Dock = DockStyle.Fill;
            this.JamChart.Location = new Point(0, 0);
            this.JamChart.Name = "JamChart";
            this.JamChart.Size = new Size(783, 619);
            this.JamChart.TabIndex = 0;
            this.JamChart.Text = "JamChart";
            this.JamChart.MouseMove += new MouseEventHandler(this.JamChart_MouseMove);
            this.JamChart.Resize += new EventHandler(this.JamChart_Resize);
            // 
            // InformationLabel
            // 
            this.InformationLabel.AutoSize = true;
            this.InformationLabel.BackColor = Color.White;
            this.InformationLabel.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.InformationLabel.Location = new Point(353, 296);
            this.InformationLabel.Name = "InformationLabel";
            this.InformationLabel.Size = new Size(86, 25);
            this.InformationLabel.TabIndex = 1;
            this.InformationLabel.Text = "229 MB";
            // 
            // SunburstChart
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.InformationLabel);
            this.Controls.Add(this.JamChart);
            // Adding the chart again sends it behind the label on Windows only; this keeps the
            // label in front everywhere.
            this.InformationLabel.BringToFront();
            this.Name = "SunburstChart";
            this.Size = new Size(783, 619);
            this.Load += new EventHandler(this.SunburstChart_Load);
            ((ISupportInitialize)(this.JamChart)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
