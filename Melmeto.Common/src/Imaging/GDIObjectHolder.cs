using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web.UI.WebControls;
using Microsoft.Win32;

using GDIImage = System.Drawing.Image;

namespace Melmeto.Common.Imaging
{

#pragma warning disable 660
#pragma warning disable 661
    /// <summary>
    /// Holds GDI Objects for serialization and de-serialization.
    /// </summary>
    /// <typeparam name="T">GDI Object type, inherit from <see cref="System.IDisposable"/>.</typeparam>
    [Serializable]
    public abstract class GDIObjectHolderBase<T> : IEquatable<GDIObjectHolderBase<T>>
        where T : class, IDisposable
    {
        private Stream _backingStream;
        private string _id;

        /// <summary>
        /// Saves <paramref name="obj"/> to <see cref="BackingStream"/>
        /// </summary>
        /// <param name="obj"></param>
        public abstract void SaveToBacking(T obj);

        /// <summary>
        /// Creates GDI object of <typeparamref name="T"/> from an underlying backing <see cref="Stream"/>.
        /// </summary>
        /// <returns>GDI object of <typeparamref name="T"/>.</returns>
        public abstract T CreateObject();

        /// <summary>
        /// Loads backing <see cref="Stream"/> from wherever it is originally stored
        /// </summary>
        public abstract void LoadBacking();

        /// <summary>
        /// Creates an empty <see cref="GDIObjectHolderBase&lt;T&gt;"/> 
        /// </summary>
        public GDIObjectHolderBase()
        {
        }

        /// <summary>
        /// Create a copy of <paramref name="other"/>
        /// </summary>
        /// <param name="other"><see cref="GDIObjectHolderBase&lt;T&gt;"/> to copy</param>
        public GDIObjectHolderBase(GDIObjectHolder<T> other)
        {
            // The stream is shared with the source, not copied, so both holders read and move the
            // same position.
            _backingStream = other._backingStream;
            _id = other._id;
        }

        /// <summary>
        /// Create a <see cref="GDIObjectHolderBase&lt;T&gt;"/> using a prepopulated <see cref="Stream"/>
        /// </summary>
        /// <param name="backingStream">A prepopulated <see cref="Stream"/> to be used as the GDI object's backing</param>
        public GDIObjectHolderBase(Stream backingStream)
        {
            // Setting through the property rewinds the stream and assigns an Id from its content
            // when none is set yet.
            BackingStream = backingStream;
        }

        /// <summary>
        /// Create a GDI object holder for <paramref name="obj"/>
        /// </summary>
        /// <param name="obj">GDI object to hold</param>
        public GDIObjectHolderBase(T obj)
        {
            // This calls an abstract member from the base constructor, so the derived override
            // runs before the derived constructor body. It must not depend on fields set there.
            SaveToBacking(obj);
        }

        /// <summary>
        /// Generate an ID for a <see cref="GDIObjectHolderBase&lt;T&gt;"/> based on a <see cref="BackingStream"/>.
        /// This implementation uses an MD5 hash of the backing stream.
        /// </summary>
        /// <returns></returns>
        protected virtual string GenerateId()
        {
            // The hash reads from the current position to the end and leaves the stream at the
            // end. Readers must rewind before use, as CreateObject does.
            using (MD5 md5 = MD5.Create())
            {
                md5.ComputeHash(_backingStream);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.Hash)
                {
                    sb.AppendFormat("{0:X2}", b);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// The underlying <see cref="Stream"/>
        /// </summary>
        public Stream BackingStream
        {
            get
            {
                // Loading is lazy. The first read of BackingStream triggers LoadBacking, which may
                // throw if no source is set.
                if (_backingStream == null)
                {
                    LoadBacking();
                }
                return _backingStream;
            }
            protected set
            {
                _backingStream = value;
                _backingStream.Position = 0;
                // The first Id wins. Later stream assignments keep it, so an Id set explicitly or
                // earlier is not replaced by a content hash.
                if (String.IsNullOrEmpty(_id))
                {
                    _id = GenerateId();
                }
            }
        }

        /// <summary>
        /// The <see cref="GDIObjectHolderBase&lt;T&gt;"/> ID.
        /// </summary>
        public virtual string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Get if the backing <see cref="Stream"/> is loaded
        /// </summary>
        public bool IsBackingLoaded { get { return (_backingStream != null); } }

        /// <summary>
        /// Determines if two GDI object holders are equal.
        /// </summary>
        /// <param name="obj">A <see cref="GDIObjectHolderBase&lt;T&gt;"/></param>
        /// <returns><see langword="true"/> if equal, <see langword="false"/> otherwise</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as GDIObjectHolderBase<T>);
        }

        /// <summary>
        /// Gets hash code for the image. Hash code is based on image id.
        /// </summary>
        /// <returns>Integer value of hash code for the image</returns>
        public override int GetHashCode()
        {
            // A null Id, for example on an empty holder with no stream, gives zero.
            return Id == null ? 0 : Id.GetHashCode();
        }

        /// <summary>
        /// Determines if two GDI object holders are equal.
        /// </summary>
        /// <param name="other">A <see cref="GDIObjectHolderBase&lt;T&gt;"/></param>
        /// <returns><see langword="true"/> if equal, <see langword="false"/> otherwise</returns>
        public bool Equals(GDIObjectHolderBase<T> other)
        {
            if (other == null)
                return false;
            // Two holders with equal Ids are equal whatever their streams hold. Content-hash Ids
            // make identical images compare equal. A holder with no Id equals only itself.
            return Id == null ? ReferenceEquals(this, other) : Id.Equals(other.Id);
        }

        /// <summary>
        /// Get the GDI object from an <see cref="GDIObjectHolderBase&lt;T&gt;"/>.
        /// </summary>
        /// <param name="holder"><see cref="GDIObjectHolderBase&lt;T&gt;"/> to convert.</param>
        /// <returns>GDI object generated from the underlying <see cref="Stream"/> of <paramref name="holder"/>.</returns>
        public static explicit operator T(GDIObjectHolderBase<T> holder)
        {
            // Each conversion creates a new object that the caller must dispose.
            return holder.CreateObject();
        }
    }
#pragma warning restore 660       
#pragma warning restore 661    

    /// <summary>
    /// Image holder. Holds and saves images for use in Melmeto authoring and SP.
    /// </summary>
    [Serializable]
    public abstract class GDIObjectHolder<T> : GDIObjectHolderBase<T>
        where T : class, IDisposable
    {
        private Type _backingType;
        private string _backingProperty;

        /// <summary>
        /// Creates an empty <see cref="GDIObjectHolder&lt;T&gt;"/> 
        /// </summary>
        public GDIObjectHolder() : base() { }

        /// <summary>
        /// Create a copy of <paramref name="other"/>
        /// </summary>
        /// <param name="other"><see cref="GDIObjectHolder&lt;T&gt;"/> to copy</param>
        public GDIObjectHolder(GDIObjectHolder<T> other)
            : base(other)
        {
            _backingProperty = other._backingProperty;
            _backingType = other._backingType;
        }

        /// <summary>
        /// Create a <see cref="GDIObjectHolder&lt;T&gt;"/> using a prepopulated <see cref="Stream"/>
        /// </summary>
        /// <param name="backingStream">A prepopulated <see cref="Stream"/> to be used as the GDI object's backing</param>
        public GDIObjectHolder(Stream backingStream)
            : base(backingStream) { }

        /// <summary>
        /// Create a GDI object holder for <paramref name="obj"/>
        /// </summary>
        /// <param name="obj"><see cref="GDIObjectHolder&lt;T&gt;"/> to hold</param>
        public GDIObjectHolder(T obj)
            : base(obj) { }

        /// <summary>
        /// Create a GDI object holder for a GDI object specified through a property; allows delayed loading of the image
        /// </summary>
        /// <param name="resourceType"><see cref="System.Type"/> of object containing the desired image property</param>
        /// <param name="propertyName">Name of the desired image property</param>
        public GDIObjectHolder(Type resourceType, string propertyName)
        {
            _backingType = resourceType;
            _backingProperty = propertyName;
            // The Id comes from the type and property name rather than the content, so the holder
            // can be compared before the image is loaded.
            Id = String.Format("{0}.{1}", resourceType.ToString(), propertyName);
        }

        /// <summary>
        /// Loads the backing GDI object as specified by the backing type and backing property
        /// </summary>
        public override void LoadBacking()
        {
            if (_backingType == null)
                throw new InvalidOperationException("Cannot load backing stream without property type");

            // Only static properties are found, because GetValue is called with a null target.
            PropertyInfo pi = _backingType.GetProperty(_backingProperty, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
            
            if (pi == null)
                throw new InvalidOperationException(String.Format("Failed to load backing. Cannot find property {0} in {1}",
                    _backingProperty, _backingType.FullName));

            // The property's returned object is disposed once it has been serialized into the
            // stream.
            using (T obj = (T)pi.GetValue(null, null))
            {
                SaveToBacking(obj);
            }
        }
    }

    /// <summary>
    /// Holds a <see cref="GDIImage"/> for serialization and de-serialization.
    /// </summary>
    [Serializable]
    public class ImageHolder : GDIObjectHolder<GDIImage>
    {
        /// <summary>
        /// Creates an empty <see cref="ImageHolder"/>
        /// </summary>
        public ImageHolder() : base() { }

        /// <summary>
        /// Create a copy of <paramref name="other"/>
        /// </summary>
        /// <param name="other"><see cref="ImageHolder"/> to copy</param>
        public ImageHolder(ImageHolder other)
            : base(other)
        {
            Size = other.Size;
            OriginalUri = other.OriginalUri;
            ImageFormat = other.ImageFormat;
        }

        /// <summary>
        /// Create an <see cref="ImageHolder"/> using a <see cref="System.IO.Stream"/>
        /// </summary>
        /// <param name="backingStream"></param>
        /// <param name="size"></param>
        /// <param name="imageFormat"></param>
        /// <param name="originalUri"></param>
        public ImageHolder(Stream backingStream, Size size, ImageFormat imageFormat, Uri originalUri)
            : base(backingStream)
        {
            Size = size;
            ImageFormat = imageFormat;
            OriginalUri = originalUri;
        }

        /// <summary>
        /// Create an <see cref="ImageHolder"/> using a <see cref="GDIImage"/>
        /// </summary>
        /// <param name="img">The image to hold</param>
        /// <param name="originalUri">The original URI for the image backed by this holder</param>
        public ImageHolder(GDIImage img, Uri originalUri) : base(img)
        {
            OriginalUri = originalUri;
        }

        /// <summary>
        /// Create an <see cref="ImageHolder"/> using a <see cref="GDIImage"/>
        /// </summary>
        /// <param name="img">The image to hold</param>
        public ImageHolder(GDIImage img) : this(img, null) { }

        /// <summary>
        /// Create an <see cref="ImageHolder"/> for <see cref="GDIImage"/> specified through a property; allows delayed loading of the image
        /// </summary>
        /// <param name="resourceType"><see cref="System.Type"/> of object containing the desired image property</param>
        /// <param name="propertyName">Name of the desired image property</param>
        public ImageHolder(Type resourceType, string propertyName)
            : base(resourceType, propertyName) { }

        /// <summary>
        /// Create an <see cref="ImageHolder"/> from a <see cref="Uri"/>
        /// </summary>
        /// <param name="uri"></param>
        public ImageHolder(Uri uri)
        {
            OriginalUri = uri;
        }

        /// <summary>
        /// Saves <paramref name="obj"/> to <see cref="BackingStream"/> if possible.
        /// </summary>
        /// <param name="obj">Image to save to backing storage.</param>
        public override void SaveToBacking(GDIImage obj)
        {
            // A null image leaves the stream unset, so BackingStream stays null and later reads
            // try LoadBacking again.
            if (obj == null)
                return;

            // Size is set before the stream assignment because the assignment may call GenerateId,
            // which in MarkupImage reads ImageFormat. ImageFormat is assigned from the save result
            // on the next line.
            Size = obj.Size;
            MemoryStream stream = new MemoryStream();
            ImageFormat = ImageLoader.SaveImage(stream, obj);
            BackingStream = stream;
        }

        /// <summary>
        /// Creates a <see cref="GDIImage"/> from an underlying backing <see cref="Stream"/>.
        /// </summary>
        /// <returns>The <see cref="GDIImage"/>.</returns>
        public override GDIImage CreateObject()
        {
            Stream stream = BackingStream;
            if (stream == null)
                return null;
            // The stream may have been left at its end by hashing or a previous read.
            stream.Position = 0;
            GDIImage img = GDIImage.FromStream(stream);
            // Size is filled from the decoded image only when the holder was built without one.
            if (Size.IsEmpty)
                Size = img.Size;
            return img;
        }

        /// <summary>
        /// Loads the underlying <see cref="GDIImage"/> from <see cref="OriginalUri"/> or from a specified property
        /// </summary>
        public override void LoadBacking()
        {
            // OriginalUri takes priority over the property source. A holder created with neither
            // throws from the base implementation.
            if (OriginalUri != null)
            {
                using (GDIImage img = ImageLoader.FromUri(OriginalUri))
                {
                    SaveToBacking(img);
                }
           }
            else
            {
                base.LoadBacking();
            }
        }

        /// <summary>
        /// Gets or sets the size of the image.
        /// </summary>
        /// <value>The size of the image as <see cref="Size"/></value>
        public Size Size { get; set; }

        /// <summary>
        /// Gets or sets image format.
        /// </summary>
        /// <value>Image format as <see cref="ImageFormat"/>.</value>
        public ImageFormat ImageFormat { get; set; }

        /// <summary>
        /// Gets the original  uri.
        /// </summary>
        /// <value>Original  uri.</value>
        public virtual Uri OriginalUri { get; set; }

        /// <summary>
        /// Gets the MIME type for the image
        /// </summary>
        public string MimeType
        {
            get
            {
                string mimeType = String.Empty;
                ImageCodecInfo encoder = ImageLoader.GetEncoder(this.ImageFormat);
                if (encoder != null)
                {
                    // FilenameExtension holds patterns such as "*.JPG;*.JPEG". The text from the
                    // last dot is used as the registry key.
                    string[] extensions = encoder.FilenameExtension.Split(new char[] { ';' });
                    foreach (string fileExt in extensions)
                    {
                        mimeType = GetMimeTypeFromRegistry(fileExt.Substring(fileExt.LastIndexOf('.')));
                        if (!String.IsNullOrEmpty(mimeType))
                        {
                            break;
                        }
                    }
                }
                if (String.IsNullOrEmpty(mimeType) && OriginalUri != null)
                {
                    // Used when the format gives no registered type. This throws if OriginalUri is
                    // relative.
                    if (OriginalUri.Scheme.Equals(Uri.UriSchemeFile) && OriginalUri.LocalPath.LastIndexOf('.') >= 0)
                    {
                        mimeType = GetMimeTypeFromRegistry(OriginalUri.LocalPath.Substring(OriginalUri.LocalPath.LastIndexOf('.')));
                    }
                    // A content-id such as "cid:photo.png@host" yields ".png" from the part before
                    // '@'.
                    if (OriginalUri.Scheme.Equals("cid") && OriginalUri.LocalPath.Contains("@"))
                    {
                        string filename = OriginalUri.LocalPath.Substring(0, OriginalUri.LocalPath.IndexOf('@'));
                        if (filename.LastIndexOf('.') >= 0)
                            mimeType = GetMimeTypeFromRegistry(filename.Substring(filename.LastIndexOf('.')));
                    }
                }
                if (String.IsNullOrEmpty(mimeType))
                    mimeType = "application/octet-stream";

                return mimeType;
            }
        }

        private string GetMimeTypeFromRegistry(string ext)
        {
            string mimeType = String.Empty;
            // The MIME type is read from the extension's "Content Type" value under
            // HKEY_CLASSES_ROOT, so results depend on the local machine.
            using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ext))
            {
                if (key != null && key.GetValue("Content Type") != null)
                {
                    mimeType = key.GetValue("Content Type").ToString();
                }
            }
            return mimeType;
        }
    }


