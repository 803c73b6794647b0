using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Melmeto.Capabilities.MailRules.ImageAnalyzer.Data;
using Melmeto.Common;
using Melmeto.Common.Imaging;
using Melmeto.PolicyProcessingEngine;
using Microsoft.Win32;
using Xunit;

namespace Melmeto.Tests.ImageAnalyzer
{
    /// <summary>
    /// The evidence jobs of the installed Image Analyzer product (its shipped declaration), run by P2's JobMonitor
    /// with P1 and P2 started in domains over the installation's program folder.
    /// </summary>
    public class EvidenceMaintenanceTests
    {
        [Fact]
        public void RemoteDeploymentServiceRunsTheDeclaredEvidenceJobs()
        {
            using (var domain = new Shared.ProgramDomain("melmeto-evidence-jobs-"))
            // P1 in a domain of its own, as in its own process: P2 reaches P1's objects through proxies.
            using (var configurationDomain = new Shared.ProgramDomain("melmeto-evidence-jobs-", domain.App))
            {
                domain.WriteDeclaration(declaration => { }, "ImageAnalyzer");
                var configurationService = configurationDomain.Open<ConfigurationService.ServiceRunner>("ConfigurationService", true);
                var runner = domain.Open<EvidenceJobsRunner>("ImageAnalyzer", true);
                try
                {
                    // The Total is the 3 suspect images alice@melmeto.local (an address of Alice Green) sent today.
                    string recorded = runner.RecordEvidence();
                    Assert.Equal("90 days old, 1 days old | 2 files | alice@melmeto.local 3 0 3 | alice.green@melmeto.test none", recorded);

                    configurationService.Start("Melmeto.PolicyProcessingEngine.ConfigurationService", "Melmeto.PolicyProcessingEngine.ConfigurationService.MelmetoConfigurationService");
                    runner.Start("Melmeto.PolicyProcessingEngine.RemoteDeploymentService", "Melmeto.PolicyProcessingEngine.RemoteDeploymentService.RemoteDeploymentService");

                    // Retention (60 days by default) removes the old message and its image file; the statistics roll
                    // today's counts over to yesterday; consolidation moves the alias's counts to Alice's primary
                    // address and purges the emptied row.
                    const string maintained = "1 days old | 1 files | alice@melmeto.local none | alice.green@melmeto.test 0 3 3";
                    string found = recorded;
                    for (int i = 0; i < 240 && found != maintained; i++)
                    {
                        Thread.Sleep(500);
                        found = runner.Evidence();
                    }
                    string logs = string.Join("\n", Directory.GetFiles(Path.Combine(domain.Root, "data"), "*", SearchOption.AllDirectories)
                        .Where(file => file.Contains("ConfigurationServiceLogs")).Select(File.ReadAllText));
                    Assert.True(maintained == found, found + "\n" + logs);
                }
                finally
                {
                    runner.Stop();
                    configurationService.Stop();
                }
            }
        }
    }

    /// <summary>
    /// Runs in the installation's domain: records evidence as the agent leaves it, in the evidence database made from
    /// the schema beside 027 (as the README makes it), and reads back what is left; starts P2 as ServiceRunner does.
    /// </summary>
    public class EvidenceJobsRunner : ConfigurationService.ServiceRunner
    {
        private const string Alias = "alice@melmeto.local";
        private const string Primary = "alice.green@melmeto.test";

        public string RecordEvidence()
        {
            MelmetoDeclaration declaration = MelmetoDeclaration.Create();
            using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(declaration.GetFunctionFolder("Data"), "ImageAnalyzer.evdnc")))
            using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageAnalyzer.evdnc.sql")), connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                foreach (int age in new[] { 90, 1 })
                {
                    var message = context.CreateMessage(DateTime.Now.AddDays(-age), age + " days old");
                    message.Sender = Alias;
                    context.CreateAttachment("image/png", IllicitLevel.Porn, "beach.png", message, new Bitmap(8, 8), 97);
                }
                var statistics = context.CreateMessageStatistics(Alias);
                statistics[MessageStatisticPeriod.Today, MessageStatisticType.SuspectImagesSentExternal] = 3;
                statistics.SetTotal(MessageStatisticType.SuspectImagesSentExternal, 3);
                context.Commit();
            }
            // P2 keeps each job's last run in the registry: none makes the jobs due at once. The statistics last
            // rolled over two days ago.
            using (RegistryKey root = Information.LocalMachineRegistryRoot)
            using (RegistryKey jobs = root.CreateSubKey("Jobs"))
            {
                foreach (JobDefinitionDeclaration job in declaration.JobDefinitionDeclarations)
                    jobs.DeleteSubKeyTree(job.Id.ToString("P"), false);
                using (RegistryKey statistics = jobs.CreateSubKey(new Guid("864a4985-a315-4381-a401-fe37915d7c70").ToString("P")))
                    statistics.SetValue("LastRunStatisticsMaintenance", DateTime.Now.AddDays(-2).ToString("o"));
            }
            return Evidence();
        }

        /// <summary>The subjects recorded, the image files kept, and the alias's and the primary address's suspect images sent external (today, yesterday, total).</summary>
        public string Evidence()
        {
            using (var context = SuspiciousMailFactory.CreateDataContext())
            {
                string attachments = MelmetoDeclaration.Create().GetFunctionFolder(Path.Combine("Data", "Attachments"));
                return string.Join(", ", context.GetRecordedMessages().OrderBy(m => m.SentDate).Select(m => m.Subject))
                    + " | " + Directory.GetFiles(attachments, "*", SearchOption.AllDirectories).Length + " files"
                    + " | " + Statistics(context, Alias) + " | " + Statistics(context, Primary);
            }
        }

        private static string Statistics(ISuspiciousMessageDataContext context, string address)
        {
            IMessageStatistics statistics = context.FindMessageStatistics(address);
            return address + (statistics == null ? " none" : string.Format(" {0} {1} {2}",
                statistics[MessageStatisticPeriod.Today, MessageStatisticType.SuspectImagesSentExternal],
                statistics[MessageStatisticPeriod.Yesterday, MessageStatisticType.SuspectImagesSentExternal],
                statistics.GetTotal(MessageStatisticType.SuspectImagesSentExternal)));
        }
    }
}
