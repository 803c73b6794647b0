/*
 * Renders an image that may be wrapped in a link. Plain text gets the alt text, or the link when
 * there is none; RTF gets the image alone, with no link. For HTML the image is wrapped in a new
 * CIDImage, registered in EmbeddedImage's shared registry, and written as an img tag whose src is
 * that CIDImage's URL, so an EmbeddedImage later built for that URL can take the image out of the
 * registry and copy its bytes.
 */
using Melmeto.Common.Imaging;
using Melmeto.Common.Win32.CIDProtocol;
using Melmeto.Data.Converters.DOM.Image;

namespace Melmeto.Data.Converters.FormatWriters
{
    public class HyperlinkedImageWriter : IFormatWriter
    {
        private readonly System.Drawing.Image _image;
        private readonly string _link;
        private readonly string _target;
        private readonly string _title;
        private readonly string _altText;

        public HyperlinkedImageWriter(ImageDocument imageDoc, string link, string target, string title)
        {
            // Only the image is kept from the ImageDocument.
            _image = imageDoc.Image;
    		_link = link;
            _target = target;
            _title = title;
        }

        public HyperlinkedImageWriter(System.Drawing.Image image, string link, string target, string title)
        {
            _image = image;
            _link = link;
            _target = target;
            _title = title;
        }

        public HyperlinkedImageWriter(ImageDocument imageDoc, string link, string target, string title, string altText)
            : this(imageDoc, link, target, title)
        {
            _altText = altText;
        }

        public HyperlinkedImageWriter(System.Drawing.Image image, string link, string target, string title, string altText)
            : this(image, link, target, title)
        {
            _altText = altText;
        }

        public System.Drawing.Image Image
        {
            get { return _image; }
        }

        public string Link
        {
            get { return _link; }
        }

        public string Target
        {
            get { return _target; }
        }

        public string Title
        {
            get { return _title; }
        }

        public string AltText
        {
            get { return _altText; }
        }

        /// <summary>
        /// An empty or null AltText falls back to the link.
        /// </summary>
        public void Render(PlainTextWriter textWriter)
        {
            if (string.IsNullOrEmpty(AltText))
            {
                textWriter.Write(Link);
            }
            else
            {
                textWriter.Write(AltText);
            }
        }

        public void Render(RtfTextWriter rtfWriter)
        {
            rtfWriter.Write(Image);
        }

        public void Render(HtmlTextWriter htmlWriter)
        {
            // The anchor is opened only for a non-empty link, and the closing tag below uses the
            // same test so the tags always pair.
            if (!string.IsNullOrEmpty(Link))
            {
                htmlWriter.BaseWriter.Write("<a href='");
                htmlWriter.Write(Link);
                htmlWriter.BaseWriter.Write("' target='");
                htmlWriter.Write(Target);
                htmlWriter.BaseWriter.Write("'>");
            }
			// Each HTML render registers a new entry; an entry is removed when an EmbeddedImage is
			// constructed for its URL.
			CIDImage cidImage = new CIDImage(Image);
        	EmbeddedImage.RegisterCIDImage(cidImage);
        	// Width and height come from the image's pixel size, so the img tag matches the
        	// embedded image.
        	htmlWriter.BaseWriter.Write(string.Format("<img border=0 width={0} height={1} src='", Image.Size.Width, Image.Size.Height));
        	htmlWriter.Write(new System.Uri(cidImage.URL));
            // Title and alt each close the previous attribute's quote before opening their own,
            // and the final "' />" closes whichever attribute came last, src included.
            if (!string.IsNullOrEmpty(Title))
            {
                htmlWriter.BaseWriter.Write("' title='");
                htmlWriter.Write(Title);
            }
            if (!string.IsNullOrEmpty(AltText))
            {
                htmlWriter.BaseWriter.Write("' alt='");
                htmlWriter.Write(AltText);
            }

            htmlWriter.BaseWriter.Write("' />");

            if (!string.IsNullOrEmpty(Link))
            {
                htmlWriter.BaseWriter.Write("</a>");
            }
        }
    }
}
