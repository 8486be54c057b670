using System.Runtime.InteropServices;

namespace Jam.Interop
{
    /// <summary>
    /// A list of strings handed in by a COM host.
    /// </summary>
    [ComVisible(true)]
    [Guid("6C0B5E41-2F7A-4C1D-9E37-8B4A1D2F5C60")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStringEnumerator
    {
        bool MoveNext();
        string Current { get; }
    }
}
