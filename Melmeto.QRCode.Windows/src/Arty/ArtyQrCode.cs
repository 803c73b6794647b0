/*
 * Keeps a string and encodes it into a QR matrix at error correction level H. Each assignment to
 * String re-encodes and then raises ImageNeedsUpdate, so handlers that read the code see the new
 * matrix. RenderImage encodes once more and hands the matrix to GraphicsRenderer, using 20-pixel
 * cells and no quiet zone. It returns null for an empty string or when no matrix was produced.
 * WidthInCells and QrCodeFullWidth report -1 while there is no matrix.
 */
using System;
using System.Drawing;
using Melmeto.QRCode.Windows.Arty.Cells;
using Melmeto.QRCode.Windows.Render;

namespace Melmeto.QRCode.Windows.Arty
{
    public sealed class ArtyQrCode
    {
        public const QuietZoneCellCount BorderCellCount = QuietZoneCellCount.Zero;
        public const ErrorCorrectionLevel ErrorCorrectLevel = ErrorCorrectionLevel.H;

        private readonly CellAppearance _cellAppearance;
        private QrCode _qrCode;
        private string _string;

        public ArtyQrCode(CellAppearance cellAppearance)
        {
            _cellAppearance = cellAppearance;
            // Assigning through the property already encodes the empty string and raises the
            // event, which has no subscribers yet during construction.
            String = string.Empty;

            UpdateCode();
        }

        public CellAppearance CellAppearance
        {
            get
            {
                return _cellAppearance;
            }
        }

        public int QrCodeFullWidth
        {
            get
            {
                if (-1 == WidthInCells)
                {
                    return -1;
                }

                // Adds four cells, two per side, and multiplies by 20 pixels per cell, e.g. a
                // 21-cell matrix gives (4 + 21) * 20 = 500.
                return (4 + WidthInCells) * 20;
            }
        }

        public string String
        {
            get { return _string; }
            set
            {
                _string = value;
                // Encoding happens before the event, so handlers that call RenderImage or read
                // WidthInCells see the matrix for the new string.
                UpdateCode();
                OnImageNeedsUpdate();
            }
        }

        public int WidthInCells
        {
            get
            {
                // No matrix means the last TryEncode produced none, so callers get -1 instead of a
                // size.
                if (!_qrCode.ContainsMatrix)
                {
                    return -1;
                }

                return _qrCode.Matrix.Height;
            }
        }

        public event EventHandler ImageNeedsUpdate;

        public Bitmap RenderImage()
        {
            if (string.IsNullOrEmpty(String))
            {
                return null;
            }
            UpdateCode();
            if (!_qrCode.ContainsMatrix)
            {
                return null;
            }
            // With 20-pixel cells and a zero quiet zone, the bitmap side is the matrix width times
            // 20 pixels, as computed by FixedCellSize.GetSize.
            var renderer = new GraphicsRenderer(new FixedCellSize(20, Render.QuietZoneCellCount.Zero), CellAppearance);

            return renderer.WriteToBitmap(_qrCode.Matrix);
            
        }

        private void OnImageNeedsUpdate()
        {
            if (ImageNeedsUpdate != null)
            {
                ImageNeedsUpdate(this, new EventArgs());
            }
        }

        private void UpdateCode()
        {
            var qrEncoder = new QrEncoder(ErrorCorrectionLevel.H);
            // The boolean result is ignored; callers judge success afterwards through
            // ContainsMatrix on the assigned code.
            qrEncoder.TryEncode(String, out _qrCode);
        }
    }
}
