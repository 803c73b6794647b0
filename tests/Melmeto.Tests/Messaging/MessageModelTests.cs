/*
 * Checks the messaging model in three areas. MailUser round-trips through one shared stream: each
 * Create(stream) reads the next user written and returns null once none remain. Format and
 * sensitivity values get display names through GetDescription. A MailUserList raises
 * BeforeElementAdded, whose Cancel refuses an addition, and raises ElementAdded only for the
 * additions it keeps.
 */
using System.IO;
using Melmeto.Common.Extensions;
using Melmeto.Messaging;
using Xunit;

namespace Melmeto.Tests.Messaging
{
	public class MessageModelTests
	{
		[Fact]
		public void MailUsersAreWrittenAndReadBackOnePerLine()
		{
			var stream = new MemoryStream();
			MailUser.Create(SmtpMailAddress.Create("ann@example.com", "Ann Smith")).WriteTo(stream);
			MailUser.Create(SmtpMailAddress.Create("bob@example.com")).WriteTo(stream);

			// Both writes leave the position at the end, so the stream must be rewound before the
			// reads.
			stream.Position = 0;
			MailUser ann = MailUser.Create(stream);
			MailUser bob = MailUser.Create(stream);

			Assert.Equal("Ann Smith", ann.MailAddress.DisplayName);
			Assert.Equal(MailSystemType.SMTP, ann.MailAddress.Type);
			Assert.Equal("bob@example.com", bob.MailAddress.Address);
			// A third read past the two written users yields null rather than throwing.
			Assert.Null(MailUser.Create(stream));
		}

		[Fact]
		public void MailUsersWithAccentedNamesAreReadBackOnePerLine()
		{
			var stream = new MemoryStream();
			// Accented display names check that the written text keeps non-ASCII characters and
			// that the next user still starts cleanly on its own line.
			MailUser.Create(SmtpMailAddress.Create("rene@example.com", "Ren\u00e9 M\u00fcller")).WriteTo(stream);
			MailUser.Create(SmtpMailAddress.Create("bob@example.com", "Bob")).WriteTo(stream);

			stream.Position = 0;
			MailUser rene = MailUser.Create(stream);
			MailUser bob = MailUser.Create(stream);

			Assert.Equal("Ren\u00e9 M\u00fcller", rene.MailAddress.DisplayName);
			Assert.Equal("bob@example.com", bob.MailAddress.Address);
			Assert.Equal("Bob", bob.MailAddress.DisplayName);
		}

		[Fact]
		public void FormatNamesOfOtherVersionsReadTheMessagingResources()
		{
			Assert.Equal("Plain Text", BodyFormat.TextPlain.GetDescription());
			Assert.Equal("HTML", BodyFormat.Html.GetDescription());
			Assert.Equal("Confidential", Sensitivity.Confidential.GetDescription());
		}

		[Fact]
		public void UserListTellsItsOwnerAndLetsItRefuseAnAddition()
		{
			// Created with no owning message.
			MailUserList list = MailUserList.Create((IMessage)null);
			var added = 0;
			list.ElementAdded += (sender, e) => added++;
			list.BeforeElementAdded += (sender, e) => e.Cancel = e.ChangedElement.MailAddress.Address.EndsWith("@blocked.example");

			list.Add(SmtpMailAddress.Create("ann@example.com"));
			list.Add(SmtpMailAddress.Create("spam@blocked.example"));
			list.Add(SmtpMailAddress.Create("bob@example.com", "Bob"));

			// Three additions with one cancelled: ElementAdded fires twice, and the canonical
			// string joins the kept addresses with "; " in insertion order.
			Assert.Equal(2, added);
			Assert.Equal("ann@example.com; bob@example.com", list.ToCanonicalString());
			Assert.NotNull(list.Remove(SmtpMailAddress.Create("ann@example.com")));
			Assert.Null(list.Find(SmtpMailAddress.Create("ann@example.com")));
		}
	}
}
