using System;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;

using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.ImageAnalyzer
{
	/// <summary>
	/// H3 as the transport host runs it: P1 serves a configuration whose mail rules connector has an image analyzer
	/// policy for all mail; the host loads 027's routing agent factory and runs a message with a skin-toned picture
	/// (the engine stand-in scores it explicit) and one with a blue picture (clean) through the agent events.
	/// </summary>
	public class ImageAnalyzerAgentTests
	{
		internal static readonly Guid MailRulesConnectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
		internal static readonly Guid ImageAnalyzerCapabilityId = new Guid("570c4ac1-37a1-429d-a0cb-81e95fc0e71e");
		internal static readonly Guid GalleryProviderId = new Guid("2f0c5a1e-7b3d-4c8e-9a6f-1d2e3f4a5b6c");

		[Fact]
		public void SuspectImageIsQuarantinedWithEvidenceStatisticsAndNoticeAndACleanOnePasses()
		{
			Run(Melmeto.Capabilities.MailRules.ImageAnalyzer.Action.Quarantine, (written, data) =>
			{
				// The suspect message is held; the clean one passes untouched; the notice goes to the sender with the admin in Cc.
				Assert.DoesNotContain(written, f => Path.GetFileName(f) == "suspect.eml");
				var clean = MimeKit.MimeMessage.Load(written.Single(f => Path.GetFileName(f) == "clean.eml"));
				Assert.Equal("Blue sky", clean.Subject);
				Assert.Null(clean.Headers["X-Image-Analyzer"]);
				var notice = written.Select(f => MimeKit.MimeMessage.Load(f)).Single(m => m.Subject == "Image policy: Holiday");
				Assert.Equal("admin@melmeto.test", notice.Cc.Mailboxes.Single().Address);
				Assert.Equal("alice.green@melmeto.test", notice.To.Mailboxes.Single().Address);
				Assert.Contains("Your message held an image against the policy.", notice.TextBody);

				using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(data, "ImageAnalyzer.evdnc")))
				{
					connection.Open();
					Assert.Equal("Holiday", Scalar(connection, "SELECT Subject FROM SuspiciousMail WHERE IsQuarantined = 1"));
					Assert.Equal(1L, Scalar(connection, "SELECT COUNT(*) FROM SuspiciousMailAttachment"));
					// Alice sent one clean and then one explicit image to an internal recipient: both messages are counted.
					Assert.Equal("1|1", Scalar(connection, "SELECT TotalCleanImagesSentInternal || '|' || TotalSuspectImagesSentInternal FROM MailStatistics WHERE Sender = 'alice.green@melmeto.test'"));
				}
				// The thumbnail and the quarantined message are written beside the database (in the background).
				Assert.True(WaitForFiles(Path.Combine(data, "Attachments")) && WaitForFiles(Path.Combine(data, "Messages")));
			});
		}

		[Fact]
		public void InMonitorModeTheSuspectMessageGoesOnWrappedInTheWarningWithTheHeader()
		{
			Run(Melmeto.Capabilities.MailRules.ImageAnalyzer.Action.Monitor, (written, data) =>
			{
				var suspect = MimeKit.MimeMessage.Load(written.Single(f => Path.GetFileName(f) == "suspect.eml"));
				Assert.Equal("Suspect", suspect.Headers["X-Image-Analyzer"]);
				// Wrapped: the warning is the body and the original message rides along as an attachment.
				Assert.Contains("This message holds a suspect image.", suspect.HtmlBody);
				Assert.Contains("See the picture.", suspect.Attachments.OfType<MimeKit.MessagePart>().Single().Message.TextBody);
				var clean = MimeKit.MimeMessage.Load(written.Single(f => Path.GetFileName(f) == "clean.eml"));
				Assert.Null(clean.Headers["X-Image-Analyzer"]);
				Assert.Equal("See the picture.", clean.TextBody.Trim());
				using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(data, "ImageAnalyzer.evdnc")))
				{
					connection.Open();
					Assert.Equal(0L, Scalar(connection, "SELECT COUNT(*) FROM SuspiciousMail WHERE IsQuarantined = 1"));
					Assert.Equal(1L, Scalar(connection, "SELECT COUNT(*) FROM SuspiciousMail"));
				}
			});
		}

		private static object Scalar(SQLiteConnection connection, string sql)
		{
			using (var command = new SQLiteCommand(sql, connection))
			{
				return command.ExecuteScalar();
			}
		}

		private static bool WaitForFiles(string folder)
		{
			for (int i = 0; i < 100; i++)
			{
				if (Directory.Exists(folder) && Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Length > 0)
					return true;
				Thread.Sleep(100);
			}
			return false;
		}

		private static string s_App;

		/// <summary>
		/// The program folder (a copy of the test output), made once and kept: under Mono a later AppDomain's template
		/// compiler still names the assembly files of the first one, so they must stay.
		/// </summary>
		private static string App
		{
			get { return s_App ?? (s_App = Shared.ProgramDomain.CopyBinaries(Path.Combine(Path.GetTempPath(), "melmeto-ia-app-" + Guid.NewGuid().ToString("N")))); }
		}

		/// <summary>
		/// The evidence database as the installation ships it, created from the schema beside the assembly in the
		/// domain's data folder; returns that Data folder.
		/// </summary>
		internal static string CreateEvidenceDatabase(Shared.ProgramDomain domain)
		{
			string data = Directory.CreateDirectory(Path.Combine(domain.Root, "data", "Data")).FullName;
			using (var connection = new SQLiteConnection("Data Source=" + Path.Combine(data, "ImageAnalyzer.evdnc")))
			using (var command = new SQLiteCommand(File.ReadAllText(Path.Combine(domain.App, "ImageAnalyzer.evdnc.sql")), connection))
			{
				connection.Open();
				command.ExecuteNonQuery();
			}
			return data;
		}

		private static void Run(Melmeto.Capabilities.MailRules.ImageAnalyzer.Action action, Action<string[], string> check)
		{
			using (var domain = new Shared.ProgramDomain("melmeto-ia-", App))
			{
				// The image analyzer product installed, its declaration with the mail rules connector and its image analyzer
				// capability only, and the template gallery.
				domain.WriteDeclaration(declaration => Shared.ProgramDomain.Keep(declaration, MailRulesConnectorId, ImageAnalyzerCapabilityId,
					Melmeto.Common.Gallery.Feature.Configuration.FeatureId, GalleryProviderId), "ImageAnalyzer");

				string data = CreateEvidenceDatabase(domain);
				string input = Directory.CreateDirectory(Path.Combine(domain.Root, "in")).FullName;
				WriteMessage(Path.Combine(input, "suspect.eml"), "Holiday", Color.FromArgb(224, 172, 140));
				WriteMessage(Path.Combine(input, "clean.eml"), "Blue sky", Color.FromArgb(40, 90, 200));
				check(domain.Open<ImageAnalyzerAgentRunner>("ImageAnalyzer").Run(input, Path.Combine(domain.Root, "out"), action), data);
			}
		}

		private static void WriteMessage(string file, string subject, Color color)
		{
			var message = new MimeKit.MimeMessage();
			message.From.Add(new MimeKit.MailboxAddress("Alice Green", "alice.green@melmeto.test"));
			message.To.Add(new MimeKit.MailboxAddress("Bob Brown", "bob.brown@melmeto.test"));
			message.Subject = subject;
			var body = new MimeKit.BodyBuilder { TextBody = "See the picture." };
			using (var bitmap = new Bitmap(200, 200))
			using (var png = new MemoryStream())
			{
				using (var graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(color);
				}
				bitmap.Save(png, ImageFormat.Png);
				body.Attachments.Add("picture.png", png.ToArray(), new MimeKit.ContentType("image", "png"));
			}
			message.Body = body.ToMessageBody();
			message.WriteTo(file);
		}
	}

	public class ImageAnalyzerAgentRunner : Shared.AgentRunner
	{
		/// <summary>
		/// P1 runs; a client adds an all-mail image analyzer policy with the given action, a header for monitored mail
		/// and a notice to the sender with the administrator in Cc, and saves; then the transport host runs the input
		/// folder through 027's agent factory.
		/// </summary>
		public string[] Run(string inputFolder, string outputFolder, Melmeto.Capabilities.MailRules.ImageAnalyzer.Action action)
		{
			return Run("Melmeto.Capabilities.MailRules.ImageAnalyzer", "Melmeto.Capabilities.MailRules.ImageAnalyzer.IAFactory", inputFolder, outputFolder, configuration =>
				{
					Connector connector = configuration.Connectors[ImageAnalyzerAgentTests.MailRulesConnectorId];
					((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Add("IPM.Note");
					Capability capability = connector[ImageAnalyzerAgentTests.ImageAnalyzerCapabilityId];
					Policy policy = capability.Settings.CreatePolicy("Images");
					var options = ((Melmeto.Capabilities.MailRules.ImageAnalyzer.Configuration)policy.Configuration).Options;
					options.Action = action;
					options.AddHeader = true;
					options.HeaderKey = "X-Image-Analyzer";
					options.HeaderValue = "Suspect";
					options.AddDisclaimer = true;
					options.DisclaimerText = "This message holds a suspect image.";
					options.Wrap = true;
					var notifications = ((Melmeto.Capabilities.MailRules.ImageAnalyzer.Configuration)policy.Configuration).Notifications;
					notifications.MailSender = true;
					notifications.MailSenderFrom = "image.analyzer@melmeto.test";
					notifications.MailSenderCc = "admin@melmeto.test";
					notifications.MailSenderSubject = "Image policy: {MessageSubject}";
					notifications.MailSenderText = "Your message held an image against the policy.";
					// As the console's condition editor makes it for a policy on every message.
					policy.Conditions.Add(new Condition(connector.Declaration.ConditionDeclarations[new Guid("4c642c09-fbfb-5743-aba0-d395ddb55a92")], policy));
					capability.Policies.Add(policy);
					return null;
				});
		}
	}
}
