/*
 * Chart control that calls an interop helper before each standard chart paint.
 */
using Jam.UI.Charting;
using Jam.Interop;

namespace Jam.UI.Charting
{
    internal class JamCustomChart : System.Windows.Forms.DataVisualization.Charting.Chart
    {
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // The same constant is passed on every paint.
            Jam.Interop.Utils.MaskFpu(524319u);
            base.OnPaint(e);
        }
    }
}
