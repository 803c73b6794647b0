/*
 * Draws a narrow policy caption strip: a left-to-right blue gradient with the caption written
 * vertically and turned to read bottom to top. It offers no actions, starts at 2 by 2, and takes a
 * new size through SetSize.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Melmeto.Common.UI.Diagram;

namespace Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram
{
    internal class PolicyCaptionShape : Shape
    {
        #region Fields

        private SizeF _size;

        #endregion

        #region Properties

        public string Caption { get; set; }

        public override SizeF Size
        {
            get { return _size; }
        }

        #endregion

        #region Constructors

        public PolicyCaptionShape(Diagram site, Cell cell, string caption) :
            base(site, cell)
        {
            _size = new SizeF(2, 2);
            Caption = caption;
        }

        #endregion

        #region Methods

        public override IList<ShapeAction> Actions
        {
            get
            {
                // A new empty list on each read.
                return new List<ShapeAction>();
            }
        }

        public override void Render(Graphics g, Rectangle clipRect)
        {
            base.Render(g, clipRect);

            RectangleF rect = Bounds;
            Cell cell = ParentElement as Cell;
            // A cell spanning fewer than two rows grows by twice the row's top margin above and
            // below, so a margin of 0.5 adds 2 units to the height.
            if (cell.RowSpan < 2) rect.Inflate(0, cell.Row.MarginTop * 2);

            Rectangle r = Site.Convert(rect);

            // The strip is drawn into a bitmap the size of the pixel rectangle and copied unscaled
            // at its location; a zero-sized rectangle makes the Bitmap constructor throw.
            using (Bitmap bmp = new Bitmap(r.Width, r.Height))
            {
                using (Graphics gr = Graphics.FromImage(bmp))
                {
                    Rectangle bounds = new Rectangle(0, 0, bmp.Width, bmp.Height);
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.FromArgb(226, 239, 255), Color.FromArgb(177, 211, 254), 0f))
                    {
                        gr.FillRectangle(brush, bounds);
                        
                        StringFormat format = new StringFormat();
                        format.Alignment = StringAlignment.Center;
                        format.LineAlignment = StringAlignment.Center;
                        format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.DirectionVertical;
                        format.Trimming = StringTrimming.EllipsisCharacter;

                        // Moving the origin to the bottom-right corner before rotating 180 degrees
                        // keeps the bounds on the bitmap while turning the vertical text upside
                        // down.
                        gr.TranslateTransform(bounds.Width, bounds.Height);
                        gr.RotateTransform(180);
                        gr.DrawString(Caption, SystemFonts.CaptionFont, SystemBrushes.WindowText, bounds, format);
                        format.Dispose();
                        gr.TranslateTransform(-bounds.Width, -bounds.Height);
                    
                        g.DrawImageUnscaled(bmp, r.Location);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the size returned by Size; the gradient and text follow it at the next render.
        /// </summary>
        public void SetSize(SizeF newSize)
        {
            _size = newSize;
        }

        #endregion
    }
}
