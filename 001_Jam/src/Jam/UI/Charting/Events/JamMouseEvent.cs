/*
 * A settable record of one chart click that implements IJamMouseEvent. A fresh instance reports
 * zero coordinates, no double click, a point inside the chart and the left button.
 */
namespace Jam.UI.Charting.Events
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("EAC1FCAB-DBDF-4D4F-BED6-E85D3D215E36")]
    [ComDefaultInterface(typeof(IJamMouseEvent))]
    [ClassInterface(ClassInterfaceType.None)]
    public class JamMouseEvent : IJamMouseEvent
    {
        #region Fields and Properties

        private string mLabel;
        public string Label
        {
            get { return mLabel; }
            set { mLabel = value; }
        }

        private int mMouseX = 0;
        public int MouseX
        {
            get { return mMouseX; }
            set { mMouseX = value; }
        }

        private int mMouseY = 0;
        public int MouseY
        {
            get { return mMouseY; }
            set { mMouseY = value; }
        }

        private int mSegmentX = 0;
        public int SegmentX
        {
            get { return mSegmentX; }
            set { mSegmentX = value; }
        }

        /// <summary>
        /// Not part of IJamMouseEvent, so only .NET code holding the concrete class can reach it.
        /// </summary>
        private int mSegmentXInChart = 0;
        public int SegmentXInChart
        {
            get { return mSegmentXInChart; }
            set { mSegmentXInChart = value; }
        }

        private double mSegmentY = 0;
        public double SegmentY
        {
            get { return mSegmentY; }
            set { mSegmentY = value; }
        }

        private bool mDoubleClicked = false;
        public bool DoubleClicked
        {
            get { return mDoubleClicked; }
            set { mDoubleClicked = value; }
        }

        private bool mOutside = false;
        public bool Outside
        {
            get { return mOutside; }
            set { mOutside = value; }
        }

        /// <summary>
        /// Left is the default, so code that never sets the button reports a left click.
        /// </summary>
        private JamMouseButton mMouseButton = JamMouseButton.Left;
		public JamMouseButton MouseButton
		{
			get { return mMouseButton; }
			set { mMouseButton = value; }
		}

		#endregion
	}
}
