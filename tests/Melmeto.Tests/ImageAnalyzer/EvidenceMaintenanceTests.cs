using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Diagnostics;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.ImageAnalyzer
{
    /// <summary>
    /// The evidence database maintenance job (retention purge) run as the job runner (015 JobMonitor) runs it:
    /// the job definition from the declaration, its implementation created by the declaration, then Execute.
    /// </summary>
    [Collection("ImageAnalyzerEvidenceDatabase")]
    public class EvidenceMaintenanceTests
    {
        private static readonly Guid RetentionJobId = new Guid("c0045c54-e0c4-47d9-98be-d8d61914e25b");
        private static readonly Guid EvidenceDatabaseProviderId = new Guid("cf886567-4681-4306-8f2c-5e828ce0f3ee");

        /// <summary>The image analyzer product's declaration with the mail rules connector, its image analyzer capability and the evidence database only.</summary>
        private static MelmetoConfiguration CreateConfiguration()
        {
            var xml = new XmlDocument();
            xml.Load(PolicyEngine.ProductDeclaration.Path("ImageAnalyzer"));
            Shared.ProgramDomain.Keep(xml, ImageAnalyzerAgentTests.MailRulesConnectorId, ImageAnalyzerAgentTests.ImageAnalyzerCapabilityId, EvidenceDatabaseProviderId, RetentionJobId);
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml.OuterXml)))
            {
                return MelmetoConfiguration.Create(MelmetoDeclaration.Create(stream));
            }
        }

        [Fact]
        public void RetentionJobDeletesEvidenceOlderThanTheRetentionPeriod()
        {
            // The evidence database as EvidenceDatabaseTests sets it up (created from the shipped schema).
            new EvidenceDatabaseTests();
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                context.CreateMessage(DateTime.Now.AddDays(-90), "old photos").Sender = "sender@example.com";
                context.CreateMessage(DateTime.Now.AddDays(-1), "new photos").Sender = "sender@example.com";
                context.Commit();
            }

            JobDefinition job = CreateConfiguration().JobDefinitions.Single(j => j.Id == RetentionJobId);
            IJobDefinitionImplementation implementation = job.Declaration.CreateImplementation();
            implementation.Definition = job;
            implementation.Execute(new Operation("Evidence database maintenance"));

            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                // The default retention period is 60 days.
                Assert.Equal(new[] { "new photos" }, context.GetRecordedMessages().Select(m => m.Subject).ToArray());
            }
        }
    }
}
