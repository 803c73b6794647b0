/*
 * Wraps a System.Drawing.Image loaded from a URI so it can be rendered by the plain-text, RTF and
 * HTML writers, each of which is handed the image object itself.
 */
using System;
using System.IO;
using Melmeto.Common.Imaging;

namespace Melmeto.Data.Converters.DOM.Image
{
    /// <summary>
    /// Wraps an image so that it can
    /// participate as a readable document type
    /// in the conversion process.
    /// </summary>
    public class ImageDocument : IFormatWriter
    {
        private System.Drawing.Image _image;

        public static ImageDocument FromUri(string uri)
        {
            // The string must parse as an absolute URI, or the Uri constructor throws.
            return ImageDocument.FromUri(new Uri(uri));
        }

        public static ImageDocument FromUri(Uri uri)
        {
            return new ImageDocument { Image = ImageLoader.FromUri(uri) };
        }

        public System.Drawing.Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// The casts select TextWriter.Write(object) instead of any image overload the writer type
        /// might declare.
        /// </summary>
        public void Render(PlainTextWriter textWriter)
        {
            ((TextWriter)textWriter).Write((object)this.Image);
        }

        public void Render(RtfTextWriter rtfWriter)
        {
            rtfWriter.Write(this.Image);
        }

        public void Render(HtmlTextWriter htmlWriter)
        {
            htmlWriter.Write(this.Image);
        }
    }
}
