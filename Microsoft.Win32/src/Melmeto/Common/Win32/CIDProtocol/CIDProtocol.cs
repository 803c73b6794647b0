using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Melmeto.Common.Win32.CIDProtocol
{
	/// <summary>
	/// The images that "cid:" URLs (Content-ID, RFC 2392) stand for while a message is built: each
	/// CIDImage registers itself under its URL until it is disposed (or its URL is).
	/// </summary>
	public static class CIDProtocol
	{
		public const string Scheme = "cid";

		private static readonly Dictionary<string, CIDImage> s_Images = new Dictionary<string, CIDImage>(StringComparer.Ordinal);

		/// <summary>
		/// The image registered under the URL; null when there is none.
		/// </summary>
		public static CIDImage FromUrl(string url)
		{
			lock (s_Images)
			{
				CIDImage image;
				return url != null && s_Images.TryGetValue(url, out image) ? image : null;
			}
		}

		/// <summary>
		/// Releases the image registered under the URL, if any.
		/// </summary>
		public static void DisposeUrl(string url)
		{
			var image = FromUrl(url);
			if (image != null)
				image.Dispose();
		}

		internal static void Register(CIDImage image)
		{
			lock (s_Images)
				s_Images[image.URL] = image;
		}

		internal static void Unregister(CIDImage image)
		{
			lock (s_Images)
			{
				CIDImage registered;
				if (s_Images.TryGetValue(image.URL, out registered) && ReferenceEquals(registered, image))
					s_Images.Remove(image.URL);
			}
		}
	}

	/// <summary>
	/// An image embedded in a message and referred to by its Content-ID. The image is owned by this
	/// object and disposed with it.
	/// </summary>
	public class CIDImage : IDisposable
	{
		/// <summary>
		/// A new Content-ID is made for the image, named as a file of its format ("&lt;id&gt;.PNG@&lt;machine&gt;"): the
		/// message's related part takes its content type from that extension (a format with no encoder is written as PNG).
		/// </summary>
		public CIDImage(Image image)
			: this(image, CIDProtocol.Scheme + ":" + Guid.NewGuid().ToString("N") + Extension(image) + "@" + Environment.MachineName.ToLowerInvariant())
		{
		}

		private static string Extension(Image image)
		{
			ImageCodecInfo codec = Array.Find(ImageCodecInfo.GetImageEncoders(), c => c.FormatID == image.RawFormat.Guid);
			return codec == null ? ".PNG" : codec.FilenameExtension.Split(';')[0].TrimStart('*');
		}

		/// <summary>
		/// The image stands for the given "cid:" URL.
		/// </summary>
		public CIDImage(Image image, string url)
		{
			if (image == null)
				throw new ArgumentNullException("image");
			if (string.IsNullOrEmpty(url))
				throw new ArgumentNullException("url");
			Image = image;
			URL = url;
			CIDProtocol.Register(this);
		}

		public Image Image { get; private set; }

		/// <summary>
		/// The "cid:" URL the markup refers to the image by.
		/// </summary>
		public string URL { get; private set; }

		/// <summary>
		/// The Content-ID: the URL without its scheme.
		/// </summary>
		public string CID
		{
			get
			{
				var prefix = CIDProtocol.Scheme + ":";
				return URL.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) ? URL.Substring(prefix.Length) : URL;
			}
		}

		public void Dispose()
		{
			CIDProtocol.Unregister(this);
			if (Image != null)
			{
				Image.Dispose();
				Image = null;
			}
		}
	}

	public class CIDImageCollection : Collection<CIDImage>
	{
	}
}
