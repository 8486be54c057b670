using System.Windows.Forms;

namespace Jam.Interop
{
    /// <summary>
    /// Base of the user controls that COM hosts embed.
    /// </summary>
    public class COMUserControlBase : UserControl
    {
    }
}
