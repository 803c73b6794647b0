using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using Melmeto.DirectoryServices;
using Xunit;

namespace Melmeto.Tests.DirectoryServices
{
	/// <summary>
	/// The local test directory (stubs/slapd): started by setup.sh when nothing answers on 127.0.0.1:3890.
	/// </summary>
	public class DirectoryFixture
	{
		public const string Base = "DC=melmeto,DC=test";
		public const string Alice = "CN=Alice Green,OU=Sales," + Base;
		public const string Bob = "CN=Bob Brown,OU=Sales," + Base;
		public const string Carol = "CN=Carol White,OU=Support," + Base;
		public const string AllStaff = "CN=All Staff,CN=Users," + Base;
		/// <summary>
		/// The objectGuid expected for the seeded Alice entry.
		/// </summary>
		public static readonly Guid AliceGuid = new Guid("bae11e06-a418-5de5-b382-d9005fb22b17");

		/// <summary>
		/// The slapd folder is found three ".." steps up from the folder of the test assembly.
		/// </summary>
		public static readonly string SlapdFolder = Path.GetFullPath(Path.Combine(
			Path.GetDirectoryName(typeof(DirectoryFixture).Assembly.Location), "..", "..", "..", "stubs", "slapd"));

		public DirectoryFixture()
		{
			// These settings are static, so they hold for every directory call in the test run
			// once the fixture is built.
			DirectoryServerSettings.Server = "127.0.0.1:3890";
			DirectoryServerSettings.CurrentUser = "alice";
			if (!Answers())
			{
				// The script path is quoted for spaces, and the port is passed as its argument.
				// The constructor blocks until the script exits.
				using (var setup = Process.Start(new ProcessStartInfo("bash", "\"" + Path.Combine(SlapdFolder, "setup.sh") + "\" 3890") { UseShellExecute = false }))
				{
					setup.WaitForExit();
				}
			}
		}

		/// <summary>
		/// True only when a TCP connection to the port succeeds; a SocketException means no server
		/// is up yet.
		/// </summary>
		private static bool Answers()
		{
			try
			{
				using (var client = new TcpClient())
				{
					client.Connect("127.0.0.1", 3890);
					return true;
				}
			}
			catch (SocketException)
			{
				return false;
			}
		}
	}

	public class DirectoryTests : IClassFixture<DirectoryFixture>
	{
		[Fact]
		public void MeAndCreateReadTheSeededUser()
		{
			// The requested properties are loaded with the entry, so title and manager can be read
			// from PropertyValues.
			var me = LocalDirectoryEntry.Me(new StringCollection { "title", DirectoryAttributes.Manager });

			Assert.Equal(DirectoryFixture.AliceGuid, me.ObjectGuid);
			Assert.Equal("alice.green@melmeto.test", me.Mail);
			Assert.Equal("Account Manager", me.PropertyValues["title"][0]);
			Assert.Equal(ObjectType.Person, me.ObjectType);
			Assert.Equal(@"MELMETO\alice", me.Logon);

			// With a null argument, the container returned is the OU Alice sits in, Sales.
			var container = me.GetContainer(null);
			Assert.IsType<OrganizationalUnit>(container);
			Assert.Equal("Sales", container.PropertyValues[DirectoryAttributes.OU][0]);

			// The manager is created from the distinguished name stored in Alice's manager
			// attribute.
			var manager = LocalDirectoryEntry.Create((string)me.PropertyValues[DirectoryAttributes.Manager][0], new[] { "title" });
			Assert.Equal("Sales Director", manager.PropertyValues["title"][0]);
			Assert.Equal(DirectoryFixture.Alice, LocalDirectoryEntry.Create(me.ObjectGuid).DistinguishedName);
			Assert.Equal(DirectoryFixture.Alice, LocalDirectoryEntry.Create("SMTP", "alice@melmeto.local").DistinguishedName);
		}

		[Fact]
		public void SetSearchesCombineAndSurviveAnXmlRoundTrip()
		{
			// Disabled accounts and computers are left out.
			var users = LocalDirectoryEntrySet.Create(StandardQueries.SignatureManagerUser, null, null);
			// Names are sorted because the directory returns entries in no fixed order.
			var names = users.Cast<LocalDirectoryEntry>().Select(e => e.CN).OrderBy(n => n).ToArray();
			Assert.Equal(new[] { "Alice Green", "Bob Brown", "Carol White" }, names);

			var carol = LocalDirectoryEntrySet.Create(StandardQueries.HasAttributeValue(DirectoryAttributes.Mail, "carol.white@melmeto.test"), null, null);
			var bySam = LocalDirectoryEntrySet.Create(StandardQueries.HasAttributeValue(DirectoryAttributes.samAccountName, "carol"), null, null);
			Assert.Equal(1, carol.Count);
			Assert.Equal(DirectoryFixture.Carol, carol[0].DistinguishedName);
			// The sAMAccountName search finds Carol, and she is one of the three users, so the
			// intersection has one entry.
			Assert.Equal(1, users.Intersection(bySam).Count);
			// Three users less Carol leaves Alice and Bob.
			Assert.Equal(2, users.Difference(carol).Count);

			var saved = users.Difference(carol);
			var stream = new MemoryStream();
			saved.Save(stream);
			stream.Position = 0;
			var loaded = LocalDirectoryEntrySet.Create(stream);
			Assert.Equal(2, loaded.Count);
			// An empty difference means the loaded set holds nothing the saved set lacks.
			Assert.Equal(0, loaded.Difference(saved).Count);
		}

