/*
 * A link label that keeps its width and grows or shrinks its height to fit its wrapped text, used
 * for the description under a wizard page title.
 */
namespace Melmeto.Common.UI
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    public class AutoHeightLabel : LinkLabel
    {
        private bool adjusting;

        public AutoHeightLabel()
        {
            AutoSize = false;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            AdjustHeight();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdjustHeight();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            AdjustHeight();
        }

        /// <summary>
        /// With no link the text is drawn as it is measured: Mono's link label draws it in pieces placed by
        /// character ranges, which lose the letters after a character such as a bullet or a quotation mark.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Links.Count > 0)
            {
                base.OnPaint(e);
                return;
            }
            OnPaintBackground(e);
            Rectangle bounds = new Rectangle(Padding.Left, Padding.Top, Width - Padding.Horizontal, Height - Padding.Vertical);
            TextRenderer.DrawText(e.Graphics, Text, Font, bounds, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.WordBreak);
        }

        /// <summary>
        /// Measures the text wrapped at the current width and sets the height to fit it.
        /// </summary>
        private void AdjustHeight()
        {
            if (adjusting || Width <= 0)
                return;
            adjusting = true;
            try
            {
                Size measured = TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak);
                int height = measured.Height + Padding.Vertical;
                if (height != Height)
                    Height = height;
            }
            finally
            {
                adjusting = false;
            }
        }
    }
}