    /// <summary>
    /// Markup image. Holds and saves images for use with the SharePoint Solution.
    /// </summary>
    [Serializable]
    public class MarkupImage : ImageHolder, IDisposable
    {
        private string _urlInMarkup;

        # region Events

        public static event EventHandler ImageCreated;
        public static event EventHandler ImageFlushed;

        #endregion Events

        #region Constructors

        /// <summary>
        /// Creates an empty <see cref="MarkupImage"/>.
        /// </summary>
        public MarkupImage() : base() { }

        /// <summary>
        /// Create an <see cref="MarkupImage"/> using a <see cref="GDIImage"/>
        /// </summary>
        /// <param name="image">The image to hold</param>
        public MarkupImage(GDIImage image)
            : base(image)
        {
            // The base constructor already gave a content-hash Id, so it is replaced here with a
            // GUID-based content id.
            Id = GenerateId();
            
            if (ImageCreated != null)
                ImageCreated(this, new EventArgs());
        }

        /// <summary>
        /// Create a <see cref="MarkupImage"/> using a <see cref="GDIImage"/>
        /// </summary>
        /// <param name="image">The image to hold</param>
        /// <param name="idIn">Image id, in parenthesis '"&lt;<paramref name="idIn">id</paramref>&gt;"' format</param>
        /// <param name="originalUri">The original <see cref="Uri"/> for the image</param>
        /// <param name="urlInMarkup">The url for the image as it should appear in the generated markup</param>
        public MarkupImage(GDIImage image, string idIn, Uri originalUri, string urlInMarkup)
            : base(image, originalUri)
        {
            if (String.IsNullOrEmpty(idIn))
                Id = GenerateId();
            else
                Id = idIn;
            UrlInMarkup = urlInMarkup;
            // This overrides the format recorded by SaveToBacking with the image's own format. The
            // Id generated above may have used the earlier format.
            ImageFormat = image.RawFormat;

            if (ImageCreated != null)
                ImageCreated(this, new EventArgs());
        }

