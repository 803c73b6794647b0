namespace Melmeto.QRCode.Windows.Arty.Cells
{
    /// <summary>
    /// The outline a cell mask is drawn in.
    /// </summary>
    public enum CellMaskShape
    {
        Circle,
        Square,
        SoftCorners
    }
}
