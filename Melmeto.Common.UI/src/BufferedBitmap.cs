/*
 * An off-screen bitmap for flicker-free painting: draw on Graphics, then Render copies the whole
 * picture to the target in one step at the bounds it was made for.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    internal sealed class BufferedBitmap : IDisposable
    {
        private readonly Rectangle bounds;
        private readonly Bitmap bitmap;
        private readonly Graphics graphics;

        /// <summary>
        /// A buffer for painting the given bounds of the device context hdc.
        /// </summary>
        public BufferedBitmap(IntPtr hdc, Rectangle bounds)
        {
            this.bounds = bounds;
            bitmap = new Bitmap(Math.Max(1, bounds.Width), Math.Max(1, bounds.Height), PixelFormat.Format32bppArgb);
            graphics = Graphics.FromImage(bitmap);
            graphics.TranslateTransform(-bounds.X, -bounds.Y);
        }

        public Graphics Graphics
        {
            get { return graphics; }
        }

        public void Render(Graphics target)
        {
            target.DrawImageUnscaled(bitmap, bounds.Location);
        }

        public void Dispose()
        {
            graphics.Dispose();
            bitmap.Dispose();
        }
    }
}
