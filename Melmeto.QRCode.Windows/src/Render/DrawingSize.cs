/*
 * Carries one size result: the pixel size of a cell, the full code side length in pixels and the
 * quiet zone cell count.
 */
namespace Melmeto.QRCode.Windows.Render
{
    public struct DrawingSize
    {
        /// <summary>
        /// Chaining to this() initialises the auto-property backing fields, so the struct
        /// constructor may assign through the properties.
        /// </summary>
        public DrawingSize(int cellSize, int codeWidth, QuietZoneCellCount quietZoneCellCount) : this()
        {
            CellSize = cellSize;
            CodeWidth = codeWidth;
            QuietZoneCellCount = quietZoneCellCount;
        }

        public int CellSize { get; private set; }

        public int CodeWidth { get; private set; }

        public QuietZoneCellCount QuietZoneCellCount { get; private set; }
    }
}
