using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using Melmeto.Data.Converters;
using Melmeto.Data.Converters.DOM;
using Melmeto.Data.DOM.Html;
using Melmeto.Data.DOM.Rtf;
using Xunit;

namespace Melmeto.Tests.Data
{
	public class ConverterTests
	{
		private static string Lines(string text)
		{
			return text.Replace("\r\n", "\n");
		}

		[Fact]
		public void HtmlBodyGoesThroughRtfToTheSamePlainText()
		{
			var html = new HtmlDocument("<html><head><title>Greeting</title></head><body><p>Dear <b>Ann</b> &amp; team,</p><br><div>Kind regards</div></body></html>");
			string text = html.BODY.Text;
			Assert.Equal("Dear Ann & team,\n\nKind regards\n", Lines(text));

			var rtf = new RtfDocument();
			rtf.Text = text;
			Assert.StartsWith(@"{\rtf1\ansi", rtf.RtfText);
			Assert.Contains(@"Dear Ann & team,\par\par Kind regards\par}", rtf.RtfText);

			Assert.Equal(Lines(text), Lines(new RtfDocument(rtf.RtfText).Text));
		}

		[Fact]
		public void RtfControlWordsAndEscapesBecomePlainText()
		{
			var rtf = new RtfDocument(@"{\rtf1\ansi\ansicpg1252{\fonttbl{\f0\fswiss Arial;}}{\colortbl ;\red255\green0\blue0;}\f0\fs20\b Bold\b0  caf\'e9 \cf1 red\cf0\par second\tab line\par}");
			Assert.Equal("Bold caf\u00e9 red\nsecond\tline\n", Lines(rtf.Text));
		}

		[Fact]
		public void HtmlWriterMergesADocumentIntoTheOpenBody()
		{
			var output = new MemoryStream();
			var writer = new NewHtmlTextWriter(output, Encoding.UTF8);
			writer.BaseWriter.Write("<html><head><title>x</title></head><body style='color:blue'><p>Hello</p>");
			writer.Write(new HtmlDocument("<html><head><style>p{}</style></head><body bgcolor=red><p>Disclaimer &amp; more</p></body></html>"));
			writer.Write("A < B");
			writer.BaseWriter.Write("</body></html>");
			writer.DocumentComplete = true;
			writer.Flush();

			Assert.Equal("<html><head><title>x</title><style>p{}</style></head><body style='color:blue' bgcolor=red><p>Hello</p><p>Disclaimer &amp; more</p>A &lt; B</body></html>",
			             Encoding.UTF8.GetString(output.ToArray()));
		}

		[Fact]
		public void BodiesSplitAtTheReplySeparator()
		{
			var splitter = new DOMSplitter();
			splitter.AddString("-----Original Message-----");
			splitter.AddString("\u00a7<hr>\u00a7");
			splitter.Compile();
			IMelmetoDOM before, after;

			var html = new HtmlDocument("<html><body><div><p>Reply text</p><hr size=2><p>-----Original Message-----</p><p>Old text</p></div></body></html>");
			Assert.True(html.Split(splitter, out before, out after, false));
			Assert.Equal("<html><body><div><p>Reply text</p></div></body></html>", before.Markup);
			Assert.Equal("<html><body><div><p>-----Original Message-----</p><p>Old text</p></div></body></html>", after.Markup);

			var rtf = new RtfDocument(@"{\rtf1\ansi{\fonttbl{\f0\fswiss Arial;}}\f0 Reply\par -----Original Message-----\par Old\par}");
			Assert.True(rtf.Split(splitter, out before, out after, true));
			Assert.Equal("Reply\n", Lines(before.Text));
			Assert.Equal("-----Original Message-----\nOld\n", Lines(after.Text));
		}

		[Fact]
		public void EmptyElementsTakeNoContentAndOpenTagsAreClosed()
		{
			var html = new HtmlDocument("<p>a<br>b<img src=x.png>c</p><b>open");
			Assert.Equal("<p>a<br>b<img src=x.png>c</p><b>open</b>", html.OuterHTML);
			Assert.False(html.FindTagName("br").HasChildren);
			Assert.Equal("a\nbc\nopen", Lines(html.Text).Replace(System.Environment.NewLine, "\n"));
		}

		[Fact]
		public void ImagesAreExtractedFromAnOfficeOpenXmlDocument()
		{
			var png = new MemoryStream();
			using (var bitmap = new Bitmap(4, 4))
			{
				bitmap.Save(png, ImageFormat.Png);
			}

			var docx = new MemoryStream();
			using (var zip = new System.IO.Compression.ZipArchive(docx, ZipArchiveMode.Create, true))
			{
				using (var writer = new StreamWriter(zip.CreateEntry("[Content_Types].xml").Open()))
				{
					writer.Write("<Types/>");
				}
				using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
				{
					writer.Write("<w:document/>");
				}
				using (var entry = zip.CreateEntry("word/media/image1.png").Open())
				{
					png.Position = 0;
					png.CopyTo(entry);
				}
			}

			docx.Position = 0;
			var found = StreamExtractor.ExtractFrom(docx, "letter.docx");

			var image = Assert.Single(found);
			Assert.Equal("image1.png in letter.docx (PNG)", image.Location);
			Assert.Equal(png.Length, image.Stream.Length);
		}

		[Fact]
		public void ImagesAreExtractedFromAPdf()
		{
			var jpeg = new MemoryStream();
			using (var bitmap = new Bitmap(8, 8))
			{
				bitmap.Save(jpeg, ImageFormat.Jpeg);
			}

			var pdf = new MemoryStream();
			var offsets = new long[5];
			System.Action<string> write = text => { var bytes = Encoding.ASCII.GetBytes(text); pdf.Write(bytes, 0, bytes.Length); };
			write("%PDF-1.4\n");
			offsets[1] = pdf.Position; write("1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
			offsets[2] = pdf.Position; write("2 0 obj\n<< /Type /Pages /Kids [3 0 R] /Count 1 >>\nendobj\n");
			offsets[3] = pdf.Position; write("3 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 10 10] /Resources << /XObject << /Im1 4 0 R >> >> >>\nendobj\n");
			offsets[4] = pdf.Position; write("4 0 obj\n<< /Type /XObject /Subtype /Image /Width 8 /Height 8 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
			jpeg.Position = 0;
			jpeg.CopyTo(pdf);
			write("\nendstream\nendobj\n");
			long xref = pdf.Position;
			write("xref\n0 5\n0000000000 65535 f \n");
			for (int i = 1; i < 5; i++)
			{
				write(offsets[i].ToString("D10") + " 00000 n \n");
			}
			write("trailer\n<< /Size 5 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");

			pdf.Position = 0;
			var image = Assert.Single(StreamExtractor.ExtractFrom(pdf, "report.pdf"));
			Assert.Equal("Image 1 in PDF document in report.pdf", image.Location);
			Assert.Equal(jpeg.Length, image.Stream.Length);
		}
	}
}
