/*
 * COM-visible enums for sort direction and type, mouse buttons, chart options and X value type,
 * each with a fixed Guid.
 */
using System.Runtime.InteropServices;

namespace Jam.UI.Charting
{
    
    [Guid("36FF95CB-3B54-473A-8FC1-0914691A4316")]
    [ComVisible(true)]
    public enum JamSortDirection
    {
        Ascending, 
        Descending
    }

    [ComVisible(true)]
    [Guid("FC01C148-24AC-409F-B481-AC3C28F4A12E")]
    public enum JamSortType
    {
        /// <summary>
        /// Name comes first, so a zero-initialised sort type is Name, not None.
        /// </summary>
        Name, 
        None, 
        Size, 
        XValues
    }

    [ComVisible(true)]
    [Guid("C10C29E8-54BD-4C5A-ADC1-1B67FB34DCBF")]
    public enum JamMouseButton
    {
        Left, 
        Right, 
        Middle
    }

    [ComVisible(true)]
    [Guid("2D7E4A90-5B1C-4F38-A6D2-93C8E1F40B57")]
    public enum JamChartOption
    {
        coUse3D,
        coTransparentBackground,
        coShowLegend,
        coShowHorizontalLines,
        coShowVerticalLines,
        coSpacedLabelBorder,
        coShowLabels,
        coShowAllLabelsInStackedBar,
        coShowPercentInStackedBar,
        /// <summary>
        /// The only member without the co prefix. Its value is 9.
        /// </summary>
        AngledLabels
    }

    [ComVisible(true)]
    [Guid("8E3B61F2-0C4D-4A7E-B95A-1F6D2C83E4A9")]
    public enum JamXValueType
    {
        /// <summary>
        /// vtNumber is 0 and is therefore the default.
        /// </summary>
        vtNumber,
        vtTime
    }
}
