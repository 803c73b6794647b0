/*
 * Draws a template's picture centred in the client area inside its padding, scaled down to fit but
 * never enlarged. The picture is built lazily on paint through Preview and cached in _preview.
 * Setting Template, a double-click edit that returns true, and Dispose all drop the cache through
 * SetPreview, which disposes the image it replaces, so the control owns each image it holds,
 * including its copy of the entry's image.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Melmeto.Common.Gallery;

namespace Melmeto.Common.Gallery.Feature.UI
{
    /// <summary>
    /// Shows the picture of a gallery template, scaled to fit: the host's preview where the host
    /// draws one, else the entry's own image. A double click opens the template in its editor when
    /// DoubleClickEditEnabled is set.
    /// </summary>
    public class PreviewControl : Control
    {
        private TemplateHolder _template;
        /// <summary>
        /// Owned by this control; replace or clear it only through SetPreview.
        /// </summary>
        private Image _preview;

        public PreviewControl()
        {
            // ResizeRedraw repaints the whole control on resize, so the picture is centred and
            // scaled again.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        public bool DoubleClickEditEnabled { get; set; }

        public TemplateHolder Template
        {
            get { return _template; }
            set
            {
                _template = value;
                // Drops the previous template's picture; the next paint builds one for the new
                // template.
                SetPreview(null);
                Invalidate();
            }
        }

        private void SetPreview(Image preview)
        {
            // Setting the image already held does not dispose it.
            if (_preview != null && _preview != preview)
            {
                _preview.Dispose();
            }
            _preview = preview;
        }

        /// <summary>The picture of the template, made on first paint.</summary>
        private Image Preview
        {
            get
            {
                // When nothing can be built, _preview stays null and the build is tried again on
                // every paint.
                if (_preview == null && _template != null && _template.Host != null)
                {
                    var host2 = _template.Host as ITemplateGalleryHost2;
                    if (host2 != null)
                    {
                        // The host's bitmap is kept as it is and disposed by this control later.
                        SetPreview(host2.GetPreview(_template));
                    }
                    else
                    {
                        // Reading GalleryEntry may open the package, or have the host create a new
                        // entry when no package exists.
                        var entry = _template.GalleryEntry as IGalleryEntry2;
                        if (entry != null && entry.Image != null)
                        {
                            // A copy, so disposing the preview leaves the entry's own Image
                            // intact.
                            SetPreview(new Bitmap(entry.Image));
                        }
                    }
                }
                return _preview;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image preview = Preview;
            if (preview == null)
            {
                return;
            }

            Rectangle area = ClientRectangle;
            // Example: a Padding of 10 on every side gives Horizontal 20, so the area shrinks by
            // 10 on each side.
            area.Inflate(-Padding.Horizontal / 2, -Padding.Vertical / 2);
            // Example: a 400x300 picture in a 200x200 area gives min(0.5, 0.667) = 0.5, so it is
            // drawn 200x150, 25 pixels below the top; smaller pictures keep scale 1.
            float scale = Math.Min(1f, Math.Min((float)area.Width / preview.Width, (float)area.Height / preview.Height));
            int width = (int)(preview.Width * scale);
            int height = (int)(preview.Height * scale);
            e.Graphics.DrawImage(preview, area.Left + (area.Width - width) / 2, area.Top + (area.Height - height) / 2, width, height);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (DoubleClickEditEnabled && _template != null && TemplateLibraryHelper.Edit(_template, FindForm()))
            {
                // The edit was saved, so the picture is rebuilt from the template on the next
                // paint.
                SetPreview(null);
                Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SetPreview(null);
            }
            base.Dispose(disposing);
        }
    }
}
