/*
 * Checks that Encrypt with a salt changes a string, that Decrypt with the same salt restores it
 * with its non-ASCII letters, and that a different salt does not.
 */
using System.Text;
using Melmeto.Common.Extensions;
using Xunit;

namespace Melmeto.Tests.Common
{
	public class StringEncryptionTests
	{
		private static readonly byte[] Salt = Encoding.UTF8.GetBytes("0123456789abcdef-salt");

		[Fact]
		public void APasswordDecryptsToItselfOnlyWithTheSameSalt()
		{
			var encrypted = "Pa55 wörd".Encrypt(Salt);

			Assert.NotEqual("Pa55 wörd", encrypted);
			Assert.Equal("Pa55 wörd", encrypted.Decrypt(Salt));
			Assert.NotEqual("Pa55 wörd", SafeDecrypt(encrypted, Encoding.UTF8.GetBytes("fedcba9876543210-salt")));
		}

		/// <summary>
		/// A wrong salt may throw CryptographicException or yield other text; both count as not
		/// restoring the password, so the throw becomes null for the comparison.
		/// </summary>
		private static string SafeDecrypt(string encrypted, byte[] salt)
		{
			try
			{
				return encrypted.Decrypt(salt);
			}
			catch (System.Security.Cryptography.CryptographicException)
			{
				return null;
			}
		}
	}
}
