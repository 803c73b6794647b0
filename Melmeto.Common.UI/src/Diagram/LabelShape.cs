/*
 * Draws a shape that is only a text caption, centred over its cell's full area including the row
 * and column margins, and that offers no actions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Melmeto.Common.UI.Diagram
{
    public class LabelShape : Shape
    {
        /// <summary>
        /// The size is fixed at 2 by 2 grid units whatever the caption length, so long text is
        /// clipped with an ellipsis.
        /// </summary>
        public override SizeF Size
        {
            get { return new SizeF(2, 2); }
        }

        #region Properties
        public string Caption { get; private set; }
        #endregion

        public LabelShape(Diagram site, Cell cell, string caption)
            : base(site, cell)
        {
            Caption = caption;
        }

        public override IList<ShapeAction> Actions
        {
            get
            {
                // Returns a new empty list on every call, so the base hover and right-click logic
                // finds no actions.
                return new List<ShapeAction>();
            }
        }

        public override void Render(Graphics g, Rectangle clipRect)
        {
            base.Render(g, clipRect);
            var shapeBounds = Bounds;
            var cell = ParentElement as Cell;
            // Widens the shape bounds by the column's left and right margins and the row's top and
            // bottom margins, so the text can use the whole cell; the parent must be a Cell.
            shapeBounds = new RectangleF(shapeBounds.X - cell.Column.MarginLeft, shapeBounds.Y - cell.Row.MarginTop,
                shapeBounds.Width + cell.Column.MarginLeft + cell.Column.MarginRight,
                shapeBounds.Height + cell.Row.MarginTop + cell.Row.MarginBottom);
            var captionRect = Site.Convert(shapeBounds);
            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Center;
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            // LineLimit shows only whole lines, and EllipsisCharacter marks the cut on the last
            // visible line.
            sf.FormatFlags = StringFormatFlags.LineLimit;
            g.DrawString(Caption, SystemFonts.CaptionFont, SystemBrushes.WindowText,captionRect, sf);
            sf.Dispose();
        }
    }
}
