/*
 * Tests the image analyzer's evidence store against a real SQLite file. For each test, the
 * constructor builds a declaration from inline XML, puts it into the data layer's private static
 * field, deletes the database file and rebuilds it from the schema script beside the factory's
 * assembly. Each test then writes through one data context from SuspiciousMailFactory, commits,
 * disposes it and reads back through a new context, so the asserts see only what reached the file.
 * The last test reads the same file through the XPO session. The shared collection keeps these
 * tests from running in parallel, since they share one file and static fields.
 */
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DevExpress.Xpo;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using ImageAnalyzerDataLayer = Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.ImageAnalyzerDataLayer;
using SuspiciousMail = Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance.SuspiciousMail;
using Melmeto.Common.Imaging;
using Melmeto.Messaging.Transport.E2007;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.ImageAnalyzer
{
    /// <summary>
    /// The evidence database (ImageAnalyzer.evdnc in the declaration's Data folder), created from the
    /// schema shipped with 027, written and read through the typed DataSet and its table adapters.
    /// </summary>
    [Collection("ImageAnalyzerEvidenceDatabase")]
    public class EvidenceDatabaseTests
    {
        // The shipped declaration names product parts not in the build yet; the data layer gets this one
        // (its Data folder under MelmetoTests), with the policy-engine tests' product adaptor.
        private const string DeclarationXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<MelmetoDeclaration>
  <Version>1</Version>
  <Id>7c1d2e3f-4a5b-4c6d-8e9f-0a1b2c3d4e5f</Id>
  <BaseFolder>MelmetoTests</BaseFolder>
  <ProductAdaptorDeclaration>
    <AssemblyFile>Melmeto.Tests.dll</AssemblyFile>
    <ImplementationClass>Melmeto.Tests.PolicyEngine.TestProductAdaptor</ImplementationClass>
  </ProductAdaptorDeclaration>
</MelmetoDeclaration>";

        /// <summary>
        /// xUnit makes a new instance for every test, so each test starts from an empty database
        /// built from the schema.
        /// </summary>
        public EvidenceDatabaseTests()
        {
            MelmetoDeclaration declaration;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(DeclarationXml)))
            {
                declaration = MelmetoDeclaration.Create(stream);
            }
            // Sets SuspiciousMailDataLayer's private static s_Declaration field so later data
            // contexts use this declaration and its Data folder. It must happen before the first
            // CreateDataContext call.
            typeof(SuspiciousMailDataLayer).GetField("s_Declaration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, declaration);
            string databasePath = Path.Combine(declaration.GetFunctionFolder("Data"), "ImageAnalyzer.evdnc");
            // Clears what an earlier test left. File.Delete does nothing when the file is absent,
            // but it still needs the Data folder to exist.
            File.Delete(databasePath);
            string schemaPath = Path.Combine(Path.GetDirectoryName(typeof(SuspiciousMailFactory).Assembly.Location), "ImageAnalyzer.evdnc.sql");
            // Opening the connection creates the file, and the whole schema script runs as a
            // single command.
            using (var connection = new SQLiteConnection("Data Source=" + databasePath))
            using (var command = new SQLiteCommand(File.ReadAllText(schemaPath), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds one message with one 8x8 PNG attachment, scored 97 at the Porn level, to the
        /// context without committing. Only a quarantined message gets an envelope.
        /// </summary>
        private static ISuspiciousMessage RecordSuspectImage(ISuspiciousMessageDataContext context, bool quarantined)
        {
            var message = context.CreateMessage(new DateTime(2026, 1, 2, 10, 0, 0), "holiday photos");
            message.Sender = "sender@example.com";
            message.Recipients = "recipient@example.org";
            message.Direction = MailDirection.InternalExternal;
            message.Size = 1234;
            // A quarantined message keeps its envelope (setting it marks the message quarantined).
            if (quarantined)
                message.Envelope = Envelope.Create(new MemoryStream(Encoding.ASCII.GetBytes(
                "X-Sender: sender@example.com\r\nX-Receiver: recipient@example.org\r\nFrom: sender@example.com\r\nTo: recipient@example.org\r\nSubject: holiday photos\r\n\r\nSee attached.\r\n")));
            context.CreateAttachment("image/png", IllicitLevel.Porn, "beach.png", message, new Bitmap(8, 8), 97);
            return message;
        }

        [Fact]
        public void ScoredImageEvidenceIsWrittenThroughTheTypedAdapters()
        {
            // The writing context is disposed before a new one reads, so the values below come
            // from the file, not from objects still held in memory.
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                RecordSuspectImage(context, false);
                var statistics = context.CreateMessageStatistics("sender@example.com");
                // The statistics indexer takes a period and a type. Only Today's external
                // suspect-image count is set here, to 1.
                statistics[MessageStatisticPeriod.Today, MessageStatisticType.SuspectImagesSentExternal] = 1;
                context.Commit();
            }

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                Assert.Equal(1, context.FindMessageStatistics("sender@example.com")[MessageStatisticPeriod.Today, MessageStatisticType.SuspectImagesSentExternal]);
                var message = context.GetRecordedMessages().Single();
                Assert.Equal("holiday photos", message.Subject);
                Assert.Equal(MailDirection.InternalExternal, message.Direction);
                var attachment = message.Attachments.Single();
                Assert.Equal("beach.png", attachment.OriginalFileName);
                Assert.Equal(IllicitLevel.Porn, attachment.IllicitLevel);
                Assert.Equal(97, attachment.Score);
                // The attachment points back to the very message instance the query returned, not
                // to a copy.
                Assert.Same(message, attachment.Message);
            }
        }

        [Fact]
        public void QuarantinedMessageIsListedAndLeavesQuarantineOnRelease()
        {
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                // One plain record and one quarantined record, so the quarantined list below must
                // hold exactly one entry.
                RecordSuspectImage(context, false);
                RecordSuspectImage(context, true);
                context.Commit();
            }

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                var quarantined = context.GetQuarantinedMessages().Single();
                // Releasing clears quarantine. The third context checks that the record itself is
                // kept.
                context.DeleteQuarantinedMessage(quarantined);
                context.Commit();
            }

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                // Release keeps the evidence: both records and their attachments stay.
                Assert.Empty(context.GetQuarantinedMessages());
                Assert.Equal(2, context.GetRecordedMessages().Count);
                // Passing null for both arguments lists the attachments of all records: one from
                // each message.
                Assert.Equal(2, context.GetIllicitAttachments(null, null).Count);
            }
        }

        [Fact]
        public void ReleaseMadeBeforeTheEvidenceIsListedAgainIsSavedOnCommit()
        {
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                RecordSuspectImage(context, true);
                context.Commit();
            }

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                // Release and re-read happen in the same context, before Commit.
                context.DeleteQuarantinedMessage(context.GetQuarantinedMessages().Single());
                // The released flag already shows on the freshly listed record. The next context
                // checks that Commit saved it.
                Assert.False(context.GetRecordedMessages().Single().IsQuarantined);
                context.Commit();
            }

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                Assert.Empty(context.GetQuarantinedMessages());
            }
        }

        [Fact]
        public void ThisMonthRollsOverWhenTheLastRunWasInTheSameMonthAYearAgo()
        {
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                context.CreateMessageStatistics("sender@example.com")[MessageStatisticPeriod.ThisMonth, MessageStatisticType.SuspectImagesSentExternal] = 1;
                // The count is committed first, so the update below starts from a stored ThisMonth
                // value of 1.
                context.Commit();
                // The last run is given as now minus one year, which is the same month number in
                // an earlier year. The test expects ThisMonth to reset to 0, and to be saved
                // without another Commit.
                context.UpdateMessageStatistics(DateTime.Now.AddYears(-1));
            }

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                Assert.Equal(0, context.FindMessageStatistics("sender@example.com")[MessageStatisticPeriod.ThisMonth, MessageStatisticType.SuspectImagesSentExternal]);
            }
        }

        /// <summary>
        /// The same two records as above are listed through the XPO persistent class, as the
        /// quarantine grid does.
        /// </summary>
        [Fact]
        public void QuarantineGridSourceListsOnlyQuarantinedEvidence()
        {
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                RecordSuspectImage(context, false);
                RecordSuspectImage(context, true);
                context.Commit();
            }

            // As the quarantine panels bind their grid: the XPO data layer over the same database file
            // (its connection is made afresh for this test's file), the persistent SuspiciousMail class,
            // and the quarantine filter.
            typeof(ImageAnalyzerDataLayer).GetField("connection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // Nulling the data layer's cached static connection first makes ConfigureSession
            // connect to this test's new file.
            var session = new Session();
            ImageAnalyzerDataLayer.ConfigureSession(session);
            // The fixed filter keeps only rows with IsQuarantined true, so the unquarantined
            // record is left out.
            var source = new XPServerCollectionSource { ObjectType = typeof(SuspiciousMail), Session = session, FixedFilterString = "[IsQuarantined] = True" };

            var row = (SuspiciousMail)source.GetList().Cast<object>().Single();
            Assert.Equal("holiday photos", row.Subject);
            Assert.Equal("sender@example.com", row.From);
            // One, from the single attachment RecordSuspectImage adds.
            Assert.Equal(1, row.AttachmentCount);
        }
    }
}
