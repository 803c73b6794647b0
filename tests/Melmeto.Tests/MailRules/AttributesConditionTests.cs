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
		internal static readonly Guid ToConditionId = new Guid("6e9e4b77-52fe-4e73-9539-50ba07310a25");
		internal static readonly Guid ToAttributesConditionId = new Guid("9e93c32b-27eb-497c-9a56-4b2e62530682");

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

		/// <summary>
		/// The To condition with its Attributes condition: mail to a Sales recipient is disclaimed, mail to an outside
		/// recipient is not.
		/// </summary>
		[Fact]
		public void ToAttributesCondition_DisclaimsMailToTheSalesDepartmentOnly()
		{
			RunAgent("to", input =>
			{
				DisclaimerAgentTests.WriteMessage(input, "alice", DisclaimerAgentTests.Carol, Html("Ticket closed."), DisclaimerAgentTests.Alice);
				DisclaimerAgentTests.WriteMessage(input, "bob", DisclaimerAgentTests.Carol, Html("Ticket closed."), DisclaimerAgentTests.Bob);
			}, written =>
			{
				Assert.Contains("Confidential: do not forward", DisclaimerAgentTests.Output(written, "alice").HtmlBody);
				Assert.DoesNotContain("Confidential", DisclaimerAgentTests.Output(written, "bob").HtmlBody);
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
				domain.WriteDeclaration(declaration => Shared.ProgramDomain.Keep(declaration, DisclaimerAgentTests.MailRulesConnectorId,
					DisclaimerAgentTests.DisclaimerCapabilityId, Melmeto.Common.Gallery.Feature.Configuration.FeatureId, DisclaimerAgentTests.GalleryProviderId));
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
				Melmeto.DirectoryServices.UI.Sense.Add, "department", "({0}={1})", department));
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
				else if (scenario == "to")
				{
					var to = new Condition(declarations[AttributesConditionTests.ToConditionId], policy);
					to.Conditions.Add(AttributesConditionTests.Department(to.Declaration.ConditionDeclarations[AttributesConditionTests.ToAttributesConditionId], policy, "Sales"));
					policy.Conditions.Add(to);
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

namespace Melmeto.Tests.MailRules
{
	using System.Windows.Forms;
	using Melmeto.Connectors.MailRules.Conditions;
	using Melmeto.Connectors.MailRules.Conditions.People.Attributes.UI;
	using Melmeto.Connectors.MailRules.Conditions.People.UI;
	using Melmeto.DirectoryServices.UI;
	using Melmeto.PolicyProcessingEngine.UI;

	/// <summary>
	/// S5 from a policy's conditions, as the console's conditions page shows them: the user ticks Sender (or To), follows its
	/// link to its condition list, ticks Attributes and follows its link to the attribute form (050's query builder),
	/// where a row makes the condition's directory filter.
	/// </summary>
	public class AttributesConditionFormTests : IClassFixture<MailRulesDeclaration>
	{
		[Theory]
		[InlineData("d206f7a7-133c-40ec-80ad-9466f2073576", "f6babbec-1686-49b2-a7a0-a4ef35d7855e")] // Sender, its Attributes
		[InlineData("6e9e4b77-52fe-4e73-9539-50ba07310a25", "9e93c32b-27eb-497c-9a56-4b2e62530682")] // To, its Attributes
		public void AttributeForm_OpensFromTheSenderAndToConditions_AndItsRowBecomesTheFilter(string people, string attributesCondition)
		{
			Melmeto.DirectoryServices.DirectoryServerSettings.Server = "127.0.0.1:3890";
			MelmetoConfiguration configuration = MelmetoConfiguration.Create(MelmetoDeclaration.Create());
			Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
			Policy policy = connector[DisclaimerAgentTests.DisclaimerCapabilityId].Settings.CreatePolicy("Departments");
			string picture = null;
			string[] listed = null;
			using (var form = new Form { Width = 700, Height = 500 })
			{
				var conditions = new ConditionSelector { Dock = DockStyle.Fill };
				form.Controls.Add(conditions);
				form.Show();
				conditions.Conditions = policy.Conditions;
				Tick(conditions, new Guid(people));
				When<SenderConditionForm>(senderForm =>
				{
					Tick(senderForm, new Guid(attributesCondition));
					When<AttributeConfigurationForm>(attributeForm =>
					{
						AttributeQueryBuilderRow row = Melmeto.Tests.UI.UiScript.Find<AttributeQueryControl>(attributeForm, "attributeQueryControl1").Builder.Rows.Single();
						row.Field = "department";
						row.Comparator = "({0}={1})";
						row.Operand = "Sales";
						// Test lists the mail users the query finds.
						var found = Melmeto.Tests.UI.UiScript.Find<DirectoryEntryPicker>(attributeForm, "directoryEntryPicker");
						Melmeto.Tests.UI.UiScript.Find<Button>(attributeForm, "btnTest").PerformClick();
						var watch = System.Diagnostics.Stopwatch.StartNew();
						while (found.Items.Count < 2 && watch.ElapsedMilliseconds < 10000)
							Shared.Screenshots.Pump();
						listed = found.Items.Cast<ListViewItem>().Select(item => item.Text).OrderBy(name => name).ToArray();
						picture = Shared.Screenshots.Save(attributeForm.FindForm(), Shared.Screenshots.Folder, "AttributeConfigurationForm");
					});
					Link(senderForm, AttributesConfiguration.PropertyNames.Filter);
				});
				Link(conditions, "Conditions");
			}
			if (failure != null)
				throw new Exception("UI step failed: " + failure.Message, failure);
			var attributes = (AttributesConfiguration)policy.Conditions.Cast<Condition>().Single().Conditions.Cast<Condition>().Single().Configuration;
			Assert.Equal("(department=Sales)", attributes.Filter);
			Assert.Equal("department", attributes.AttributeRows.Cast<Melmeto.Connectors.MailRules.Conditions.People.Attributes.AttributeRow>().Single().ADField);
			Assert.Equal(new[] { "Alice Green", "Bob Brown" }, listed);
			Assert.True(new System.IO.FileInfo(picture).Length > 0);
		}

		/// <summary>Ticks the condition of that declaration in the selector's list (its first, or the one in the panel).</summary>
		private static void Tick(Control parent, Guid declaration)
		{
			var list = Melmeto.Tests.UI.UiScript.Find<CheckedListBox>(parent, "lstConditions");
			list.SetItemChecked(list.Items.Cast<ConditionDeclaration>().ToList().FindIndex(d => d.Id == declaration), true);
		}

		/// <summary>Follows the link of that name in the (only) condition shown under parent.</summary>
		private static void Link(Control parent, string name)
		{
			Shared.Screenshots.Pump();
			typeof(Melmeto.Common.UI.DotNetBar.PanelEx).GetMethod("OnMarkupLinkClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.Invoke(All(parent).OfType<MailRulesConditionEditPanel>().First(), new object[] { new Melmeto.Common.UI.DotNetBar.MarkupLinkClickEventArgs(name, null) });
		}

		private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control child in parent.Controls)
			{
				yield return child;
				foreach (Control grandChild in All(child))
					yield return grandChild;
			}
		}

		/// <summary>A step that failed in a dialog (which it closed).</summary>
		private static Exception failure;

		/// <summary>Once a dialog showing a T opens, runs the steps on the T and presses the dialog's OK.</summary>
		private static void When<T>(Action<T> steps) where T : Control
		{
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				T page = Application.OpenForms.Cast<Form>().SelectMany(All).OfType<T>().FirstOrDefault();
				if (page == null || !page.FindForm().Visible)
					return;
				timer.Stop();
				Form dialog = page.FindForm();
				try
				{
					steps(page);
					dialog.AcceptButton.PerformClick();
				}
				catch (Exception ex)
				{
					failure = ex;
					dialog.Close();
				}
			};
			timer.Start();
		}
	}
}
