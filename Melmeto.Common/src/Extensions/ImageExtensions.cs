/*
 * Produces fixed-size thumbnails and readable names for image formats. CreateThumbnail scales an
 * image to fit the requested box while keeping its aspect ratio. It then centers the result on a
 * new bitmap of exactly the box size and returns that bitmap; when the two ratios already match,
 * it scales directly. GetName maps a format to the name of the matching built-in ImageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Math = System.Math;

namespace Melmeto.Common.Extensions
{
	public static class ImageExtensions
	{
		/// <summary>
		/// GetThumbnailImage requires an abort callback, and this one always returns false, so it
		/// never asks to abort.
		/// </summary>
		private static Image.GetThumbnailImageAbort _dummyCallBack = () => false;

		public static Image CreateThumbnail(this Image originalImage, Size size)
		{
			return CreateThumbnail(originalImage, size.Width, size.Height);
		}

		public static Image CreateThumbnail(this Image originalImage, int thumbnailWidth, int thumbnailHeight)
		{
			Image result = null;

			double destAspect = (double)thumbnailWidth / (double)thumbnailHeight;
			double sourceAspect = (double)originalImage.Width / originalImage.Height;

			// Double.Epsilon is the smallest positive double, so only an exact ratio match takes
			// the direct path. Any difference goes through the centering path.
			if (Math.Abs(destAspect - sourceAspect) > Double.Epsilon)
			{
				int destWidth,
					destHeight;

				Point point;

				// The branch is chosen by comparing the source and box aspect ratios, so the scaled
				// image always fits inside the box. For example, 400x200 into
				// 100x100 gives 100x50 drawn at (0, 25).
				if (sourceAspect > destAspect)
				{
					destWidth = thumbnailWidth;
					destHeight = (int) Math.Round(thumbnailWidth / sourceAspect, MidpointRounding.AwayFromZero);
					point = new Point(0, (int) Math.Round(0.5 * (thumbnailHeight - destHeight), MidpointRounding.AwayFromZero));
				}
				else
				{
					// Tall source: the height fills the box and the image is centered
					// horizontally. For example, 200x400 into 100x100 gives 50x100 drawn at (25,
					// 0).
					destHeight = thumbnailHeight;
					destWidth = (int) Math.Round(thumbnailHeight * sourceAspect, MidpointRounding.AwayFromZero);
					point = new Point((int) Math.Round(0.5 * (thumbnailWidth - destWidth), MidpointRounding.AwayFromZero),
						0);
				}

				// The intermediate thumbnail is disposed once it has been drawn. The caller owns
				// the returned background bitmap.
				using (Image tempImage = originalImage.GetThumbnailImage(destWidth, destHeight, _dummyCallBack,
					IntPtr.Zero))
				{
					// The canvas has the full requested size and the scaled image's pixel format.
					// Any area outside the drawn rectangle forms the border around the image.
					var background = new Bitmap(thumbnailWidth, thumbnailHeight, tempImage.PixelFormat);
					background.MakeTransparent(Color.Transparent);

					using (Graphics graphics = Graphics.FromImage(background))
					{
						var rectangle = new Rectangle(point, tempImage.Size);
						graphics.DrawImage(tempImage, rectangle);
					}

					result = background;
				}
			}
			else
			{
				// The ratios match, so scaling straight to the box size causes no distortion.
				result = originalImage.GetThumbnailImage(thumbnailWidth, thumbnailHeight, _dummyCallBack, IntPtr.Zero);
			}

			return result;
		}

		public static string GetName(this ImageFormat format)
		{
			if (format == null)
			{
				throw new ArgumentNullException("format");
			}

			string result;

			// ImageFormat.Equals compares format Guids, so an instance built from a built-in Guid
			// still gets that built-in format's name. A format that matches none of them falls
			// back to its own ToString.
			if (format.Equals(ImageFormat.Bmp))
			{
				result = ImageFormat.Bmp.ToString();
			}
			else if (format.Equals(ImageFormat.Emf))
			{
				result = ImageFormat.Emf.ToString();
			}
			else if (format.Equals(ImageFormat.Exif))
			{
				result = ImageFormat.Exif.ToString();
			}
			else if (format.Equals(ImageFormat.Gif))
			{
				result = ImageFormat.Gif.ToString();
			}
			else if (format.Equals(ImageFormat.Icon))
			{
				result = ImageFormat.Icon.ToString();
			}
			else if (format.Equals(ImageFormat.Jpeg))
			{
				result = ImageFormat.Jpeg.ToString();
			}
			else if (format.Equals(ImageFormat.MemoryBmp))
			{
				result = ImageFormat.MemoryBmp.ToString();
			}
			else if (format.Equals(ImageFormat.Png))
			{
				result = ImageFormat.Png.ToString();
			}
			else if (format.Equals(ImageFormat.Tiff))
			{
				result = ImageFormat.Tiff.ToString();
			}
			else if (format.Equals(ImageFormat.Wmf))
			{
				result = ImageFormat.Wmf.ToString();
			}
			else
			{
				result = format.ToString();
			}

			return result;
		}
	}
}
