using System;
using System.IO;
using System.Linq;

using Melmeto.Common.Gallery.Feature;
using Melmeto.Connectors.MailRules.Templates;
using Melmeto.Data.Templates;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// H1 as the transport host runs it: P1 serves a configuration whose mail rules connector has a disclaimer
	/// policy for mail from the members of the directory's Sales Team group; the host loads 007's agent factory,
	/// which reaches the policies through P1, and runs the messages through the agent events. Each test runs one
	/// scenario of that policy: a recipient instead of a sender condition (split), the vCard option, the attachment
	/// option for signed mail, the Sent Items feature, or a broken template with fault tolerance set to quarantine.
	/// </summary>
	public class DisclaimerAgentTests
	{
		internal static readonly Guid MailRulesConnectorId = new Guid("67f3e891-bc84-4b7b-819f-4ef468b8f1a7");
		internal static readonly Guid DisclaimerCapabilityId = new Guid("3bc77462-092a-4ac4-b31e-ed865cab39fe");
		internal static readonly Guid SenderConditionId = new Guid("d206f7a7-133c-40ec-80ad-9466f2073576");
		internal static readonly Guid SenderGroupsConditionId = new Guid("ddb48b0f-86ff-51d6-af92-2938d66b9738");
		internal static readonly Guid SentItemsFeatureId = new Guid("a8714075-a24c-40a8-8bb1-c8549bde16d7");
		internal static readonly Guid SentItemsProviderId = new Guid("7d65a8d3-f8d6-5bc4-9705-c3dfd7abc011");
		internal static readonly Guid RecipientConditionId = new Guid("39c648d3-a776-4d26-8d14-a9fe0487a860");
		internal static readonly Guid RecipientGroupsConditionId = new Guid("ee7ab63c-363c-5b62-87cd-76a5491658e0");
		internal static readonly Guid GalleryProviderId = new Guid("2f0c5a1e-7b3d-4c8e-9a6f-1d2e3f4a5b6c");
		internal static readonly Guid TestPolicyFeatureId = new Guid("a75027ec-5340-58de-94a9-f697438a51bc");
		internal static readonly Guid TestPolicyProviderId = new Guid("bf1368c2-47ef-5aa3-8222-be58ab636606");
		internal static readonly Guid SubjectConditionId = new Guid("6fc18239-0891-5bea-8803-3eabb605f6c3");

		[Fact]
		public void MessageFromAGroupMemberGetsTheDisclaimerAndOneFromANonMemberIsLeftAlone()
		{
			RunAgent("sender", input =>
			{
				WriteMessage(input, "alice", Alice, new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" }, Bob);
				WriteMessage(input, "alice-rtf", Alice, new MimeKit.TextPart("rtf") { Text = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\\f0 Figures attached.\\par}" }, Bob);
				WriteMessage(input, "alice-text", Alice, new MimeKit.TextPart("plain") { Text = "Figures attached." }, Bob);
				WriteMessage(input, "carol", Carol, new MimeKit.TextPart("html") { Text = "<html><body><p>Ticket closed.</p></body></html>" }, Bob);
			}, written =>
			{
				Assert.Equal(4, written.Length);
				foreach (string name in new[] { "alice", "alice-rtf", "alice-text" })
				{
					string member = ((MimeKit.TextPart)Output(written, name).Body).Text;
					Assert.Contains("Figures attached.", member);
					Assert.Contains("Confidential: do not forward", member);
				}
				string other = Output(written, "carol").HtmlBody;
				Assert.Contains("Ticket closed.", other);
				Assert.DoesNotContain("Confidential", other);
			});
		}

		/// <summary>The first-use wizards' policies: a list of one condition with the logic they set (None, logged and met as Some).</summary>
		[Fact]
		public void OneConditionListOfTheFirstUseWizardsLogicIsMetWhenItsConditionIs()
		{
			RunAgent("firstUseLogic", input =>
			{
				WriteMessage(input, "alice", Alice, new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" }, Bob);
				WriteMessage(input, "carol", Carol, new MimeKit.TextPart("html") { Text = "<html><body><p>Ticket closed.</p></body></html>" }, Bob);
			}, written =>
			{
				Assert.Contains("Confidential: do not forward", Output(written, "alice").HtmlBody);
				Assert.DoesNotContain("Confidential", Output(written, "carol").HtmlBody);
			});
		}

		[Fact]
		public void VCardOptionAttachesTheSendersCard()
		{
			RunAgent("vCard", input =>
				WriteMessage(input, "alice", Alice, new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" }, Bob),
				written =>
				{
					var message = Output(written, "alice");
					Assert.Contains("Confidential: do not forward", message.HtmlBody);
					var card = (MimeKit.MimePart)message.Attachments.Single();
					Assert.EndsWith(".vcf", card.FileName);
					using (var text = new MemoryStream())
					{
						card.Content.DecodeTo(text);
						string vCard = System.Text.Encoding.UTF8.GetString(text.ToArray());
						Assert.StartsWith("BEGIN:VCARD", vCard);
						// The sender's directory entry fills the card.
						Assert.Contains("N:Green;Alice;", vCard);
						Assert.Contains("alice.green@melmeto.test", vCard);
					}
				});
		}

		[Fact]
		public void RecipientConditionSplitsTheMessageForTheMatchedRecipient()
		{
			RunAgent("recipient", input =>
				WriteMessage(input, "carol", Carol, new MimeKit.TextPart("html") { Text = "<html><body><p>Ticket closed.</p></body></html>" }, Bob, Alice),
				written =>
				{
					Assert.Equal(2, written.Length);
					var toAlice = written.Select(f => MimeKit.MimeMessage.Load(f)).Single(m => m.Headers["X-Receiver"] == Alice.Address);
					var toBob = written.Select(f => MimeKit.MimeMessage.Load(f)).Single(m => m.Headers["X-Receiver"] == Bob.Address);
					Assert.Contains("Ticket closed.", toAlice.HtmlBody);
					Assert.Contains("Confidential: do not forward", toAlice.HtmlBody);
					Assert.DoesNotContain("Confidential", toBob.HtmlBody);
				});
		}

		[Fact]
		public void SignedMessageGetsTheDisclaimerAsAnAttachmentAndKeepsItsSignedPart()
		{
			RunAgent("signed", input => WriteMessage(input, "alice", Alice, SignedBody(), Bob), written =>
			{
				var message = Output(written, "alice");
				var signedPart = message.BodyParts.OfType<MimeKit.TextPart>().First(p => !p.IsAttachment);
				Assert.Equal("Figures attached.", signedPart.Text.Trim());
				var disclaimer = message.BodyParts.OfType<MimeKit.TextPart>().Single(p => p.IsAttachment);
				Assert.Contains("Confidential: do not forward", disclaimer.Text);
			});
		}

		[Fact]
		public void SignedMessageIsWrappedWhenSoConfigured()
		{
			RunAgent("wrapped", input => WriteMessage(input, "alice", Alice, SignedBody(), Bob), written =>
			{
				var message = Output(written, "alice");
				Assert.Contains("Confidential: do not forward", message.HtmlBody);
				var original = ((MimeKit.MessagePart)message.Attachments.Single()).Message;
				Assert.Equal("signed", ((MimeKit.Multipart)original.Body).ContentType.MediaSubtype);
				Assert.Equal("Figures attached.", original.BodyParts.OfType<MimeKit.TextPart>().First().Text.Trim());
			});
		}

		[Fact]
		public void DisclaimedMessageFromAMailboxUserLeavesTheSentItemsCopy()
		{
			RunAgent("sentItems", input =>
				WriteMessage(input, "alice", Alice, new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" }, Bob),
				written =>
				{
					string copy = Directory.GetFiles(Path.GetDirectoryName(written[0]) + ".sentitems", "*.eml").Single();
					var message = MimeKit.MimeMessage.Load(copy);
					Assert.Contains("Confidential: do not forward", message.HtmlBody);
					Assert.NotNull(message.Headers["X-MELMETO-MD-CONFIG"]);
				});
		}

		/// <summary>The Sent Items copy cannot be written (its cache folder is missing): the message goes on without the Bcc list.</summary>
		[Fact]
		public void FailedSentItemsCopyLeavesNoBccListOnTheMessage()
		{
			RunAgent("sentItemsFailing", input =>
			{
				var message = new MimeKit.MimeMessage { Subject = "Figures", Body = new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" } };
				message.From.Add(Alice);
				message.To.Add(Bob);
				message.Bcc.Add(Carol);
				message.WriteTo(Path.Combine(input, "alice.eml"));
			}, written => Assert.Null(Output(written, "alice").Headers["X-MELMETO-MD-BCC"]));
		}

		/// <summary>A subject condition that removes its trigger, matching whole phrases: the phrase goes as matched, across the comma.</summary>
		[Fact]
		public void SubjectConditionRemovesTheWholeMatchedPhrase()
		{
			RunAgent("subject", input =>
			{
				var message = new MimeKit.MimeMessage { Subject = "Figures for the new, year", Body = new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" } };
				message.From.Add(Alice);
				message.To.Add(Bob);
				message.WriteTo(Path.Combine(input, "alice.eml"));
			}, written => Assert.Equal("Figures for the", Output(written, "alice").Subject));
		}

		/// <summary>The same subject condition, its phrase found only as the start of a longer word: not met, the subject stays.</summary>
		[Fact]
		public void SubjectConditionIsNotMetByThePhraseAsTheStartOfALongerWord()
		{
			RunAgent("subject", input =>
			{
				var message = new MimeKit.MimeMessage { Subject = "Figures for the new yearly review", Body = new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" } };
				message.From.Add(Alice);
				message.To.Add(Bob);
				message.WriteTo(Path.Combine(input, "alice.eml"));
			}, written => Assert.Equal("Figures for the new yearly review", Output(written, "alice").Subject));
		}

		/// <summary>Test Policy's message copied (as a split or the original shown copies it), the copy disposed: the message's attachment still reads.</summary>
		[Fact]
		public void TestPolicyMessageKeepsItsAttachmentWhenItsCopyIsDisposed()
		{
			var message = new Melmeto.Connectors.MailRules.Features.TestPolicy.Message();
			message.Attachments.Add(message.CreateAttachment("figures.txt", "text/plain", new Melmeto.Messaging.ContentStream(new MemoryStream(new byte[] { 1, 2, 3 }))));
			message.Clone().Dispose();

			var content = new MemoryStream();
			message.Attachments[0].ContentReadStream.GetReadOnly().CopyTo(content);
			Assert.Equal(new byte[] { 1, 2, 3 }, content.ToArray());
		}

		[Fact]
		public void SentItemsCopyListsAsBlindCopyOnlyTheRecipientsOutsideToAndCc()
		{
			RunAgent("sentItems", input =>
			{
				WriteMessage(input, "alice", Alice, new MimeKit.TextPart("html") { Text = "<html><body><p>Figures attached.</p></body></html>" }, Bob);
				// The envelope names Bob in other letter case than the To header, and Carol as a blind copy.
				string file = Path.Combine(input, "alice.eml");
				File.WriteAllText(file, "X-Sender: " + Alice.Address + "\r\nX-Receiver: Bob@Example.com\r\nX-Receiver: " + Carol.Address + "\r\n" + File.ReadAllText(file));
			},
				written =>
				{
					var copy = MimeKit.MimeMessage.Load(Directory.GetFiles(Path.GetDirectoryName(written[0]) + ".sentitems", "*.eml").Single());
					Assert.Equal(Carol.Address, copy.Headers["X-MELMETO-MD-BCC"]);
				});
		}

		[Fact]
		public void AgentFailureQuarantinesTheMessageAndNotifiesTheAdministrator()
		{
			RunAgent("fault", input =>
				WriteMessage(input, "alice-rtf", Alice, new MimeKit.TextPart("rtf") { Text = "{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\\f0 Figures attached.\\par}" }, Bob),
				written =>
				{
					Assert.Contains("Figures attached.", File.ReadAllText(Directory.GetFiles(Path.GetDirectoryName(written[0]) + ".quarantine", "*.eml").Single()));
					var notice = written.Select(f => MimeKit.MimeMessage.Load(f)).Single(m => m.To.Mailboxes.Any(a => a.Address == "bob.brown@melmeto.test"));
					Assert.Contains("Note from Alice Green", notice.TextBody ?? notice.HtmlBody);
					Assert.DoesNotContain(written, f => Path.GetFileNameWithoutExtension(f) == "alice-rtf");
				});
		}

		[Fact]
		public void TestPolicyRunsAComposedMessageAndTheFlowDiagramShowsTheMatchedPolicy()
		{
			RunAgent("testPolicy", input => { }, shown =>
			{
				// The runner returns the flow diagram's screenshot, then the names of the policies it shows, then the
				// shapes of the message's path.
				Assert.True(new FileInfo(shown[0]).Length > 0);
				Assert.Contains("Sales", shown);
				Assert.Contains("ApplyDisclaimerShape", shown);
			});
		}

		private static MimeKit.MimeEntity SignedBody()
		{
			var signed = new MimeKit.Multipart("signed");
			signed.ContentType.Parameters.Add("protocol", "application/pkcs7-signature");
			signed.ContentType.Parameters.Add("micalg", "sha-256");
			signed.Add(new MimeKit.TextPart("plain") { Text = "Figures attached." });
			signed.Add(new MimeKit.MimePart("application", "pkcs7-signature")
			{
				Content = new MimeKit.MimeContent(new MemoryStream(new byte[] { 48, 130, 1, 2 })),
				ContentTransferEncoding = MimeKit.ContentEncoding.Base64,
				FileName = "smime.p7s"
			});
			return signed;
		}

		internal static readonly MimeKit.MailboxAddress Alice = new MimeKit.MailboxAddress("Alice Green", "alice.green@melmeto.test");
		internal static readonly MimeKit.MailboxAddress Bob = new MimeKit.MailboxAddress("Bob", "bob@example.com");
		internal static readonly MimeKit.MailboxAddress Carol = new MimeKit.MailboxAddress("Carol White", "carol.white@melmeto.test");

		/// <summary>
		/// Writes the messages into an input folder, runs P1 and the transport host with the disclaimer policy of the
		/// scenario (see DisclaimerAgentRunner) in an application folder of its own, and checks the written messages.
		/// </summary>
		internal static void RunAgent(string scenario, Action<string> writeMessages, Action<string[]> check)
		{
			using (var domain = new Shared.ProgramDomain("melmeto-mailrules-"))
			{
				// The shipped declaration with the mail rules connector only, with its disclaimer capability, the template
				// gallery and the Sent Items (and, for the Test Policy scenario, the Test Policy) feature.
				domain.WriteDeclaration(declaration => Shared.ProgramDomain.Keep(declaration, new[] { MailRulesConnectorId, DisclaimerCapabilityId,
					Melmeto.Common.Gallery.Feature.Configuration.FeatureId, GalleryProviderId, SentItemsFeatureId, SentItemsProviderId }
					.Concat(scenario == "testPolicy" ? new[] { TestPolicyFeatureId, TestPolicyProviderId } : new Guid[0]).ToArray()));
				writeMessages(Directory.CreateDirectory(Path.Combine(domain.Root, "in")).FullName);
				check(domain.Open<DisclaimerAgentRunner>("MailRules").Run(Path.Combine(domain.Root, "in"), Path.Combine(domain.Root, "out"), scenario));
			}
		}

		internal static MimeKit.MimeMessage Output(string[] written, string name)
		{
			return MimeKit.MimeMessage.Load(written.Single(f => Path.GetFileNameWithoutExtension(f) == name));
		}

		internal static void WriteMessage(string folder, string name, MimeKit.MailboxAddress from, MimeKit.MimeEntity body, params MimeKit.MailboxAddress[] to)
		{
			var message = new MimeKit.MimeMessage();
			message.From.Add(from);
			message.To.AddRange(to);
			message.Subject = "Note from " + from.Name;
			message.Body = body;
			message.WriteTo(Path.Combine(folder, name + ".eml"));
		}
	}

	public class DisclaimerAgentRunner : Shared.AgentRunner
	{
		/// <summary>
		/// As the console's Test Policy action: the composed message (a group member's mail) runs through the
		/// feature's TestingPipeline on the connector as it stands, unsaved; the results page's flow diagram is laid out
		/// from the output and saved as a picture. Gives the picture, the policy captions and the shape kinds.
		/// </summary>
		private static string[] RunTestPolicy(Connector connector)
		{
			var feature = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().First(f => f.Declaration.Id == DisclaimerAgentTests.TestPolicyFeatureId);
			var input = feature.Configuration.Input;
			input["From"] = DisclaimerAgentTests.Alice.Address;
			input["To"] = DisclaimerAgentTests.Bob.Address;
			input["Subject"] = "Figures";
			input["BodyText"] = "<html><body><p>Figures attached.</p></body></html>";
			var implementation = feature.Provider.CreateFeatureImplementation(feature.Parent);
			implementation.Feature = feature;
			implementation.Execute();

			var output = feature.Configuration.Output;
			using (var form = new System.Windows.Forms.Form { Width = 1000, Height = 700 })
			{
				var diagram = new Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.FlowDiagram();
				form.Controls.Add(diagram);
				form.Show();
				diagram.OriginalMessage = (Melmeto.Connectors.MailRules.Transport.PipelineSubmittedMessage)output["OriginalMessage"];
				diagram.AuditTrail = (System.Collections.Generic.Dictionary<Melmeto.Connectors.MailRules.Transport.PipelineSubmittedMessage, System.Collections.Generic.List<Melmeto.PolicyProcessingEngine.AuditItem>>)output["AuditTrails"];
				diagram.PerformDiagramLayout();
				System.Windows.Forms.Application.DoEvents();
				string picture = Path.Combine(Melmeto.Tests.Shared.Screenshots.Folder, "TestPolicyFlowDiagram.png");
				using (var bitmap = new System.Drawing.Bitmap(Math.Max(diagram.Width, 1), Math.Max(diagram.Height, 1)))
				{
					diagram.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height));
					bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
				}
				var shapes = diagram.Rows.SelectMany(row => row).Select(cell => cell.Shape).Where(shape => shape != null).ToList();
				return new[] { picture }
					.Concat(shapes.OfType<Melmeto.Connectors.MailRules.Features.TestPolicy.UI.FlowDiagram.Shapes.PolicyCaptionShape>().Select(shape => shape.Caption))
					.Concat(shapes.Select(shape => shape.GetType().Name)).ToArray();
			}
		}

		/// <summary>Adds the "Confidential" disclaimer template (HTML, RTF and plain) to the disclaimer capability's gallery.</summary>
		/// <param name="broken">Leaves out the RTF header before the message field, so merging an RTF body fails.</param>
		internal static TemplateHolder AddTemplate(Connector connector, bool broken)
		{
			var gallery = (Melmeto.Common.Gallery.Feature.Configuration)connector.Capabilities[DisclaimerAgentTests.DisclaimerCapabilityId].Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
				.First(f => f.Declaration.Id == Melmeto.Common.Gallery.Feature.Configuration.FeatureId).Configuration;
			var category = new Category("Disclaimers");
			gallery.Categories.Add(category);
			var holder = new TemplateHolder("Confidential");
			category.Templates.Add(holder);
			var template = (MailRulesTemplate)gallery.FindTemplate(holder.Id).GalleryEntry;
			template.HtmlPart = new HtmlPart();
			template.HtmlPart.AddFragment(new ConstantFragment("<HTML><BODY>"));
			template.HtmlPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "OriginalMessage"), template.HtmlPart));
			template.HtmlPart.AddFragment(new ConstantFragment("<P>Confidential: do not forward</P></BODY></HTML>"));
			template.RtfPart = new RtfPart();
			// A broken template (no RTF header before the message field) fails when an RTF body is merged into it.
			if (!broken)
				template.RtfPart.AddFragment(new ConstantFragment("{\\rtf1\\ansi\\deff0{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}"));
			template.RtfPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "OriginalMessage"), template.RtfPart));
			template.RtfPart.AddFragment(new ConstantFragment("\\par Confidential: do not forward\\par }"));
			template.PlainTextPart = new PlainTextPart();
			template.PlainTextPart.AddFragment(new FormatableStringFragment(new TemplateField("Message", "OriginalMessage"), template.PlainTextPart));
			template.PlainTextPart.AddFragment(new ConstantFragment("\r\nConfidential: do not forward\r\n"));
			holder.Serialize(false);
			return holder;
		}

		/// <summary>
		/// P1 runs; a client adds a disclaimer template to the disclaimer capability's gallery and a Sales Team policy that uses
		/// it, set as the scenario asks, and saves; then the transport host runs the input folder through 007's agent factory.
		/// </summary>
		public string[] Run(string inputFolder, string outputFolder, string scenario)
		{
			return Run("Melmeto.Connectors.MailRules", "Melmeto.Connectors.MailRules.Transport.Factory", inputFolder, outputFolder, configuration =>
				{
					Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
					var holder = AddTemplate(connector, scenario == "fault");

					((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Add(scenario == "signed" || scenario == "wrapped" ? "IPM.Note.*" : "IPM.Note");
					Capability capability = connector[DisclaimerAgentTests.DisclaimerCapabilityId];
					// As the console's condition editor makes it: the sender (or, to split, the recipient) condition with a
					// groups condition of the Sales Team, its entry read with the properties the editor requests.
					Policy policy = capability.Settings.CreatePolicy("Sales");
					bool split = scenario == "recipient";
					ConditionDeclaration senderDeclaration = connector.Declaration.ConditionDeclarations[split ? DisclaimerAgentTests.RecipientConditionId : DisclaimerAgentTests.SenderConditionId];
					var sender = new Condition(senderDeclaration, policy);
					var groups = new Condition(senderDeclaration.ConditionDeclarations[split ? DisclaimerAgentTests.RecipientGroupsConditionId : DisclaimerAgentTests.SenderGroupsConditionId], policy);
					((Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration)groups.Configuration).Groups.Add(
						Melmeto.DirectoryServices.LocalDirectoryEntry.Create("CN=Sales Team,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties));
					sender.Conditions.Add(groups);
					policy.Conditions.Add(sender);
					if (scenario == "subject")
					{
						var subject = new Condition(connector.Declaration.ConditionDeclarations[DisclaimerAgentTests.SubjectConditionId], policy);
						var text = (Melmeto.Connectors.MailRules.Conditions.MailRulesTextListConditionConfiguration)subject.Configuration;
						text.List.Add("new year");
						text.OnlyMatchWholeWordsOrPhrases = true;
						text.RemoveTrigger = true;
						policy.Conditions.Add(subject);
						policy.Conditions.Logic = Logic.And;
					}
					if (scenario == "firstUseLogic")
						policy.Conditions.Logic = Logic.None;
					capability.Policies.Add(policy);
					var disclaimer = (Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration;
					disclaimer.TemplateId = holder.Id;
					disclaimer.DisclaimerOptions.AttachvCard = scenario == "vCard";
					if (scenario == "signed")
						disclaimer.DisclaimerOptions.SignedMessageAction = Melmeto.Connectors.MailRules.Disclaimers.MessageAction.AddDisclaimerAsAttachment;
					if (scenario == "wrapped")
						disclaimer.DisclaimerOptions.SignedMessageAction = Melmeto.Connectors.MailRules.Disclaimers.MessageAction.AddOriginalMessageAsAttachment;
					if (scenario == "fault")
					{
						var faultTolerance = ((Melmeto.Connectors.MailRules.Settings)connector.Settings).FaultTolerance;
						faultTolerance.QuarantineFolder = Directory.CreateDirectory(outputFolder + ".quarantine").FullName;
						faultTolerance.DeliveryOption = Melmeto.Connectors.MailRules.FaultToleranceDeliveryOption.Quarantine;
						faultTolerance.NotifyAdministrator = true;
						configuration.ConfigurationSettings.AdminContact.Mailbox = Melmeto.DirectoryServices.LocalDirectoryEntry.Create(
							"CN=Bob Brown,OU=Sales,DC=melmeto,DC=test", Melmeto.DirectoryServices.UI.LocalDirectoryEntryPresentation.RequiredProperties);
					}
					if (scenario.StartsWith("sentItems"))
					{
						var sentItems = (Melmeto.Connectors.MailRules.Features.StoreUpdate.Configuration)connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>()
							.First(f => f.Declaration.Id == DisclaimerAgentTests.SentItemsFeatureId).Configuration;
						sentItems.FeatureSettings.CacheFolder = scenario == "sentItems" ? Directory.CreateDirectory(outputFolder + ".sentitems").FullName : outputFolder + ".missing";
						sentItems.FeatureSettings.Enabled = true;
					}
					return scenario == "testPolicy" ? RunTestPolicy(connector) : null;
				});
		}
	}
}
