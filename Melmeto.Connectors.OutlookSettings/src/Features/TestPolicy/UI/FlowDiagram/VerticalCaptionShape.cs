/*
 * Own class, written from its caller (FlowDiagram.AddRowHeaders): the row header of a policy's rows in the test
 * flow diagram. It shows the policy name written bottom to top over the whole header, and grows with the rows
 * the policy spans (SetSize).
 */
using System.Collections.Generic;
using System.Drawing;
using Melmeto.Common.UI.Diagram;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.FlowDiagram
{
    internal class VerticalCaptionShape : Shape
    {
        private SizeF size = new SizeF(1, 2);

        public VerticalCaptionShape(Diagram site, Cell cell, string caption)
            : base(site, cell)
        {
            Caption = caption;
        }

        public string Caption { get; private set; }

        public override SizeF Size
        {
            get { return size; }
        }

        /// <summary>Makes the caption span the given size (in grid units).</summary>
        public void SetSize(SizeF newSize)
        {
            size = newSize;
        }

        public override IList<ShapeAction> Actions
        {
            get { return new List<ShapeAction>(); }
        }

        public override void Render(Graphics g, Rectangle clipRect)
        {
            base.Render(g, clipRect);
            RectangleF rect = Site.Convert(Bounds);
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                sf.Trimming = StringTrimming.EllipsisCharacter;
                var state = g.Save();
                // Turned a quarter to the left about the centre: the text reads from bottom to top.
                g.TranslateTransform(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                g.RotateTransform(-90);
                g.DrawString(Caption, SystemFonts.CaptionFont, SystemBrushes.WindowText,
                    new RectangleF(-rect.Height / 2, -rect.Width / 2, rect.Height, rect.Width), sf);
                g.Restore(state);
            }
        }
    }
}
