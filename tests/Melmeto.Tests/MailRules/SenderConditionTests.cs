using System;
using System.Collections.Generic;
using System.Linq;

using Melmeto.Connectors.MailRules.Transport;
using Melmeto.DirectoryServices;
using Melmeto.DirectoryServices.UI;
using Melmeto.PolicyProcessingEngine;
using Xunit;

namespace Melmeto.Tests.MailRules
{
	/// <summary>
	/// A Sender condition on a policy of a capability without the disclaimers' "use sender as from" setting (an auto
	/// responder policy), run as the console's Test Policy runs a message: the From is tested.
	/// </summary>
	public class SenderConditionTests : IClassFixture<MailRulesDeclaration>
	{
		[Fact]
		public void SenderGroupsCondition_OnAnAutoResponderPolicy_TestsTheFrom()
		{
			Connector connector = ConnectorWithSenderGroupsPolicy( "CN=Sales Team,OU=Sales,DC=melmeto,DC=test" );

			Assert.True( Matched( connector, DisclaimerAgentTests.Alice.Address, DisclaimerAgentTests.Bob.Address ) );
			Assert.False( Matched( connector, DisclaimerAgentTests.Carol.Address, DisclaimerAgentTests.Bob.Address ) );
		}

		/// <summary>A bounce from postmaster has no sender to test: the condition is not met, and the run does not fail.</summary>
		[Fact]
		public void SenderGroupsCondition_OnABounceFromPostmaster_IsNotMet()
		{
			Connector connector = ConnectorWithSenderGroupsPolicy();

			Assert.False( Matched( connector, "postmaster@melmeto.test", DisclaimerAgentTests.Bob.Address ) );
		}

		/// <summary>A Sender container condition with no container picked is invalid, as its groups condition is; with one it is valid.</summary>
		[Fact]
		public void SenderContainerCondition_WithNoContainer_IsInvalid()
		{
			var container = new Melmeto.Connectors.MailRules.Conditions.Sender.Container.Configuration();
			PPEProperty containers = container.Properties[Melmeto.Connectors.MailRules.Conditions.People.Container.Configuration.PropertyNames.Containers];
			Assert.Equal( Validity.Invalid, containers.Validate().Validity );

			DirectoryServerSettings.Server = "127.0.0.1:3890";
			container.Containers.Add( LocalDirectoryEntry.Create( "OU=Sales,DC=melmeto,DC=test", LocalDirectoryEntryPresentation.RequiredProperties ) );
			Assert.Equal( Validity.Valid, containers.Validate().Validity );
		}

		/// <summary>
		/// The mail rules connector of a new configuration with one auto responder policy, whose Sender condition holds a
		/// groups condition listing these directory groups.
		/// </summary>
		private static Connector ConnectorWithSenderGroupsPolicy( params string[] groups )
		{
			DirectoryServerSettings.Server = "127.0.0.1:3890";
			MelmetoConfiguration configuration = MelmetoConfiguration.Create( MelmetoDeclaration.Create() );
			Connector connector = configuration.Connectors[DisclaimerAgentTests.MailRulesConnectorId];
			( (Melmeto.Connectors.MailRules.Settings)connector.Settings ).HandledMessageClasses.Add( "IPM.Note" );
			Capability capability = connector[MailRulesDeclaration.AutoResponderCapabilityId];
			Policy policy = capability.Settings.CreatePolicy( "Sales" );
			ConditionDeclaration senderDeclaration = connector.Declaration.ConditionDeclarations[DisclaimerAgentTests.SenderConditionId];
			Condition sender = new Condition( senderDeclaration, policy );
			Condition groupsCondition = new Condition( senderDeclaration.ConditionDeclarations[DisclaimerAgentTests.SenderGroupsConditionId], policy );
			foreach( string group in groups )
				( (Melmeto.Connectors.MailRules.Conditions.People.Groups.Configuration)groupsCondition.Configuration ).Groups.Add(
					LocalDirectoryEntry.Create( group, LocalDirectoryEntryPresentation.RequiredProperties ) );
			sender.Conditions.Add( groupsCondition );
			policy.Conditions.Add( sender );
			capability.Policies.Add( policy );
			return connector;
		}

		/// <summary>Runs a message through the Test Policy feature; true when every decision on the policy's path was met.</summary>
		internal static bool Matched( Connector connector, string from, string to )
		{
			var feature = connector.Features.Cast<Melmeto.PolicyProcessingEngine.Feature.Feature>().First( f => f.Declaration.Id == DisclaimerAgentTests.TestPolicyFeatureId );
			var input = feature.Configuration.Input;
			input["From"] = from;
			input["To"] = to;
			input["Subject"] = "Figures";
			input["BodyText"] = "<html><body><p>Figures attached.</p></body></html>";
			var implementation = feature.Provider.CreateFeatureImplementation( feature.Parent );
			implementation.Feature = feature;
			implementation.Execute();
			var trails = (Dictionary<PipelineSubmittedMessage, List<AuditItem>>)feature.Configuration.Output["AuditTrails"];
			var decisions = trails.Values.SelectMany( items => items ).SelectMany( item => item.PolicyAuditTrail ).OfType<Melmeto.PolicyProcessingEngine.PipelineElements.DecisionElement>().ToList();
			Assert.NotEmpty( decisions );
			return decisions.All( d => d.Result );
		}
	}
}
