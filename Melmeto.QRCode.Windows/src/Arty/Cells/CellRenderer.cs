/*
 * Draws single code cells onto a Graphics surface, using the four cell images held by
 * CellAppearance, each scaled down to the cell size once and then reused. Initialise must run
 * before any cell is drawn, since it supplies the surface, padding, offset and sizes. Critical
 * cells fill their whole cell square. Other cells are drawn into a pattern-sized square centred in
 * the cell. ExtraCellRenderer feeds CellRenderer extra light critical cells lying just outside the
 * matrix.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Image = System.Drawing.Image;
using PointF = System.Drawing.PointF;
using RectangleF = System.Drawing.RectangleF;
using Melmeto.QRCode.Versions;

namespace Melmeto.QRCode.Windows.Arty.Cells
{
    /// <summary>
    /// Immutable position and tone of one cell; X and Y count cells, not pixels, and may be -1 or
    /// the matrix width for cells outside the matrix.
    /// </summary>
    internal sealed class Cell
    {
        public Cell(int x, int y, MatrixStatus matrixStatus, bool cellIsDark) {
            X = x;
            Y = y;
            MatrixStatus = matrixStatus;
            CellIsDark = cellIsDark;
        }

        internal bool CellIsDark { get; private set; }

        internal MatrixStatus MatrixStatus { get; private set; }

        internal int X { get; private set; }

        internal int Y { get; private set; }
    }

    internal sealed class CellRenderer {
        private readonly CellAppearance _cellAppearance;
        private int _cellSize;
        private Graphics _graphics;
        private Point _offset;
        private int _padding;
        private PointF _patternOffset;
        private int _patternSize;
        private Bitmap _darkSizeAdjustedCell;
        private Bitmap _darkSizeAdjustedCriticalCell;
        private Bitmap _lightSizeAdjustedCell;
        private Bitmap _lightSizeAdjustedCriticalCell;

        /// <summary>
        /// Shrinks a mask bitmap to one cell square in premultiplied ARGB; for example, the 50 px
        /// mask from CellMaskFactory becomes 20 px when _cellSize is 20.
        /// </summary>
        private Bitmap CreateSizeAdjustedCellImage(Image templateImage) {
            var sizedBitmap = new Bitmap(_cellSize, _cellSize, PixelFormat.Format32bppPArgb);
            using (Graphics graphics = Graphics.FromImage(sizedBitmap)) {
                graphics.CompositingMode = CompositingMode.SourceOver;
                graphics.InterpolationMode = InterpolationMode.Low;
                graphics.PixelOffsetMode = PixelOffsetMode.Half;
                graphics.DrawImage(templateImage, 0, 0, _cellSize, _cellSize);
            }
            return sizedBitmap;
        }

        /// <summary>
        /// Built on first read and kept, so it takes the _cellSize set by Initialise at that
        /// moment; with _cellSize still 0, the Bitmap constructor throws.
        /// </summary>
        private Bitmap DarkSizeAdjustedCell {
            get { return _darkSizeAdjustedCell ?? (_darkSizeAdjustedCell = CreateSizeAdjustedCellImage(_cellAppearance.DarkCellImage)); }
        }

        private Bitmap DarkSizeAdjustedCriticalCell {
            get { return _darkSizeAdjustedCriticalCell ?? (_darkSizeAdjustedCriticalCell = CreateSizeAdjustedCellImage(_cellAppearance.DarkCriticalCellImage)); }
        }

        private Bitmap LightSizeAdjustedCell {
            get { return _lightSizeAdjustedCell ?? (_lightSizeAdjustedCell = CreateSizeAdjustedCellImage(_cellAppearance.LightCellImage)); }
        }

        private Bitmap LightSizeAdjustedCriticalCell {
            get { return _lightSizeAdjustedCriticalCell ?? (_lightSizeAdjustedCriticalCell = CreateSizeAdjustedCellImage(_cellAppearance.LightCriticalCellImage)); }
        }

        public CellRenderer(CellAppearance cellAppearance) {
            _cellAppearance = cellAppearance;
        }

        /// <summary>
        /// A null patternSize makes the pattern square the same as the cell, giving no inset.
        /// </summary>
        public void Initialise(Graphics graphics, int quietZonePadding, Point offset,  int cellSize, int? patternSize) {
            _graphics = graphics;
            _padding = quietZonePadding;
            _cellSize = cellSize;
            _patternSize = patternSize ?? cellSize;
            _offset = offset;
            // The subtraction is integer but the halving is not, so a 20 px cell with a 17 px
            // pattern gives an inset of 1.5 px on each side.
            float marginDifference = (float)((_cellSize - _patternSize) / 2.0);
            _patternOffset = new PointF(marginDifference, marginDifference);
        }

        internal void RenderCell(Cell cell) {
            // Cell (3, 2) with a 10 px cell, 40 px padding and offset (5, 0) lands at (75, 60); X
            // = -1 lands one cell left of the padding edge.
            var renderPoint = new PointF(
                cell.X * _cellSize + _padding + _offset.X,
                cell.Y * _cellSize + _padding + _offset.Y);

            // Critical cells skip the DontDrawLightCells test and the pattern inset.
            if (cell.MatrixStatus == MatrixStatus.Critical) {
                var sizeAdjustedCriticalImage = cell.CellIsDark ? DarkSizeAdjustedCriticalCell : LightSizeAdjustedCriticalCell;
                _graphics.CompositingMode = CompositingMode.SourceOver;
                _graphics.InterpolationMode = InterpolationMode.Low;
                _graphics.PixelOffsetMode = PixelOffsetMode.Half;
                int size = _cellSize;
                _graphics.DrawImage(
                    sizeAdjustedCriticalImage,
                    renderPoint.X,
                    renderPoint.Y,
                    size,
                    size);
                return;
            }

            if (_cellAppearance.DontDrawLightCells && !cell.CellIsDark) {
                return;
            }
            var sizeAdjustedImage = cell.CellIsDark ? DarkSizeAdjustedCell : LightSizeAdjustedCell;

            bool bleedHardest = _cellAppearance.BleedRisk(cell.CellIsDark);

            _graphics.CompositingMode = CompositingMode.SourceOver;
            // Square masks at full coverage are scaled with Low interpolation instead of bicubic.
            _graphics.InterpolationMode = bleedHardest ? InterpolationMode.Low : InterpolationMode.HighQualityBicubic;
            _graphics.PixelOffsetMode = PixelOffsetMode.Half;

            int size2 = _patternSize;
            renderPoint.X += _patternOffset.X;
            renderPoint.Y += _patternOffset.Y;

            // The whole cached cell image is mapped onto the smaller pattern square.
            var sourceRectangle = new RectangleF(0, 0, sizeAdjustedImage.Width, sizeAdjustedImage.Height);
            var target = new RectangleF(renderPoint.X, renderPoint.Y, size2, size2);

            _graphics.DrawImage(
                sizeAdjustedImage,
                target, sourceRectangle,
                GraphicsUnit.Pixel);
        }

        internal void RenderExtraCell(int x, int y) {
            RenderCell(new Cell(x, y, MatrixStatus.Critical, false));
        }
    }

	internal sealed class ExtraCellRenderer {
        private readonly CellRenderer _cellRenderer;

		internal ExtraCellRenderer(CellRenderer cellRenderer) {
		    _cellRenderer = cellRenderer;
		}

        /// <summary>
        /// Puts eight light critical cells outside the matrix along each side of three corners:
        /// rows 0..7 left and right of the matrix, columns 0..7 above and below it, and their
        /// mirrored runs. Three diagonal corner cells are added at the end. For a width of 21, the
        /// run at column -1 covers rows 13 to 20. The corner at (width, width) gets none.
        /// </summary>
        internal void DrawCriticalExtension(int widthOfCodeMatrixInCells) {
            for (var i = 0; i <= 7; i++) {
                _cellRenderer.RenderExtraCell(-1, i);
                _cellRenderer.RenderExtraCell(i, -1);
                _cellRenderer.RenderExtraCell(-1, widthOfCodeMatrixInCells - i - 1);
                _cellRenderer.RenderExtraCell(widthOfCodeMatrixInCells - i - 1, -1);
                _cellRenderer.RenderExtraCell(widthOfCodeMatrixInCells, i);
                _cellRenderer.RenderExtraCell(i, widthOfCodeMatrixInCells);
            }
            _cellRenderer.RenderExtraCell(-1, -1);
            _cellRenderer.RenderExtraCell(-1, widthOfCodeMatrixInCells);
            _cellRenderer.RenderExtraCell(widthOfCodeMatrixInCells, -1);
        }
    }
}
