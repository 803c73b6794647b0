/*
 * A panel that acts as one large button: it holds other controls, lights up while the pointer is
 * over it and raises Click when it or its contents are clicked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Products.OutlookPictures.UI
{
    public class ContainerButton : Panel
    {
        private static readonly Color HighlightColor = Color.FromArgb(255, 244, 204);

        public ContainerButton()
        {
            Cursor = Cursors.Hand;
            BorderStyle = BorderStyle.FixedSingle;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            e.Control.MouseEnter += (s, a) => OnMouseEnter(a);
            e.Control.MouseLeave += (s, a) => OnMouseLeave(a);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            BackColor = HighlightColor;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                BackColor = SystemColors.Control;
            }
        }
    }
}
