/*
 * Exercises ZipArchive against disk files, memory streams and System.IO.Compression: each test
 * writes an archive one way, reads it back another way and checks content, AES encryption, CRC
 * checking, a comment, an outside change or an SFX prefix. The constructor makes a fresh temporary
 * folder and Dispose removes it, which xUnit does around every test. ReadAll and WriteAll carry
 * UTF-8 text through an AbstractFile's streams.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Melmeto.Compression.FileSystem;
using Melmeto.Compression.Zip;
using Melmeto.Compression.Zip.Sfx;
using Xunit;

using SysZip = System.IO.Compression;

namespace Melmeto.Tests.Compression
{
	public class ZipArchiveTests : IDisposable
	{
		/// <summary>
		/// xUnit makes a new instance for every test, so each test writes into its own folder.
		/// </summary>
		private readonly string m_folder;

		public ZipArchiveTests()
		{
			// The "N" format gives 32 hex digits with no hyphens or braces.
			m_folder = Path.Combine( Path.GetTempPath(), "melmeto-zip-" + Guid.NewGuid().ToString( "N" ) );
			Directory.CreateDirectory( m_folder );
		}

		public void Dispose()
		{
			// Any failure while deleting is ignored so cleanup cannot fail a test that passed.
			try { Directory.Delete( m_folder, true ); } catch { }
		}

		/// <summary>
		/// 200 lines of 30 characters joined by 199 newlines make 6,199 characters of repeated
		/// text, giving a compressor something to shrink.
		/// </summary>
		private static readonly string Text = string.Join( "\n", Enumerable.Repeat( "Mail rules configuration line.", 200 ) );

		private static string ReadAll( AbstractFile file )
		{
			using( Stream stream = file.OpenRead() )
			using( StreamReader reader = new StreamReader( stream, Encoding.UTF8 ) )
				return reader.ReadToEnd();
		}

		private static void WriteAll( AbstractFile file, string text )
		{
			using( Stream stream = file.OpenWrite( true ) )
			{
				// GetBytes writes no byte order mark, so the bytes read back are exactly the text
				// ReadAll decodes.
				byte[] bytes = Encoding.UTF8.GetBytes( text );
				stream.Write( bytes, 0, bytes.Length );
			}
		}

		// L3: written by ZipArchive (as 054's export does), read back by ZipArchive and by System.IO.Compression.
		[Fact]
		public void ZipArchiveWritesAZipThatBothReadersRead()
		{
			// The .md2 name shows ZipArchive reads and writes regardless of the file's extension.
			string zipName = Path.Combine( m_folder, "export.md2" );

			ZipArchive archive = new ZipArchive( new DiskFile( zipName ) );
			// BeginUpdate and EndUpdate bracket both files and the folder; the archive is reread
			// only after EndUpdate.
			archive.BeginUpdate();
			WriteAll( archive.CreateFile( "MelmetoConfig.Config", true ), Text );
			AbstractFolder folder = archive.CreateFolder( "Connector" );
			WriteAll( folder.CreateFile( "Policy.xml", true ), "<policy/>" );
			archive.EndUpdate();

			ZipArchive reread = new ZipArchive( new DiskFile( zipName ) );
			Assert.Equal( Text, ReadAll( reread.GetFile( "MelmetoConfig.Config" ) ) );
			Assert.Equal( "<policy/>", ReadAll( reread.GetFolder( "Connector" ).GetFile( "Policy.xml" ) ) );
			// With true the count of 2 includes the file inside Connector; the folder itself is
			// not counted.
			Assert.Equal( 2, reread.GetFiles( true ).Length );

			using( SysZip.ZipArchive other = SysZip.ZipFile.OpenRead( zipName ) )
			{
				SysZip.ZipArchiveEntry entry = other.GetEntry( "MelmetoConfig.Config" );
				Assert.NotNull( entry );
				using( StreamReader reader = new StreamReader( entry.Open(), Encoding.UTF8 ) )
					Assert.Equal( Text, reader.ReadToEnd() );
				// System.IO.Compression sees the folder as part of the entry's name, joined with a
				// forward slash.
				Assert.NotNull( other.GetEntry( "Connector/Policy.xml" ) );
			}
		}

		// L3: QuickZip zips disk files and unzips them again; System.IO.Compression reads its zip too.
		[Fact]
		public void QuickZipRoundTrip()
		{
			string source = Path.Combine( m_folder, "source" );
			Directory.CreateDirectory( source );
			File.WriteAllText( Path.Combine( source, "signature.htm" ), Text );
			string zipName = Path.Combine( m_folder, "quick.zip" );

			QuickZip.Zip( zipName, Path.Combine( source, "signature.htm" ) );

			string target = Path.Combine( m_folder, "target" );
			QuickZip.Unzip( zipName, target, "*" );
			// Paths are preserved by default, so the file comes back under its source folders.
			string unzipped = Directory.GetFiles( target, "signature.htm", SearchOption.AllDirectories ).Single();
			Assert.Equal( Text, File.ReadAllText( unzipped ) );

			using( SysZip.ZipArchive other = SysZip.ZipFile.OpenRead( zipName ) )
			{
				// Folder entries have an empty Name, so the filter leaves only the file entry.
				SysZip.ZipArchiveEntry entry = other.Entries.Single( e => e.Name.Length > 0 );
				Assert.Equal( "signature.htm", entry.Name );
				using( StreamReader reader = new StreamReader( entry.Open() ) )
					Assert.Equal( Text, reader.ReadToEnd() );
			}
		}

		// L3: an AES encrypted zip is read back with its password; a wrong password is refused.
		[Fact]
		public void AesPasswordZipRoundTripAndWrongPasswordRefused()
		{
			string zipName = Path.Combine( m_folder, "secret.zip" );

			ZipArchive archive = new ZipArchive( new DiskFile( zipName ) );
			// Encryption settings are set before CreateFile so the new entry is written with them.
			archive.DefaultEncryptionMethod = EncryptionMethod.WinZipAes;
			archive.DefaultEncryptionPassword = "s3cret";
			WriteAll( archive.CreateFile( "OutlookUser.xml", true ), Text );

			ZipArchive reread = new ZipArchive( new DiskFile( zipName ) );
			// The cast reaches Encrypted, EncryptionMethod and the OpenRead overload that takes a
			// password.
			ZippedFile file = (ZippedFile)reread.GetFile( "OutlookUser.xml" );
			Assert.True( file.Encrypted );
			Assert.Equal( EncryptionMethod.WinZipAes, file.EncryptionMethod );
			using( StreamReader reader = new StreamReader( file.OpenRead( "s3cret" ), Encoding.UTF8 ) )
				Assert.Equal( Text, reader.ReadToEnd() );

			// Close releases the stream should OpenRead not throw, so a failed assertion leaves no
			// file open.
			Assert.Throws<InvalidDecryptionPasswordException>( () => file.OpenRead( "wrong" ).Close() );
		}

		// L3: a zip made by System.IO.Compression is read by ZipArchive (as 046's extractors read OOXML files).
		[Fact]
		public void ZipArchiveReadsASystemIOCompressionZip()
		{
			MemoryStream data = new MemoryStream();
			// System.IO.Compression writes its central directory when disposed; leaveOpen true
			// keeps data usable after that.
			using( SysZip.ZipArchive other = new SysZip.ZipArchive( data, SysZip.ZipArchiveMode.Create, true ) )
			{
				using( StreamWriter writer = new StreamWriter( other.CreateEntry( "word/document.xml" ).Open() ) )
					writer.Write( Text );
			}
			// Rewound so ZipArchive reads the archive from its first byte.
			data.Position = 0;

			ZipArchive archive = new ZipArchive( new StreamFile( data ) );
			// The entry name word/document.xml is seen as a folder word holding document.xml.
			Assert.Equal( Text, ReadAll( archive.GetFolder( "word" ).GetFile( "document.xml" ) ) );
		}

		// The CRC-32 of each entry is checked when its data is read to the end.
		[Fact]
		public void CorruptedDataFailsTheCrcCheck()
		{
			string zipName = Path.Combine( m_folder, "stored.zip" );
			ZipArchive written = new ZipArchive( new DiskFile( zipName ) );
			// Stored keeps the bytes uncompressed, so the text can be found and altered in the
			// file below.
			written.DefaultCompressionMethod = Melmeto.Compression.Compression.CompressionMethod.Stored;
			WriteAll( written.CreateFile( "a.txt", true ), "checksummed content" );

			byte[] bytes = File.ReadAllBytes( zipName );
			int index = IndexOf( bytes, Encoding.ASCII.GetBytes( "checksummed" ) );
			// 'c' becomes 'C': the length is unchanged, so only the CRC-32 can show the data was
			// altered.
			bytes[ index ] = (byte)'C';

			ZipArchive archive = new ZipArchive( new StreamFile( new MemoryStream( bytes ) ) );
			// ThrowsAny accepts any exception type, since only the failure matters here.
			Assert.ThrowsAny<Exception>( () => ReadAll( archive.GetFile( "a.txt" ) ) );
		}

		// The end header gives the zip comment's length in bytes, so a non-ASCII comment reads back whole.
		[Fact]
		public void NonAsciiZipCommentReadsBack()
		{
			string zipName = Path.Combine( m_folder, "comment.zip" );
			ZipArchive archive = new ZipArchive( new DiskFile( zipName ) );
			WriteAll( archive.CreateFile( "a.txt", true ), "a" );
			// No EndUpdate follows; the reread shows that setting Comment alone saves it to the
			// file.
			archive.Comment = "Gr\u00fc\u00dfe aus Z\u00fcrich";

			// The reread uses a copy of the file's bytes, so only what reached the disk counts.
			ZipArchive reread = new ZipArchive( new StreamFile( new MemoryStream( File.ReadAllBytes( zipName ) ) ) );
			Assert.Equal( "Gr\u00fc\u00dfe aus Z\u00fcrich", reread.Comment );
		}

		// A change made to the zip file from outside is kept when the archive is then changed here.
		[Fact]
		public void OutsideChangeIsKeptWhenTheArchiveIsChanged()
		{
			string zipName = Path.Combine( m_folder, "shared.zip" );
			ZipArchive archive = new ZipArchive( new DiskFile( zipName ) );
			WriteAll( archive.CreateFile( "a.txt", true ), "a" );

			// In Update mode System.IO.Compression rewrites the file when disposed, so b.txt is on
			// disk before the comment is set.
			using( SysZip.ZipArchive other = SysZip.ZipFile.Open( zipName, SysZip.ZipArchiveMode.Update ) )
			using( StreamWriter writer = new StreamWriter( other.CreateEntry( "b.txt" ).Open() ) )
				writer.Write( "b" );

			// This change must start from the file's current entries, or b.txt would be lost.
			archive.Comment = "note";

			using( SysZip.ZipArchive other = SysZip.ZipFile.OpenRead( zipName ) )
			{
				Assert.NotNull( other.GetEntry( "a.txt" ) );
				Assert.NotNull( other.GetEntry( "b.txt" ) );
			}
		}

		// An Xceed SFX prefix written ahead of the archive reads back with its default password and messages.
		[Fact]
		public void SfxPrefixSettingsReadBack()
		{
			// The module's signature and version (1.3.0), with no configuration yet.
			byte[] module = { 0x14, 0xC9, 0x2B, 0x70, 0x5C, 0x45, 0x10, 0x01, 0x03, 0x00 };
			XceedSfxPrefix sfx = new XceedSfxPrefix( new StreamFile( new MemoryStream( module ) ) );
			sfx.DefaultPassword = "s3cret";
			sfx.DialogMessages[ DialogMessages.Success ] = "Gr\u00fc\u00dfe";

			string zipName = Path.Combine( m_folder, "setup.exe" );
			ZipArchive archive = new ZipArchive( new DiskFile( zipName ) );
			archive.SfxPrefix = sfx;
			WriteAll( archive.CreateFile( "a.txt", true ), "a" );

			// The prefix is read back from the written file, with its settings parsed again.
			XceedSfxPrefix reread = (XceedSfxPrefix)new ZipArchive( new DiskFile( zipName ) ).SfxPrefix;
			Assert.Equal( "s3cret", reread.DefaultPassword );
			Assert.Equal( "Gr\u00fc\u00dfe", reread.DialogMessages[ DialogMessages.Success ] );
		}

		/// <summary>
		/// Returns the index of the first occurrence of pattern in bytes, such as 0 for "ab" in
		/// "abcab"; i stops where the pattern still fits, and a missing pattern throws instead of
		/// returning -1 so the test fails at once.
		/// </summary>
		private static int IndexOf( byte[] bytes, byte[] pattern )
		{
			for( int i = 0; i + pattern.Length <= bytes.Length; i++ )
			{
				int j = 0;
				while( j < pattern.Length && bytes[ i + j ] == pattern[ j ] )
					j++;
				if( j == pattern.Length )
					return i;
			}
			throw new InvalidOperationException( "pattern not found" );
		}
	}
}
