/*
 * A chart data point that also carries the ISunburstItem it represents.
 */
using System.Windows.Forms.DataVisualization.Charting;

namespace Jam.UI.Charting
{
    class SunburstPoint : DataPoint
    {
        public ISunburstItem Item { get; set; }

        public SunburstPoint()
        {
        }
    }
}
