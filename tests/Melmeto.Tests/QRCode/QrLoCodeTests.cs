/*
 * Tests for QR code image creation through QrLoCode and for cell colour rules. Each code test
 * builds a QrLoCode with a soft-cornered black and white cell appearance and a 400-pixel width,
 * then checks the image it returns. A readable image is confirmed by decoding it back with ZXing.
 * Text that cannot be encoded is expected to give null instead of an image, and CellAppearance is
 * expected to refuse a light colour whose brightness is too close to the dark colour.
 */
using System.Drawing;
using System.Linq;
using Melmeto.QRCode.Windows.Arty.Cells;
using Melmeto.QRCode.Windows.Arty.QrLoCoding;
using Xunit;
using ZXing;

namespace Melmeto.Tests.QRCode
{
	public class QrLoCodeTests
	{
		/// <summary>
		/// Limits ZXing to QR codes and lets it search harder; returns null when no code is found
		/// instead of throwing.
		/// </summary>
		private static string Decode(Bitmap image)
		{
			var reader = new BarcodeReader();
			reader.Options.PossibleFormats = new[] { BarcodeFormat.QR_CODE };
			reader.Options.TryHarder = true;
			var result = reader.Decode(image);
			return result == null ? null : result.Text;
		}

		// Set up as 048 QrLoCodeExc does: its default cell appearance, light cells left to the background.
		private static QrLoCode CreateQrLoCode(string text, CombiningMode mode)
		{
			var appearance = new CellAppearance(new CellAppearanceSpecification
			{
				DarkShape = CellMaskShape.SoftCorners, LightShape = CellMaskShape.SoftCorners,
				Softness = 1, Coverage = 6, DarkColor = Color.Black, LightColor = Color.White
			});
			return new QrLoCode(appearance, new QrLoCodeSpecification
			{
				CodeLocation = new Point(0, 0), SizeCodeWidthTo = 400, LogoLocation = new Point(0, 0),
				SizeLogoWidthTo = 400, CombiningMode = mode, String = string.Empty
			}) { LightCellsInvisibleOnBackground = true, String = text };
		}

		[Fact]
		public void CodeImageWithLogoInTheMiddleDecodesToTheText()
		{
			const string text = "MECARD:N:Doe,Jane;TEL:+441234567890;EMAIL:jane.doe@example.test;;";
			var qrLoCode = CreateQrLoCode(text, CombiningMode.InsetCutOut);
			using (var logo = new Bitmap(120, 80))
			{
				using (var g = Graphics.FromImage(logo))
				{
					g.Clear(Color.SteelBlue);
				}
				qrLoCode.SetOriginalLogo(logo);

				using (var image = qrLoCode.CreateCodeImage())
				{
					Assert.Equal(new Size(400, 400), image.Size);
					// (200, 200) is the centre of the 400 by 400 image, so the logo must be drawn
					// there and not covered by cells.
					Assert.Equal(Color.SteelBlue.ToArgb(), image.GetPixel(200, 200).ToArgb());
					Assert.Equal(text, Decode(image));
				}
			}
		}

		[Fact]
		public void TextTooLongToEncodeGivesNoImage()
		{
			// 36 copies of a 26-character phrase, 936 characters in all and mostly Cyrillic; the
			// code must refuse the text by returning null, not throw.
			var text = string.Concat(Enumerable.Repeat("Москва, Тверская улица 1; ", 36));
			var qrLoCode = CreateQrLoCode(text, CombiningMode.NoLogo);

			Assert.Null(qrLoCode.CreateCodeImage());
		}

		[Fact]
		public void LightColourTooCloseInBrightnessToTheDarkOneIsRefused()
		{
			var appearance = new CellAppearance();
			// The refused colour leaves LightColor at its default of white; the accepted one also
			// becomes BackgroundColor.
			Assert.False(appearance.TrySetLightColor(Color.FromArgb(60, 60, 60)));
			Assert.Equal(Color.White.ToArgb(), appearance.LightColor.ToArgb());
			Assert.True(appearance.TrySetLightColor(Color.LightYellow));
			Assert.Equal(Color.LightYellow.ToArgb(), appearance.BackgroundColor.ToArgb());
		}
	}
}
