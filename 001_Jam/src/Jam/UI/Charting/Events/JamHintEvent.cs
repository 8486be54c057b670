/*
 * A mutable hint data object that implements IJamHintEvent for .NET code. It is filled either
 * through one of its chained constructors or reset in place with Assign. Each wider constructor
 * first calls a narrower one, so Text and Position are set before the extra values. The sunburst
 * constructor fixes Position at 0. No constructor takes a Series, so Series is set only through
 * its setter.
 */
namespace Jam.UI.Charting.Events
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Hidden from COM, so COM callers reach an instance only through IJamHintEvent, whose members
    /// are all read-only except Text.
    /// </summary>
    [ComVisible(false)]
    [Guid("3F9D8DA5-53A1-4F72-9816-52F06423450F")]
    public class JamHintEvent : IJamHintEvent
    {
        #region Fields and Properties

        private string mText;
        public string Text
        {
            get { return mText; }
            set { mText = value; }
        }

        private int mPosition = 0;
        public int Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }

        private double mYValue = 0;
        public double YValue
        {
            get { return mYValue; }
            set { mYValue = value; }
        }

        private double mPercentual = 0;
        public double Percentual
        {
            get { return mPercentual; }
            set { mPercentual = value; }
        }

        private IJamSeries mSeries;
        public IJamSeries Series
        {
            get { return mSeries; }
            set { mSeries = value; }
        }

        private double mXValue = 0;
        public double XValue
        {
            get { return mXValue; }
            set { mXValue = value; }
        }

        private bool mOutside = false;
        public bool Outside
        {
            get { return mOutside; }
            set { mOutside = value; }
        }

        /// <summary>
        /// The sunburst item that the hint is about; null for the other charts.
        /// </summary>
        public ISunburstItem Item { get; private set; }

        #endregion

        #region Construction

        public JamHintEvent(string pText, int pPosition)
        {
            this.Text = pText;
            this.Position = pPosition;
        }

        public JamHintEvent(string pText, int pPosition, double pYValue)
            : this(pText, pPosition)
        {
            this.YValue = pYValue;
        }

        public JamHintEvent(string pText, int pPosition, double pXValue, double pYValue, double pPercentage)
            : this(pText, pPosition, pYValue)
        {
            this.XValue = pXValue;
            this.Percentual = pPercentage;
        }

        /// <summary>
        /// Chains with Position 0, so a sunburst hint carries only its item and Y value, while
        /// XValue and Percentual stay 0.
        /// </summary>
        public JamHintEvent(string pText, ISunburstItem pItem, double pYValue)
            : this(pText, 0, pYValue)
        {
            this.Item = pItem;
        }

        /// <summary>
        /// Sets only Outside: Text stays null and every numeric value stays 0.
        /// </summary>
        public JamHintEvent(bool pOutSide)
        {
            this.Outside = pOutSide;
        }

        #endregion

        /// <summary>
        /// Overwrites all five value fields so an instance can be reused. Series, Outside and Item
        /// keep whatever they held before.
        /// </summary>
        public void Assign(string pText, int pPosition, double pXValue, double pYValue, double pPercentage)
        {
            this.Text = pText;
            this.Position = pPosition;
            this.Percentual = pPercentage;
            this.YValue = pYValue;
            this.XValue = pXValue;
        }

        /// <summary>
        /// Replaces only Text and Position, so X, Y and Percentual keep their values from any
        /// earlier Assign or constructor.
        /// </summary>
        public void Assign(string pText, int pPosition)
        {
            this.Text = pText;
            this.Position = pPosition;
        }
    }
}
