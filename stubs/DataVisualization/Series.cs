// Stand-in for System.Windows.Forms.DataVisualization.Charting: a series and its data points.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class DataPoint : ChartElement
    {
        public DataPoint()
        {
            YValues = new double[1];
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public string Label { get; set; }
        public string LegendText { get; set; }
        public Color Color { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
    }

    public class Series : ChartNamedElement
    {
        private readonly Dictionary<string, string> fCustomProperties = new Dictionary<string, string>();

        public Series()
        {
            ChartType = SeriesChartType.Column;
            ChartArea = "";
            Legend = "";
            YValuesPerPoint = 1;
            LabelBorderWidth = 1;
            MarkerSize = 5;
            BorderWidth = 1;
            Enabled = true;
            Points = new Collection<DataPoint>();
            SmartLabelStyle = new SmartLabelStyle();
        }

        public SeriesChartType ChartType { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public int YValuesPerPoint { get; set; }
        public ChartValueType XValueType { get; set; }
        public bool Enabled { get; set; }
        public Color Color { get; set; }
        public int BorderWidth { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public Color LabelBackColor { get; set; }
        public Color LabelBorderColor { get; set; }
        public int LabelBorderWidth { get; set; }
        public int ShadowOffset { get; set; }
        public Color ShadowColor { get; set; }
        public string MarkerImage { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        public int MarkerSize { get; set; }
        public SmartLabelStyle SmartLabelStyle { get; private set; }
        public Collection<DataPoint> Points { get; private set; }

        /// <summary>
        /// A custom property by its name; null when it was never set.
        /// </summary>
        public string this[string pName]
        {
            get { return fCustomProperties.TryGetValue(pName, out var lValue) ? lValue : null; }
            set { fCustomProperties[pName] = value; }
        }

        /// <summary>
        /// All custom properties as "Name=Value, Name2=Value2".
        /// </summary>
        public string CustomProperties
        {
            get { return string.Join(", ", fCustomProperties.Select(e => e.Key + "=" + e.Value)); }
            set
            {
                fCustomProperties.Clear();
                foreach (var lPair in value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var lParts = lPair.Split(new[] { '=' }, 2);
                    this[lParts[0].Trim()] = lParts.Length > 1 ? lParts[1].Trim() : "";
                }
            }
        }
    }
}
