/*
 * Loads an image referenced from markup and keeps a copy of its encoded bytes in a memory stream,
 * along with the markup URL text, the parsed Uri and the image's raw format. For "cid" URLs the
 * constructor first takes a matching image out of a process-wide registry that RegisterCIDImage
 * fills, then searches a caller-supplied template collection, then asks CIDProtocol.FromUrl; any
 * other scheme is loaded through ImageLoader.FromUri. The instance owns the byte stream and any
 * image it took from the registry, and Dispose releases both.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using Melmeto.Common;
using Melmeto.Common.Imaging;
using Melmeto.Common.Win32.CIDProtocol;

namespace Melmeto.Data.Converters
{
    /// <summary>
    /// A store for embedded images within the RTF stream.
    /// </summary>
    [Serializable()]
    public class EmbeddedImage : IDisposable
    {
        public class ImageNotFoundException : MelmetoException
        {
            public ImageNotFoundException(string message) : base(message)
            {
            }
        }

        /// <summary>
        /// Shared by every instance and thread, so each read or change locks on the collection
        /// itself.
        /// </summary>
        private static CIDImageCollection _cidImageCollection = new CIDImageCollection();
        public static void RegisterCIDImage(CIDImage cidImage)
        {
            lock (_cidImageCollection)
            {
                _cidImageCollection.Add(cidImage);
            }
        }

        /// <summary>
        /// Removes and returns the first registered image whose URL matches exactly, so a
        /// registered image goes to at most one EmbeddedImage; returns null when none match.
        /// Removing inside the foreach is harmless because the method returns at once.
        /// </summary>
        private static CIDImage DetachCIDImage(string url)
        {
            lock (_cidImageCollection)
            {
                foreach (CIDImage ci in _cidImageCollection)
                {
                    if (ci.URL == url) //case sensitive
                    {
                        _cidImageCollection.Remove(ci);
                        return ci;
                    }
                }
            }
            return null;
        }

        public EmbeddedImage(string UrlInMarkup, Uri url, CIDImageCollection templateImageCollection)
        {
            _urlInMarkup = UrlInMarkup;
            _url = url;

            System.Drawing.Image img = null;
            if (url.Scheme == "cid")
            {
                _cidImage = DetachCIDImage(url.ToString());
                // Template images are only read, never taken, so they are not kept in _cidImage
                // and this instance never disposes them.
                if (_cidImage == null)
                {
                    if (templateImageCollection != null)
                    {
                        foreach (CIDImage ci in templateImageCollection)
                        {
                            if (ci.URL == url.ToString())
                            {
                                img = ci.Image;
                                break;
                            }
                        }
                    }

                    if (img == null)
                    {
                        //try the static container of CID images
                        CIDImage cidImage = CIDProtocol.FromUrl(url.ToString());
                        if (cidImage == null)
                        {
                            // Reached only when the registry, the template collection and
                            // CIDProtocol all miss the URL.
                            throw new ImageNotFoundException(string.Format("Cannot find URL {0} in the registered embedded images collection", url));
                        }
                        else
                        {
                            img = cidImage.Image;
                        }
                    }
                }
                else
                {
                    img = _cidImage.Image;
                }
            }
            else
            {
                img = ImageLoader.FromUri(url);
            }
            // The format is read before saving so ImageFormat reports the source's original
            // format.
            _imageFormat = img.RawFormat;
            _stmImageBits = new MemoryStream();
            ImageLoader.SaveImage(_stmImageBits, img);
            // Rewound so anyone reading ImageBits starts at the first byte rather than at the end
            // of what was just written.
            _stmImageBits.Position = 0;
            // Images from any cid source are left undisposed here; the one taken from the registry
            // is disposed later through _cidImage.
            if (url.Scheme != "cid")
            {
                img.Dispose();
            }
        }

        private CIDImage _cidImage;

        private string _urlInMarkup;
        public string UrlInMarkup
        {
            get { return _urlInMarkup; }
        }

        private Stream _stmImageBits;
        public Stream ImageBits
        {
            get { return _stmImageBits; }
        }

        private Uri _url;
        public Uri Uri
        {
            get { return _url; }
        }

        private ImageFormat _imageFormat;
        public ImageFormat ImageFormat
        {
            get { return _imageFormat; }
        }

        /// <summary>
        /// Both fields are set to null after disposal, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_cidImage != null)
            {
                _cidImage.Dispose();
            }
            _cidImage = null;

            if (_stmImageBits != null)
            {
                _stmImageBits.Dispose();
            }
            _stmImageBits = null;
        }
    }
}
