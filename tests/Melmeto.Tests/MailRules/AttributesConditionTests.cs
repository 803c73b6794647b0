using System;
using System.IO;
using System.Linq;

using Melmeto.Connectors.MailRules.Conditions.Between;
using Melmeto.PolicyProcessingEngine;
using Xunit;

using AttributesConfiguration = Melmeto.Connectors.MailRules.Conditions.People.Attributes.Configuration;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// H1 with the Active Directory attribute conditions (007 People/Attributes) of the shipped declaration: a disclaimer
	/// policy whose sender, recipient or correspondent condition is a directory filter on the department, as the
	/// condition's form leaves it, runs through 007's agent factory in the transport host with P1 serving it.
	/// </summary>
	public class AttributesConditionTests
	{
		internal static readonly Guid SenderAttributesConditionId = new Guid("f6babbec-1686-49b2-a7a0-a4ef35d7855e");
		internal static readonly Guid RecipientAttributesConditionId = new Guid("034d7982-1e1c-41e1-85bf-fab0aed9ce85");
		internal static readonly Guid BetweenConditionId = new Guid("f7f7b393-dafd-4649-8a6b-b4ef2a9f68c9");
		internal static readonly Guid CorrespondentAttributesConditionId = new Guid("d9eaf442-61d8-4f1e-8121-3ec69cc8981e");

		[Fact]
		public void SenderAttributesCondition_DisclaimsMailFromTheSalesDepartmentOnly()
		{
			RunAgent("sender", input =>
			{
				DisclaimerAgentTests.WriteMessage(input, "alice", DisclaimerAgentTests.Alice, Html("Figures attached."), DisclaimerAgentTests.Bob);
				DisclaimerAgentTests.WriteMessage(input, "carol", DisclaimerAgentTests.Carol, Html("Ticket closed."), DisclaimerAgentTests.Bob);
			}, written =>
			{
				Assert.Contains("Confidential: do not forward", DisclaimerAgentTests.Output(written, "alice").HtmlBody);
				Assert.DoesNotContain("Confidential", DisclaimerAgentTests.Output(written, "carol").HtmlBody);
			});
		}

		[Fact]
		public void RecipientAttributesCondition_SplitsTheMessageForTheSalesRecipient()
		{
			RunAgent("recipient", input =>
				DisclaimerAgentTests.WriteMessage(input, "carol", DisclaimerAgentTests.Carol, Html("Ticket closed."), DisclaimerAgentTests.Bob, DisclaimerAgentTests.Alice),
				written =>
				{
					var messages = written.Select(f => MimeKit.MimeMessage.Load(f)).ToList();
					Assert.Equal(2, messages.Count);
					Assert.Contains("Confidential: do not forward", messages.Single(m => m.Headers["X-Receiver"] == DisclaimerAgentTests.Alice.Address).HtmlBody);
					Assert.DoesNotContain("Confidential", messages.Single(m => m.Headers["X-Receiver"] == DisclaimerAgentTests.Bob.Address).HtmlBody);
				});
		}

		[Fact]
		public void CorrespondentAttributesConditions_DisclaimMailBetweenSupportAndSalesOnly()
		{
			var brown = new MimeKit.MailboxAddress("Bob Brown", "bob.brown@melmeto.test");
			RunAgent("correspondent", input =>
			{
				DisclaimerAgentTests.WriteMessage(input, "carol", DisclaimerAgentTests.Carol, Html("Ticket closed."), DisclaimerAgentTests.Alice);
				DisclaimerAgentTests.WriteMessage(input, "alice", DisclaimerAgentTests.Alice, Html("Figures attached."), brown);
			}, written =>
			{
				Assert.Contains("Confidential: do not forward", DisclaimerAgentTests.Output(written, "carol").HtmlBody);
				Assert.DoesNotContain("Confidential", DisclaimerAgentTests.Output(written, "alice").HtmlBody);
			});
		}

		private static MimeKit.TextPart Html(string text)
		{
			return new MimeKit.TextPart("html") { Text = "<html><body><p>" + text + "</p></body></html>" };
		}

		/// <summary>Writes the messages, runs P1 and the transport host with the scenario's policy (see AttributesAgentRunner) and checks the files written.</summary>
		private static void RunAgent(string scenario, Action<string> writeMessages, Action<string[]> check)
		{
			using (var domain = new Shared.ProgramDomain("melmeto-attributes-"))
			{
				domain.WriteDeclaration(declaration => Shared.ProgramDomain.Keep(declaration, DisclaimerAgentTests.MailRulesConnectorId, DisclaimerAgentTests.DisclaimerCapabilityId,
					Melmeto.Common.Gallery.Feature.Configuration.FeatureId, DisclaimerAgentTests.GalleryProviderId));
				writeMessages(Directory.CreateDirectory(Path.Combine(domain.Root, "in")).FullName);
				check(domain.Open<AttributesAgentRunner>("MailRules").Run(Path.Combine(domain.Root, "in"), Path.Combine(domain.Root, "out"), scenario));
			}
		}

		/// <summary>Gives a new attribute condition of the declaration a department filter, as the form's OK leaves it.</summary>
		internal static Condition Department(ConditionDeclaration declaration, Policy policy, string department)
		{
			var condition = new Condition(declaration, policy);
			var attributes = (AttributesConfiguration)condition.Configuration;
			attributes.Name = department + " department";
			attributes.Filter = "(department=" + department + ")";
			attributes.AttributeRows.Add(new Melmeto.Connectors.MailRules.Conditions.People.Attributes.AttributeRow(
				Melmeto.DirectoryServices.UI.Sense.Add, "department", "equals", department));
			return condition;
		}
	}

	public class AttributesAgentRunner : Shared.AgentRunner
	{
		/// <summary>
		/// P1 runs; a client adds the disclaimer template and a policy whose condition is the scenario's: the sender's or a
		/// recipient's department is Sales, or the message is between Sales and Support; then 007's agent runs the messages.
		/// </summary>
		public string[] Run(string inputFolder, string outputFolder, string scenario)
		{
			return Run("Melmeto.Connectors.MailRules", "Melmeto.Connectors.MailRules.Transport.Factory", inputFolder, outputFolder, configuration =>
			{
				Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
				var holder = DisclaimerAgentRunner.AddTemplate(connector, false);
				((Melmeto.Connectors.MailRules.Settings)connector.Settings).HandledMessageClasses.Add("IPM.Note");
				Capability capability = connector[DisclaimerAgentTests.DisclaimerCapabilityId];
				Policy policy = capability.Settings.CreatePolicy("Departments");
				var declarations = connector.Declaration.ConditionDeclarations;
				if (scenario == "correspondent")
				{
					var between = new Condition(declarations[AttributesConditionTests.BetweenConditionId], policy);
					policy.Conditions.Add(between);
					var sides = (BetweenConditionConfiguration)between.Configuration;
					sides.CorrespondentA.Conditions.Add(AttributesConditionTests.Department(
						sides.CorrespondentA.Declaration.ConditionDeclarations[AttributesConditionTests.CorrespondentAttributesConditionId], policy, "Sales"));
					sides.CorrespondentB.Conditions.Add(AttributesConditionTests.Department(
						sides.CorrespondentB.Declaration.ConditionDeclarations[AttributesConditionTests.CorrespondentAttributesConditionId], policy, "Support"));
				}
				else
				{
					bool sender = scenario == "sender";
					ConditionDeclaration people = declarations[sender ? DisclaimerAgentTests.SenderConditionId : DisclaimerAgentTests.RecipientConditionId];
					var condition = new Condition(people, policy);
					condition.Conditions.Add(AttributesConditionTests.Department(
						people.ConditionDeclarations[sender ? AttributesConditionTests.SenderAttributesConditionId : AttributesConditionTests.RecipientAttributesConditionId], policy, "Sales"));
					policy.Conditions.Add(condition);
				}
				capability.Policies.Add(policy);
				((Melmeto.Connectors.MailRules.Disclaimers.Configuration)policy.Configuration).TemplateId = holder.Id;
				return null;
			});
		}
	}
}
