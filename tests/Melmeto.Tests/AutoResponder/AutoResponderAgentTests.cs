using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Melmeto.Capabilities.MailRules.AutoResponders;
using Melmeto.Capabilities.MailRules.AutoResponders.Templates;
using Melmeto.Common.Gallery.Feature;
using Melmeto.Data.Templates;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.AutoResponder
{
	/// <summary>
	/// H2 as the transport host runs it: P1 serves a configuration whose mail rules connector has an auto-reply policy
	/// of the auto responder capability (019) with a gallery template; the host loads 007's agent factory, which reaches
	/// the policies through P1, and runs messages to a covered mailbox through the agent events. Replies are what the
	/// agent submits through the server.
	/// </summary>
	public class AutoResponderAgentTests
	{
		internal static readonly Guid MailRulesConnectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
		internal static readonly Guid AutoResponderCapabilityId = new Guid("3e4e7cf8-8219-5c45-8c2b-7d3409c4b35b");
		internal static readonly Guid AllMailConditionId = new Guid("4c642c09-fbfb-5743-aba0-d395ddb55a92");
		internal static readonly Guid GalleryProviderId = new Guid("2f0c5a1e-7b3d-4c8e-9a6f-1d2e3f4a5b6c");

		[Fact]
		public void AMessageToACoveredMailboxGetsATemplatedReplyToItsSenderAndIsDelivered()
		{
			var written = Run(new[] { "Quarterly figures" }, 10, false);

			Assert.Equal("Quarterly figures", written.Single(f => f.Key == "message0.eml").Value.Subject);
			var reply = written.Single(f => f.Key.StartsWith("submitted-")).Value;
			Assert.Equal("alice.green@melmeto.test", reply.To.Mailboxes.Single().Address);
			Assert.Equal("bob@melmeto.test", reply.From.Mailboxes.Single().Address);
			Assert.Equal("Re: Quarterly figures", reply.Subject);
			Assert.Contains("alice.green@melmeto.test", reply.HtmlBody);
			Assert.Contains("wrote about Quarterly figures", reply.HtmlBody);
		}

		[Fact]
		public void PastTheLoopLimitASenderGetsNoMoreReplies()
		{
			var written = Run(new[] { "One", "Two", "Three" }, 2, false);

			Assert.Equal(3, written.Count(f => f.Key.StartsWith("message")));
			Assert.Equal(new[] { "Re: One", "Re: Two" }, written.Where(f => f.Key.StartsWith("submitted-")).Select(f => f.Value.Subject).OrderBy(s => s).ToArray());
		}

		[Fact]
		public void APolicyThatAbortsTheOriginalStillReplies()
		{
			var written = Run(new[] { "Out of hours" }, 10, true);

			Assert.DoesNotContain(written, f => f.Key.StartsWith("message"));
			Assert.Equal("Re: Out of hours", written.Single(f => f.Key.StartsWith("submitted-")).Value.Subject);
		}

		/// <summary>Messages from Alice to Bob, one per subject, through the host; returns the files written, by name.</summary>
		private static KeyValuePair<string, MimeKit.MimeMessage>[] Run(string[] subjects, int maxReplies, bool abortOriginal)
		{
			using (var domain = new Shared.ProgramDomain("melmeto-autoresponder-"))
			{
				// The shipped declaration with the mail rules connector and its auto responder capability only, and the
				// template gallery, which the capability keeps too (its settings are the host of the auto-response templates).
				domain.WriteDeclaration(declaration => Shared.ProgramDomain.Keep(declaration, MailRulesConnectorId, AutoResponderCapabilityId,
					Melmeto.Common.Gallery.Feature.Configuration.FeatureId, GalleryProviderId));

				string input = Directory.CreateDirectory(Path.Combine(domain.Root, "in")).FullName;
				for (int i = 0; i < subjects.Length; i++)
				{
					var message = new MimeKit.MimeMessage();
					message.From.Add(new MimeKit.MailboxAddress("Alice Green", "alice.green@melmeto.test"));
					message.To.Add(new MimeKit.MailboxAddress("Bob", "bob@melmeto.test"));
					message.Subject = subjects[i];
					message.Body = new MimeKit.TextPart("html") { Text = "<html><body><p>Hello Bob</p></body></html>" };
					message.WriteTo(Path.Combine(input, "message" + i + ".eml"));
				}

				string output = Path.Combine(domain.Root, "out");
				domain.Open<AutoResponderAgentRunner>("AutoResponder").Run(input, output, maxReplies, abortOriginal);
				return Directory.GetFiles(output).Select(f => new KeyValuePair<string, MimeKit.MimeMessage>(Path.GetFileName(f), MimeKit.MimeMessage.Load(f))).ToArray();
			}
		}
	}

	public class AutoResponderAgentRunner : Shared.AgentRunner
	{
		/// <summary>
		/// P1 runs; a client adds an auto-response template to the capability's gallery and an all-mail policy that
		/// replies with it to the sender (subject "Re: " and the original's), at most maxReplies times, and delivers or
		/// aborts the original, and saves; then the transport host runs the
		/// input folder through 007's agent factory.
		/// </summary>
		public void Run(string inputFolder, string outputFolder, int maxReplies, bool abortOriginal)
		{
			Run("Melmeto.Connectors.MailRules", "Melmeto.Connectors.MailRules.Transport.Factory", inputFolder, outputFolder, configuration =>
				{
					Connector connector = configuration.Connectors[AutoResponderAgentTests.MailRulesConnectorId];
					Capability capability = connector[AutoResponderAgentTests.AutoResponderCapabilityId];
					var gallery = (Melmeto.Common.Gallery.Feature.Configuration)capability.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
						.First(f => f.Declaration.Id == Melmeto.Common.Gallery.Feature.Configuration.FeatureId).Configuration;
					var category = new Category("Auto responses");
					gallery.Categories.Add(category);
					var holder = new TemplateHolder("Thanks");
					category.Templates.Add(holder);
					var template = (AutoResponseTemplate)gallery.FindTemplate(holder.Id).GalleryEntry;
					template.HtmlPart = new HtmlPart();
					template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY><P>"));
					template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "MessageSender"), template.HtmlPart));
					template.HtmlPart.AddFragment(new ConstantFragment(" wrote about "));
					template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "MessageSubject"), template.HtmlPart));
					template.HtmlPart.AddFragment(new ConstantFragment("</P></BODY></HTML>"));
					holder.Serialize(false);

					((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Add("IPM.Note");
					Policy policy = capability.Settings.CreatePolicy("Thanks");
					policy.Conditions.Add(new Condition(connector.Declaration.ConditionDeclarations[AutoResponderAgentTests.AllMailConditionId], policy));
					capability.Policies.Add(policy);
					var autoReply = (AutoResponderCapabilityConfiguration)policy.Configuration;
					autoReply.TemplateOptions.TemplateId = holder.Id;
					autoReply.AutoReplyOptions.Enabled = true;
					autoReply.AutoReplyOptions.RecipientOption.SendToOriginalSender = true;
					autoReply.AutoReplyOptions.ContentOption.Subject = "Re: {MessageSubject}";
					autoReply.AutoReplyOptions.LoopDetectionOption.MaxAutoResponseCount = maxReplies;
					if (abortOriginal) autoReply.OriginalMessageOptions.DeliveryOption = OriginalMessageDeliveryOption.Abort;
					return null;
				});
		}
	}
}
