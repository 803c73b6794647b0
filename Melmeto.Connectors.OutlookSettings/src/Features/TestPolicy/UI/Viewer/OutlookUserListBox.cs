using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Melmeto.Data.Converters;

namespace Melmeto.Connectors.OutlookSettings.Features.TestPolicy.UI.Viewer
{
    /// <summary>
    /// List box used to display owner draw list of signatures and options.
    /// </summary>
    [ToolboxItem(true)]
    class OutlookUserListBox : ListBox
    {
        #region Private Helpers
        /// <summary>
        /// Private class that holds the image and text of a header row.
        /// </summary>
        private class HeaderDisplay
        {
            /// <summary>
            /// Gets the image associated with the header
            /// </summary>
            public Image Image { get; private set; }
            /// <summary>
            /// Gets the text associated with the header
            /// </summary>
            public string Text { get; private set; }

            /// <summary>
            /// Initializes a new instance of the HeaderDisplay class
            /// </summary>
            public HeaderDisplay(Image image, string text)
            {
                Image = image;
                Text = text;
            }
        }
        #endregion

        #region Private Fields

        // The erase background window message.
        private const int WM_ERASEBKGND = 0x0014;

        // The OutlookUser object.
        OutlookUser outlookUser;

        // The active selection back colour
        Color selectionColor;        
        // The inactive selection back colour
        Color inactiveSelectionColor;        
        // The header text colour
        Color headerTextColor;       
        // The divider line colour
        Color dividerLineColor;        
        // The line colour
        Color lineColor;                
        
        // The Outlook icon.
        Image outlookIcon;
        // The OWA icon.
        Image owaIcon;
        // The attachment icon.
        Image attachmentIcon;

        // The new mail icon.
        Image mailNewIcon;
        // The forward icon.
        Image mailForwardIcon;
        // The read only icon.
        Image mailReadOnlyIcon;

        /// <summary>
        /// Icon drawn on OutlookUserOptions rows.
        /// </summary>
        Image mailOptionsIcon;

        #endregion

        #region Public Properties                
                
        /// <summary>
        /// Gets the associated <see cref="OutlookUser"/>.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public OutlookUser OutlookUser
        {
            get
            {
                return outlookUser;
            }
        }

        /// <summary>
        /// Gets or sets the selected item background color.
        /// </summary>
        /// <value>The selection color.</value>
        [Category("Appearance"), Description("Gets or sets selection colour")]
        public Color SelectionColor
        {
            get { return selectionColor; }
            set
            {
                selectionColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the inactive selection color.
        /// </summary>
        /// <value>The inactive selection color.</value>
        [Category("Appearance"), Description("Gets or sets inactive selection colour")]
        public Color InactiveSelectionColor
        {
            get { return inactiveSelectionColor; }
            set
            {
                inactiveSelectionColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the header text color.
        /// </summary>
        /// <value>The color of the header text.</value>
        [Category("Appearance"), Description("Gets or sets header text colour")]
        public Color HeaderTextColor
        {
            get { return headerTextColor; }
            set
            {
                headerTextColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the divider line color.
        /// </summary>
        /// <value>The color of the divider line.</value>
        [Category("Appearance"), Description("Gets or sets divider line colour")]
        public Color DividerLineColor
        {
            get { return dividerLineColor; }
            set
            {
                dividerLineColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the item separation line color.
        /// </summary>
        /// <value>The color of the line.</value>
        [Category("Appearance"), Description("Gets or sets line colour")]
        public Color LineColor
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
                Invalidate();
            }
        }

        // Gets the Outlook account icon.
        Image OutlookIcon
        {
            get
            {
                if (outlookIcon == null)
                {
                    // Each icon is converted on first use and then kept for the life of the
                    // control.
                    outlookIcon = Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailOutlook);
                }
                return outlookIcon;
            }
        }

        // Gets the OWA Accoutn Icon.
        Image OwaIcon
        {
            get
            {
                if (owaIcon == null)
                {
                    owaIcon = Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailOWA);
                }
                return owaIcon;
            }
        }

        // The icon for representing attachments.
        Image AttachmentIcon
        {
            get
            {
                if (attachmentIcon == null)
                {
                    attachmentIcon = Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailAttachment);
                }
                return attachmentIcon;
            }
        }

        /// <summary>
        /// Gets the MailNew icon.
        /// </summary>
        /// <value>The MailNew icon.</value>
        Image MailNewIcon
        {
            get
            {
                if (mailNewIcon == null)
                {
                    mailNewIcon = Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailNew);
                }
                return mailNewIcon;
            }
        }

        /// <summary>
        /// Gets the MailForward icon.
        /// </summary>
        /// <value>The MailForward icon.</value>
        Image MailForwardIcon
        {
            get
            {
                if (mailForwardIcon == null)
                {
                    mailForwardIcon = Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.MailForward);
                }
                return mailForwardIcon;
            }
        }

        /// <summary>
        /// Gets the MailReadOnly icon.
        /// </summary>
        /// <value>The MailReadOnly icon.</value>
        Image MailReadOnlyIcon
        {
            get
            {
                if (mailReadOnlyIcon == null)
                {
                    mailReadOnlyIcon =
                        Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.ReadOnly);
                }
                return mailReadOnlyIcon;
            }
        }        

