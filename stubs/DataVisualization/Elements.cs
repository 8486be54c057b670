// Stand-in for System.Windows.Forms.DataVisualization.Charting: the chart's elements and their
// collections. They hold what is set; Chart draws from them.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A name not in the collection gives null here, unlike the library's indexer, which throws an
    /// ArgumentException.
    /// </summary>
    public abstract class ChartElement : IDisposable
    {
        public object Tag { get; set; }

        public void Dispose()
        {
        }
    }

    public abstract class ChartNamedElement : ChartElement
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Holds elements in the order added; one added without a name gets a unique one made of the
    /// prefix and a number.
    /// </summary>
    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        private readonly string fPrefix;

        internal ChartNamedElementCollection(string pPrefix)
        {
            fPrefix = pPrefix;
        }

        public T this[string pName]
        {
            get { return this.FirstOrDefault(e => e.Name == pName); }
        }

        protected override void InsertItem(int pIndex, T pItem)
        {
            // Only an empty name is filled in; a name already in the collection is let in here,
            // while the library throws.
            for (int lNumber = Count + 1; string.IsNullOrEmpty(pItem.Name); lNumber++)
            {
                if (this[fPrefix + lNumber] == null)
                    pItem.Name = fPrefix + lNumber;
            }
            base.InsertItem(pIndex, pItem);
        }
    }

    /// <summary>
    /// Position in percent; Auto until a value is set.
    /// </summary>
    public class ElementPosition
    {
        public ElementPosition()
        {
            Auto = true;
        }

        public ElementPosition(float pX, float pY, float pWidth, float pHeight)
        {
            X = pX;
            Y = pY;
            Width = pWidth;
            Height = pHeight;
        }

        public bool Auto { get; set; }
        /// <summary>
        /// X, Y, Width and Height can be set only through the constructor here; the library's
        /// setters are public.
        /// </summary>
        public float X { get; private set; }
        public float Y { get; private set; }
        public float Width { get; private set; }
        public float Height { get; private set; }

        internal RectangleF Within(RectangleF pWhole)
        {
            return Auto ? pWhole : new RectangleF(pWhole.X + pWhole.Width * X / 100, pWhole.Y + pWhole.Height * Y / 100,
                pWhole.Width * Width / 100, pWhole.Height * Height / 100);
        }
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea()
        {
            AxisX = new Axis();
            AxisY = new Axis();
            AxisX2 = new Axis();
            AxisY2 = new Axis();
            Area3DStyle = new Area3DStyle();
            Position = new ElementPosition();
            InnerPlotPosition = new ElementPosition();
        }

        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Axis AxisX2 { get; private set; }
        public Axis AxisY2 { get; private set; }
        public Axis[] Axes { get { return new[] { AxisX, AxisY, AxisX2, AxisY2 }; } }
        public Area3DStyle Area3DStyle { get; private set; }
        public Color BackColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public ElementPosition Position { get; set; }
        public ElementPosition InnerPlotPosition { get; set; }
    }

    public class Area3DStyle
    {
        public Area3DStyle()
        {
            Rotation = 30;
            Inclination = 30;
            PointDepth = 100;
        }

        public bool Enable3D { get; set; }
        public int Rotation { get; set; }
        public int Inclination { get; set; }
        public int PointDepth { get; set; }
    }

    /// <summary>
    /// Minimum, Maximum and Crossing are NaN while they are automatic.
    /// </summary>
    public class Axis
    {
        public Axis()
        {
            Minimum = Maximum = Crossing = double.NaN;
            LabelStyle = new LabelStyle();
            MajorGrid = new Grid();
            StripLines = new Collection<StripLine>();
            CustomLabels = new Collection<CustomLabel>();
            ScrollBar = new AxisScrollBar();
        }

        public double Minimum { get; set; }
        public double Maximum { get; set; }
        public double Crossing { get; set; }
        public double Interval { get; set; }
        public bool IsReversed { get; set; }
        public AxisEnabled Enabled { get; set; }
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public LabelStyle LabelStyle { get; private set; }
        public Grid MajorGrid { get; private set; }
        public Collection<StripLine> StripLines { get; private set; }
        public Collection<CustomLabel> CustomLabels { get; private set; }
        public AxisScrollBar ScrollBar { get; private set; }
    }

    public class LabelStyle
    {
        public LabelStyle()
        {
            Format = "";
            IsEndLabelVisible = true;
            Font = new Font("Microsoft Sans Serif", 8F);
        }

        public string Format { get; set; }
        public int Angle { get; set; }
        public bool IsEndLabelVisible { get; set; }
        public Font Font { get; set; }
    }

    public class Grid
    {
        public Grid()
        {
            LineWidth = 1;
            LineColor = Color.Black;
        }

        public int LineWidth { get; set; }
        public Color LineColor { get; set; }
    }

    public class AxisScrollBar
    {
        public bool Enabled { get; set; }
    }

    public class CustomLabel : ChartNamedElement
    {
    }

    /// <summary>
    /// A line across the plot at IntervalOffset on its axis.
    /// </summary>
    public class StripLine : ChartElement
    {
        public double IntervalOffset { get; set; }
        public string Text { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public Color ForeColor { get; set; }
    }

    public class Legend : ChartNamedElement
    {
        public Legend()
        {
            Enabled = true;
            Docking = Docking.Right;
            Font = new Font("Microsoft Sans Serif", 8F);
        }

        public bool Enabled { get; set; }
        public Docking Docking { get; set; }
        public StringAlignment Alignment { get; set; }
        public Font Font { get; set; }
    }

    public class Title : ChartNamedElement
    {
        public Title() : this("")
        {
        }

        public Title(string pText)
        {
            Text = pText;
            Font = new Font("Microsoft Sans Serif", 8F);
            Position = new ElementPosition();
        }

        public string Text { get; set; }
        public Font Font { get; set; }
        public ElementPosition Position { get; set; }
    }

    public class NamedImage : ChartNamedElement
    {
        public NamedImage(string pName, Image pImage)
        {
            Name = pName;
            Image = pImage;
        }

        public Image Image { get; set; }
    }

    public class SmartLabelStyle
    {
        public SmartLabelStyle()
        {
            Enabled = true;
        }

        public bool Enabled { get; set; }
    }
}
