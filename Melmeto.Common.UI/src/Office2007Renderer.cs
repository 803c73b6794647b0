/*
 * Tool strip renderer in the Office 2007 colours of Office2007ColorTable, with the shared
 * button-background painter that the push buttons, the diagram and the colour items use.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Windows.Forms;

    public class Office2007Renderer : ToolStripProfessionalRenderer
    {
        private static readonly Office2007ColorTable colors = new Office2007ColorTable();

        public Office2007Renderer() : base(new Office2007ColorTable())
        {
            RoundedEdges = true;
        }

        /// <summary>
        /// Switches a Graphics to ClearType text with grid fitting while in scope, restoring the
        /// previous hint when disposed.
        /// </summary>
        public class UseClearTypeGridFit : IDisposable
        {
            private readonly Graphics graphics;
            private readonly TextRenderingHint oldHint;

            public UseClearTypeGridFit(Graphics g)
            {
                graphics = g;
                oldHint = g.TextRenderingHint;
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            }

            public void Dispose()
            {
                graphics.TextRenderingHint = oldHint;
            }
        }

        /// <summary>
        /// Paints a button face: pressed, checked or selected (hot) states get the orange
        /// gradients and a border; a plain enabled button gets nothing.
        /// </summary>
        public static void DrawBackgroundOffice2007(Graphics g, Rectangle bounds, bool pressed, bool selected, bool enabled)
        {
            DrawBackgroundOffice2007(g, bounds, pressed, selected, enabled, false);
        }

        public static void DrawBackgroundOffice2007(Graphics g, Rectangle bounds, bool pressed, bool selected, bool enabled, bool isChecked)
        {
            if (bounds.Width <= 1 || bounds.Height <= 1)
                return;

            Color begin, middle, end, border;
            if (!enabled)
            {
                if (!selected && !isChecked)
                    return;
                begin = middle = end = Color.FromArgb(235, 235, 235);
                border = Color.FromArgb(190, 190, 190);
            }
            else if (pressed)
            {
                begin = colors.ButtonPressedGradientBegin;
                middle = colors.ButtonPressedGradientMiddle;
                end = colors.ButtonPressedGradientEnd;
                border = colors.ButtonPressedBorder;
            }
            else if (isChecked)
            {
                begin = colors.ButtonCheckedGradientBegin;
                middle = colors.ButtonCheckedGradientMiddle;
                end = colors.ButtonCheckedGradientEnd;
                border = colors.ButtonSelectedHighlightBorder;
            }
            else if (selected)
            {
                begin = colors.ButtonSelectedGradientBegin;
                middle = colors.ButtonSelectedGradientMiddle;
                end = colors.ButtonSelectedGradientEnd;
                border = colors.ButtonSelectedHighlightBorder;
            }
            else
            {
                return;
            }

            Rectangle top = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height / 2);
            Rectangle bottom = new Rectangle(bounds.X, top.Bottom, bounds.Width, bounds.Height - top.Height);
            if (top.Height > 0)
                using (Brush b = new LinearGradientBrush(new Rectangle(top.X, top.Y - 1, top.Width, top.Height + 2), begin, middle, LinearGradientMode.Vertical))
                    g.FillRectangle(b, top);
            if (bottom.Height > 0)
                using (Brush b = new LinearGradientBrush(new Rectangle(bottom.X, bottom.Y - 1, bottom.Width, bottom.Height + 2), middle, end, LinearGradientMode.Vertical))
                    g.FillRectangle(b, bottom);
            using (Pen p = new Pen(border))
                g.DrawRectangle(p, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
        }

        /// <summary>
        /// Paints the face of a drop-down button item in its current state.
        /// </summary>
        public void RenderToolDropButtonBackground(Graphics g, ToolStripItem item, ToolStrip toolStrip)
        {
            OnRenderDropDownButtonBackground(new ToolStripItemRenderEventArgs(g, item));
        }
    }
}
