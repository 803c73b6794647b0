/*
 * Paints one gallery entry: its image, scaled to fit above a caption band, and its display name
 * centred in that band. SetupPreviewControl stores the provider and entry and invalidates, so the
 * next paint uses them. With no entry, only the background is painted. Only entries that also
 * implement IGalleryEntry2 supply an image; other entries show just their name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Melmeto.Common.Gallery.UI
{
    /// <summary>
    /// Shows the image of one gallery item with its name below it. EditParameter is kept here for
    /// the caller between edits of the item.
    /// </summary>
    public class PreviewControl : Control
    {
        private IGalleryProvider _provider;
        private IGalleryEntry _entry;

        public PreviewControl()
        {
            // ResizeRedraw repaints the whole control on every resize, so the centred layout is
            // recomputed; double buffering keeps that from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        public string EditParameter { get; set; }

        public IGalleryProvider Provider
        {
            get { return _provider; }
        }

        public IGalleryEntry GalleryEntry
        {
            get { return _entry; }
        }

        public void SetupPreviewControl(IGalleryProvider provider, IGalleryEntry entry)
        {
            _provider = provider;
            _entry = entry;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_entry == null)
            {
                return;
            }

            Rectangle area = ClientRectangle;
            // The caption band is the font height plus 4 pixels, and the image gets the space
            // above it.
            int textHeight = Font.Height + 4;
            var entry2 = _entry as IGalleryEntry2;
            Image image = entry2 != null ? entry2.Image : null;
            if (image != null && area.Height > textHeight)
            {
                // The scale is capped at 1, so small images are never enlarged. For example, a
                // 400x200 image in a 200x124 client with a 24-pixel band gets min(1, 200/400,
                // 100/200) = 0.5 and is drawn at 200x100.
                float scale = Math.Min(1f, Math.Min((float)area.Width / image.Width, (float)(area.Height - textHeight) / image.Height));
                int width = (int)(image.Width * scale);
                int height = (int)(image.Height * scale);
                e.Graphics.DrawImage(image, area.Left + (area.Width - width) / 2, area.Top + (area.Height - textHeight - height) / 2, width, height);
            }
            TextRenderer.DrawText(e.Graphics, _entry.DisplayName, Font,
                new Rectangle(area.Left, area.Bottom - textHeight, area.Width, textHeight), ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
