/*
 * Draws a policy caption as vertical text on a blue gradient band. Render enlarges the shape's
 * bounds vertically when its parent cell spans fewer than two rows, converts them to pixels, and
 * paints gradient and rotated text into an off-screen bitmap that is then copied unscaled onto the
 * target graphics. Captions too tall for the band are shortened with an ellipsis before drawing.
 * Size starts at 2 by 2 until SetSize replaces it, and the shape offers no actions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using Melmeto.Common.UI.Diagram;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes
{
	class PolicyCaptionShape : Shape
	{
		private SizeF size;

		public override System.Drawing.SizeF Size
		{
			get
			{
				return size;
			}
		}

        public string Caption { get; set; }

        public PolicyCaptionShape(Diagram site, Cell cell, string caption): base(site, cell)
		{
			size = new SizeF(2, 2);
            Caption = caption;
		}

        public override IList<ShapeAction> Actions
        {
            get
            {
                // A new empty list is returned on every read.
                return new List<ShapeAction>();
            }
        }

		public override void Render(System.Drawing.Graphics g, System.Drawing.Rectangle clipRect)
		{
			base.Render(g, clipRect);

            RectangleF renderRectangle = Bounds;
            // Render requires the parent element to be a Cell, since its row span and row margin
            // are read below.
            Cell parentCell = ParentElement as Cell;

            // background rectangle
            if (parentCell.RowSpan < 2)
            {
                // Inflate grows the top and the bottom by this amount each, so height rises by
                // four margins: with MarginTop 0.5, each side gains 1 and height gains 2.
                renderRectangle.Inflate(0, parentCell.Row.MarginTop * 2);
            }
            Rectangle backgroundBounds = this.Site.Convert(renderRectangle);

            // The bitmap matches the converted pixel bounds, so it is drawn at that location
            // without scaling.
            using (Bitmap bmp = new Bitmap(backgroundBounds.Width, backgroundBounds.Height))
            {
                using (Graphics backgroundRectangleGraphics = Graphics.FromImage(bmp))
                {
                    Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

                    // caption text
                    using (LinearGradientBrush lgb = new LinearGradientBrush(rect, Color.FromArgb(226, 239, 255), Color.FromArgb(177, 211, 254), 0F))
                    {
                        backgroundRectangleGraphics.FillRectangle(lgb, rect);

                        // text to draw state format
                        StringFormat textFormat = new StringFormat();
                        textFormat.Alignment = StringAlignment.Center;
                        textFormat.LineAlignment = StringAlignment.Center;
                        // Vertical text is combined with the 180-degree rotation below so the
                        // caption reads along the band's height.
                        textFormat.FormatFlags = StringFormatFlags.DirectionVertical | StringFormatFlags.NoWrap;
                        textFormat.Trimming = StringTrimming.None;

                        // Translating by the full size before rotating maps each point (x, y) to
                        // (w-x, h-y), keeping the layout rectangle over the same bitmap area.
                        backgroundRectangleGraphics.TranslateTransform(rect.Width, rect.Height);
                        backgroundRectangleGraphics.RotateTransform(180);
                        // Trimming is measured under the same transform and format used for
                        // drawing.
                        var trimmedCaption = TrimVerticalStringToFit(backgroundRectangleGraphics, rect, textFormat, Caption);
                        backgroundRectangleGraphics.DrawString(trimmedCaption, SystemFonts.CaptionFont, SystemBrushes.WindowText, rect, textFormat);
                        textFormat.Dispose();
                        backgroundRectangleGraphics.TranslateTransform(-rect.Width, -rect.Height);

                        g.DrawImageUnscaled(bmp, backgroundBounds.Location);
                    }
				}
			}
		}

		/// <summary>
		/// When the caption is too tall, characters are removed from its end until the shortened
		/// text plus "..." fits, then the ellipsis is appended; a caption that already fits is
		/// returned unchanged.
		/// </summary>
		private static string TrimVerticalStringToFit(Graphics gr, Rectangle newRect, StringFormat sf, string captionToTrim)
		{
			if (IsVerticalStringTooTall(gr, newRect, sf, captionToTrim))
			{
				while (IsVerticalStringTooTall(gr, newRect, sf, captionToTrim + "..."))
				{
					captionToTrim = captionToTrim.Substring(0, captionToTrim.Length -1);
				}
				captionToTrim += "...";
			}
			return captionToTrim;
		}

		private static bool IsVerticalStringTooTall(Graphics gr, Rectangle newRect, StringFormat sf, string verticalCaption)
		{
			// Measures with the rectangle's width as layout width and compares the resulting
			// height with the rectangle's height.
			return gr.MeasureString(verticalCaption, SystemFonts.CaptionFont, newRect.Width, sf).Height > newRect.Height;
		}

		/// <summary>
		/// Replaces the size reported by Size.
		/// </summary>
		public void SetSize(SizeF newSize)
		{
			size = newSize;
		}
	}
}
