/*
 * Renders signature HTML and redirects chosen image URLs to numbered local file paths in the
 * signature folder, registering each one as an EmbeddedImage in the inherited Images collection.
 * ConvertUriToString picks the case by scheme: file URLs when filename images are enabled, http or
 * https when URL images are enabled, and cid URLs always go to CopyImageLocally. Other URLs fall
 * back to the base conversion. In OWA mode, local images are refused with a warning and replaced
 * by an empty string.
 */
#define ENABLE_DIAGNOSTIC_CODE

namespace Melmeto.Connectors.OutlookSettings
{
    using System;
    using System.IO;
    using System.Threading;
    using Melmeto.Data.Converters;
    using Melmeto.Diagnostics;
    using Melmeto.IO;

    class HtmlTextWriterWithSettings : HtmlTextWriter
    {
        /// <summary>
        /// Shared counter for image numbers; it starts at zero, so the first image gets number 1.
        /// </summary>
        private int _iNextImageNumber;

        private readonly SignatureOptions _options;
        private readonly Operation _operation;
        private readonly string _signatureFolder;

        public HtmlTextWriterWithSettings(SignatureOptions options, Operation operation, string signatureFolder, bool owa)
        {
            this._options = options;
            this._operation = operation;
            this._signatureFolder = signatureFolder;
            this.OWA = owa;
        }

        public bool OWA { get; private set; }

        public SignatureOptions Options
        {
            get { return this._options; }
        }

        public Operation Operation
        {
            get { return this._operation; }
        }

        public string SignatureFolder
        {
            get { return this._signatureFolder; }
        }

        private string CopyImageLocally(Uri url)
        {            
            if (OWA)
            {
                Operation.Warning(String.Format("OWA signatures do not support local images. The image {0} cannot be used.", ((url).ToString())));
                return String.Empty;
            }

            // Interlocked keeps numbers unique even if conversions run on several threads.
            int imageNumber = Interlocked.Increment(ref _iNextImageNumber);

            string extension = ExtractExtension(url);
            // For example, options named "Work", image 2 and extension "png" give "Work.2.png";
            // with no extension the name becomes "Work.2.img".
            string localFile = Path.Combine(this.SignatureFolder, String.Format("{0}.{1}.{2}", this.Options.Name, imageNumber, String.IsNullOrEmpty(extension) ? "img" : extension));
            this.Images.Add(new EmbeddedImage(localFile, url, this.TemplateImageCollection));            

            return localFile;
        }

        private string ExtractExtension(Uri url)
        {
            // A cid URL has no usable path, so the whole string is parsed: "cid:logo.png@01" is
            // cut at the last '@' to "cid:logo.png", giving "png".
            string sUrl = url.Scheme == "cid" ? url.ToString() : url.AbsolutePath;
            if (url.Scheme == "cid")
            {
                int iAtPos = sUrl.LastIndexOf('@');
                if (iAtPos == -1)
                {
                    return string.Empty; //"cid:imageNN" with no extension
                }
                else
                {
                    sUrl = sUrl.Substring(0, iAtPos);
                }
            }

            int iDotPos = sUrl.LastIndexOf('.');
            // A dot before the last slash belongs to a folder name, so "/v1.2/logo" has no
            // extension.
            if (iDotPos == -1 || iDotPos < sUrl.LastIndexOf('/'))
            {
                return string.Empty; //image URL with no extension
            }

            // Everything after the last dot in the last path segment is taken; the host and any
            // query string are not part of the path.
            return sUrl.Substring(iDotPos + 1);
        }

        protected override string ConvertUriToString(Uri url)
        {
            if (this.Options.IncludeFilenameImages && url.Scheme == Uri.UriSchemeFile)
            {
                return CopyImageLocally(url);
            }

            if (this.Options.IncludeUrlImages)
            {
                if (url.Scheme == Uri.UriSchemeHttp || url.Scheme == Uri.UriSchemeHttps)
                {
                    return CopyImageLocally(url);
                }
            }

            if (url.Scheme == "cid")
            {
                return CopyImageLocally(url);
            }

            return base.ConvertUriToString(url);
        }
    }
}
