/*
 * Text writer for bitmaps that passes null to its base and reports a fixed bitmap MIME type and
 * description text.
 */
using System;
using Melmeto.IO;

namespace Melmeto.Data.Converters
{
	public class BitmapTextWriter : BaseTextWriter
	{
		public BitmapTextWriter()
			: base(null) { }

		public string MimeType
		{
			get { return "image/bitmap"; }
		}

		public override string ToString()
		{
			return "It's a bitmap!";
		}

		public override void Write(IFormatWriter imprintWriter)
		{
			throw new NotImplementedException();
		}

	}
}
