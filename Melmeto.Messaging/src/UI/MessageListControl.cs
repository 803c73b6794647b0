// Own UI class (Melmeto.Messaging.UI), written from its callers (007 Test Policy results page): a
// list of messages under headed groups.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Messaging.UI
{
    /// <summary>
    /// An owner-drawn list of message envelopes under group headers. A message row shows the
    /// sender, the subject and the time received; a header row shows its image and text.
    /// </summary>
    public class MessageListControl : ListBox
    {
        private const int HeaderHeight = 22;

        /// <summary>A group header row.</summary>
        private sealed class Header
        {
            public Image Image;
            public string Text;
            public override string ToString() { return Text; }
        }

        public MessageListControl()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
            ItemHeight = 50;
            DividerLineColor = SystemColors.ControlDark;
            HeaderTextColor = SystemColors.HotTrack;
            InactiveSelectionColor = SystemColors.Control;
            LineColor = SystemColors.ControlLight;
            SelectionColor = SystemColors.Highlight;
        }

        public Color DividerLineColor { get; set; }
        public Color HeaderTextColor { get; set; }
        public Color InactiveSelectionColor { get; set; }
        public Color LineColor { get; set; }
        public Color SelectionColor { get; set; }

        /// <summary>
        /// Adds a header row; the messages added after it belong to its group.
        /// </summary>
        public void AddHeader(Image image, string text)
        {
            Items.Add(new Header { Image = image, Text = text });
        }

        public void AddMessage(IEnvelope envelope)
        {
            Items.Add(envelope);
        }

        /// <summary>
        /// The selected message; null when a header or nothing is selected.
        /// </summary>
        public new IEnvelope SelectedItem
        {
            get { return base.SelectedItem as IEnvelope; }
        }

        /// <summary>
        /// The message at a point of the list's client area; null over a header or no row.
        /// </summary>
        public IEnvelope EnvelopeFromPoint(Point point)
        {
            int index = IndexFromPoint(point);
            if (index < 0 || index >= Items.Count || !GetItemRectangle(index).Contains(point))
                return null;
            return Items[index] as IEnvelope;
        }

        /// <summary>
        /// The row of a message in the list's client area; empty when it is not listed.
        /// </summary>
        public Rectangle GetItemRectangle(IEnvelope envelope)
        {
            int index = Items.IndexOf(envelope);
            return index < 0 ? Rectangle.Empty : GetItemRectangle(index);
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (e.Index >= 0 && e.Index < Items.Count)
                e.ItemHeight = Items[e.Index] is Header ? HeaderHeight : ItemHeight;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            Graphics g = e.Graphics;
            Rectangle bounds = e.Bounds;
            object item = Items[e.Index];
            using (Brush back = new SolidBrush(BackColor))
                g.FillRectangle(back, bounds);

            Header header = item as Header;
            if (header != null)
            {
                int x = bounds.Left + 2;
                if (header.Image != null)
                {
                    g.DrawImage(header.Image, x, bounds.Top + (bounds.Height - 16) / 2, 16, 16);
                    x += 20;
                }
                using (Font bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(g, header.Text, bold, new Rectangle(x, bounds.Top, bounds.Right - x, bounds.Height), HeaderTextColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                using (Pen divider = new Pen(DividerLineColor))
                    g.DrawLine(divider, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
                return;
            }

            if ((e.State & DrawItemState.Selected) != 0)
            {
                using (Brush selection = new SolidBrush(Focused ? SelectionColor : InactiveSelectionColor))
                    g.FillRectangle(selection, bounds);
            }

            IEnvelope envelope = item as IEnvelope;
            string sender = string.Empty;
            string subject = string.Empty;
            if (envelope != null)
            {
                MailUser from = envelope.Sender ?? (envelope.Message != null ? envelope.Message.From : null);
                if (from != null && from.MailAddress != null)
                    sender = string.IsNullOrEmpty(from.MailAddress.DisplayName) ? from.MailAddress.Address : from.MailAddress.DisplayName;
                if (envelope.Message != null)
                    subject = envelope.Message.Subject ?? string.Empty;
            }
            int lineHeight = bounds.Height / 2;
            Rectangle senderBounds = new Rectangle(bounds.Left + 4, bounds.Top + 2, bounds.Width - 8, lineHeight - 2);
            Rectangle subjectBounds = new Rectangle(bounds.Left + 4, bounds.Top + lineHeight, bounds.Width - 8, lineHeight - 2);
            using (Font bold = new Font(Font, FontStyle.Bold))
                TextRenderer.DrawText(g, sender, bold, senderBounds, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (envelope != null)
                TextRenderer.DrawText(g, envelope.DateTimeReceived.ToString("g"), Font, senderBounds, ForeColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(g, subject, Font, subjectBounds, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            using (Pen line = new Pen(LineColor))
                g.DrawLine(line, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
        }
    }
}