        /// <summary>
        /// Create a image holder using a <see cref="Stream"/>
        /// </summary>
        /// <param name="backingStream">The backing <see cref="Stream"/> for this image</param>
        /// <param name="size">The size of image as <see cref="Size"/></param>
        /// <param name="imageFormat">The <see cref="ImageFormat"/> for the image</param>
        /// <param name="originalUri">The original via which the image was created</param>
        /// <param name="idIn">The id for this image, in "&lt;<paramref name="idIn">id</paramref>&gt;" format</param>
        public MarkupImage(Stream backingStream, Size size, ImageFormat imageFormat, Uri originalUri, string idIn)
            : base(backingStream, size, imageFormat, originalUri)
        {
            if (String.IsNullOrEmpty(idIn))
                Id = GenerateId();
            else
                Id = idIn;
            if (ImageCreated != null)
                ImageCreated(this, new EventArgs());
        }

        /// <summary>
        /// Create a image holder from a <see cref="Stream"/>
        /// </summary>
        /// <param name="backingStream"></param>
        public MarkupImage(Stream backingStream) : this(backingStream, Size.Empty, null, null, null) { }

        /// <summary>
        /// Create a image holder from a <see cref="Stream"/>
        /// </summary>
        /// <param name="backingStream"></param>
        /// <param name="contentId"></param>
        public MarkupImage(Stream backingStream, string contentId) : base(backingStream, Size.Empty, null, null)
        {
            // A null or empty content id is stored as given; the stream hash Id from the base
            // constructor is replaced.
            Id = contentId;
            if (ImageCreated != null)
                ImageCreated(this, new EventArgs());
        }
        /// <summary>
        /// Create an <see cref="ImageHolder"/> from a <see cref="Uri"/>
        /// </summary>
        /// <param name="uri"></param>
        public MarkupImage(Uri uri) : this(uri, uri.OriginalString) { }

