using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;

namespace Melmeto.Common.Imaging
{
	/// <summary>
	/// Loads images from file, web or other URIs and saves them in their own format where GDI+ has an
	/// encoder for it (PNG otherwise).
	/// </summary>
	public static class ImageLoader
	{
		/// <summary>
		/// Reads the whole resource into memory, so the returned image holds no file or connection open.
		/// </summary>
		public static Image FromUri(Uri uri)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");

			var memory = new MemoryStream();
			var request = WebRequest.Create(uri);
			if (request is HttpWebRequest)
				request.UseDefaultCredentials = true;
			using (var response = request.GetResponse())
			using (var stream = response.GetResponseStream())
			{
				stream.CopyTo(memory);
			}
			memory.Position = 0;
			// The stream stays open for the lifetime of the image, as GDI+ requires.
			return Image.FromStream(memory);
		}

		public static Image FromUri(string uri)
		{
			return FromUri(new Uri(uri, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(uri) : new Uri(Path.GetFullPath(uri)));
		}

		/// <summary>
		/// Writes the image to the stream and returns the format written.
		/// </summary>
		public static ImageFormat SaveImage(Stream stream, Image image)
		{
			var format = image.RawFormat;
			if (GetEncoder(format) == null)
				format = ImageFormat.Png;
			image.Save(stream, format);
			return format;
		}

		/// <summary>
		/// The GDI+ encoder for the format; null when there is none (or no format).
		/// </summary>
		public static ImageCodecInfo GetEncoder(ImageFormat format)
		{
			if (format == null)
				return null;
			return ImageCodecInfo.GetImageEncoders().FirstOrDefault(codec => codec.FormatID == format.Guid);
		}

		public static ImageCodecInfo GetEncoder(Image image)
		{
			return image == null ? null : GetEncoder(image.RawFormat);
		}
	}
}