		[Fact]
		public void ThumbnailPhotoIsReadAndWrittenAsBytes()
		{
			var alice = LocalDirectoryEntry.Create(DirectoryFixture.Alice, new[] { DirectoryAttributes.ThumbnailPhoto });
			Assert.Equal(File.ReadAllBytes(Path.Combine(DirectoryFixture.SlapdFolder, "alice-thumbnail.png")),
				(byte[])alice.PropertyValues[DirectoryAttributes.ThumbnailPhoto][0]);

			// Bytes no UTF-8 text can carry, written with ldapmodify, as the photo tool writes them.
			byte[] photo = Enumerable.Range(0, 256).Select(i => (byte)(255 - i)).ToArray();
			string ldif = Path.GetTempFileName();
			// In LDIF, "::" after an attribute name marks a base64 value, so the raw bytes pass
			// through unchanged.
			File.WriteAllText(ldif, "dn: " + DirectoryFixture.Bob + "\nchangetype: modify\nreplace: thumbnailPhoto\nthumbnailPhoto:: " + Convert.ToBase64String(photo) + "\n");
			using (var modify = Process.Start(new ProcessStartInfo("ldapmodify", "-x -H ldap://127.0.0.1:3890 -f " + ldif) { UseShellExecute = false }))
			{
				modify.WaitForExit();
				Assert.Equal(0, modify.ExitCode);
			}

			var bob = LocalDirectoryEntry.Create(DirectoryFixture.Bob, new[] { DirectoryAttributes.ThumbnailPhoto });
			Assert.Equal(photo, (byte[])bob.PropertyValues[DirectoryAttributes.ThumbnailPhoto][0]);
		}

		[Fact]
		public void GroupMembershipFollowsNestedGroups()
		{
			var allStaff = LocalDirectoryGroup.Create(DirectoryFixture.AllStaff, DirectoryGroupCache.RequiredProperties);
			var props = new StringCollection { DirectoryAttributes.MemberOf, DirectoryAttributes.PrimaryGroupID };

			// Alice belongs to All Staff only through a subgroup. With nesting on she is
			// MemberOfSubGroup; without it, on the next line, she is NonMember.
			Assert.Equal(LocalDirectoryGroup.Membership.MemberOfSubGroup, allStaff.IsMember(LocalDirectoryEntry.Create(DirectoryFixture.Alice, props), true));
			Assert.Equal(LocalDirectoryGroup.Membership.NonMember, allStaff.IsMember(LocalDirectoryEntry.Create(DirectoryFixture.Alice, props), false));
			// Carol is a direct member. Bob, on the next line, is in neither the group nor a
			// subgroup.
			Assert.Equal(LocalDirectoryGroup.Membership.MemberOfGroup, allStaff.IsMember(LocalDirectoryEntry.Create(DirectoryFixture.Carol, props), true));
			Assert.Equal(LocalDirectoryGroup.Membership.NonMember, allStaff.IsMember(LocalDirectoryEntry.Create(DirectoryFixture.Bob, props), true));

			// The expanded member search (its filter in Active Directory's lenient form) reaches the same people.
			var members = allStaff.GetMembers(null, null, true, null).Cast<LocalDirectoryEntry>().Select(e => e.CN).OrderBy(n => n);
			Assert.Equal(new[] { "Alice Green", "Carol White" }, members);
		}

		[Fact]
		public void FilterValidationReportsTheLocalizedFault()
		{
			Assert.Equal("The ldap query contains a clause that does not specify a value to find", LocalDirectoryEntrySet.ValidateFilter("(cn=)"));
			// An empty string means the filter passed validation.
			Assert.Equal(string.Empty, LocalDirectoryEntrySet.ValidateFilter(StandardQueries.Users));
		}

		[Fact]
		public void NegatedFiltersPassTheFilterValidation()
		{
			Assert.Equal("(!(cn=SystemMailbox*))", StandardQueries.NOT(StandardQueries.SystemMailbox));
			Assert.Equal(string.Empty, LocalDirectoryEntrySet.ValidateFilter(StandardQueries.MailEnabled));
		}

		[Fact]
		public void MailAddressQueryFindsTheAddressOwner()
		{
			var owner = LocalDirectoryEntrySet.Create(StandardQueries.ObjectWithMailAddress("alice@melmeto.local"), null, null);
			Assert.Equal(DirectoryFixture.Alice, owner.Cast<LocalDirectoryEntry>().Single().DistinguishedName);
		}
	}
}