        /// <summary>
        /// Create an <see cref="ImageHolder"/> from a <see cref="Uri"/>
        /// </summary>
        /// <param name="uri"></param>
        public MarkupImage(Uri uri, string urlInMarkup) : base(uri)
        {
            // With no markup URL the image is fetched at once. Otherwise loading waits until the
            // stream is first read.
            if (String.IsNullOrEmpty(urlInMarkup))
                LoadBacking();
            else
                UrlInMarkup = urlInMarkup;
            
            if (ImageCreated != null)
                ImageCreated(this, new EventArgs());
        }

        #endregion Constructors


        /// <summary>
        /// Gets or sets the URL in markup. URL which appears in image markup.
        /// </summary>
        /// <value>The URL in markup.</value>
        public string UrlInMarkup
        {
            // Falls back to "cid:" plus Id, without adding the prefix twice.
            get { return String.IsNullOrEmpty(_urlInMarkup) ? (String.IsNullOrEmpty(Id) ? String.Empty : (Id.StartsWith("cid:", StringComparison.Ordinal) ? Id : String.Format("cid:{0}", Id))) : _urlInMarkup; }
            set { _urlInMarkup = value; }
        }

        /// <summary>
        /// Gets the original  uri.
        /// </summary>
        /// <value>Original  uri.</value>
        public override Uri OriginalUri
        {
            get
            {
                // Never returns null while UrlInMarkup is non-empty, so the MIME lookup can use
                // the cid link. An empty UrlInMarkup makes the Uri constructor throw.
                return base.OriginalUri ?? new Uri(UrlInMarkup, UriKind.RelativeOrAbsolute);
            }
            set
            {
                base.OriginalUri = value;
            }
        }

