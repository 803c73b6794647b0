/*
 * The logo picker's zoomable picture. ScalablePictureBox is the scrolling frame; the
 * ScalablePictureBoxImp inside it draws the picture stretched to its own size, which the frame
 * sets from the zoom: a fixed percentage, or fit (at most 100 percent, shrunk to the frame). Each
 * layout reports the zoom rate and whether the whole picture shows. In colour picker mode a click
 * on the picture raises ColorPicked with the colour of the pixel under the mouse, made opaque.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Melmeto.Common.Imaging;

namespace Melmeto.Common.UI.Toolbar.ColorPickers
{
    /// <summary>
    /// Has no sizing logic of its own: only the owning ScalablePictureBox sets its Bounds, and
    /// painting fills whatever client rectangle results.
    /// </summary>
    internal class ScalablePictureBoxImp : Control
    {
        /// <summary>
        /// zoomRate is the percentage LayoutPicture settled on and is never below 1.
        /// isFullPictureShown is true when the scaled picture fits inside the padded client area
        /// without scrolling.
        /// </summary>
        public delegate void ZoomRateChangedEventHandler(int zoomRate, bool isFullPictureShown);

        private Image picture;

        public ScalablePictureBoxImp()
        {
            // The stretch depends on the control's size, so ResizeRedraw repaints the whole
            // picture whenever the frame moves or resizes it. Double buffering with all painting
            // in WM_PAINT keeps that repaint from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Image Picture
        {
            get { return picture; }
            // This only repaints. The frame's Picture setter follows with LayoutPicture, which
            // sizes this control to the new image.
            set
            {
                picture = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (picture == null)
                return;
            // Nearest-neighbour keeps each source pixel a hard-edged square when zoomed in. The
            // half-pixel offset keeps the outer rows and columns from being cut by half a pixel.
            e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
            e.Graphics.PixelOffsetMode = PixelOffsetMode.Half;
            e.Graphics.DrawImage(picture, ClientRectangle);
        }
    }

    internal class ScalablePictureBox : UserControl
    {
        private readonly ScalablePictureBoxImp imp = new ScalablePictureBoxImp();

        /// <summary>
        /// The chosen percentage; 0 means fit.
        /// </summary>
        private int zoomScale;

        private bool inColorPickerMode;

        public event ScalablePictureBoxImp.ZoomRateChangedEventHandler ZoomRateChanged;

        public event SelectedColorChangedEvent ColorPicked;

        public ScalablePictureBox()
        {
            // AutoScroll gives scroll bars when the child is larger than the client area.
            // LayoutPicture adds AutoScrollPosition so a relayout keeps the current scroll offset.
            AutoScroll = true;
            imp.MouseClick += imp_MouseClick;
            Controls.Add(imp);
        }

        public Image Picture
        {
            get { return imp.Picture; }
            set
            {
                imp.Picture = value;
                LayoutPicture();
            }
        }

        public bool InColorPickerMode
        {
            get { return inColorPickerMode; }
            set
            {
                inColorPickerMode = value;
                imp.Cursor = value ? Cursors.Cross : Cursors.Default;
            }
        }

        public void SetZoomToFit()
        {
            zoomScale = 0;
            LayoutPicture();
        }

        /// <summary>
        /// A percent of 0 behaves like SetZoomToFit, and LayoutPicture raises any negative value to
        /// 1.
        /// </summary>
        public void SetZoomScale(int percent)
        {
            zoomScale = percent;
            LayoutPicture();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Fit mode and centring both depend on ClientSize, so every resize recomputes the
            // bounds.
            LayoutPicture();
        }

        private void LayoutPicture()
        {
            var picture = imp.Picture;
            if (picture == null)
            {
                imp.Size = Size.Empty;
                return;
            }

            // Each side is clamped to 1 so a collapsed frame still yields a positive area for the
            // fit calculation.
            var area = new Size(Math.Max(1, ClientSize.Width - Padding.Horizontal), Math.Max(1, ClientSize.Height - Padding.Vertical));
            int rate = zoomScale;
            if (rate == 0)
                rate = Math.Min(100, Math.Min(area.Width * 100 / picture.Width, area.Height * 100 / picture.Height));
            rate = Math.Max(1, rate);

            // At 50 percent, 800x600 becomes 400x300. Max(1, ...) keeps a very small rate from
            // producing a zero-sized control.
            var size = new Size(Math.Max(1, picture.Width * rate / 100), Math.Max(1, picture.Height * rate / 100));
            bool full = size.Width <= area.Width && size.Height <= area.Height;
            // A side smaller than the area is centred, so 300 high in 400 gives a top offset of
            // 50. A larger side starts at the padding, and AutoScrollPosition (zero or negative)
            // shifts it by the current scroll.
            imp.Bounds = new Rectangle(
                AutoScrollPosition.X + Padding.Left + Math.Max(0, (area.Width - size.Width) / 2),
                AutoScrollPosition.Y + Padding.Top + Math.Max(0, (area.Height - size.Height) / 2),
                size.Width, size.Height);

            // This is raised on every layout, including plain resizes, even when the rate is
            // unchanged.
            if (ZoomRateChanged != null)
                ZoomRateChanged(rate, full);
        }

        private void imp_MouseClick(object sender, MouseEventArgs e)
        {
            var picture = imp.Picture;
            if (!inColorPickerMode || picture == null)
                return;

            // This maps control coordinates to picture pixels. A 400-wide view of an 800-wide
            // picture turns a click at x=199 into 199*800/400 = 398. Min clamps to the last
            // column.
            int x = Math.Min(picture.Width - 1, e.X * picture.Width / imp.Width);
            int y = Math.Min(picture.Height - 1, e.Y * picture.Height / imp.Height);
            Color color;
            // Images that are not Bitmaps are rendered into a temporary Bitmap on each click, and
            // it is disposed as soon as the pixel is read.
            var bitmap = picture as Bitmap;
            if (bitmap != null)
                color = bitmap.GetPixel(x, y);
            else
                using (bitmap = new Bitmap(picture))
                    color = bitmap.GetPixel(x, y);

            // The sender is the frame, not the inner control that received the click.
            if (ColorPicked != null)
                ColorPicked(this, new ColorChangedEventArgs(Color.FromArgb(color.R, color.G, color.B)));
        }
    }
}
