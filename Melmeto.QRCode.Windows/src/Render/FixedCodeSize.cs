/*
 * A size calculation that keeps the total drawing width fixed and derives the cell size from it by
 * integer division.
 */
namespace Melmeto.QRCode.Windows.Render
{
    public sealed class FixedCodeSize : ISizeCalculation
    {
        private readonly int _qrCodeWidth;
        private readonly int _quietZoneCells = 2;

        public FixedCodeSize(int qrCodeWidth, QuietZoneCellCount quietZone)
        {
            _qrCodeWidth = qrCodeWidth;
            _quietZoneCells = (int)quietZone;
        }

        public DrawingSize GetSize(int matrixWidth)
        {
            // Leftover pixels are dropped from the cell size, e.g. width 310 over 21 + 4 cells
            // gives 12. A width below the cell count gives 0, and GraphicsRenderer then draws no
            // cells.
            return new DrawingSize(_qrCodeWidth / (matrixWidth + _quietZoneCells * 2), _qrCodeWidth, (QuietZoneCellCount)_quietZoneCells);
        }
    }
}
