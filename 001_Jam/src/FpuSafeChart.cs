/// <summary>
/// Chart control that calls MaskFpu with a fixed mask before each base paint.
/// </summary>
internal class FpuSafeChart : System.Windows.Forms.DataVisualization.Charting.Chart
{
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        Jam.Interop.Utils.MaskFpu(524319u);
        base.OnPaint(e);
    }
}
