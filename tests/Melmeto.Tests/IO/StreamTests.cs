using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using Melmeto.Common;
using Melmeto.Common.Extensions;
using Melmeto.IO;
using Xunit;

namespace Melmeto.Tests.IO
{
	public class StreamTests
	{
		private static SecureString Secure(string text)
		{
			var value = new SecureString();
			foreach (var c in text)
				value.AppendChar(c);
			return value;
		}

		/// <summary>
		/// The path of StringExtensions.Encrypt/DecryptSecure: the secure string read out through DES, and
		/// decrypted back through a non-closing wrapper into an empty secure string stream.
		/// </summary>
		[Fact]
		public void SecureStringPassesThroughDesAndBack()
		{
			var key = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 };
			var iv = new byte[] { 8, 7, 6, 5, 4, 3, 2, 1 };
			byte[] encrypted;
			using (var des = DES.Create())
			using (var source = new SecureStringStream(Secure("pässwörd!")))
			using (var target = new MemoryStream())
			{
				using (var crypto = new CryptoStream(target, des.CreateEncryptor(key, iv), CryptoStreamMode.Write))
					source.CopyTo(crypto);
				encrypted = target.ToArray();
			}

			using (var des = DES.Create())
			using (var clear = new SecureStringStream())
			{
				using (var noClose = new NonClosingStreamWrapper(clear))
				using (var crypto = new CryptoStream(noClose, des.CreateDecryptor(key, iv), CryptoStreamMode.Write))
					crypto.Write(encrypted, 0, encrypted.Length);

				// Closing the crypto stream closed only the wrapper: the secure string stream is still usable.
				Assert.True(clear.CanWrite);
				Assert.Equal("pässwörd!", ((IItemProvider<SecureString>)clear).GetItem().ToStandardString());
			}
		}

		/// <summary>
		/// A seek from the end takes a negative offset, as for any stream, and lands before the end.
		/// </summary>
		[Fact]
		public void ConvertEncodingStreamSeeksBackFromTheEnd()
		{
			using (var stream = new ConvertEncodingStream(new MemoryStream(Encoding.ASCII.GetBytes("abc")), Encoding.ASCII, Encoding.Unicode))
			{
				Assert.Equal(4, stream.Seek(-2, SeekOrigin.End));
				var last = new byte[2];
				Assert.Equal(2, stream.Read(last, 0, 2));
				Assert.Equal("c", Encoding.Unicode.GetString(last));
			}
		}

		[Fact]
		public void FileBackedMemoryStreamMovesToAFileWhenItOutgrowsItsMemory()
		{
			var data = new byte[5000];
			new Random(1).NextBytes(data);
			using (var stream = new FileBackedMemoryStream(4096))
			{
				// The second write passes the 4096 bytes kept in memory: what was written moves to the file.
				stream.Write(data, 0, 3000);
				stream.Write(data, 3000, 2000);

				stream.Position = 0;
				var back = new byte[5000];
				Assert.Equal(5000, stream.Read(back, 0, back.Length));
				Assert.Equal(data, back);
			}
		}
	}
}
