namespace Melmeto.QRCode.Windows.Render
{
    /// <summary>
    /// Works out the cell and image size for a matrix of the given width in cells.
    /// </summary>
    public interface ISizeCalculation
    {
        DrawingSize GetSize(int matrixWidth);
    }

    /// <summary>
    /// The width of the light margin around a code, in cells.
    /// </summary>
    public enum QuietZoneCellCount
    {
        Zero = 0,
        Two = 2
    }
}
