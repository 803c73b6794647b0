/*
 * Tests conversion between HTML, RTF and plain text bodies, the merging of one document into
 * another through the HTML writers and RTF Merge, splitting bodies at a reply separator, and image
 * extraction from zip, Office Open XML, PDF and Word 97 compound files. Every input is built in
 * memory. Image encodes a blank bitmap, ZipOf packs named entries, Stream4096 and At lay out the
 * Word streams byte by byte, and CompoundFile wraps those three streams in a compound file for
 * StreamExtractor to read.
 */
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
		/// <summary>
		/// Only CRLF pairs become LF, so the expected strings hold whichever line ending the
		/// converter emits.
		/// </summary>
		private static string Lines(string text)
		{
			return text.Replace("\r\n", "\n");
		}

		[Fact]
		public void HtmlBodyGoesThroughRtfToTheSamePlainText()
		{
			// The head's title must not reach the body text, and &amp; must come out decoded as a
			// single ampersand.
			var html = new HtmlDocument("<html><head><title>Greeting</title></head><body><p>Dear <b>Ann</b> &amp; team,</p><br><div>Kind regards</div></body></html>");
			string text = html.BODY.Text;
			Assert.Equal("Dear Ann & team,\n\nKind regards\n", Lines(text));

			// Assigning Text turns each newline into \par, which the next assertion checks.
			// Parsing RtfText back must then give the original text, so the conversion
			// round-trips.
			var rtf = new RtfDocument();
			rtf.Text = text;
			Assert.StartsWith(@"{\rtf1\ansi", rtf.RtfText);
			Assert.Contains(@"Dear Ann & team,\par\par Kind regards\par}", rtf.RtfText);

			Assert.Equal(Lines(text), Lines(new RtfDocument(rtf.RtfText).Text));
		}

		[Fact]
		public void RtfControlWordsAndEscapesBecomePlainText()
		{
			// The font and colour tables, \b and \cf leave no text. \'e9 is a code page 1252
			// escape that gives é, \par gives a newline and \tab a tab. Of the two spaces after
			// \b0, the first only ends the control word, so one space stays before "café".
			var rtf = new RtfDocument(@"{\rtf1\ansi\ansicpg1252{\fonttbl{\f0\fswiss Arial;}}{\colortbl ;\red255\green0\blue0;}\f0\fs20\b Bold\b0  caf\'e9 \cf1 red\cf0\par second\tab line\par}");
			Assert.Equal("Bold caf\u00e9 red\nsecond\tline\n", Lines(rtf.Text));
		}

		[Fact]
		public void RtfWithoutAFontTableBecomesPlainText()
		{
			var rtf = new RtfDocument(@"{\rtf1\ansi\f0\fs20 Kind regards\par}");
			Assert.Equal("Kind regards\n", Lines(rtf.Text));
		}

		[Fact]
		public void RtfDocumentBecomesHtmlThroughTheMailRulesConverter()
		{
			// Initialize runs before the write, because the test name says the RTF-to-HTML
			// conversion goes through the mail rules converter.
			new Melmeto.Connectors.MailRules.Setup().Initialize(null, null);
			var html = new StringBuilder();
			var writer = new HtmlTextWriter(new StringWriter(html));
			writer.Write(new RtfDocument(@"{\rtf1\ansi{\fonttbl{\f0\fswiss Arial;}}\f0 Kind regards\par}"));
			writer.Flush();

			Assert.Contains(">Kind regards</p>", html.ToString());
		}

		[Fact]
		public void HtmlWriterMergesADocumentIntoTheOpenBody()
		{
			var output = new MemoryStream();
			// BaseWriter writes markup raw. Write(HtmlDocument) adds the document's head content
			// to the open head and its body attributes to the open body tag, and puts its body
			// children at the current position. Write(string) escapes text, so "A < B" becomes "A
			// &lt; B". DocumentComplete is set before Flush so the held output is completed.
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
		public void HtmlWriterMergesADocumentWithoutABodyIntoTheOpenBody()
		{
			var output = new MemoryStream();
			// A document with no body is written as it stands, its html tags and the nested html
			// element included.
			var writer = new NewHtmlTextWriter(output, Encoding.UTF8);
			writer.BaseWriter.Write("<html><body><p>Hello</p>");
			writer.Write(new HtmlDocument("<html><p>Disclaimer</p><html>more</html></html>"));
			writer.BaseWriter.Write("</body></html>");
			writer.DocumentComplete = true;
			writer.Flush();

			Assert.Equal("<html><body><p>Hello</p><html><p>Disclaimer</p><html>more</html></html></body></html>", Encoding.UTF8.GetString(output.ToArray()));
		}

		[Fact]
		public void RtfMergedIntoAnotherTakesItsDefaultFontByNumber()
		{
			// The host's table maps f5 to Arial, and so does the merged document's default f0. The
			// merged group must therefore use \f5, not the host's f0, which is Times New Roman.
			// Merge is called with index -1.
			var host = new RtfDocument(@"{\rtf1\ansi\deff0{\fonttbl{\f0\froman Times New Roman;}{\f5\fswiss Arial;}}\f0 Hello\par}");
			host.Merge(new RtfDocument(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fswiss Arial;}}Disclaimer\par}"), -1);

			Assert.Contains(@"{\pard\plain\f5{Disclaimer\par}}", host.RtfText);
		}

		[Fact]
		public void PlainTextBecomesHtmlWithItsFontTagsClosed()
		{
			var output = new MemoryStream();
			// With ApplyFont and FontSize 10, the text is wrapped in both a div and a font tag
			// carrying font-size:10pt, and each is closed.
			var options = new Melmeto.Messaging.ConvertibleMessageOptions { ApplyFont = true, FontSize = 10 };
			new Melmeto.Data.Converters.Content.PlainTextToHtmlConverter(Encoding.UTF8).Convert(new MemoryStream(Encoding.UTF8.GetBytes("Hello")), output, options);

			Assert.Equal("<html><body><div style=\"font-size:10pt\"><font style=\"font-size:10pt\">Hello</font></div></body></html>", Encoding.UTF8.GetString(output.ToArray()));
		}

		[Fact]
		public void HtmlWriterWritesACharacterBeyondTheBasicPlaneAsOneReference()
		{
			var output = new MemoryStream();
			var writer = new NewHtmlTextWriter(output, Encoding.UTF8);
			writer.BaseWriter.Write("<html><body>");
			// U+1F600 is a surrogate pair in a .NET string. It must come out as one reference,
			// &#128512;, which is 0x1F600, and not as two references to the surrogates.
			writer.Write("Thanks \U0001F600");
			writer.BaseWriter.Write("</body></html>");
			writer.DocumentComplete = true;
			writer.Flush();

			Assert.Equal("<html><body>Thanks &#128512;</body></html>", Encoding.UTF8.GetString(output.ToArray()));
		}

		[Fact]
		public void BodiesSplitAtTheReplySeparator()
		{
			// A marker text is added, and a markup pattern enclosed in § marks. Compile is called
			// before any Split.
			var splitter = new DOMSplitter();
			splitter.AddString("-----Original Message-----");
			splitter.AddString("\u00a7<hr>\u00a7");
			splitter.Compile();
			IMelmetoDOM before, after;

			var html = new HtmlDocument("<html><body><div><p>Reply text</p><hr size=2><p>-----Original Message-----</p><p>Old text</p></div></body></html>");
			// The hr separator is dropped and the marker paragraph opens the second half. Both
			// halves keep the enclosing html, body and div wrappers.
			Assert.True(html.Split(splitter, out before, out after, false));
			Assert.Equal("<html><body><div><p>Reply text</p></div></body></html>", before.Markup);
			Assert.Equal("<html><body><div><p>-----Original Message-----</p><p>Old text</p></div></body></html>", after.Markup);

			var rtf = new RtfDocument(@"{\rtf1\ansi{\fonttbl{\f0\fswiss Arial;}}\f0 Reply\par -----Original Message-----\par Old\par}");
			Assert.True(rtf.Split(splitter, out before, out after, true));
			Assert.Equal("Reply\n", Lines(before.Text));
			Assert.Equal("-----Original Message-----\nOld\n", Lines(after.Text));
		}

		[Fact]
		public void BodiesSplitAtASeparatorTagWhoseAttributeHoldsParentheses()
		{
			var splitter = new DOMSplitter();
			// The separator tag has parentheses in its attribute value, and the pattern must still
			// match the tag exactly.
			splitter.AddString("\u00a7<hr style=\"color:rgb(0,0,0)\">\u00a7");
			splitter.Compile();
			IMelmetoDOM before, after;

			var html = new HtmlDocument("<html><body><p>Reply text</p><hr style=\"color:rgb(0,0,0)\"><p>Old text</p></body></html>");
			Assert.True(html.Split(splitter, out before, out after, false));
			Assert.Equal("<html><body><p>Reply text</p></body></html>", before.Markup);
		}

		[Fact]
		public void EmptyElementsTakeNoContentAndOpenTagsAreClosed()
		{
			// br and img take no children, and the unclosed b is closed at the end. In Text, br
			// and the end of p each give a newline and img gives nothing, hence "a\nbc\nopen".
			var html = new HtmlDocument("<p>a<br>b<img src=x.png>c</p><b>open");
			Assert.Equal("<p>a<br>b<img src=x.png>c</p><b>open</b>", html.OuterHTML);
			Assert.False(html.FindTagName("br").HasChildren);
			Assert.Equal("a\nbc\nopen", Lines(html.Text).Replace(System.Environment.NewLine, "\n"));
		}

		[Fact]
		public void ImagesAreExtractedFromAnOfficeOpenXmlDocument()
		{
			byte[] png = Image(4, ImageFormat.Png);

			byte[] docx = ZipOf(("[Content_Types].xml", Encoding.UTF8.GetBytes("<Types/>")), ("word/document.xml", Encoding.UTF8.GetBytes("<w:document/>")), ("word/media/image1.png", png));
			// The archive holds only the bare parts, so the media entry alone must identify the
			// image. Its stream length equal to the PNG's shows that the bytes come out as they
			// went in.
			var found = StreamExtractor.ExtractFrom(new MemoryStream(docx), "letter.docx");

			var image = Assert.Single(found);
			Assert.Equal("image1.png in letter.docx (PNG)", image.Location);
			Assert.Equal(png.Length, image.Stream.Length);
		}

		/// <summary>
		/// Encodes a blank side-by-side bitmap. Its bytes are read after the bitmap is disposed,
		/// when the save has finished.
		/// </summary>
		private static byte[] Image(int side, ImageFormat format)
		{
			var image = new MemoryStream();
			using (var bitmap = new Bitmap(side, side))
			{
				bitmap.Save(image, format);
			}
			return image.ToArray();
		}

		private static byte[] ZipOf(params (string Name, byte[] Data)[] entries)
		{
			var zip = new MemoryStream();
			// leaveOpen is true so the MemoryStream survives the archive. Disposing the archive
			// writes the central directory, so ToArray must come after the using block.
			using (var archive = new System.IO.Compression.ZipArchive(zip, ZipArchiveMode.Create, true))
			{
				foreach (var (name, data) in entries)
				{
					using (var entry = archive.CreateEntry(name).Open())
					{
						entry.Write(data, 0, data.Length);
					}
				}
			}
			return zip.ToArray();
		}

		[Fact]
		public void ImagesAreExtractedFromAZipAndTheZipsItHolds()
		{
			byte[] png = Image(4, ImageFormat.Png);

			byte[] inner = ZipOf(("sunset.png", png));
			var found = StreamExtractor.ExtractFrom(new MemoryStream(ZipOf(("beach.png", png), ("more.zip", inner))), "holiday.zip");

			// The found images are sorted first, because the order they come out in is not part of
			// what is checked. The nested zip's location chains both container names.
			Assert.Equal(new[] { "beach.png in holiday.zip (PNG)", "sunset.png in more.zip in holiday.zip (PNG)" }, found.Select(image => image.Location).OrderBy(location => location));
			Assert.All(found, image => Assert.Equal(png.Length, image.Stream.Length));
		}

		[Fact]
		public void ImagesAreExtractedFromAPdf()
		{
			byte[] jpeg = Image(8, ImageFormat.Jpeg);

			var pdf = new MemoryStream();
			// The byte position of each object is kept for the xref table. Index 0 is not used,
			// since object 0 is the free entry.
			var offsets = new long[5];
			System.Action<string> write = text => { var bytes = Encoding.ASCII.GetBytes(text); pdf.Write(bytes, 0, bytes.Length); };
			write("%PDF-1.4\n");
			offsets[1] = pdf.Position; write("1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
			offsets[2] = pdf.Position; write("2 0 obj\n<< /Type /Pages /Kids [3 0 R] /Count 1 >>\nendobj\n");
			offsets[3] = pdf.Position; write("3 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 10 10] /Resources << /XObject << /Im1 4 0 R >> >> >>\nendobj\n");
			// /Length is the JPEG's byte count. Under DCTDecode the stream holds the raw JPEG,
			// which the last assertion compares by length.
			offsets[4] = pdf.Position; write("4 0 obj\n<< /Type /XObject /Subtype /Image /Width 8 /Height 8 /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpeg.Length + " >>\nstream\n");
			pdf.Write(jpeg, 0, jpeg.Length);
			write("\nendstream\nendobj\n");
			long xref = pdf.Position;
			write("xref\n0 5\n0000000000 65535 f \n");
			for (int i = 1; i < 5; i++)
			{
				// Each xref entry is a 10-digit offset, generation 00000 and "n" for in use.
				// startxref then points at the table's position.
				write(offsets[i].ToString("D10") + " 00000 n \n");
			}
			write("trailer\n<< /Size 5 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");

			// The stream is rewound, because writing left it at the end.
			pdf.Position = 0;
			var image = Assert.Single(StreamExtractor.ExtractFrom(pdf, "report.pdf"));
			Assert.Equal("Image 1 in PDF document in report.pdf", image.Location);
			Assert.Equal(jpeg.Length, image.Stream.Length);
		}

		/// <summary>
		/// The three cases are 8-bit text, 16-bit text, and 8-bit text in a file needing 110 FAT
		/// sectors.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		[InlineData(false, true)]
		public void ImagesAreExtractedFromAWordDocument(bool unicodeText, bool moreThan109FatSectors = false)
		{
			byte[] png = Image(4, ImageFormat.Png);

			// WordDocument: the Fib (Word 97, fHasPic, fWhichTblStm), the text "A\x01\r" at 1024 in 8 or 16 bits a character,
			// the CHPX FKP in page 3 (only the picture character's run has formatting).
			int size = unicodeText ? 2 : 1;
			var word = Stream4096();
			word.Write((ushort)0xA5EC); word.Write((ushort)0x00C1);
			At(word, 10).Write((ushort)0x0208);
			At(word, 32).Write((ushort)14);
			At(word, 62).Write((ushort)22); word.Write(4096);
			At(word, 76).Write(3);
			At(word, 152).Write((ushort)0x5D);
			At(word, 154 + 12 * 8).Write(32); word.Write(12);
			At(word, 154 + 33 * 8).Write(0); word.Write(21);
			At(word, 1024).Write(unicodeText ? Encoding.Unicode.GetBytes("A\x01\r") : new byte[] { 65, 1, 13 });
			// The FKP at 1536 (512-byte page 3, the page the table names) has four FCs that bound
			// three one-character runs. The run bytes 0, 240 and 0 leave only the middle run
			// formatted. 240 counts 2-byte words, so its properties start at 1536 + 480.
			At(word, 1536).Write(1024); word.Write(1024 + size); word.Write(1024 + 2 * size); word.Write(1024 + 3 * size);
			word.Write((byte)0); word.Write((byte)240); word.Write((byte)0);
			// The picture run's 9-byte property list.
			At(word, 1536 + 480).Write((byte)9); word.Write((ushort)0x0855); word.Write((byte)1); word.Write((ushort)0x6A03); word.Write(0);
			// The FKP's last byte holds the run count, 3.
			At(word, 1536 + 511).Write((byte)3);

			// 1Table: the Clx with one piece at byte 1024 (compressed: 8-bit text), and the PlcBteChpx pointing at page 3.
			var table = Stream4096();
			// The piece covers characters 0 to 3. For 16-bit text its FC is 1024 itself. For
			// compressed text the 0x40000000 flag is set and the FC is doubled, so 2048 again
			// points at byte 1024.
			table.Write((byte)2); table.Write(16); table.Write(0); table.Write(3); table.Write((ushort)0); table.Write(unicodeText ? 1024 : 2048 | 0x40000000); table.Write((ushort)0);
			At(table, 32).Write(1024); table.Write(1024 + 3 * size); table.Write(3);

			// Data: the PICF, an empty OfficeArtSpContainer and an OfficeArtFBSE holding an OfficeArtBlipPNG.
			var data = Stream4096();
			// The blip is an 8-byte record header plus 17 bytes (a 16-byte id and the 0xFF byte
			// written below) plus the PNG. The leading total adds the 68-byte PICF, the empty
			// container's 8-byte header and the FBSE's 44 bytes.
			int blip = 8 + 17 + png.Length;
			data.Write(68 + 8 + 44 + blip); data.Write((ushort)0x44); data.Write((ushort)0x64);
			At(data, 68).Write((ushort)0xF); data.Write((ushort)0xF004); data.Write(0);
			data.Write((ushort)0x62); data.Write((ushort)0xF007); data.Write(36 + blip); data.Write((byte)6); data.Write((byte)6); data.Write(new byte[16]);
			data.Write((ushort)0xFF); data.Write(blip); data.Write(1); data.Write(new byte[8]);
			data.Write((ushort)0x6E00); data.Write((ushort)0xF01E); data.Write(17 + png.Length); data.Write(new byte[16]); data.Write((byte)0xFF); data.Write(png);

			var doc = CompoundFile(word, table, data, moreThan109FatSectors);
			var image = Assert.Single(StreamExtractor.ExtractFrom(doc, "letter.doc"));
			Assert.Equal("Image 1 in Word 2003 document in letter.doc (PNG)", image.Location);
			Assert.Equal(png.Length, image.Stream.Length);
		}

		private static BinaryWriter Stream4096()
		{
			// The fixed 4096-byte buffer cannot grow. Unwritten bytes stay zero, and every stream
			// keeps exactly 4096 bytes.
			return new BinaryWriter(new MemoryStream(new byte[4096]));
		}

		private static BinaryWriter At(BinaryWriter writer, int offset)
		{
			// Returns the same writer so a Seek and a Write chain on one line.
			writer.Seek(offset, SeekOrigin.Begin);
			return writer;
		}

		/// <summary>
		/// A version 3 compound file: sector 0 the FAT, sector 1 the directory, then the streams WordDocument, 1Table
		/// and Data. Each is 4096 bytes, so none goes to the mini stream. 1Table is the root's child, Data its left
		/// and WordDocument its right sibling. With more than 109 FAT sectors, the FAT sectors 26-134 follow the
		/// streams, and the DIFAT sector 135 holds the location of the 110th.
		/// </summary>
		private static MemoryStream CompoundFile(BinaryWriter word, BinaryWriter table, BinaryWriter data, bool moreThan109FatSectors = false)
		{
			int fatSectors = moreThan109FatSectors ? 110 : 1;
			var file = new MemoryStream();
			var w = new BinaryWriter(file);
			// Sector shift 9 gives 512-byte sectors and mini sector shift 6 gives 64-byte ones.
			// The directory starts at sector 1, and the mini stream cutoff is 4096.
			w.Write(0xE11AB1A1E011CFD0); w.Write(new byte[16]); w.Write((ushort)0x3E); w.Write((ushort)3); w.Write((ushort)0xFFFE); w.Write((ushort)9); w.Write((ushort)6);
			w.Write(new byte[10]); w.Write(fatSectors); w.Write(1); w.Write(0); w.Write(4096); w.Write(-2); w.Write(0); w.Write(fatSectors > 109 ? 135 : -2); w.Write(fatSectors > 109 ? 1 : 0);
			// The header's 109 DIFAT slots name sector 0, then sectors 26 upward for as many FAT
			// sectors as exist, and -1 in the unused slots.
			w.Write(0);
			for (int i = 1; i < 109; i++)
			{
				w.Write(i < fatSectors ? 25 + i : -1);
			}
			// Sector 0 is marked as a FAT sector. Sector 1, the directory, is a one-sector chain.
			w.Write(-3); w.Write(-2);
			for (int sector = 2; sector < 128; sector++)
			{
				// Each stream takes 8 sectors: 2-9, 10-17 and 18-25. A chain ends where sector % 8
				// == 1, so sector 9 gives -2. With 110 FAT sectors, sectors 26-134 are marked as
				// FAT. All later sectors are free.
				w.Write(sector >= 25 + fatSectors ? -1 : sector >= 26 ? -3 : sector % 8 == 1 ? -2 : sector + 1);
			}
			// Writes one 128-byte directory entry: 64 name bytes, the name length with its
			// terminator, type, colour, three links, 36 zero bytes, start sector and an 8-byte
			// size. The four entries fill the one directory sector.
			System.Action<string, byte, int, int, int, int, int> entry = (name, type, left, right, child, start, size) =>
			{
				var bytes = Encoding.Unicode.GetBytes(name + "\0");
				w.Write(bytes); w.Write(new byte[64 - bytes.Length]); w.Write((ushort)bytes.Length); w.Write(type); w.Write((byte)1);
				w.Write(left); w.Write(right); w.Write(child); w.Write(new byte[36]); w.Write(start); w.Write((long)size);
			};
			// The root has start -2 and size 0, so the file has no mini stream.
			entry("Root Entry", 5, -1, -1, 2, -2, 0);
			entry("WordDocument", 2, -1, -1, -1, 2, 4096);
			entry("1Table", 2, 3, 1, -1, 10, 4096);
			entry("Data", 2, -1, -1, -1, 18, 4096);
			// The header, FAT and directory take 512 bytes each, so the stream data begins at
			// sector 2, as the directory entries say.
			foreach (var stream in new[] { word, table, data })
			{
				w.Write(((MemoryStream)stream.BaseStream).ToArray());
			}
			if (fatSectors > 109)
			{
				// These are sectors 26-134, FAT entries 128 onward. Sectors 128-134 are marked as
				// FAT, 135 as DIFAT, and the rest are free.
				for (int sector = 128; sector < 128 * fatSectors; sector++)
				{
					w.Write(sector < 135 ? -3 : sector == 135 ? -4 : -1);
				}
				// Sector 135, the DIFAT sector, names sector 134 as the 110th FAT sector. Its
				// final entry, -2, ends the DIFAT chain.
				w.Write(134);
				for (int i = 1; i < 127; i++)
				{
					w.Write(-1);
				}
				w.Write(-2);
			}
			// Rewound so StreamExtractor reads from the header.
			file.Position = 0;
			return file;
		}
	}
}
