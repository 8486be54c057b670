/*
 * A plain holder implementing IJamKeyEvent. ModifierKeys is a Keys flags value, so modifiers
 * combine, for example Keys.Shift | Keys.Control.
 */
namespace Jam.UI.Charting.Events
{
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [ComVisible(true)]
    [Guid("C320B486-EEBB-4239-8421-595AFDB0B2DA")]
    public class JamKeyEvent : IJamKeyEvent
    {
        private Keys fKey;

        public Keys Key
        {
            get { return fKey; }
            set { fKey = value; }
        }
        private Keys fModifierKeys;

        public Keys ModifierKeys
        {
            get { return fModifierKeys; }
            set { fModifierKeys = value; }
        }

    }
}
