/*
 * A size calculation that keeps the cell size fixed, so the total drawing width grows with the
 * matrix and the quiet zone.
 */
namespace Melmeto.QRCode.Windows.Render
{
    public sealed class FixedCellSize : ISizeCalculation
    {
        private readonly int _cellSize;
        private readonly int _quietZoneCell;

        public FixedCellSize(int cellSize, QuietZoneCellCount quietZoneCellCount)
        {
            _cellSize = cellSize;
            _quietZoneCell = (int)quietZoneCellCount;
        }

        public int CellSize
        {
            get { return _cellSize; }
        }

        public DrawingSize GetSize(int matrixWidth)
        {
            // Adds the quiet zone on both sides before scaling, e.g. 20-pixel cells, a 2-cell
            // quiet zone and a 21-cell matrix give (4 + 21) * 20 = 500.
            var codeWidth = ((_quietZoneCell * 2) + matrixWidth) * _cellSize;

            return new DrawingSize(_cellSize, codeWidth, (QuietZoneCellCount)_quietZoneCell);
        }
    }
}
