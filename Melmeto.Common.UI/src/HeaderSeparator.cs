/*
 * Paints a fixed-height header strip: a light filled background, a grey line along the bottom edge
 * and the Text drawn vertically centred and inset by TextMargin.Left. Text, Font, TextMargin and
 * AutoSize are overridden or redeclared so that every change calls Refresh. Refresh invalidates
 * the panel, so OnPaint redraws with the new values on the next paint. The constructor sets
 * defaults for margin, height, font and colour, and it disables the panel.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

namespace Melmeto.Common.UI
{
    /// <summary>
    /// Header Separator Panel
    /// </summary>
    [ToolboxItem(true)]
    public class HeaderSeparator : Panel
    {
        #region Fields

        /// <summary>
        /// Local Text
        /// </summary>
        private string m_Text = string.Empty;

        /// <summary>
        /// Local text margin.
        /// </summary>
        private Padding m_TextMargin;

        /// <summary>
        /// Local font.
        /// </summary>
        private Font m_Font;

        #endregion 

        #region Results
        /// <summary>
        /// Text that will be placed in header
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Localizable(true)]
        public override string Text
        {
            get
            {
                // Backed by m_Text rather than the base property, so this value is what OnPaint
                // measures and draws.
                return m_Text;
            }
            set // Sets the changed Text
            {
                m_Text = value;
                // Only queues a repaint; the drawing happens later in OnPaint.
                Refresh();
            }
        }

        /// <summary>
        /// Not Important Item
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool AutoSize
        {
            get
            {
                // Forwards to the base property; the setter adds a repaint.
                return base.AutoSize;
            }
            set// Sets the changed AutoSize Attribute
            {
                base.AutoSize = value;
                Refresh();
            }
        }

        /// <summary>
        /// Sets the padding for the margins in the Text.
        /// </summary>
        public Padding TextMargin
        {
            get
            {
                return m_TextMargin;
            }
            set // Sets the changed TextMargin padding.
            {
                m_TextMargin = value;
                // OnPaint reads only the Left side, as the horizontal text inset; the other sides
                // are stored but unused when painting.
                Refresh();
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public HeaderSeparator()
        {
            // Setting up defaults
            TextMargin = new Padding(10, Margin.Top, Margin.Right, Margin.Bottom);
            // The default TextMargin set just above gives a 10-pixel left inset and copies the
            // panel's Margin for the other sides. The width is kept and the height fixed at 19
            // pixels.
            AutoSize = false;
            Size = new Size(Size.Width, 19);

            // Sets the default Font.
            Font = new Font(SystemFonts.MenuFont, FontStyle.Bold);

            // Sets the default ForeColor
            ForeColor = SystemColors.MenuText;

            // Disable the panel on default designer.
            Enabled = false;
        }
        #endregion

        #region Font
        /// <summary>
        /// Backed by m_Font, so the bold menu font set in the constructor is what OnPaint measures
        /// and draws with until replaced.
        /// </summary>
        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)][SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:ElementsMustAppearInTheCorrectOrder", Justification = "Uses same property structure as upper.")]
        public override Font Font
        {
            get { return m_Font; }
            set { m_Font = value; Refresh(); }
        }
        #endregion

        #region Paint
        /// <summary>
        /// Repainting the Header, using Office 2007 Colors.
        /// </summary>
        /// <param name="e">PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // With Height 19, rect is 18 pixels high and excludes the last row and column. The
            // bottom line runs at y = 18 from x = 0 to Width - 2. A 16-pixel-high text is drawn at
            // y = 18 / 2 - 16 / 2 = 1, where 18 / 2 is integer division.
            try
            {
                // Sets the Panel background
                Rectangle rect = new Rectangle(0, 0, Width - 1, Height - 1);

                // Drawing the first Line
                Point point1 = new Point(0, Height - 1);
                // The line stops one pixel short of the fill's right edge.
                Point point2 = new Point(Width - 2, Height - 1);

                // Fill the rect
                // The fill covers every row except the last, which the bottom line then occupies.
                using (Brush rectBrush = new SolidBrush(Color.FromArgb(221, 231, 238)))
                    e.Graphics.FillRectangle(rectBrush, rect);

                // Draw the bottom line.
                using (Pen linePen = new Pen(Color.FromArgb(197, 197, 197)))
                    e.Graphics.DrawLine(linePen, point1, point2);

                // First we need to caluclate the string size.
                SizeF textSize = e.Graphics.MeasureString(Text, Font);

                // Next we need the brush to colour the text
                Brush textBrush = new SolidBrush(Color.FromArgb(21, 66, 139));

                // Painting the Text
                PointF textPoint = new PointF(TextMargin.Left, (rect.Height / 2) - (textSize.Height / 2));

                // Default Graphics
                using (new Office2007Renderer.UseClearTypeGridFit(e.Graphics))
                {
                    // Drawing happens inside a using scope of
                    // Office2007Renderer.UseClearTypeGridFit on this Graphics, which is disposed
                    // right after DrawString.
                    e.Graphics.DrawString(Text, Font, textBrush, textPoint);
                }

                textBrush.Dispose();
            }
            catch
            {
            }
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Refresh the Header
        /// </summary>
        protected void Refresh()
        {
            // this method no longer invalidates the entire form when the panel is in the designer.
            Invalidate();
        }
        #endregion
    }
}
