/*
 * Three ways to combine a code bitmap with a logo bitmap, each drawing into a newly created
 * bitmap. FloatCodeOverLogo places both at given points on a canvas large enough for both. It
 * draws the logo first, so the code sits on top. InsetLogoIntoCode shrinks the logo until its area
 * is a given fraction of the code's area and centres it over the code. It can first pad the logo
 * to whole cells through LogoJustifier. InterleaveLogoWithCode scales the logo to fit inside the
 * code bounds, centres it, then draws the code over it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmeto.QRCode.Windows.Forms;
using Melmeto.QRCode.Windows.Render;

namespace Melmeto.QRCode.Windows.Arty
{
    internal static class LogoCodeCompositor
    {
        public static Bitmap FloatCodeOverLogo(
            Bitmap codeMatrixBitmap,
            Bitmap originalLogo, 
            Point codeLocation, 
            Point logoLocation, 
            int resizeLogoWidthTo, 
            Color backColor, 
            ref Size inOutLogoSize)
        {
            if(null == codeMatrixBitmap)
            {
                throw new ArgumentException("codeMatrixBitmap cannot be null");
            }

            // Zero and negative widths are rejected here, so the later positive-width test always
            // holds and a given logo is always resized.
            if(1 > resizeLogoWidthTo)
            {
                throw new ArgumentException("resizeMinLogoSideTo must be greater than zero");
            }

            Bitmap logo = null;
            if (null != originalLogo)
            {
                // Working on a clone leaves disposal of the caller's logo to the caller; the clone
                // is disposed after drawing.
                logo = (Bitmap)originalLogo.Clone();
                
                if (0 < resizeLogoWidthTo)
                {
                    // Height keeps the aspect ratio and is truncated, e.g. a 300x200 logo resized
                    // to width 150 becomes 150x100.
                    var resizedLogo = logo.HighQualityResize(new Size(resizeLogoWidthTo, (int)(resizeLogoWidthTo * ((double)originalLogo.Height / (double)originalLogo.Width))));
                    logo.Dispose();
                    logo = resizedLogo;
                }

                // Reports the final logo size back through the ref parameter; without a logo the
                // caller's value is left unchanged.
                inOutLogoSize = logo.Size;
            }

            // Without a logo these stay zero, so the canvas fits the code alone.
            var logoRight = 0;
            var logoBottom = 0;
            var codeRight = codeMatrixBitmap.Width + codeLocation.X;
            var codeBottom = codeMatrixBitmap.Height + codeLocation.Y;

            if (null != originalLogo)
            {
                logoRight = logo.Width + logoLocation.X;
                logoBottom = logo.Height + logoLocation.Y;
            }

            // The canvas runs from 0,0 to the farthest right and bottom edge, e.g. a 500-wide code
            // at X 100 and a 400-wide logo at X 0 give 600. Anything placed at negative
            // coordinates is clipped.
            var newWidth = Math.Max(logoRight, codeRight);
            var newHeight = Math.Max(logoBottom, codeBottom);
            
            var floatingCodeOverLogo = new Bitmap(newWidth, newHeight);

            using (var graphics = Graphics.FromImage(floatingCodeOverLogo))
            {
                graphics.PixelOffsetMode = PixelOffsetMode.Half;

                // Clearing first makes every area outside both images, and any transparent pixels,
                // show backColor.
                graphics.Clear(backColor);

                if (originalLogo != null)
                {
                    // The logo is drawn before the code, so the code covers it where they overlap.
                    graphics.DrawImage(logo, logoLocation.X, logoLocation.Y, logo.Width, logo.Height);
                    logo.Dispose();
                }

                graphics.DrawImage(codeMatrixBitmap, codeLocation.X, codeLocation.Y, codeMatrixBitmap.Width, codeMatrixBitmap.Height);
            }
            
            return floatingCodeOverLogo;
        }

        public static Bitmap InsetLogoIntoCode(Bitmap codeMatrixBitmap,
                                               Bitmap originalLogo,
                                               Color backColor,
                                               FixedCellSize cellSize,
                                               bool cutOutLogo,
                                               float overwritableRatio,
                                               float scalingApplied)
        {
            if (codeMatrixBitmap == null)
            {
                throw new ArgumentException("codeMatrixBitmap cannot be null");
            }

            if (cellSize == null)
            {
                throw new ArgumentException("cellSize cannot be null");
            }

            // The clone gives a bitmap with the code's size; it is then cleared and redrawn rather
            // than used as is.
            var codeStencil = (Bitmap)codeMatrixBitmap.Clone();

            using (var graphics = Graphics.FromImage(codeStencil))
            {
                // Redrawing the code over backColor flattens its transparent parts onto that
                // colour before the logo goes on top.
                graphics.Clear(backColor);
                graphics.DrawImage(codeMatrixBitmap, 0, 0);

                if (originalLogo != null)
                {
                    // Despite its name, cellWidthMinusQuietZone holds the logo's pixel area, width
                    // times height.
                    var cellWidthMinusQuietZone = originalLogo.Width * originalLogo.Height;

                    // A logo with zero area leaves just the flattened code; returning from inside
                    // the using still disposes the graphics.
                    if (0 == cellWidthMinusQuietZone)
                    {
                        return codeStencil;
                    }

                    // Chooses the scale so the logo's area becomes overwritableRatio of the code's
                    // area, e.g. a 500x500 code, ratio 0.1 and a 200x100 logo give sqrt(0.1 *
                    // 250000 / 20000) ≈ 1.118, about 223x111 before parity.
                    var logoReductionRatio = (float)Math.Sqrt(overwritableRatio * codeMatrixBitmap.Height * codeMatrixBitmap.Width / cellWidthMinusQuietZone);

                    InsetLogo(codeMatrixBitmap, originalLogo, backColor, cellSize, cutOutLogo, logoReductionRatio, scalingApplied, graphics);
                }
            }

            return codeStencil;
        }

        private static void InsetLogo(Image codeMatrixBitmap, Bitmap originalLogo, Color backColor, FixedCellSize cellSize, bool cutOutLogo, float logoReductionRatio, float scalingApplied, Graphics graphics)
        {
            var logoWidth = (int)(originalLogo.Width * logoReductionRatio);
            // Passes whether the code width is even. When logo and code widths share parity, the
            // centring offset in DrawImageCentred is a whole number of pixels.
            logoWidth = SizeExtensions.MatchParity(codeMatrixBitmap.Width % 2 == 0, logoWidth);
            var logoHeight = (int)(originalLogo.Height * logoReductionRatio);
            logoHeight = SizeExtensions.MatchParity(codeMatrixBitmap.Height % 2 == 0, logoHeight);

            using (var resizedLogo = originalLogo.HighQualityResize(new Size(logoWidth, logoHeight)))
            {
                graphics.HighQualityForDrawing();
                
                // Cut-out mode pads the resized logo with backColor to an odd number of scaled
                // cells, so the blanked region around the logo spans whole cells rather than
                // partial ones.
                if (cutOutLogo)
                {
                    using (var justifiedBitmap = LogoJustifier.CreateJustifiedImage(
                        cellSize.CellSize,
                        resizedLogo,
                        backColor,
                        scalingApplied))
                    {
                        // SourceOver lets transparent logo pixels keep the code visible
                        // underneath.
                        graphics.CompositingMode = CompositingMode.SourceOver;
                        
                        // The default two-step resize applies here, so the justified image is
                        // first enlarged to multiples of 16 pixels and then drawn into the centred
                        // rectangle.
                        graphics.DrawImageCentred(justifiedBitmap, 1.0f, codeMatrixBitmap.Size);
                    }
                }
                else
                {
                    graphics.CompositingMode = CompositingMode.SourceOver;

                    graphics.DrawImageCentred(resizedLogo,
                        1.0f,
                        codeMatrixBitmap.Size);
                }
            }
        }
        
        public static Bitmap InterleaveLogoWithCode(Bitmap codeMatrixBitmap,
                                                    Bitmap originalLogo,
                                                    Color backColor)
        {
            if (codeMatrixBitmap == null)
            {
                throw new ArgumentException("codeMatrixBitmap cannot be null");
            }
            
            // The result always has exactly the code bitmap's size.
            var compositeImage = new Bitmap(codeMatrixBitmap.Width, codeMatrixBitmap.Height);

            using (var graphics = Graphics.FromImage(compositeImage))
            {
                graphics.Clear(backColor);

                if (originalLogo != null)
                {
                    var xScalingRequired = (double)originalLogo.Width / (double)codeMatrixBitmap.Width;
                    var yScalingRequired = (double)originalLogo.Height / (double)codeMatrixBitmap.Height;
                    // The larger of the two ratios decides, so the logo fits inside the code while
                    // keeping its aspect, e.g. 1000x500 into 500x500 gives factors 2 and 1, so 0.5
                    // and a 500x250 target.
                    var scalingFactor = 1.0f / Math.Max(xScalingRequired, yScalingRequired);

                    // Only the code width's evenness is passed, and it is used for both
                    // dimensions.
                    var logoResizeTarget = originalLogo.Size.ScaleAndMatchParity(
                        scalingFactor,
                        codeMatrixBitmap.Width % 2 == 0);

                    using (var resizedLogo = originalLogo.HighQualityResize(logoResizeTarget))
                    {
                        // The two-step resize is turned off because the logo was already resized
                        // to its target.
                        graphics.DrawImageCentred(resizedLogo, 1.0f, codeMatrixBitmap.Size, false);
                    }
                }
                // The code is drawn last at full size with zero offset, so the logo only shows
                // through the code's transparent pixels.
                graphics.DrawImageCentred(codeMatrixBitmap, 1.0f, codeMatrixBitmap.Size, false);
            }

            return compositeImage;
        }
    }
}