        /// <summary>
        /// Gets the MailOptions icon.
        /// </summary>
        /// <value>The MailOptions icon.</value>
        Image MailOptionsIcon
        {
            get
            {
                if (mailOptionsIcon == null)
                {
                    mailOptionsIcon =
                        Common.UI.IconLibrary.ToSmallBitmap(global::Melmeto.Connectors.OutlookSettings.Resources.Icons.CapabilityOption);
                }
                return mailOptionsIcon;
            }
        }

        // gets the line height
        int LineHeight
        {
            // Font height plus 6 pixels of padding. For example, a 13-pixel font gives a line
            // height of 19.
            get { return (int)(Font.GetHeight() + 6); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the OutlookUserListBox control.
        /// </summary>
        public OutlookUserListBox()
        {
            // we'll paint the item ourselves thank you very much
            this.DrawMode = DrawMode.OwnerDrawVariable;

            // the default design colours
            this.selectionColor = Color.FromArgb(167, 205, 240);
            this.inactiveSelectionColor = Color.FromArgb(229, 229, 229);
            this.headerTextColor = Color.FromArgb(54, 100, 177);
            this.dividerLineColor = Color.FromArgb(111, 157, 217);
            this.lineColor = Color.FromArgb(227, 239, 255);

            // set some other properties
            SelectionMode = SelectionMode.One;
            // Off so the control keeps its set height instead of snapping to whole rows, which
            // variable-height rows would not fit.
            IntegralHeight = false;
            this.DoubleBuffered = true;
            // UserPaint routes all drawing through OnPaint instead of native list drawing. The
            // buffering flags prevent flicker.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds a header to the list.
        /// </summary>
        /// <param name="image">The image to show beside the header.</param>
        /// <param name="text">The text to use as a header.</param>
        public void AddHeader(Image image, string text)
        {
            // Header rows are drawn taller with bold text, and SelectedIndex refuses to select
            // them.
            Items.Add(new HeaderDisplay(image, text));
        }

        /// <summary>
        /// Returns the signature (if any) at the specified point.
        /// </summary>
        /// <param name="x">The x-coordinate of the point to look at.</param>
        /// <param name="y">The y-coordinate of the point to look at.</param>
        /// <returns>Returns the signature (if any) at the specified point.</returns>
        public Signature EnvelopeFromPoint(int x, int y)
        {
            return EnvelopeFromPoint(new Point(x, y));
        }

        /// <summary>
        /// Returns the signature (if any) at the specified point.
        /// </summary>
        /// <param name="pt">The point.</param>
        /// <returns>Returns the signature (if any) at the specified point.</returns>
        public Signature EnvelopeFromPoint(Point pt)
        {
            Signature result = null;
            // IndexFromPoint gives -1 away from any item. Header and options rows yield null
            // through the as cast.
            int index = IndexFromPoint(pt);
            if (index != -1)
            {
                result = Items[index] as Signature;
            }

            return result;
        }

        /// <summary>
        /// Return the bounding Rectangle for a signature.
        /// </summary>
        /// <param name="signature">The signature.</param>
        /// <returns>Return the bounding Rectangle for a signature.</returns>
        public Rectangle GetItemRectangle(Signature signature)
        {
            if (signature == null)
            {
                throw new ArgumentNullException("message");
            }

            Rectangle result;

            ListBox.ObjectCollection items = Items;
            // Lookup uses the list's equality, and -1 means the signature is not in the list.
            int index = items.IndexOf(signature);
            if (index != -1)
            {
                result = GetItemRectangle(index);
            }
            else
            {
                throw new ArgumentOutOfRangeException("signature", "The specified message does not appear in the list");
            }

            return result;
        }

        /// <summary>
        /// Formats and returns the size of a Signature.
        /// </summary>
        /// <returns>The Signatuire formatted size</returns>
        public static string CalculateSize(Signature signature)
        {
            // Sums string lengths in characters, not encoded bytes, plus raw image bytes. The RTF
            // part counts only when deploying to Outlook. For example, 2,000 HTML characters, 500
            // text characters and a 30,720-byte image total 33,220, shown as "32.44 KB".
            long size = (String.IsNullOrEmpty(signature.HTMLPart) ? 0 : signature.HTMLPart.Length);
            if (signature.Options.DeployToOutlook)
            {
                size += (String.IsNullOrEmpty(signature.RTFPart) ? 0 : signature.RTFPart.Length);
            }
            size += (String.IsNullOrEmpty(signature.TextPart) ? 0 : signature.TextPart.Length);
            if (signature.Images != null && signature.Images.Count > 0)
            {
                foreach (EmbeddedImage image in signature.Images)
                {
                    // ImageBits must be non-null for every image in the list.
                    size += image.ImageBits.Length;
                }
            }
            return FormatSize(size);
        }

        /// <summary>
        /// Formats and returns the Size.
        /// </summary>
        /// <returns>The formatted string size</returns>
        private static string FormatSize(long size)
        {
            string format;
            double sizeNumber;
            // Sizes below 1024 show as whole bytes, sizes up to 1048576 as KB with two decimals,
            // and larger sizes as MB. For example, 1536 gives "1.50 KB". Separators follow the
            // current culture.
            if (size < 1024)
            {
                sizeNumber = 1;
                format = "{0:N0} bytes";
            }
            else if (size >= 1024 && size <= 1048576)
            {
                sizeNumber = (1024);
                format = "{0:N2} KB";
            }
            else
            {
                sizeNumber = (1048576);
                format = "{0:N2} MB";
            }
            double viewSize = Convert.ToDouble(size) / sizeNumber;
            return string.Format(format, viewSize);
        }

        #region Overrides

        /// <summary>
        /// Overrides <see cref="Control.OnPaintBackground(PaintEventArgs)"/> to do nothing.
        /// </summary>
        /// <param name="pevent">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // custom paint ourselves thank you very much
        }

        /// <summary>
        /// Overrides <see cref="Control.OnPaint(PaintEventArgs)"/> to do custom paint.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Clearing the clip lets the background fill cover the whole client area. Items are
            // still filtered against the event's ClipRectangle.
            e.Graphics.ResetClip();
            // paint the background
            using (SolidBrush backBrush = new SolidBrush(this.BackColor))
                e.Graphics.FillRectangle(backBrush, this.ClientRectangle);

            if (Items.Count > 0)
            {
                for (int idx = 0; idx < Items.Count; idx++)
                {
                    // Only items that intersect the invalidated area are redrawn.
                    Rectangle r = GetItemRectangle(idx);
                    if (e.ClipRectangle.IntersectsWith(r))
                    {
                        // Selection is worked out here because items are drawn directly rather
                        // than by the native list. The focus state is never passed on.
                        if ((this.SelectionMode == SelectionMode.One && this.SelectedIndex == idx)
                            || (this.SelectionMode == SelectionMode.MultiSimple && this.SelectedIndices.Contains(idx))
                            || (this.SelectionMode == SelectionMode.MultiExtended && this.SelectedIndices.Contains(idx)))
                        {
                            this.OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, r, idx, DrawItemState.Selected, this.ForeColor, this.BackColor));
                        }
                        else
                        {
                            this.OnDrawItem(new DrawItemEventArgs(e.Graphics, this.Font, r, idx, DrawItemState.Default, this.ForeColor, this.BackColor));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Intercepts and overrides <see cref="Control.WndProc(ref Message)"/> to allow us to do custom paint.
        /// </summary>
        /// <param name="m">A <see cref="Message"/> that is associated with the current Windows message.</param>
        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;
            if (msg == WM_ERASEBKGND)
            {
                // process it outself ourselves thank you very much
                m.Result = IntPtr.Zero;
                // Swallowing the erase avoids flicker, since OnPaint fills the background itself.
                m.Msg = 0;
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Overrides <see cref="ListBox.OnMeasureItem(MeasureItemEventArgs)"/> to set the height of our items.
        /// </summary>
        /// <param name="e">A <see cref="MeasureItemEventArgs"/> that contains the event data.</param>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (e.Index >= Items.Count || e.Index < 0) return;

            if (Items[e.Index] is HeaderDisplay)
            {
                // Headers are one and a half lines tall and other rows two lines, each plus one
                // pixel for the bottom divider. With a LineHeight of 19, that gives 29 and 39
                // pixels.
                e.ItemHeight = (int)(LineHeight * 1.5D) + 1;
            }
            else
            {
                e.ItemHeight = LineHeight * 2 + 1;
            }

        }

        /// <summary>
        /// Overrides <see cref="ListBox.OnDrawItem(DrawItemEventArgs)"/> to perform our custom paint of an item.
        /// </summary>
        /// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data.</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= Items.Count || e.Index < 0) return;

            // Only the Selected flag changes the row's background. Every other state uses
            // BackColor.
            bool selected = ((e.State & DrawItemState.Selected) == DrawItemState.Selected);
            // create our drawing elements
            Color backColor = this.BackColor;
            if (selected)
            {
                backColor = Focused ? SelectionColor : InactiveSelectionColor;
            }

            // create the shared elements
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            Rectangle rect = e.Bounds;

            // draw the item
            if (Items[e.Index] is Signature)
            {
                // draw a solid background
                using (SolidBrush backBrush = new SolidBrush(backColor))
                    e.Graphics.FillRectangle(backBrush, e.Bounds);
                Signature envelope = (Signature)Items[e.Index];

                Rectangle nameRect = new Rectangle(rect.Left, rect.Top, rect.Width, LineHeight);
                DrawElementTitle(e.Graphics, envelope.Options.Name, nameRect);

                // size
                Rectangle sizeLabelRect = new Rectangle(rect.Left + 2, nameRect.Bottom, 0, LineHeight);

                // The size label rectangle has zero width, so the size text spans from the left
                // indent and is right-aligned across the row.
                Rectangle sizeRect = new Rectangle(sizeLabelRect.Right, sizeLabelRect.Top, rect.Width - sizeLabelRect.Right, LineHeight);

                // DrawSizeText omits the text entirely when it is more than 20 pixels wider than
                // this space.
                DrawSizeText(e.Graphics, CalculateSize(envelope), sizeRect);
                // dividing line between items
                if (!selected)
                {
                    using (Pen pen = new Pen(LineColor))
                        e.Graphics.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                }
            }
            else if (Items[e.Index] is OutlookUserOptions)
            {
                // draw a solid background
                OutlookUserOptions options = Items[e.Index] as OutlookUserOptions;
                using (SolidBrush backBrush = new SolidBrush(backColor))
                    e.Graphics.FillRectangle(backBrush, e.Bounds);

                Rectangle nameRect = new Rectangle(rect.Left, rect.Top, rect.Width, LineHeight);
                DrawElementTitle(e.Graphics, options.Name, nameRect);

                // options icon
                Rectangle flagsRect = new Rectangle(rect.Left + 2, nameRect.Bottom, 0, LineHeight);
                Image flag = MailOptionsIcon;
                // The width equals the icon's width, so the icon sits at the left indent and is
                // bottom-aligned in the second line.
                flagsRect.Width += flag.Width;

                DrawElementFlags(e.Graphics, flag, flagsRect);

                // dividing line between items
                if (!selected)
                {
                    using (Pen pen = new Pen(LineColor))
                        e.Graphics.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                }
            }
            else if (Items[e.Index] is HeaderDisplay)
            {
                // draw a solid background
                using (SolidBrush backBrush = new SolidBrush(backColor))
                    e.Graphics.FillRectangle(backBrush, e.Bounds);

                // draw the header icon
                HeaderDisplay header = (HeaderDisplay)Items[e.Index];
                // The image column is 4 pixels wider than the header image, which is centred in
                // it. Header.Image must be non-null.
                Rectangle headerImageRect = new Rectangle(rect.Left, rect.Top + 2, header.Image.Width + 4, rect.Height - 2);
                DrawMessageIcon(e.Graphics, header.Image, headerImageRect);

                // header text
                Rectangle headerRect = new Rectangle(headerImageRect.Right, rect.Top, rect.Width - headerImageRect.Width, rect.Height);
                DrawHeaderText(e.Graphics, header.Text, headerRect, selected);

                // dividing line between uneditable portion
                if (!selected)
                {
                    // The 2-pixel pen sets headers apart from the 1-pixel item separators.
                    // Selected rows omit the line.
                    using (Pen pen = new Pen(DividerLineColor, 2))
                        e.Graphics.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right, rect.Bottom - 1);
                }

            }

            // draw the focus rectangle if we have it
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Gets or sets the index specifying the currently selected item.
        /// </summary>
        /// <value>A zero-based index of the currently selected item. A value of negative one (-1) is returned if no item is selected.</value>
        /// <exception cref="ArgumentOutOfRangeException">The index specified is less than -1, or is equal to or greater than the number of items in the list. </exception>
        public override int SelectedIndex
        {
            get
            {
                return base.SelectedIndex;
            }
            // An index that points at a header is ignored, so code cannot select a header.
            // Out-of-range values go to the base, where -1 deselects.
            set
            {
                // value =-1, means deselect
                if (value >= Items.Count || value < 0)
                {
                    base.SelectedIndex = value;
                }
                else if (!(Items[value] is HeaderDisplay))
                {
                    base.SelectedIndex = value;
                }
            }
        }
        #endregion

        #region Helpers

        // Draws the icon of a header row.
        private void DrawMessageIcon(Graphics g, Image messageIcon, Rectangle messageIconRectangle)
        {
            g.DrawImage(messageIcon, messageIconRectangle.Left + messageIconRectangle.Width / 2 - messageIcon.Width / 2, messageIconRectangle.Top + 2);
        }

        // Draws the name of an item.
        private void DrawElementTitle(Graphics g, string text, Rectangle rect)
        {
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    g.DrawString(text, Font, brush, rect, format);
            }
        }

        // Draws the size text of a signature.
        private void DrawSizeText(Graphics g, string text, Rectangle rect)
        {
            // Text that is far too wide is skipped rather than shown trimmed.
            if (g.MeasureString(text, Font).Width > rect.Width + 20) return;

            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Far;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox;

                using (SolidBrush brush = new SolidBrush(this.ForeColor))
                    g.DrawString(text, this.Font, brush, rect, format);
            }
        }

        private void DrawElementFlags(Graphics g, Image flag, Rectangle flagRegion)
        {
            g.DrawImage(flag,
                flagRegion.Left + flagRegion.Width / 2 - flag.Width / 2,
                flagRegion.Bottom - flag.Height);
        }

        // Draws the text of a header row.
        private void DrawHeaderText(Graphics g, string text, Rectangle headerRect, bool selected)
        {
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                // A selected header uses ForeColor to contrast with the selection background.
                using (SolidBrush brush = new SolidBrush(selected ? this.ForeColor : this.HeaderTextColor))
                using (Font headerFont = new Font(Font, FontStyle.Bold))
                    g.DrawString(text, headerFont, brush, headerRect, format);
            }
        }
        #endregion
        #endregion
    }
}
