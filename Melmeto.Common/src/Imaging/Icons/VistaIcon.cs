using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

namespace Melmeto.Common.Imaging.Icons
{
	/// <summary>
	/// An icon file with all its images, including the PNG-compressed 256x256 images of Vista-style
	/// icons that System.Drawing.Icon cannot draw. ToBitmap picks the image that best fits the size asked
	/// for (the exact size in the deepest colour, else the next larger, else the largest) and scales it.
	/// </summary>
	public class VistaIcon
	{
		private static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

		private readonly byte[] m_Data;
		private readonly List<IconEntry> m_Entries = new List<IconEntry>();

		public VistaIcon(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			if (stream.CanSeek)
				stream.Position = 0;
			var memory = new MemoryStream();
			stream.CopyTo(memory);
			m_Data = memory.ToArray();
			ReadEntries();
		}

		public VistaIcon(Icon icon)
		{
			if (icon == null)
				throw new ArgumentNullException("icon");
			var memory = new MemoryStream();
			icon.Save(memory);
			m_Data = memory.ToArray();
			ReadEntries();
		}

		/// <summary>
		/// The sizes of the images in the icon.
		/// </summary>
		public IEnumerable<Size> Sizes
		{
			get { return m_Entries.Select(entry => entry.Size).Distinct(); }
		}

		public static Bitmap ToBitmap(Icon icon, Size size)
		{
			return new VistaIcon(icon).ToBitmap(size);
		}

		/// <summary>
		/// The largest image.
		/// </summary>
		public Bitmap ToBitmap()
		{
			var entry = m_Entries.OrderByDescending(e => e.Size.Width * e.Size.Height).ThenByDescending(e => e.BitsPerPixel).First();
			return Decode(entry);
		}

		public Bitmap ToBitmap(Size size)
		{
			var entry = m_Entries.Where(e => e.Size == size).OrderByDescending(e => e.BitsPerPixel).FirstOrDefault()
			            ?? m_Entries.Where(e => e.Size.Width >= size.Width && e.Size.Height >= size.Height)
				            .OrderBy(e => e.Size.Width * e.Size.Height).ThenByDescending(e => e.BitsPerPixel).FirstOrDefault()
			            ?? m_Entries.OrderByDescending(e => e.Size.Width * e.Size.Height).ThenByDescending(e => e.BitsPerPixel).First();

			var bitmap = Decode(entry);
			if (bitmap.Size == size)
				return bitmap;

			using (bitmap)
			{
				var scaled = new Bitmap(size.Width, size.Height);
				using (var graphics = Graphics.FromImage(scaled))
				{
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
					graphics.DrawImage(bitmap, new Rectangle(Point.Empty, size));
				}
				return scaled;
			}
		}

		private void ReadEntries()
		{
			using (var stream = new MemoryStream(m_Data, false))
			{
				var header = new IconHeader(stream);
				if (!header.IsIcon || header.Count <= 0)
					throw new ArgumentException("The data is not an icon");
				for (var i = 0; i < header.Count; i++)
					m_Entries.Add(new IconEntry(stream));
			}
		}

		private Bitmap Decode(IconEntry entry)
		{
			if (IsPng(entry))
			{
				using (var png = new MemoryStream(m_Data, entry.ImageOffset, entry.ImageSize, false))
				using (var image = Image.FromStream(png))
				{
					return new Bitmap(image);
				}
			}

			// A classic (BMP) image: written out as an icon of its own for System.Drawing.Icon to draw.
			using (var single = new MemoryStream())
			{
				var header = new IconHeader { Count = 1 };
				header.Save(single);
				var copy = new IconEntry(entry) { ImageOffset = IconHeader.layoutSize + IconEntry.layoutSize };
				copy.Save(single);
				single.Write(m_Data, entry.ImageOffset, entry.ImageSize);
				single.Position = 0;
				using (var icon = new Icon(single, entry.Size))
				{
					return icon.ToBitmap();
				}
			}
		}

		private bool IsPng(IconEntry entry)
		{
			if (entry.ImageSize < PngSignature.Length || entry.ImageOffset + PngSignature.Length > m_Data.Length)
				return false;
			for (var i = 0; i < PngSignature.Length; i++)
			{
				if (m_Data[entry.ImageOffset + i] != PngSignature[i])
					return false;
			}
			return true;
		}
	}
}