        /// <summary>
        /// Gets or sets the image title.
        /// </summary>
        /// <value>The image title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the alternative text.
        /// </summary>
        /// <value>The alternative text.</value>
        public string AltText { get; set; }

        /// <summary>
        /// Gets or sets the image align.
        /// </summary>
        /// <value>The align.</value>
        public ImageAlign Align { get; set; }

        /// <summary>
        /// Gets or sets the image style.
        /// </summary>
        /// <value>The image style.</value>
        public string Style { get; set; }

        /// <summary>
        /// Gets or sets the image border.
        /// </summary>
        /// <value>The image border.</value>
        public int Border { get; set; }

        /// <summary>
        /// Generates an unique ID based on a new GUID
        /// </summary>
        /// <returns></returns>
        protected override string GenerateId()
        {
            Guid tempID = Guid.NewGuid();
            byte[] guidBytes = tempID.ToByteArray();
            ImageCodecInfo encoder = ImageLoader.GetEncoder(this.ImageFormat);
            StringBuilder content_id = new StringBuilder();
            content_id.Append("image");
            content_id.Append(guidBytes[0].ToString("x2"));
            content_id.Append(guidBytes[1].ToString("x2"));
            content_id.Append(guidBytes[2].ToString("x2"));
            if (encoder != null)
            {
                string[] extensions = encoder.FilenameExtension.Split(new char[] { ';' });
                // The extension is taken from the first encoder pattern, for example ".BMP" from
                // "*.BMP;*.DIB;*.RLE". Unknown or null formats fall back to ".png".
                content_id.Append(extensions[0].Substring(extensions[0].IndexOf('.')));
            }
            else
            {
                content_id.Append(".png");
            }
            content_id.Append('@');
            content_id.Append(guidBytes[3].ToString("x2"));
            content_id.Append(guidBytes[4].ToString("x2"));
            content_id.Append(guidBytes[5].ToString("x2"));
            content_id.Append(guidBytes[6].ToString("x2"));
            content_id.Append('.');
            content_id.Append(guidBytes[7].ToString("x2"));
            content_id.Append(guidBytes[8].ToString("x2"));
            content_id.Append(guidBytes[9].ToString("x2"));
            content_id.Append(guidBytes[10].ToString("x2"));
            return content_id.ToString();
        }

