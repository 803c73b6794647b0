/*
 * Paints a menu item entirely by itself: a background from Office2007Renderer, an optional side
 * bar, the text shifted right by TextMargin, the item image, and a colour swatch framed in two
 * colours when ColorSelected is set. Setters of the colour, selection and margin properties call
 * Refresh, which invalidates the item so the next OnPaint shows the change, and mouse enter and
 * leave toggle HotTrack and repaint.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace Melmeto.Common.UI.Toolbar
{
    [ToolboxItem(false)]
    internal class ToolStripColorMenuItem : ToolStripMenuItem
    {
        bool m_HotTrack;
        /// <summary>
        /// Swatch fill colour; starts black, and Color.Empty hides the swatch.
        /// </summary>
        Color m_SelectedColor;
        /// <summary>
        /// When true, OnPaint draws an outer and an inner frame around the swatch.
        /// </summary>
        bool m_ColorSelected;
        Color m_InnerSelectionColor;
        Color m_SelectionColor;
        /// <summary>
        /// The default left margin of 24 pixels places the text to the right of the swatch.
        /// </summary>
        Padding m_TextMargin;
        bool m_DrawSideBar;

        public Color SelectedColor
        {
            get { return m_SelectedColor; }
            set { m_SelectedColor = value; this.Refresh(); }
        }
        [DefaultValue(false)]
        public bool ColorSelected
        {
            get { return m_ColorSelected; }
            set { m_ColorSelected = value; this.Refresh(); }
        }

        public Color InnerSelectionColor
        {
            get { return m_InnerSelectionColor; }
            set { m_InnerSelectionColor = value; this.Refresh(); }
        }

        public Color SelectionColor
        {
            get { return m_SelectionColor; }
            set { m_SelectionColor = value; this.Refresh(); }
        }

        public Padding TextMargin
        {
            get { return m_TextMargin; }
            set { m_TextMargin = value; this.Refresh(); }
        }

        [DefaultValue(false)]
        public bool DrawSideBar
        {
            get { return m_DrawSideBar; }
            set { m_DrawSideBar = value; }
        }

        public ToolStripColorMenuItem()
        {
            // Assigned to the field directly, while the other defaults go through setters that
            // also call Refresh.
            m_SelectedColor = Color.Black;
            this.SelectionColor = Color.FromArgb(254, 128, 62);
            this.InnerSelectionColor = Color.FromArgb(255, 195, 116);
            m_ColorSelected = false;
            TextMargin = new Padding(24, 0, 0, 0);
        }

        public void Refresh()
        {
            // Only marks the item for repainting; drawing happens later in OnPaint.
            this.Invalidate();
        }

        public bool HotTrack
        {
            get { return m_HotTrack; }
            set { m_HotTrack = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            this.HotTrack = true;
            Refresh();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.HotTrack = false;
            Refresh();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Swatch geometry derives from this: with 1, the outer frame is 17 by 17 at (3, 2),
            // the fill 16 by 16 at (4, 3) and the inner frame 15 by 15 at (4, 3), all offset by
            // Padding.
            int borderThickness = 1;
            int xShift = this.Padding.Left;
            int yShift = this.Padding.Top;

            if (DrawSideBar)
            {
                // A fixed 25 pixel column down the item's full height, edged by two lines.
                Rectangle imageMargin = new Rectangle(0, 0, 25, this.Height - 1);
                SolidBrush imageMarginBrush = new SolidBrush(Office2007Colors.ImageMarginGradientBegin);
                e.Graphics.FillRectangle(imageMarginBrush, imageMargin);
                Pen imageMarginPen = new Pen(Color.FromArgb(245, 245, 245));
                Pen imageMarginPen2 = new Pen(Color.FromArgb(197, 197, 197));
                // Left-to-right puts the edge lines on the bar's right side; right-to-left puts
                // them on its left side.
                if (this.RightToLeft != RightToLeft.Yes)
                {
                    e.Graphics.DrawLine(imageMarginPen, imageMargin.Right, imageMargin.Top, imageMargin.Right,
                                        imageMargin.Bottom);
                    e.Graphics.DrawLine(imageMarginPen2, imageMargin.Right - 1, imageMargin.Top, imageMargin.Right - 1,
                                        imageMargin.Bottom);
                }
                else
                {
                    e.Graphics.DrawLine(imageMarginPen, imageMargin.Left - 1, imageMargin.Top, imageMargin.Left - 1,
                                        imageMargin.Bottom);
                    e.Graphics.DrawLine(imageMarginPen2, imageMargin.Left, imageMargin.Top, imageMargin.Left,
                                        imageMargin.Bottom);
                }
                imageMarginBrush.Dispose();
                imageMarginPen.Dispose();
                imageMarginPen2.Dispose();
            }
            // Content box starting after the item margin and owner padding; text and image are
            // placed within it.
            Rectangle t = new Rectangle(this.Margin.Left + this.Owner.Padding.Left, this.Margin.Top, this.Width - 3,
                                        this.Height - this.Margin.Bottom - 1);
            SizeF textSize = e.Graphics.MeasureString(this.Text, this.Font);
            // Centres the text vertically plus TextMargin; e.g. t at y 0 with height 21, zero top
            // margin and text 15 high gives y = 0 + 10 - 7 + 1 = 4.
            Point textLoc = new Point(t.X + TextMargin.Left, t.Y + TextMargin.Top + t.Height / 2 - (int) (textSize.Height / 2) + 1);

            Office2007Renderer renderer = new Office2007Renderer();


            // The background is drawn first so text, image and swatch paint over it.
            renderer.RenderToolDropButtonBackground(e.Graphics, this, this.Owner);

            Color textColor = Color.FromArgb(21, 66, 139);
            if (!this.Enabled)
            {
                textColor = Color.FromArgb(167, 167, 167);
            }

            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, textLoc, textColor,
                                  TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);

            if (this.Image != null)
            {
                // Works on a new bitmap so MakeTransparent leaves the item's own Image unchanged.
                Bitmap bitmap = new Bitmap(this.Image);
                bitmap.MakeTransparent();
                // The image starts 2 pixels into the content box and is centred on it vertically.
                PointF imageLoc = new PointF(t.Left + 2, t.Top + t.Height/2 - this.Image.Height/2 + 1);
                e.Graphics.DrawImageUnscaled(bitmap, (int) imageLoc.X, (int) imageLoc.Y);
                bitmap.Dispose();
            }

            if (this.SelectedColor != Color.Empty)
            {
                // Since DrawRectangle covers width + 1 pixels, the outer frame spans offsets 3 to
                // 20, one pixel outside the fill at 4 to 19, while the inner frame traces the
                // fill's own edge pixels.
                Rectangle selectRect = new Rectangle(xShift + 3, yShift + 2, (14 + (borderThickness*3)),
                                                     (14 + (borderThickness*3)));
                Rectangle selectRectInner = new Rectangle(xShift + 4, yShift + 3, (14 + borderThickness),
                                                          (14 + borderThickness));

                Rectangle selectColor = new Rectangle(xShift + 4, yShift + 3, (14 + (borderThickness*2)),
                                                      (14 + (borderThickness*2)));
                Brush b = new SolidBrush(this.SelectedColor);
                // The fill is drawn before the frames so they stay visible on top of it.
                e.Graphics.FillRectangle(b, selectColor);
                b.Dispose();

                if (ColorSelected)
                {
                    Pen p = new Pen(SelectionColor, borderThickness);
                    e.Graphics.DrawRectangle(p, selectRect);
                    Pen p2 = new Pen(InnerSelectionColor, borderThickness);
                    e.Graphics.DrawRectangle(p2, selectRectInner);
                    p.Dispose();
                    p2.Dispose();
                }
            }
        }
    }
}
