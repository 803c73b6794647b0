/*
 * Round-trips messages through Message from the E2007 transport namespace. A message is either
 * parsed from a MIME stream or created empty in RTF form. Its body is then rewritten through the
 * content streams, and subject and addresses are changed. Each test calls Complete, then WriteTo,
 * and reparses the output with MimeKit. RTF bodies come back inside a TNEF part, so those checks
 * open it with MimeKit's TNEF classes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

using Melmeto.Messaging;
using Melmeto.Messaging.Transport.E2007;
using Xunit;

namespace Melmeto.Tests.Transport
{
    public class MessageTests
    {
        /// <summary>
        /// "html" yields an HTML body with a plain-text alternative, and any other value yields
        /// text only. Both forms carry a CSV attachment. The stream is rewound to 0 so
        /// Message.Create reads it from the start.
        /// </summary>
        private static Stream Eml(string body)
        {
            var source = new MimeKit.MimeMessage();
            source.From.Add(new MimeKit.MailboxAddress("Alice", "alice@example.com"));
            source.To.Add(new MimeKit.MailboxAddress("Bob", "bob@example.com"));
            source.Subject = "Quarterly report";
            var builder = new MimeKit.BodyBuilder();
            if (body == "html")
            {
                builder.HtmlBody = "<html><body><p>Figures</p></body></html>";
                builder.TextBody = "Figures";
            }
            else
            {
                builder.TextBody = "Figures";
            }
            builder.Attachments.Add("figures.csv", Encoding.ASCII.GetBytes("q1,q2\n1,2\n"));
            source.Body = builder.ToMessageBody();
            var stream = new MemoryStream();
            source.WriteTo(stream);
            stream.Position = 0;
            return stream;
        }

        private static string Read(IBody body)
        {
            // A null CharsetName falls back to UTF-8; otherwise the body's own charset decodes it.
            using (var reader = new StreamReader(body.ContentReadStream.GetReadOnly(), body.CharsetName == null ? Encoding.UTF8 : Encoding.GetEncoding(body.CharsetName)))
            {
                return reader.ReadToEnd();
            }
        }

        private static void Write(IBody body, string text)
        {
            // The declared charset and the encoder agree. UTF8Encoding(false) writes no byte-order
            // mark into the body bytes.
            using (var writer = new StreamWriter(body.GetContentWriteStream("utf-8"), new UTF8Encoding(false)))
            {
                writer.Write(text);
            }
        }

        [Theory]
        [InlineData("html")]
        [InlineData("text")]
        [InlineData("rtf")]
        public void MessageBodyAndAddressesChangeAndAreWrittenBack(string form)
        {
            // Expected formats: a source with an HTML part gives Html even though it also has a
            // text alternative, "text" gives PlainText, and "rtf" has no source at all.
            var message = form == "rtf" ? Message.Create(BodyFormat.Rtf) : Message.Create(Eml(form));
            var expected = form == "html" ? BodyFormat.Html : form == "rtf" ? BodyFormat.Rtf : BodyFormat.PlainText;
            Assert.Equal(expected, message.Body.BodyFormat);

            // The RTF body is replaced whole. The others are read back and edited, so the check
            // also shows the original text survived the read.
            string changed = form == "rtf"
                ? @"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl{\f0 Arial;}}\f0 Signed off\par}"
                : Read(message.Body).Replace("Figures", "Figures checked");
            Write(message.Body, changed);
            message.Subject = "Quarterly report (checked)";
            message.From = MailUser.Create(SmtpMailAddress.Create("carol@example.com", "Carol"));
            message.To.Add(MailUser.Create(SmtpMailAddress.Create("dave@example.com", "Dave")));
            // Complete comes after every edit and before WriteTo.
            message.Complete();

            var output = new MemoryStream();
            message.WriteTo(output);
            output.Position = 0;
            var result = MimeKit.MimeMessage.Load(output);

            Assert.Equal("Quarterly report (checked)", result.Subject);
            Assert.Equal("carol@example.com", result.From.Mailboxes.Single().Address);
            Assert.Contains("dave@example.com", result.To.Mailboxes.Select(m => m.Address));
            // An RTF body ends up in a TNEF part: converted back to a message, its single text/rtf
            // part must hold the new text. The other forms keep their attachment.
            if (form == "rtf")
            {
                var tnef = result.BodyParts.OfType<MimeKit.Tnef.TnefPart>().Single().ConvertToMessage();
                var rtf = tnef.BodyParts.OfType<MimeKit.TextPart>().Single(p => p.ContentType.MimeType == "text/rtf");
                Assert.Contains("Signed off", rtf.Text);
            }
            else
            {
                Assert.Contains("Figures checked", form == "html" ? result.HtmlBody : result.TextBody);
                Assert.Equal("figures.csv", result.Attachments.Single().ContentDisposition.FileName);
            }
        }

        [Fact]
        public void CompleteRewritesTheTnefCharsetAndKeepsItsBody()
        {
            var message = Message.Create(BodyFormat.Rtf);
            // The body bytes are written as UTF-8 but are pure ASCII, so they read the same under
            // the charset set next.
            Write(message.Body, @"{\rtf1\ansi Kept body\par}");
            message.Body.CharsetName = "iso-8859-1";
            message.Complete();

            var output = new MemoryStream();
            message.WriteTo(output);
            output.Position = 0;
            var tnef = MimeKit.MimeMessage.Load(output).BodyParts.OfType<MimeKit.Tnef.TnefPart>().Single();
            var content = new MemoryStream();
            tnef.Content.DecodeTo(content);
            content.Position = 0;

            int? codePage = null;
            // 1252 is the reader's default code page; Strict compliance makes malformed TNEF fail
            // the read.
            using (var reader = new MimeKit.Tnef.TnefReader(content, 1252, MimeKit.Tnef.TnefComplianceMode.Strict))
            {
                // Walks every attribute. Inside the MAPI properties block it keeps the
                // InternetCPID value, so a later occurrence overwrites an earlier one.
                while (reader.ReadNextAttribute())
                {
                    if (reader.AttributeTag == MimeKit.Tnef.TnefAttributeTag.MapiProperties)
                    {
                        while (reader.TnefPropertyReader.ReadNextProperty())
                        {
                            if (reader.TnefPropertyReader.PropertyTag.Id == MimeKit.Tnef.TnefPropertyId.InternetCPID)
                            {
                                codePage = reader.TnefPropertyReader.ReadValueAsInt32();
                            }
                        }
                    }
                }
            }
            // 28591 is the Windows code page for ISO-8859-1, so the charset name set before
            // Complete must reach the TNEF property. The body must survive unchanged.
            Assert.Equal(28591, codePage);
            Assert.Contains("Kept body", tnef.ConvertToMessage().BodyParts.OfType<MimeKit.TextPart>().Single().Text);
        }
    }
}
