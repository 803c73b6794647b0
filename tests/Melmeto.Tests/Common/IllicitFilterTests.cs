/*
 * Encodes single-colour squares as PNG and measures them with IllicitFilter: a skin tone must
 * score and band above blue, and bytes that are no image, or an image too small, are refused by
 * Measure with an exception and by TryMeasure with an error code.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Melmeto.Common.Imaging;
using Xunit;

namespace Melmeto.Tests.Common
{
	public class IllicitFilterTests
	{
		/// <summary>
		/// Every pixel gets the one colour; ToArray copies the bytes out, so the stream can be
		/// disposed as the method returns.
		/// </summary>
		private static byte[] Png(Color color, int size)
		{
			using (var bitmap = new Bitmap(size, size))
			using (var graphics = Graphics.FromImage(bitmap))
			using (var stream = new MemoryStream())
			{
				graphics.Clear(color);
				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		[Fact]
		public void ASkinTonedImageScoresHigherThanABlueOne()
		{
			using (var filter = new IllicitFilter(Sensitivity.Medium))
			{
				var skin = filter.Measure(Png(Color.FromArgb(224, 172, 140), 64), 32, 32);
				var blue = filter.Measure(Png(Color.RoyalBlue, 64), 32, 32);

				Assert.True(skin.Result > blue.Result);
				Assert.Equal(IllicitLevel.Porn, skin.Band);
				Assert.Equal(IllicitLevel.Clean, blue.Band);
			}
		}

		[Fact]
		public void DataThatIsNoImageOrTooSmallIsRefused()
		{
			using (var filter = new IllicitFilter())
			{
				Assert.Throws<InvalidDataException>(() => filter.Measure(new byte[] { 1, 2, 3, 4 }, 1, 1));
				// A 20-pixel square fails with the same 32, 32 arguments that accept 64-pixel
				// squares, so its size, not its format, causes the refusal.
				Assert.Throws<InvalidDataException>(() => filter.Measure(Png(Color.White, 20), 32, 32));

				Illicitness level;
				Assert.Equal(IllicitFilter.MeasureError.ImageBelowMinimumThreshold, filter.TryMeasure(Png(Color.White, 20), 32, 32, out level).Error);
				// A failed TryMeasure still sets its out value, with the band Nothing.
				Assert.Equal(IllicitLevel.Nothing, level.Band);
			}
		}
	}
}
