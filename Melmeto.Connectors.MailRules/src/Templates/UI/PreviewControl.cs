using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using Melmeto.Common.UI;

namespace Melmeto.Connectors.MailRules.Templates.UI
{
    /// <summary>
    /// Shows the template's HTML preview as a bitmap, with the control's height scaled to keep the
    /// image's aspect ratio at the current width.
    /// </summary>
    public class PreviewControl : Control
    {
        #region properties

        MailRulesTemplate _template;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public MailRulesTemplate Template
        {
            get
            {
                return _template;
            }
            set
            {
                _template = value;
                // Setting a template renders its preview straight away on the calling thread, so
                // the value must not be null.
                GeneratePreview();
            }
        }

        private Bitmap previewImage;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        private Bitmap PreviewImage
        {
            get
            {
                return previewImage;
            }
            set
            {
                if (previewImage != null && previewImage != value)
                {
                    previewImage.Dispose();
                }
                previewImage = value;
                // The height is recalculated before invalidating, so the repaint uses the new
                // size.
                AutoSizeControl();
                Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// Create a new instance of the <cref see="PreviewControl"/> class.
        /// </summary>
        public PreviewControl()
        {
            // initialise the component
            DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Generate the preview image to be displayed in this component.
        /// </summary>
        private void GeneratePreview()
        {
            using (Melmeto.Common.UI.HtmlEditor.HtmlEditor htmlEditor = new Melmeto.Common.UI.HtmlEditor.HtmlEditor())

            //Show the wait cursor while the signature is rendered
            using (WaitCursor cursor = new WaitCursor())
            {
                htmlEditor.DesignModeEnabled = false;

                using (Data.Converters.HtmlTextWriter writer = Template.Designer.HtmlPreview)
                {
                    htmlEditor.LoadHtml(writer.ToString());

                    htmlEditor.AdjustToOptimumSize();
                    
                    //Delete the body and format the icon larger
                    htmlEditor.SetBodyForIcon();

                    // Pumps pending window messages so the editor can finish rendering before its
                    // bitmap is taken; this wait has no time limit.
                    while(!htmlEditor.IsReady)
                    {
                        Application.DoEvents();
                    }
                    
                    PreviewImage = htmlEditor.GetBodyBitmap2();
                }
            }
        }

        /// <summary>
        /// Resize this component to fit the current signature image.
        /// </summary>
        bool resizing;
        private void AutoSizeControl()
        {
            // No image, or a zero width on either side, would make the ratio below zero or a
            // division by zero.
            if (PreviewImage == null || PreviewImage.Width == 0 || PreviewImage.Height == 0 || Width == 0)
            {
                return;
            }

            // Example: a 600x200 image in a 300-wide control gives a ratio of 2 and a height of
            // 100.
            double ratio = (double)PreviewImage.Width / (double)Width;
            // The flag stops OnResize from calling back into this method while Height is being
            // set.
            resizing = true;
            Height = (int)Math.Ceiling(PreviewImage.Height / ratio);
            resizing = false;
        }

        /// <summary>
        /// Raises the <see cref="Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // initialise drawing tools
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // clear canvas
            e.Graphics.FillRectangle(SystemBrushes.Window, e.ClipRectangle);

            // draw image
            if (PreviewImage != null)
            {
                Rectangle rectangle = new Rectangle(ClientRectangle.Location, PreviewImage.Size);

                // The image is drawn at its natural size when it fits; otherwise it is scaled into
                // the whole client area.
                if (rectangle.Width > ClientRectangle.Width || rectangle.Height > ClientRectangle.Height)
                {
                    rectangle = ClientRectangle;
                }

                e.Graphics.DrawImage(PreviewImage, rectangle);
            }
        }

        /// <summary>
        /// Processes Windows messages.
        /// <para>See .NET's Documenation for more Info</para>
        /// </summary>
        /// <param name="m">The Windows <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x0014: // WM_ERASEBKGND
                    // ignore erase background messages to reduce flicker
                    m.Msg = 0x0000;
                    return;
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Raises the <see cref="Control.Resize"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Resizes caused by AutoSizeControl itself are ignored; all others recalculate the
            // height for the new width.
            if (resizing)
            {
                return;
            }

            AutoSizeControl();
        }
    } 
}
