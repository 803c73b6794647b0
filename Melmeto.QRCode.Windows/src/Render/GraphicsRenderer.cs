/*
 * Draws a FullStateMatrix cell by cell through one CellRenderer onto a GDI+ surface, sized by an
 * ISizeCalculation. WriteToBitmap returns a square bitmap at 96 DPI. WriteToStream writes a
 * metafile for EMF and WMF, nothing for Exif, Icon and MemoryBmp, and an encoded bitmap for any
 * other format. Every drawing path goes through Draw. Draw centres the cells with padding and
 * initialises the shared CellRenderer before rendering each cell. It adds the critical extension
 * only when the quiet zone is non-zero.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Melmeto.QRCode.Windows.Arty;
using Melmeto.QRCode.Windows.Arty.Cells;

namespace Melmeto.QRCode.Windows.Render
{
    public sealed class GraphicsRenderer
    {
        private readonly CellRenderer _cellRenderer;
        /// <summary>
        /// Always 20 via the only constructor path; it reaches CellRenderer through Initialise.
        /// </summary>
        private readonly int? _patternSize;
        private readonly ISizeCalculation _iSize;

        public GraphicsRenderer(ISizeCalculation iSize, CellAppearance cellAppearance) : this(iSize, null, null, cellAppearance)
        {

        }

        private GraphicsRenderer(ISizeCalculation iSize, Brush darkBrush, Brush lightBrush, CellAppearance cellAppearance)
        {
            if (cellAppearance == null)
            {
                // Only reached when no appearance is given; the public constructor passes null
                // brushes, so this yields black dark cells on white light cells.
                cellAppearance = new CellAppearance
                {
                    DarkColor = darkBrush != null ? new Pen(darkBrush).Color : Color.Black,
                    LightColor = lightBrush != null ? new Pen(lightBrush).Color : Color.White
                };
            }
            _iSize = iSize;
            _patternSize = new Nullable<int>(20);
            _cellRenderer = new CellRenderer(cellAppearance);
        }

        public Bitmap WriteToBitmap(FullStateMatrix qrMatrix)
        {
            // A null matrix is sized as a 21-cell code, so the caller still gets a bitmap of that
            // size with no cells drawn.
            var dimensions = _iSize.GetSize(null == qrMatrix ? 21 : qrMatrix.Width);
            var codeBitmap = new Bitmap(dimensions.CodeWidth, dimensions.CodeWidth);
            codeBitmap.SetResolution(96, 96);

            using (var graphics = Graphics.FromImage(codeBitmap))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                graphics.HighQualityForDrawing();

                Draw(graphics, qrMatrix);
            }

            return codeBitmap;
        }

        public void WriteToStream(FullStateMatrix qrMatrix, ImageFormat imageFormat, Stream stream)
        {
            WriteToStream(qrMatrix, imageFormat, stream, new Point(96, 96));
        }

        private void CreateMetaFile(FullStateMatrix qrMatrix, Stream stream)
        {
            // The metafile needs a reference device context; a temporary control's graphics
            // supplies one.
            using (var control = new Control())
            {
                using (var graphics = control.CreateGraphics())
                {
                    var deviceContext = graphics.GetHdc();
                    
                    // The metafile records whatever metaGraphics draws, writing it into the given
                    // stream.
                    using (var metaFile = new Metafile(stream, deviceContext))
                    {
                        using (var metaGraphics = Graphics.FromImage(metaFile))
                        {
                            Draw(metaGraphics, qrMatrix);
                        }
                    }

                }
            }
        }

        private void Draw(Graphics graphics, FullStateMatrix qrMatrix)
        {
            Draw(graphics, qrMatrix, new Point(0, 0));
        }

        private void Draw(Graphics graphics, FullStateMatrix qrMatrix, Point offset)
        {
            var width = qrMatrix == null ? 21 : qrMatrix.Width;
            
            var dimensions = _iSize.GetSize(width);

            using (var solidBrush = new SolidBrush(Color.Transparent))
            {
                graphics.FillRectangle(solidBrush, offset.X, offset.Y, dimensions.CodeWidth, dimensions.CodeWidth);
            }

            // A null matrix stops after the fill, so the output holds no cells.
            if (null == qrMatrix)
            {
                return;
            }

            // A zero cell size comes from FixedCodeSize when the target width is smaller than the
            // cell count.
            if (0 == dimensions.CellSize)
            {
                return;
            }

            // Centres the cells in the drawing, e.g. width 310, 21 cells of 12 pixels: (310 - 252)
            // / 2 = 29 pixels of padding, the 24-pixel quiet zone plus 5 spare.
            var quietZonePadding = (dimensions.CodeWidth - (dimensions.CellSize * width)) / 2;
            
            // Initialise must come before any RenderCell, since it hands over the graphics,
            // padding, offset and cell size that every cell uses.
            _cellRenderer.Initialise(graphics, quietZonePadding, offset, dimensions.CellSize, _patternSize);

            for (var x = 0; x < width; x++)
            {
                for (var y = 0; y < width; y++)
                {
                    // Arguments are passed in the same (y, x) order as the matrix indexer,
                    // together with the cell's MStatus.
                    var cell = new Cell(y, x, qrMatrix.MStatus(y, x), qrMatrix[y, x]);

                    _cellRenderer.RenderCell(cell);
                }
            }

            if (0 < (int)dimensions.QuietZoneCellCount)
            {
                DrawCriticalExtension(width);
            }
        }

        private void DrawCriticalExtension(int width)
        {
            // ExtraCellRenderer wraps the same CellRenderer, so it draws with the graphics and
            // layout set up by Initialise.
            var renderer = new ExtraCellRenderer(_cellRenderer);
            renderer.DrawCriticalExtension(width);
        }

        private void WriteToStream(FullStateMatrix qrMatrix, ImageFormat imageFormat, Stream stream, Point dpi)
        {
            if (imageFormat == ImageFormat.Emf || imageFormat == ImageFormat.Wmf)
            {
                CreateMetaFile(qrMatrix, stream);
            }
            else if(imageFormat == ImageFormat.Exif || imageFormat == ImageFormat.Icon || imageFormat == ImageFormat.MemoryBmp)
            {
            }
            else
            {
                var dimensions = _iSize.GetSize(null == qrMatrix ? 21 : qrMatrix.Width);

                using (var bitmap = new Bitmap(dimensions.CodeWidth, dimensions.CodeWidth))
                {
                    // Resolution is only set when it differs from 96; otherwise the bitmap keeps
                    // the resolution it was created with. The public overload always passes 96.
                    if (dpi.X != 96 || dpi.Y != 96)
                    {
                        bitmap.SetResolution(dpi.X, dpi.Y);
                    }

                    using (var graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                        graphics.HighQualityForDrawing();
                        Draw(graphics, qrMatrix);
                        // Saving happens after Draw, while the graphics is still open, and encodes
                        // the bitmap in the requested format.
                        bitmap.Save(stream, imageFormat);
                    }
                }
            }
        }
    }
}
