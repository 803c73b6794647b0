/*
 * Draws one colour square for the palette rows as a small double-buffered user control. The
 * control keeps a Normal/Hover state driven by mouse enter and leave, plus a Selected flag gated
 * by CanBeSelected. Every change to hover state, selection or colour invalidates the control so
 * the Paint handler redraws it. Painting fills the square and can write the Text to its right. It
 * then draws either a partial plain border, a selection outline or a hover outline, adding a
 * lighter inner outline whenever the item is selected or hovered.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melmeto.Common.UI.Toolbar
{
    /// <summary>
    /// Standard Office 2007 color item.
    /// </summary>
    [ToolboxItem(false)]
    class ColorItem : UserControl
    {
        /// <summary>
        /// Tracks only whether the mouse is over the item; selection is held separately in
        /// m_Selected.
        /// </summary>
        enum ControlState { Normal, Hover }

        ControlState state;

        #region Components Designer

        /// <summary>
        /// Hooks the mouse and paint handlers and sets a default size of 13 by 13. That matches the
        /// default ColorIconSize, so the swatch fills the whole control.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ColorItem
            // 
            this.Margin = new Padding(2, 0, 2, 0);
            this.Padding = new Padding(0);
            this.Size = new Size(13, 13);
            this.MouseLeave += ColorItem_MouseLeave;
            this.Paint += ColorItem_Paint;
            this.MouseEnter += ColorItem_MouseEnter;
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties

        bool m_Selected;
        bool m_CanBeSelected = true;

        /// <summary>
        /// Gets or sets selected state.
        /// </summary>
        public bool Selected
        {
            get
            {
                // A non-selectable item always reports false, even when m_Selected was set, so it
                // never draws selection outlines.
                if (!CanBeSelected)
                    return false;

                return m_Selected;
            }
            set
            {
                this.m_Selected = value;
                // Invalidate queues a repaint so the outline change becomes visible.
                this.Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets whether or not this color item can be selected.
        /// </summary>
        public bool CanBeSelected
        {
            get
            {
                return this.m_CanBeSelected;
            }
            set
            {
                // Changing this neither repaints nor clears the hover state; it affects the next
                // mouse enter and the next read of Selected.
                this.m_CanBeSelected = value;
            }
        }


        /// <summary>
        /// Gets or sets all borders to display.
        /// </summary>
        AnchorStyles m_Borders;
        /// <summary>
        /// Gets or sets all borders to display.
        /// </summary>
        public AnchorStyles Borders
        {
            // These flags choose which sides of the plain border are drawn, and only in the
            // normal, unselected state; any combination of Left, Right, Top and Bottom is
            // honoured.
            get { return m_Borders; }
            set { m_Borders = value; }
        }

        /// <summary>
        /// Gets or sets the inner selection color.
        /// </summary>
        Color m_InnerSelectionColor;
        /// <summary>
        /// Gets or sets the inner selection color.
        /// </summary>
        public Color InnerSelectionColor
        {
            get { return m_InnerSelectionColor; }
            // Like the other colour setters here, this does not invalidate, so a new value appears
            // at the next repaint.
            set { m_InnerSelectionColor = value; }
        }

        /// <summary>
        /// Gets or sets the selection color, which is drawn around selected item and when selected item is hovered.
        /// </summary>
        Color m_SelectionColor;
        /// <summary>
        /// Gets or sets the selection color, which is drawn around selected item and when selected item is hovered.
        /// </summary>
        public Color SelectionColor
        {
            get { return m_SelectionColor; }
            set { m_SelectionColor = value; }
        }

        /// <summary>
        /// Gets or sets the border color when item is hovered.
        /// </summary>
        Color m_HoverColor;
        /// <summary>
        /// Gets or sets the border color when item is hovered.
        /// </summary>
        public Color HoverColor
        {
            get { return m_HoverColor; }
            set { m_HoverColor = value; }
        }

        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        Color m_BorderColor;
        /// <summary>
        /// Gets or sets the border color.
        /// </summary>
        public Color BorderColor
        {
            get { return m_BorderColor; }
            set { m_BorderColor = value; }
        }

        /// <summary>
        /// Inside this class the name Color means this property where an instance member fits, and
        /// System.Drawing.Color for static calls such as Color.FromArgb.
        /// </summary>
        Color m_Color;
        /// <summary>
        /// Gets or sets the actual color this item represents.
        /// </summary>
        public Color Color
        {
            get { return m_Color; }
            set
            {
                this.m_Color = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Read only during painting, where it decides whether the Text is drawn beside the square.
        /// </summary>
        bool m_DisplayColorName;
        /// <summary>
        /// Gets or sets whether or not to display the name of the color.
        /// </summary>
        public bool DisplayColorName
        {
            get { return m_DisplayColorName; }
            set { m_DisplayColorName = value; }
        }

        /// <summary>
        /// Size of the filled square, drawn from the control's top-left corner; a size smaller than
        /// the control leaves room for the name text.
        /// </summary>
        Size m_ColorIconSize;
        /// <summary>
        /// Gets or sets the size of the internal colored square when unselected.
        /// </summary>
        public Size ColorIconSize
        {
            get { return m_ColorIconSize; }
            set { m_ColorIconSize = value; }
        }

        #endregion

        public ColorItem()
        {
            InitializeComponent();
            // Double buffering with AllPaintingInWmPaint draws the background and the Paint
            // handler off-screen in one pass, so repaints on hover do not flicker.
            this.DoubleBuffered = true;

            DisplayColorName = false;
            ColorIconSize = new Size(13, 13);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            // SupportsTransparentBackColor must be on before BackColor is set to Transparent
            // below; Windows Forms rejects a transparent BackColor otherwise.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            state = ControlState.Normal;

            // All four sides by default, so an item used on its own gets a full box.
            Borders = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.BackColor = Color.Transparent;
            this.Color = SystemColors.Control;
            this.BorderColor = Color.FromArgb(212, 208, 200);
            this.SelectionColor = Color.FromArgb(254, 128, 62);
            this.HoverColor = Color.FromArgb(255, 166, 76);
            this.InnerSelectionColor = Color.FromArgb(255, 195, 116);
        }

        #region Event Handlers

        /// <summary>
        /// Draws the colored square.
        /// </summary>
        void ColorItem_Paint(object sender, PaintEventArgs e)
        {
            // One pixel smaller than the client area because DrawRectangle covers width + 1
            // pixels. On a 13 by 13 item the bounds are 0,0,12,12 and the outline lands on pixels
            // 0 to 12.
            Rectangle drawingBounds = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
            // The square is filled first so the outlines drawn afterwards sit on top of its edge
            // pixels.
            Rectangle innerBound = new Rectangle(Point.Empty, ColorIconSize);
            // Grab the colored square bounds.

            using (SolidBrush colorBrush = new SolidBrush(Color))
                e.Graphics.FillRectangle(colorBrush, innerBound);
            if (DisplayColorName)
            {
                // Draw the name with ClearType smoothing.
                using (new Office2007Renderer.UseClearTypeGridFit(e.Graphics))
                {
                    // The text area starts one pixel right of the square and takes the remaining
                    // width.
                    RectangleF rect = new Rectangle(innerBound.Right + 1, 0, this.Width - innerBound.Width - 1, this.Height - 1);
                    // Grab size for vert. align.
                    SizeF nameSize = e.Graphics.MeasureString(this.Text, this.Font);
                    // The text is centred vertically at rect.Y + rect.Height/2 - textHeight/2.
                    // With Height 13 and text 13 high, that is 0 + 6 - 6.5 = -0.5.
                    using (SolidBrush textBrush = new SolidBrush(this.ForeColor))
                        e.Graphics.DrawString(this.Text, this.Font, textBrush, new PointF(rect.X, rect.Y + (rect.Height / 2) - (nameSize.Height / 2)));
                }
            }

            // The plain border appears only when the item is neither hovered nor selected; the
            // other states replace it with full outlines.
            if (this.state == ControlState.Normal && !this.Selected)
            {
                // Create a selection rectangle with the border color if not hovered, selected.

                Pen borderpen = new Pen(BorderColor);

                // Draw sides that are appropriate.
                if ((Borders & AnchorStyles.Left) == AnchorStyles.Left)
                    e.Graphics.DrawLine(borderpen, new Point(drawingBounds.X, drawingBounds.Y), new Point(drawingBounds.X, drawingBounds.Y + drawingBounds.Height));
                // Right and bottom lines use X + Width and Y + Height, which are the last pixel
                // column and row because the bounds were shrunk by one.
                if ((Borders & AnchorStyles.Right) == AnchorStyles.Right)
                    e.Graphics.DrawLine(borderpen, new Point(drawingBounds.X + drawingBounds.Width, drawingBounds.Y), new Point(drawingBounds.X + drawingBounds.Width, drawingBounds.Y + drawingBounds.Height));
                if ((Borders & AnchorStyles.Top) == AnchorStyles.Top)
                    e.Graphics.DrawLine(borderpen, new Point(drawingBounds.X, drawingBounds.Y), new Point(drawingBounds.X + drawingBounds.Width, drawingBounds.Y));
                if ((Borders & AnchorStyles.Bottom) == AnchorStyles.Bottom)
                    e.Graphics.DrawLine(borderpen, new Point(drawingBounds.X, drawingBounds.Y + drawingBounds.Height), new Point(drawingBounds.X + drawingBounds.Width, drawingBounds.Y + drawingBounds.Height));
                borderpen.Dispose();
            }

            // The selection outline is skipped while hovered, so hovering a selected item shows
            // the hover colour instead.
            if (this.Selected && this.state != ControlState.Hover)
            {
                using (Pen selectionPen = new Pen(this.SelectionColor))
                    e.Graphics.DrawRectangle(selectionPen, drawingBounds);
            }
            if (this.state == ControlState.Hover)
            {
                using (Pen selectionPen = new Pen(this.HoverColor))
                    e.Graphics.DrawRectangle(selectionPen, drawingBounds);
            }

            // Inflate(-1, -1) moves the inner outline one pixel inward: 0,0,12,12 becomes
            // 1,1,10,10, covering pixels 1 to 11.
            if (this.Selected || this.state == ControlState.Hover)
            {
                // Create a selection rectangle and lighten up the selection color.
                drawingBounds.Inflate(-1, -1);

                using (Pen innerWhitePen = new Pen(InnerSelectionColor))
                    e.Graphics.DrawRectangle(innerWhitePen, drawingBounds);
            }
        }

        /// <summary>
        /// Updates the hover state to on.
        /// </summary>
        void ColorItem_MouseEnter(object sender, EventArgs e)
        {
            // Non-selectable items stay Normal under the mouse, so they keep their plain border
            // and never get an outline.
            if (CanBeSelected)
                this.state = ControlState.Hover;
            else
                this.state = ControlState.Normal;

            this.Invalidate();
        }

        /// <summary>
        /// Updates the mouse state to off.
        /// </summary>
        void ColorItem_MouseLeave(object sender, EventArgs e)
        {
            // Leaving always returns to Normal, even for an item that never entered Hover.
            this.state = ControlState.Normal;
            this.Invalidate();
        }

        #endregion
    }
}
