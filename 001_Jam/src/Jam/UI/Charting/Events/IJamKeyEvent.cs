/*
 * A COM-visible pair of WinForms key values for a key press: the key itself and the modifiers held
 * with it.
 */
namespace Jam.UI.Charting.Events
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    [ComVisible(true)]
    [Guid("20E95133-FFAD-433F-898E-551BC8D94CE2")]
    public interface IJamKeyEvent
    {
        Keys Key { get; set; }
        Keys ModifierKeys { get; set; }
    }
}
