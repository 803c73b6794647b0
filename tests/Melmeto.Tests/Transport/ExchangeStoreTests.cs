/*
 * Checks the ExchangeStore against a temporary directory tree laid out as user email, then folder,
 * then files, so its writes can be read back straight from disk. Each test builds its folders
 * under a root unique to the test instance. It sets Url and ImpersonatedUserEmail on the store
 * before calling it, and inspects the files afterwards. Dispose removes the whole tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Melmeto.Messaging.Store;
using Melmeto.Messaging.Store.E2007;
using Xunit;

namespace Melmeto.Tests.Transport
{
    public class ExchangeStoreTests : IDisposable
    {
        /// <summary>
        /// The "N" form of a new Guid gives each test instance its own root, so tests never see
        /// each other's files.
        /// </summary>
        private readonly string m_root = Path.Combine(Path.GetTempPath(), "melmeto-mailboxes-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The delete is recursive, and any failure is ignored so Dispose does not throw.
            try { Directory.Delete(m_root, true); } catch { }
        }

        /// <summary>
        /// Returns a complete serialized MIME message, as it would sit in a .eml file. Only the
        /// subject, Date and plain-text body vary between calls.
        /// </summary>
        private static byte[] Eml(string subject, DateTime sent, string body)
        {
            var message = new MimeKit.MimeMessage();
            message.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
            message.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
            message.Subject = subject;
            message.Date = sent;
            message.Body = new MimeKit.TextPart("plain") { Text = body };
            using (var stream = new MemoryStream())
            {
                message.WriteTo(stream);
                return stream.ToArray();
            }
        }

        [Fact]
        public void SentItemFoundByTimeIsReplacedAndCategorised()
        {
            // The sent-items folder sits under the same address the store is given as
            // ImpersonatedUserEmail.
            var sentItems = Directory.CreateDirectory(Path.Combine(m_root, "alice@example.com", "Sent Items")).FullName;
            var sent = new DateTime(2026, 3, 2, 9, 30, 0, DateTimeKind.Local);
            // Both files share the subject and differ only by ten minutes in Date. After the
            // update, earlier.eml must be untouched, which shows the match is made on the sent
            // time.
            File.WriteAllBytes(Path.Combine(sentItems, "earlier.eml"), Eml("Budget", sent.AddMinutes(-10), "Earlier draft"));
            File.WriteAllBytes(Path.Combine(sentItems, "sent.eml"), Eml("Budget", sent, "Original text"));

            var store = new ExchangeStore(ExchangeVersion.Exchange2007);
            store.Url = new Uri(m_root);
            store.ImpersonatedUserEmail = "alice@example.com";
            // The new bytes replace sent.eml's content, and "Disclaimed" is expected back as its
            // Keywords header.
            store.UpdateSentItem("Budget", sent, "utf-8", Eml("Budget", sent, "Text with disclaimer"), false, "Disclaimed", new[] { "bob@example.com" }, null);

            var updated = MimeKit.MimeMessage.Load(Path.Combine(sentItems, "sent.eml"));
            Assert.Equal("Text with disclaimer", updated.TextBody.Trim());
            Assert.Equal("Disclaimed", updated.Headers["Keywords"]);
            Assert.Equal("Earlier draft", MimeKit.MimeMessage.Load(Path.Combine(sentItems, "earlier.eml")).TextBody.Trim());
            // An hour later no file matches subject and time, so MessageNotFoundException is
            // expected.
            Assert.Throws<MessageNotFoundException>(() =>
                store.UpdateSentItem("Budget", sent.AddHours(1), "utf-8", new byte[0], false, null, null, null));
        }

        /// <summary>The category list is stored as XML whose declared encoding is the one its bytes are in.</summary>
        [Fact]
        public void AddedCategoryIsStoredInACategoryListThatReadsBack()
        {
            var calendar = Directory.CreateDirectory(Path.Combine(m_root, "alice@example.com", "Calendar")).FullName;
            // The existing list holds one category. It is stored as base64 of UTF-8 bytes in
            // XmlData, inside CategoryList.userconfig in the Calendar folder.
            var list = "<?xml version=\"1.0\"?><categories xmlns=\"CategoryList.xsd\"><category name=\"Red Category\" color=\"0\" guid=\"{3C3DB5B9-6E4B-4C0D-8E0B-8F2B0C1A3B11}\"/></categories>";
            new XElement("UserConfiguration", new XElement("XmlData", Convert.ToBase64String(Encoding.UTF8.GetBytes(list)))).Save(Path.Combine(calendar, "CategoryList.userconfig"));

            var store = new ExchangeStore(ExchangeVersion.Exchange2010);
            store.Url = new Uri(m_root);
            store.ImpersonatedUserEmail = "alice@example.com";
            store.AddCategory("Disclaimed", 7);

            // Reads the list back the same way it was written: XmlData text, decoded from base64.
            var stored = Convert.FromBase64String(XDocument.Load(Path.Combine(calendar, "CategoryList.userconfig")).Root.Element("XmlData").Value);
            var document = new XmlDocument();
            // Loading from a byte stream makes XmlDocument take the encoding from the bytes and
            // their declaration. The existing category must stay first, with the new one appended
            // after it.
            document.Load(new MemoryStream(stored));
            Assert.Equal(new[] { "Red Category", "Disclaimed" }, document.DocumentElement.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("name")));
        }
    }
}
