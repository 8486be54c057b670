using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Jam.UI.Charting;
using Jam.UI.Charting.Events;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Jam.UI.Charting.Tests
{
    /// <summary>
    /// Does a host's part for the tests: shows a chart in a window, hands it an event sink and
    /// moves, clicks and types on its drawing.
    /// </summary>
    internal static class ChartHost
    {
        public static T Show<T>(T pChart, EventSink pSink = null) where T : JamChartBase
        {
            var lForm = new Form { Size = new Size(800, 600), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
            pChart.Dock = DockStyle.Fill;
            lForm.Controls.Add(pChart);
            lForm.Show();
            Application.DoEvents();
            pChart.Events = pSink;
            return pChart;
        }

        public static Chart Inner(Control pChart)
        {
            return pChart.Controls.OfType<Chart>().Single();
        }

        /// <summary>
        /// The first pixel of row pY whose hit test is wanted.
        /// </summary>
        public static Point Find(Control pChart, int pY, Func<HitTestResult, bool> pWanted, int pFromX = 0)
        {
            var lChart = Inner(pChart);
            for (int lX = pFromX; lX < lChart.Width; lX++)
            {
                if (pWanted(lChart.HitTest(lX, pY)))
                    return new Point(lX, pY);
            }
            throw new InvalidOperationException("nothing wanted in row " + pY);
        }

        public static void Raise(Control pTarget, string pMethod, EventArgs pArgs)
        {
            pTarget.GetType().GetMethod(pMethod, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { pArgs.GetType() }, null)
                .Invoke(pTarget, new object[] { pArgs });
        }

        /// <summary>
        /// Puts the mouse over the pixel of the chart's drawing, as the user moves it there.
        /// </summary>
        public static void Hover(Control pChart, Point pPoint)
        {
            var lChart = Inner(pChart);
            Cursor.Position = lChart.PointToScreen(pPoint);
            Raise(lChart, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, pPoint.X, pPoint.Y, 0));
        }

        public static void Press(Control pChart, Point pPoint, MouseButtons pButton = MouseButtons.Left)
        {
            Raise(Inner(pChart), "OnMouseDown", new MouseEventArgs(pButton, 1, pPoint.X, pPoint.Y, 0));
        }
    }

    /// <summary>
    /// The host's event sink: keeps what the chart sends; OnHint may change a hint's text.
    /// </summary>
    internal class EventSink : IChartControlEvent
    {
        public readonly List<IJamMouseEvent> Clicks = new List<IJamMouseEvent>();
        public readonly List<IJamHintEvent> Hints = new List<IJamHintEvent>();
        public readonly List<IJamKeyEvent> Keys = new List<IJamKeyEvent>();
        public int PropertyChanges;
        public Action<IJamHintEvent> OnHint = e => { };

        public void Click(IJamMouseEvent evt) { Clicks.Add(evt); }
        public void Hint(IJamHintEvent evt) { Hints.Add(evt); OnHint(evt); }
        public void Key(IJamKeyEvent evt) { Keys.Add(evt); }
        public void PropertyChanged() { PropertyChanges++; }
    }
}