        /// <summary>
        /// Releases no resources; it only signals listeners that the image is done with.
        /// </summary>
        public void Dispose()
        {
            if (ImageFlushed != null)
                ImageFlushed(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Serializable color matrix for <see cref="ColorMatrix"/>
    /// </summary>
    [Serializable]
    public class ColorMatrixSurrogate
    {
        /// <summary>
        /// ColorMatrix does not support serialization, so the 5x5 elements are kept in a jagged
        /// array.
        /// </summary>
        private float[][] _matrixElements;

        public ColorMatrixSurrogate()
        {
            AllocateMatrix();
        }

        public ColorMatrixSurrogate(ColorMatrix colorMatrix)
        {
            AllocateMatrix();
            this.ColorMatrix = colorMatrix;
        }

        public ColorMatrixSurrogate(ColorMatrixSurrogate other)
        {
            AllocateMatrix();
            this.ColorMatrix = other.ColorMatrix;
        }

        public ColorMatrix ColorMatrix
        {
            get
            {
                // A new ColorMatrix is created on each read, so changes to the returned matrix are
                // not stored back.
                return new ColorMatrix(_matrixElements);
            }
            set
            {
                // The bounds are fixed at 5, matching ColorMatrix's size.
                for (int i = 0; i < 5; i++)
                {
                    for (int j = 0; j < 5; j++)
                    {
                        _matrixElements[i][j] = value[i, j];
                    }
                }
            }
        }

        /// <summary>
        /// The indexer is excluded from XML serialization; the elements are serialized through
        /// ColorMatrix instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public float this[int row, int column]
        {
            get { return _matrixElements[row][column]; }
            set { _matrixElements[row][column] = value; }
        }

        private void AllocateMatrix()
        {
            _matrixElements = new float[5][];
            for (int i = 0; i < 5; i++)
            {
                _matrixElements[i] = new float[5];
            }
        }
    }
}
