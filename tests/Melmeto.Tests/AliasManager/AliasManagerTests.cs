/*
 * Sets up the directory and registry that the alias manager needs, then checks four of its parts
 * against the test directory. The fixture starts the port-389 directory only when nothing answers
 * on that port. It saves the user's LDAPRootString before overriding it, and Dispose puts the key
 * back as it was. xunit builds the fixture once for the test class and disposes it after the last
 * test. The tests cover the SENDAS subject trigger, the console's saved user list, include and
 * exclude patterns read from the registry, and placing the primary address first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Windows.Forms;
using Melmeto.EAM.OutlookSupport;
using Melmeto.IdentityManager.Core;
using Melmeto.Tests.DirectoryServices;
using Microsoft.Win32;
using Xunit;

namespace Melmeto.Tests.AliasManager
{
	/// <summary>
	/// The alias manager reaches the directory as on a domain member: the server-less LDAP://rootDSE (resolved to
	/// 127.0.0.1 by an /etc/hosts entry, served by a second stubs/slapd instance on port 389), then the per-user
	/// LDAPRootString override, which points at the test directory on 127.0.0.1:3890.
	/// </summary>
	public class AliasManagerFixture : DirectoryFixture, IDisposable
	{
		public const string ProductKey = @"Software\Melmeto Ltd\Email Alias Manager";

		/// <summary>
		/// The backslashes are turned into the platform separator first, so that
		/// Path.GetDirectoryName can split the path on Mono, where a backslash is an ordinary
		/// character.
		/// </summary>
		public static readonly string ProductFolder = Path.GetDirectoryName(Users.UsersFilePath.Replace('\\', Path.DirectorySeparatorChar));

		/// <summary>
		/// Records whether the product key existed at all, so Dispose knows whether to delete the
		/// whole tree or only restore the one value.
		/// </summary>
		private readonly bool _keyExisted;
		private readonly object _ldapRootString;

		public AliasManagerFixture()
		{
			if (!Answers(389))
			{
				// setup.sh takes the port and a data folder. WaitForExit makes the fixture
				// continue only after the script has finished.
				using (var setup = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(SlapdFolder, "setup.sh") + "\" 389 /tmp/melmeto-slapd-389") { UseShellExecute = false }))
				{
					setup.WaitForExit();
				}
			}
			// The current value is read before it is overwritten, so Dispose can restore it.
			using (var existing = Registry.CurrentUser.OpenSubKey(ProductKey))
			{
				_keyExisted = existing != null;
				_ldapRootString = existing == null ? null : existing.GetValue("LDAPRootString");
			}
			using (var key = Registry.CurrentUser.CreateSubKey(ProductKey))
			{
				key.SetValue("LDAPRootString", "LDAP://127.0.0.1:3890/" + Base);
			}
		}

		public void Dispose()
		{
			if (!_keyExisted)
			{
				// When the key did not exist before, the whole tree the tests created goes,
				// Settings subkey included. The false argument keeps a missing key from throwing.
				Registry.CurrentUser.DeleteSubKeyTree(ProductKey, false);
				return;
			}
			using (var key = Registry.CurrentUser.CreateSubKey(ProductKey))
			{
				// A value that was absent before is deleted again rather than left at the test
				// address.
				if (_ldapRootString != null)
					key.SetValue("LDAPRootString", _ldapRootString);
				else
					key.DeleteValue("LDAPRootString", false);
			}
		}

		/// <summary>
		/// Tells whether anything accepts a TCP connection on the local port. A SocketException
		/// means no, and the client closes the connection when disposed.
		/// </summary>
		private static bool Answers(int port)
		{
			try
			{
				using (var client = new TcpClient())
				{
					client.Connect("127.0.0.1", port);
					return true;
				}
			}
			catch (SocketException)
			{
				return false;
			}
		}
	}

	public class AliasManagerTests : IClassFixture<AliasManagerFixture>
	{
		[Fact]
		public void SubjectTriggerGivesTheSendersOwnAliasOnlyAndIsTakenOutOfTheSubject()
		{
			var own = new SMTPSendAsProcessor("Quarterly figures SENDAS:alice@melmeto.local", "alice.green@melmeto.test");
			Assert.Equal("alice@melmeto.local", own.SendAsAddress);
			Assert.Equal("Quarterly figures", own.SubjectWithoutTrigger);

			// Bob's alias is refused, though the trigger still leaves the subject.
			var other = new SMTPSendAsProcessor("SENDAS:bob@melmeto.local Quarterly figures", "alice.green@melmeto.test");
			// A refused alias gives an empty string, not null.
			Assert.Equal(string.Empty, other.SendAsAddress);
			Assert.Equal("Quarterly figures", other.SubjectWithoutTrigger);
		}

		[Fact]
		public void ConsoleAddsTheUserByPrimaryAddressAndSavesTheListEncryptedForTheAgent()
		{
			// The existing user list is kept aside and deleted, so the save writes a fresh file.
			// The finally block restores it, or deletes the test's file if none existed before.
			var existing = File.Exists(Users.UsersFilePath) ? File.ReadAllBytes(Users.UsersFilePath) : null;
			try
			{
				if (existing != null)
					File.Delete(Users.UsersFilePath);
				using (var console = new Melmeto.IdentityManager.AgentConsole.Console())
				{
					console.Show();
					// Controls.Find searches child controls too, and Single fails the test unless
					// exactly one control has the name. The alias is typed in, but the saved entry
					// is keyed by the primary address and display name found in the directory.
					console.Controls.Find("textBoxAddress", true).Single().Text = "alice@melmeto.local";
					((Button)console.Controls.Find("buttonAdd", true).Single()).PerformClick();
					((Button)console.Controls.Find("buttonSave", true).Single()).PerformClick();
					console.Close();
				}

				// The saved file must not show the address in plain text. Only Users.LoadUsers,
				// which the agent side also uses, reads it back.
				Assert.DoesNotContain("alice", File.ReadAllText(Users.UsersFilePath));
				var users = Users.LoadUsers();
				Assert.Equal("Alice Green", users.Single(u => u.Key == "alice.green@melmeto.test").Value);
			}
			finally
			{
				if (existing != null)
					File.WriteAllBytes(Users.UsersFilePath, existing);
				else
					File.Delete(Users.UsersFilePath);
			}
		}

		[Fact]
		public void AllowedAliasesAreTheProxyAddressesFilteredByIncludeAndExcludePatterns()
		{
			var settingsKey = AliasManagerFixture.ProductKey + @"\Settings";
			var cache = Path.Combine(Path.GetTempPath(), "melmeto-eam-" + Guid.NewGuid().ToString("N") + ".xml");
			try
			{
				using (var key = Registry.CurrentUser.CreateSubKey(settingsKey))
				{
					key.SetValue("IncludePatterns", new[] { "*@melmeto.*" });
					key.SetValue("ExcludePatterns", new[] { "melmeto.test" });
				}
				var manager = new SmtpAddressManager(cache, new Melmeto.EAM.OutlookSupport.Configuration.Settings(), "alice.green@melmeto.test");
				Assert.Equal(new[] { "alice@melmeto.local" },
					manager.GetAllowedAddressList(AddressQueryType.AD, "alice.green@melmeto.test").Addresses);

				using (var key = Registry.CurrentUser.CreateSubKey(settingsKey))
				{
					// A "regex:" prefix makes the pattern a regular expression. ^alice\.green@
					// keeps only the primary address, and no exclude pattern applies once its
					// value is deleted.
					key.SetValue("IncludePatterns", new[] { "regex:^alice\\.green@" });
					key.DeleteValue("ExcludePatterns");
				}
				// A new manager with a new Settings is built after the patterns change.
				manager = new SmtpAddressManager(cache, new Melmeto.EAM.OutlookSupport.Configuration.Settings(), "alice.green@melmeto.test");
				Assert.Equal(new[] { "alice.green@melmeto.test" },
					manager.GetAllowedAddressList(AddressQueryType.AD, "alice.green@melmeto.test").Addresses);
			}
			finally
			{
				Registry.CurrentUser.DeleteSubKeyTree(settingsKey, false);
				File.Delete(cache);
			}
		}

		[Fact]
		public void ThePrimaryAddressIsOfferedOnceWhenTheDirectoryHoldsItInOtherCase()
		{
			var list = new Melmeto.EAM.OutlookSupport.AddressList.SmtpAddressList { PrimaryAddress = "alice.green@melmeto.test" };
			list.Addresses = new List<string> { "alice@melmeto.local", "Alice.Green@melmeto.test" };

			SmtpAddressManager.ArrangeAddressList(ref list);

			Assert.Equal(new[] { "alice.green@melmeto.test", "alice@melmeto.local" }, list.Addresses);
		}
	}
}
