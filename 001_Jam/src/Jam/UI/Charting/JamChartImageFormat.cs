using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Jam.UI.Charting
{
    /// <summary>
    /// <para>These values are used for parameters.</para>
    /// COM client: use VB6 Constants
    /// </summary>
    [ComVisible(true)]
    [Obsolete]
    [Guid("BCF1B841-5A10-46F8-89F6-FEC22B9B335E")]
    public enum JamChartImageFormat
    {
        /// <summary>
        /// Windows bitmap (BMP) image format.
        /// </summary>
        Bmp = 0,

        /// <summary>
        /// W3C portable network graphics (PNG) format. PNG is an open standard lossless compression format.
        /// </summary>
        Png = 1,

        /// <summary>
        /// Indicates the joint photographic experts group (JPEG) image format. This format has lossy compression properties.
        /// </summary>
        Jpeg = 2,

        /// <summary>
        /// CompuServe graphics interchange format (GIF) image format. This format supports 1 bit per pixel (bpp), 4 bpp, and 8 bpp color images. Because GIF images are 8 bpp or less, they can only have a maximum of 256 colors
        /// </summary>
        Gif = 3,
    }
}
